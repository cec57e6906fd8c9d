// Stand-in for the Spine runtime (namespace Spine) and spine-unity (namespace Spine.Unity), runtime 3.6
// shape (Skeleton.FlipX). It draws nothing and poses nothing: skeleton data is art, so the placeholder
// skeleton files under Resources/Spine/ list only animation names with a duration and their keyed events,
// and bones with a setup position. What it does for real is the timing the game's logic rests on: tracks,
// queued entries, and the Start, Event and Complete callbacks at the right moments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Spine
{
    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public EventData Data { get; private set; }

        /// <summary>Key time within the animation, in seconds.</summary>
        public float Time { get; private set; }
    }

    public class Animation
    {
        // Stands in for the animation's event timeline: the keyed events, in time order.
        internal readonly List<Event> keyedEvents = new List<Event>();

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; set; }
    }

    public class BoneData
    {
        public BoneData(string name, float x, float y)
        {
            Name = name;
            X = x;
            Y = y;
        }

        public string Name { get; private set; }

        /// <summary>Setup position, in skeleton space (the placeholder files have no bone hierarchy).</summary>
        public float X { get; private set; }
        public float Y { get; private set; }
    }

    public class SkeletonData
    {
        public readonly List<BoneData> Bones = new List<BoneData>();
        public readonly List<Animation> Animations = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation animation in Animations)
            {
                if (animation.Name == animationName) return animation;
            }
            return null;
        }
    }

    /// <summary>
    /// Reads a placeholder skeleton file (the real reader takes an atlas; there is no art here):
    /// { "bones": { "bone18": [0.9, 0.45] },
    ///   "animations": { "atk1": { "duration": 0.3, "events": [ ["onatk", 0.1] ] }, "idle": { "duration": 1.0 } } }
    /// A missing duration is 1 s.
    /// </summary>
    public class SkeletonJson
    {
        public SkeletonData ReadSkeletonData(TextReader reader)
        {
            SkeletonData data = new SkeletonData();
            using (JsonDocument doc = JsonDocument.Parse(reader.ReadToEnd()))
            {
                JsonElement root = doc.RootElement;
                JsonElement bones;
                if (root.TryGetProperty("bones", out bones))
                {
                    foreach (JsonProperty bone in bones.EnumerateObject())
                    {
                        data.Bones.Add(new BoneData(bone.Name, bone.Value[0].GetSingle(), bone.Value[1].GetSingle()));
                    }
                }
                JsonElement animations;
                if (root.TryGetProperty("animations", out animations))
                {
                    foreach (JsonProperty entry in animations.EnumerateObject())
                    {
                        JsonElement value;
                        float duration = 1f;
                        if (entry.Value.TryGetProperty("duration", out value)) duration = value.GetSingle();
                        Animation animation = new Animation(entry.Name, duration);
                        if (entry.Value.TryGetProperty("events", out value))
                        {
                            foreach (JsonElement key in value.EnumerateArray())
                            {
                                animation.keyedEvents.Add(new Event(key[1].GetSingle(), new EventData(key[0].GetString())));
                            }
                        }
                        animation.keyedEvents.Sort((a, b) => a.Time.CompareTo(b.Time));
                        data.Animations.Add(animation);
                    }
                }
            }
            return data;
        }
    }

    public class Bone
    {
        public Bone(BoneData data, Skeleton skeleton)
        {
            Data = data;
            Skeleton = skeleton;
            SetToSetupPose();
        }

        public BoneData Data { get; private set; }
        public Skeleton Skeleton { get; private set; }
        public float X { get; set; }
        public float Y { get; set; }

        /// <summary>Position in skeleton space; X is mirrored by the skeleton's FlipX.</summary>
        public float WorldX
        {
            get { return Skeleton.FlipX ? -X : X; }
        }

        public float WorldY
        {
            get { return Y; }
        }

        public void SetToSetupPose()
        {
            X = Data.X;
            Y = Data.Y;
        }
    }

    public class Skeleton
    {
        public readonly List<Bone> Bones = new List<Bone>();

        /// <summary>data may be null: a skeleton with no bones.</summary>
        public Skeleton(SkeletonData data)
        {
            SetData(data);
        }

        public SkeletonData Data { get; private set; }
        public bool FlipX { get; set; }

        public Bone FindBone(string boneName)
        {
            foreach (Bone bone in Bones)
            {
                if (bone.Data.Name == boneName) return bone;
            }
            return null;
        }

        public void SetToSetupPose()
        {
            foreach (Bone bone in Bones) bone.SetToSetupPose();
        }

        // Not the library's API: lets a SkeletonAnimation whose data asset is set after first use
        // keep the same Skeleton object.
        internal void SetData(SkeletonData data)
        {
            Data = data;
            Bones.Clear();
            if (data == null) return;
            foreach (BoneData boneData in data.Bones) Bones.Add(new Bone(boneData, this));
        }
    }

    public class AnimationStateData
    {
        /// <summary>skeletonData may be null: every animation then lasts 1 s and keys no event.</summary>
        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }
    }

    public class TrackEntry
    {
        // Track time in double, and the time up to which events were already fired (-1: none yet).
        internal double time;
        internal double lastTime = -1;

        public Animation Animation { get; internal set; }
        public TrackEntry Next { get; internal set; }
        public bool Loop { get; set; }

        /// <summary>For a queued entry: the previous entry's track time at which this one begins.</summary>
        public float Delay { get; set; }
    }

    /// <summary>
    /// Plays entries on numbered tracks. SetAnimation replaces a track's entry (dropping its queue) and
    /// fires Start at once; AddAnimation queues after the track's last entry. Update fires, in time order,
    /// Event at each key, Complete at the end of each pass (each loop of a looping entry; once for a
    /// non-looping one, which then holds and stays current), then Start of the queued next entry when
    /// its begin time is reached. Listeners may set, add, clear and unsubscribe from inside callbacks.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        // Times within this of a key count as reaching it, so float frame steps land on keys.
        const double Epsilon = 1e-4;
        // At most this many entry changes on one track per Update, so callbacks cannot loop forever.
        const int MaxStepsPerUpdate = 1000;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; internal set; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            OnStart(entry);
            return entry;
        }

        /// <summary>
        /// Queues after the track's last entry. delay &lt;= 0: it begins when the previous entry reaches
        /// the end of its duration (for a looping one, of the pass it is in) plus delay. delay &gt; 0: it
        /// begins when the previous entry's track time reaches delay. On an empty track it begins at once.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.Next != null) last = last.Next;

            TrackEntry entry = NewEntry(animationName, loop);
            if (delay <= 0)
            {
                double duration = last.Animation.Duration;
                double end = duration;
                if (last.Loop && duration > 0) end = duration * (Math.Floor((last.time + Epsilon) / duration) + 1);
                delay = (float)Math.Max(0, end + delay);
            }
            entry.Delay = delay;
            last.Next = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) tracks[i] = null;
        }

        public void Update(float delta)
        {
            if (delta < 0) delta = 0;
            // Only the entries current when the update begins advance; one set by a callback starts next time.
            TrackEntry[] current = tracks.ToArray();
            for (int i = 0; i < current.Length; i++)
            {
                if (current[i] != null && GetCurrent(i) == current[i]) UpdateTrack(i, current[i], delta);
            }
        }

        void UpdateTrack(int index, TrackEntry entry, double remaining)
        {
            for (int step = 0; step < MaxStepsPerUpdate; step++)
            {
                double t0 = entry.time;
                double t1 = t0 + remaining;
                TrackEntry next = entry.Next;
                double stop = t1;
                bool begins = next != null && next.Delay <= t1 + Epsilon;
                if (begins) stop = Math.Min(Math.Max(next.Delay, t0), t1);

                if (!FireKeys(index, entry, ref stop)) return;
                entry.time = stop;
                remaining = t1 - stop;

                if (!begins)
                {
                    // A callback may have queued a next entry whose begin time is already reached.
                    if (entry.Next != next) continue;
                    return;
                }

                tracks[index] = next;
                next.time = 0;
                next.lastTime = -1;
                OnStart(next);
                if (GetCurrent(index) != next) return;
                entry = next;
            }
        }

        // Fires the entry's events and completions in (lastTime, stop], in time order. A callback that
        // queues a next entry whose begin time is already passed moves stop back to it. Returns false once
        // a callback has replaced or cleared the entry.
        bool FireKeys(int index, TrackEntry entry, ref double stop)
        {
            double from = entry.lastTime;
            double lo = from < 0 ? -1 : from + Epsilon;
            double duration = entry.Animation.Duration;
            bool looping = entry.Loop && duration > 0;
            TrackEntry queued = entry.Next;
            long pass = looping ? Math.Max(0, (long)Math.Floor(lo / duration)) : 0;

            for (; pass * duration <= stop + Epsilon; pass++)
            {
                double start = pass * duration;
                foreach (Spine.Event key in entry.Animation.keyedEvents.ToArray())
                {
                    if (key.Time < 0 || key.Time > duration) continue;
                    double at = start + key.Time;
                    if (at <= lo) continue;
                    if (at > stop + Epsilon) break;
                    entry.time = Math.Max(at, entry.time);
                    TrackEntryEventDelegate handler = Event;
                    if (handler != null) handler(entry, key);
                    if (!StillCurrent(index, entry, ref queued, ref stop)) return false;
                }
                double end = start + Math.Max(0, duration);
                if (end > stop + Epsilon) break;
                if (end > lo)
                {
                    entry.time = Math.Max(end, entry.time);
                    TrackEntryDelegate handler = Complete;
                    if (handler != null) handler(entry);
                    if (!StillCurrent(index, entry, ref queued, ref stop)) return false;
                }
                if (!looping) break;
            }
            entry.lastTime = Math.Max(from, stop);
            return true;
        }

        bool StillCurrent(int index, TrackEntry entry, ref TrackEntry queued, ref double stop)
        {
            if (GetCurrent(index) != entry) return false;
            if (entry.Next != queued)
            {
                queued = entry.Next;
                if (queued != null && queued.Delay < stop) stop = Math.Max(queued.Delay, entry.time);
            }
            return true;
        }

        TrackEntry NewEntry(string animationName, bool loop)
        {
            Animation animation = null;
            if (Data != null && Data.SkeletonData != null) animation = Data.SkeletonData.FindAnimation(animationName);
            // A name the data does not list (or no data at all): 1 s, no events.
            if (animation == null) animation = new Animation(animationName, 1f);

            TrackEntry entry = new TrackEntry();
            entry.Animation = animation;
            entry.Loop = loop;
            return entry;
        }

        void OnStart(TrackEntry entry)
        {
            TrackEntryDelegate handler = Start;
            if (handler != null) handler(entry);
        }
    }
}

namespace Spine.Unity
{
    /// <summary>Skeleton data from a placeholder skeleton file (see SkeletonJson).</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        public TextAsset skeletonJSON;

        SkeletonData skeletonData;
        TextAsset loadedJSON;

        /// <summary>The parsed data, read once per file; null when there is no file.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonJSON == null)
            {
                if (!quiet) Debug.LogError("Missing skeleton JSON file on SkeletonData asset: " + name);
                skeletonData = null;
                loadedJSON = null;
                return null;
            }
            if (skeletonData == null || !ReferenceEquals(loadedJSON, skeletonJSON))
            {
                skeletonData = new SkeletonJson().ReadSkeletonData(new StringReader(skeletonJSON.text));
                loadedJSON = skeletonJSON;
            }
            return skeletonData;
        }
    }

    // Not the library's API: what SkeletonAnimation and SkeletonGraphic share, the data asset and the
    // skeleton and state made from it on first use, kept (same objects, so listeners stay) when the
    // asset is set or changed later, and advanced every frame.
    public abstract class SkeletonComponent : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        Skeleton instanceSkeleton;
        Spine.AnimationState instanceState;

        internal Spine.AnimationState CurrentState
        {
            get
            {
                Refresh();
                return instanceState;
            }
        }

        public Skeleton Skeleton
        {
            get
            {
                Refresh();
                return instanceSkeleton;
            }
        }

        void Refresh()
        {
            SkeletonData data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(true);
            if (instanceSkeleton == null)
            {
                instanceSkeleton = new Skeleton(data);
                instanceState = new Spine.AnimationState(new AnimationStateData(data));
            }
            else if (instanceSkeleton.Data != data)
            {
                instanceSkeleton.SetData(data);
                instanceState.Data = new AnimationStateData(data);
            }
        }

        void Awake()
        {
            Refresh();
        }

        void Update()
        {
            CurrentState.Update(Time.deltaTime);
        }
    }

    public class SkeletonAnimation : SkeletonComponent
    {
        public Spine.AnimationState state
        {
            get { return CurrentState; }
        }

        public Skeleton skeleton
        {
            get { return Skeleton; }
        }

        /// <summary>Name of the current entry on track 0, or null.</summary>
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
        }
    }

    /// <summary>The UI variant of SkeletonAnimation.</summary>
    public class SkeletonGraphic : SkeletonComponent
    {
        public Spine.AnimationState AnimationState
        {
            get { return CurrentState; }
        }
    }

    /// <summary>
    /// Holds its settings only: nothing is posed here, so it follows nothing and moves nothing.
    /// </summary>
    public class BoneFollower : MonoBehaviour
    {
        public bool followBoneRotation = true;
        public bool followSkeletonFlip = true;
    }

    /// <summary>Marks a string field as holding an animation name (an inspector drop-down in Unity).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
    }
}
