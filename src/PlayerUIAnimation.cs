/*
 * Drives a Spine character preview in the UI. Callers ask for an attack or a weapon swap, and the
 * class plays or queues animations on track 0 of the body skeleton, while a child skeleton plays a
 * one-shot upgrade effect. The Spine callbacks wired in Start keep state in step. The start
 * handler sets isPreviewAttack, so a new attack request is ignored until an idle animation begins.
 * The "onatk" event handler plays a weapon sound chosen from the arm stored by the last accepted
 * attack request. Start must run before any public method, since it resolves and subscribes both
 * skeletons.
 */
using GameSupport;
using Spine;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

public class PlayerUIAnimation : MonoBehaviour
{
    public SkeletonGraphic skeletonBody;
    /// <summary>
    /// Assigned again in Start from the body's first child, so any value set in the Inspector is
    /// replaced.
    /// </summary>
    public SkeletonGraphic skeletonItem;
    /// <summary>
    /// True from the start of an attack, aim or hit animation until an idle animation starts. While
    /// it is true, OnPlayAnimation ignores requests.
    /// </summary>
    public bool isPreviewAttack;

    /// <summary>
    /// Name of the Spine event, keyed in the attack animations, at which onHandleEvent plays the
    /// weapon sound.
    /// </summary>
    private const string SpineEventAttack = "onatk";

    /// <summary>
    /// The arm whose sound onHandleEvent plays. It is set only by OnPlayAnimation and reset to
    /// SWORD in OnDisable.
    /// </summary>
    private PLAYER_ARMS playerArm;

	// Use this for initialization
	void Start ()
	{
	    // The effect skeleton must be the first child of the body's transform; any other hierarchy
	    // would pick the wrong object or get null here.
	    skeletonItem = skeletonBody.transform.GetChild(0).GetComponent<SkeletonGraphic>();
        skeletonBody.AnimationState.Start += onStartEvent;
        skeletonBody.AnimationState.Event += onHandleEvent;
        // Hides the effect object whenever any animation on its state completes.
        skeletonItem.AnimationState.Complete += onCompleteEventItem;
	    skeletonItem.AnimationState.Start += onStartEventItem;

	    // Starts hidden, because the OnPlayAnimation* methods treat an active effect object as
	    // "effect already playing".
	    skeletonItem.gameObject.SetActive(false);
	}

    void OnDestroy()
    {
        skeletonBody.AnimationState.Start -= onStartEvent;
    }

    void OnDisable()
    {
        // Resets the remembered arm, so a sound event arriving after re-enable, before any new
        // attack request, plays the sword sound.
        playerArm = PLAYER_ARMS.SWORD;
    }

    /// <summary>
    /// Plays the old weapon's drop animation at once, replacing whatever is on track 0, then queues
    /// the new weapon's equip animation and its looping idle. It neither checks isPreviewAttack nor
    /// changes playerArm. Example: going from PISTOL to BOW plays "drop1", then "use_bow", then
    /// loops "idle_bow".
    /// </summary>
    public void OnUseNewArm(PLAYER_ARMS currentArm, PLAYER_ARMS nextArm)
    {
        onPlayAnimation(onAnimationDropWeapon(currentArm), false);
        onAddAnimation(onAnimationUseWeapon(nextArm), false);
        onAddAnimation(onAnimationIdleWeapon(nextArm));
    }

    public void OnShow()
    {
        gameObject.SetActive(true);
    }

    public void OnHide()
    {
        gameObject.SetActive(false);
    }

    public void OnPlayAnimationStrong()
    {
        // Returns while the effect is still visible, so repeated calls do not restart it;
        // onCompleteEventItem hides it again when it ends.
        if (skeletonItem.gameObject.activeSelf) return;

        skeletonItem.gameObject.SetActive(true);
        skeletonItem.AnimationState.SetAnimation(0, "effect_upgrade", false);
    }

    public void OnPlayAnimationHP()
    {
        // Same effect and same guard as OnPlayAnimationStrong.
        if (skeletonItem.gameObject.activeSelf) return;

        skeletonItem.gameObject.SetActive(true);
        skeletonItem.AnimationState.SetAnimation(0, "effect_upgrade", false);
    }

    public void OnPlayAnimationSpeed()
    {
        // Same effect and same guard as OnPlayAnimationStrong.
        if (skeletonItem.gameObject.activeSelf) return;

        skeletonItem.gameObject.SetActive(true);
        skeletonItem.AnimationState.SetAnimation(0, "effect_upgrade", false);
    }

    public void OnPlayAnimation(PLAYER_ARMS _playerArm)
    {
        // Drops the request while an attack is still playing; the flag clears when the queued idle
        // starts.
        if (isPreviewAttack) return;

        // Stored before the switch so the "onatk" event handler picks the matching sound.
        playerArm = _playerArm;

        // Arms not listed in the switch play nothing, but playerArm has already been updated.
        switch (_playerArm)
        {
            case PLAYER_ARMS.AK47:
                // The attack loops, and the idle is queued with a delay of 1. In Spine a positive
                // delay counts from when the previous entry started, so the gun fires for about
                // one second before idling.
                onPlayAnimation("atk_ak47", true);
                onAddAnimation("idle_ak47", delay:1);
                break;
            case PLAYER_ARMS.AWM_GUN:
                onPlayAnimation("aim_awp", false);
                // The 0.5 delay is positive, so the attack starts 0.5 seconds after the aim
                // started rather than when the aim ends.
                onAddAnimation("atk_awp", false, 0.5f);
                onAddAnimation("idle_awp");
                break;
            case PLAYER_ARMS.BAZOOKA:
                onPlayAnimation("atk_bazoka", false);
                onAddAnimation("idle_bazoka");
                break;
            case PLAYER_ARMS.BOW:
                onPlayAnimation("atk_bow", false);
                onAddAnimation("idle_bow");
                break;
            case PLAYER_ARMS.DUAL_PISTOL:
                onPlayAnimation("atk_2pistol_down", false);
                // A delay of 0 starts the upward shot when the downward one ends, the same as the
                // default.
                onAddAnimation("atk_2pistol_up",false,0);
                onAddAnimation("idle_2pistol");
                break;
            case PLAYER_ARMS.FIRE_GUN:
                onPlayAnimation("atk_firegun", false);
                onAddAnimation("idle_firegun");
                break;
            case PLAYER_ARMS.GATLING_GUN:
                onPlayAnimation("atk_gatling", true);
                onAddAnimation("idle_gatling", delay:1);
                break;
            case PLAYER_ARMS.NUCLEAR_GUN:
                onPlayAnimation("atk_laser", false);
                onAddAnimation("idle_laser");
                break;
            case PLAYER_ARMS.PISTOL:
                onPlayAnimation("atk1", false);
                onAddAnimation("idle1");
                break;
            case PLAYER_ARMS.SHOTGUN:
                onPlayAnimation("atk_shotgun", false);
                onAddAnimation("idle_shotgun");
                break;
            case PLAYER_ARMS.SWORD:
                // A three-hit combo, each hit starting when the previous one ends, then a looping
                // idle. isPreviewAttack stays true across all three, since each name contains
                // "hit".
                onPlayAnimation("hit1", false);
                onAddAnimation("hit2", false);
                onAddAnimation("hit3", false);
                onAddAnimation("idle");
                break;
            case PLAYER_ARMS.THUNDER_GUN:
                onPlayAnimation("atk_thundergun", false);
                onAddAnimation("idle_thundergun");
                break;
        }
    }

    #region Private functions

    private void onStartEventItem(TrackEntry trackEntry)
    {
        // Plays the "use_heal" sound each time the upgrade effect starts, whichever of the three
        // public effect methods triggered it.
        if (trackEntry.Animation.Name == "effect_upgrade")
        {
            SoundManager.Instance.OnPlaySFX("use_heal");
        }
    }

    private void onCompleteEventItem(TrackEntry trackEntry)
    {
        skeletonItem.gameObject.SetActive(false);
    }

    private void onStartEvent(TrackEntry trackEntry)
    {
        // Matches by substring and in this order, so a name containing both "atk" and "idle"
        // counts as an attack. Names that match none of the four, such as the drop and use
        // animations, leave the flag as it was.
        if (trackEntry.Animation.Name.IndexOf("atk") > -1)
        {
            isPreviewAttack = true;
        }
        else if (trackEntry.Animation.Name.IndexOf("aim") > -1)
        {
            isPreviewAttack = true;
        }
        else if (trackEntry.Animation.Name.IndexOf("idle") > -1)
        {
            isPreviewAttack = false;
        }
        else if (trackEntry.Animation.Name.IndexOf("hit") > -1)
        {
            isPreviewAttack = true;
        }
    }

    private void onHandleEvent(TrackEntry trackEntry, Spine.Event evt)
    {
        // Other Spine events are ignored. The sound follows playerArm, not the animation that
        // fired the event, and both pistol arms share one sound.
        if (evt.Data.Name == SpineEventAttack)
        {
            switch (playerArm)
            {
                case PLAYER_ARMS.AK47:
                    SoundManager.Instance.OnPlaySFX("ak47");
                    break;
                case PLAYER_ARMS.AWM_GUN:
                    SoundManager.Instance.OnPlaySFX("awp");
                    break;
                case PLAYER_ARMS.BAZOOKA:
                    SoundManager.Instance.OnPlaySFX("bazooka");
                    break;
                case PLAYER_ARMS.BOW:
                    SoundManager.Instance.OnPlaySFX("bow");
                    break;
                case PLAYER_ARMS.DUAL_PISTOL:
                    SoundManager.Instance.OnPlaySFX("pistol");
                    break;
                case PLAYER_ARMS.FIRE_GUN:
                    SoundManager.Instance.OnPlaySFX("fire_gun");
                    break;
                case PLAYER_ARMS.GATLING_GUN:
                    SoundManager.Instance.OnPlaySFX("gatling_gun");
                    break;
                case PLAYER_ARMS.NUCLEAR_GUN:
                    SoundManager.Instance.OnPlaySFX("laser_gun");
                    break;
                case PLAYER_ARMS.PISTOL:
                    SoundManager.Instance.OnPlaySFX("pistol");
                    break;
                case PLAYER_ARMS.SHOTGUN:
                    SoundManager.Instance.OnPlaySFX("shot_gun");
                    break;
                case PLAYER_ARMS.SWORD:
                    SoundManager.Instance.OnPlaySFX("katana");
                    break;
                case PLAYER_ARMS.THUNDER_GUN:
                    SoundManager.Instance.OnPlaySFX("thunder_gun");
                    break;
            }
        }
    }

    /// <summary>
    /// Queues after the last entry on track 0 and loops by default, which suits idle animations. A
    /// delay of 0 or less counts from the end of the previous entry, a positive one from its start.
    /// </summary>
    void onAddAnimation(string animationName, bool loop = true, float delay=0)
    {
        skeletonBody.AnimationState.AddAnimation(0, animationName, loop, delay);
    }

    /// <summary>
    /// Replaces whatever is on track 0 at once and drops anything queued there. Does not loop by
    /// default.
    /// </summary>
    void onPlayAnimation(string animationName, bool loop = false)
    {
        skeletonBody.AnimationState.SetAnimation(0, animationName, loop);
    }

    /// <summary>
    /// Maps an arm to its drop animation name; arms outside the list fall back to "drop", the name
    /// the sword also uses. The use and idle mappers below follow the same pattern.
    /// </summary>
    private string onAnimationDropWeapon(PLAYER_ARMS arm)
    {
        switch (arm)
        {
            case PLAYER_ARMS.AK47:
                return "drop_ak47";
            case PLAYER_ARMS.AWM_GUN:
                return "drop_awp";
            case PLAYER_ARMS.BAZOOKA:
                return "drop_bazoka";
            case PLAYER_ARMS.BOW:
                return "drop_bow";
            case PLAYER_ARMS.DUAL_PISTOL:
                return "drop_2pistol";
            case PLAYER_ARMS.FIRE_GUN:
                return "drop_firegun";
            case PLAYER_ARMS.GATLING_GUN:
                return "drop_gatling";
            case PLAYER_ARMS.NUCLEAR_GUN:
                return "drop_laser";
            case PLAYER_ARMS.PISTOL:
                return "drop1";
            case PLAYER_ARMS.SHOTGUN:
                return "drop_shotgun";
            case PLAYER_ARMS.SWORD:
                return "drop";
            case PLAYER_ARMS.THUNDER_GUN:
                return "drop_thundergun";
            default:
                return "drop";
        }
    }

    private string onAnimationUseWeapon(PLAYER_ARMS arm)
    {
        switch (arm)
        {
            case PLAYER_ARMS.AK47:
                return "use_ak47";
            case PLAYER_ARMS.AWM_GUN:
                return "use_awp";
            case PLAYER_ARMS.BAZOOKA:
                return "use_bazoka";
            case PLAYER_ARMS.BOW:
                return "use_bow";
            case PLAYER_ARMS.DUAL_PISTOL:
                return "use_2pistol";
            case PLAYER_ARMS.FIRE_GUN:
                return "use_firegun";
            case PLAYER_ARMS.GATLING_GUN:
                return "use_gatling";
            case PLAYER_ARMS.NUCLEAR_GUN:
                return "use_laser";
            case PLAYER_ARMS.PISTOL:
                return "use1";
            case PLAYER_ARMS.SHOTGUN:
                return "use_shortgun";
            case PLAYER_ARMS.SWORD:
                return "use";
            case PLAYER_ARMS.THUNDER_GUN:
                return "use_thundergun";
            default:
                return "use";
        }
    }

    private string onAnimationIdleWeapon(PLAYER_ARMS arm)
    {
        switch (arm)
        {
            case PLAYER_ARMS.AK47:
                return "idle_ak47";
            case PLAYER_ARMS.AWM_GUN:
                return "idle_awp";
            case PLAYER_ARMS.BAZOOKA:
                return "idle_bazoka";
            case PLAYER_ARMS.BOW:
                return "idle_bow";
            case PLAYER_ARMS.DUAL_PISTOL:
                return "idle_2pistol";
            case PLAYER_ARMS.FIRE_GUN:
                return "idle_firegun";
            case PLAYER_ARMS.GATLING_GUN:
                return "idle_gatling";
            case PLAYER_ARMS.NUCLEAR_GUN:
                return "idle_laser";
            case PLAYER_ARMS.PISTOL:
                return "idle1";
            case PLAYER_ARMS.SHOTGUN:
                return "idle_shotgun";
            case PLAYER_ARMS.SWORD:
                return "idle";
            case PLAYER_ARMS.THUNDER_GUN:
                return "idle_thundergun";
            default:
                return "idle";
        }
    }

    #endregion
}
