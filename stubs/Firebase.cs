// Stand-in for the Firebase Unity SDK (Firebase app, ContinueWithOnMainThread and Firebase.RemoteConfig, the
// old static API): there is no remote server. The dependency check answers Available; a fetch reads the local
// JSON file of string values named by the environment variable FIREBASE_REMOTE_CONFIG_FILE (Success), and fails
// with FetchFailureReason.Error when the variable is unset or the file cannot be read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        private FirebaseApp()
        {
        }

        /// <summary>
        /// Answers Available at once without checking anything, unlike the SDK, which checks the
        /// device's required services and may report another status.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        // Queued to the frame loop, which runs it on the main thread.
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, Engine.scheduler);
        }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Invalid,
        Throttled,
        Error
    }

    public struct ConfigValue
    {
        private readonly string value;

        internal ConfigValue(string value)
        {
            this.value = value;
        }

        public string StringValue
        {
            get { return value ?? string.Empty; }
        }
    }

    public sealed class ConfigInfo
    {
        internal ConfigInfo(LastFetchStatus status, FetchFailureReason reason)
        {
            LastFetchStatus = status;
            LastFetchFailureReason = reason;
        }

        public LastFetchStatus LastFetchStatus { get; private set; }
        public FetchFailureReason LastFetchFailureReason { get; private set; }

        // Nothing throttles here.
        public DateTime ThrottledEndTime
        {
            get { return DateTime.MinValue; }
        }
    }

    public sealed class FirebaseRemoteConfig
    {
        // Stand-in addition: the setting that names the local JSON file a fetch reads.
        public const string FileVariable = "FIREBASE_REMOTE_CONFIG_FILE";

        private static readonly object gate = new object();
        private static Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static Dictionary<string, string> fetched;
        private static Dictionary<string, string> active = new Dictionary<string, string>();
        private static ConfigInfo info = NewInfo();

        private FirebaseRemoteConfig()
        {
        }

        public static ConfigInfo Info
        {
            get
            {
                lock (gate)
                {
                    return info;
                }
            }
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            Dictionary<string, string> copy = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in defaults)
            {
                copy[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            }
            lock (gate)
            {
                FirebaseRemoteConfig.defaults = copy;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate)
            {
                string value;
                if (active.TryGetValue(key, out value) || defaults.TryGetValue(key, out value))
                {
                    return new ConfigValue(value);
                }
                return new ConfigValue(string.Empty);
            }
        }

        /// <summary>
        /// The cacheExpiration argument is ignored, and the task is already complete on return, so
        /// each call rereads the file right away; the SDK instead fetches from the server in the
        /// background and may reuse values fetched within that span.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Dictionary<string, string> values = ReadFile(Environment.GetEnvironmentVariable(FileVariable));
            lock (gate)
            {
                if (values != null)
                {
                    fetched = values;
                    info = new ConfigInfo(LastFetchStatus.Success, info.LastFetchFailureReason);
                }
                else
                {
                    info = new ConfigInfo(LastFetchStatus.Failure, FetchFailureReason.Error);
                }
            }
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            lock (gate)
            {
                if (fetched == null)
                {
                    return false;
                }
                active = fetched;
                fetched = null;
                return true;
            }
        }

        // Stand-in addition for tests: forget defaults, fetched and active values and the last fetch.
        public static void Reset()
        {
            lock (gate)
            {
                defaults = new Dictionary<string, string>();
                fetched = null;
                active = new Dictionary<string, string>();
                info = NewInfo();
            }
        }

        private static ConfigInfo NewInfo()
        {
            return new ConfigInfo(LastFetchStatus.Pending, FetchFailureReason.Invalid);
        }

        private static Dictionary<string, string> ReadFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            try
            {
                Dictionary<string, string> values = new Dictionary<string, string>();
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                    }
                }
                return values;
            }
            catch (Exception e)
            {
                Debug.LogError("Remote Config file " + path + " could not be read: " + e.Message);
                return null;
            }
        }
    }
}
