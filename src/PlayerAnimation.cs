/*
 * Plays the player's two Spine skeletons, one for the body and one for the legs. Animation names
 * are chosen from the body or leg state and from the weapon held in PlayerController.Instance. The
 * body's "onatk" event is where each weapon fires: it spawns bullets from a bone or a fixed
 * offset, plays sounds, drops casings or casts the laser ray. Complete callbacks chain combo
 * steps, return both halves to idle through onResetLeg then onResetBody, start the pickup
 * animation after any "drop", and report death, victory and weapon pickup back to
 * PlayerController. Start must run before any animation request, because it caches the states and
 * skeletons and subscribes the handlers.
 */
using System;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs two child objects named "PlayerBodyAnimation" and "PlayerLegAnimation", each carrying a
/// SkeletonAnimation and a MeshRenderer. The body skeleton's FlipX is the single source of facing:
/// true means facing left, and the leg skeleton is flipped to match whenever a leg animation is
/// requested.
/// </summary>
public class PlayerAnimation : MonoBehaviour
{
    /// <summary>
    /// Renderers of the two skeleton children. Only their sortingOrder is touched here, read by
    /// OnGetSortingLayerBody/Leg and written by OnSetLayer, which lets the body and legs be layered
    /// independently against other sprites.
    /// </summary>
    private MeshRenderer meshRendererBody;
    private SkeletonAnimation skeletonAnimationBody;

    private MeshRenderer meshRendererLeg;
    private SkeletonAnimation skeletonAnimationLeg;

    /// <summary>
    /// Cached from the body SkeletonAnimation in Start and used by the play helpers and every
    /// handler. They stay null until Start has run, so any animation request before that throws.
    /// </summary>
    private Spine.AnimationState animationStateBody;
    private Spine.Skeleton skeletonBody;

    /// <summary>
    /// Leg counterparts of the body state and skeleton. onPlayAnimationLeg drives them alone,
    /// without the setup-pose reset the body gets.
    /// </summary>
    private Spine.AnimationState animationStateLeg;
    private Spine.Skeleton skeletonLeg;

    /// <summary>
    /// Spine event names matched in onHandleEventBody and onHandleEventLeg. They must equal the
    /// event names authored in the skeleton data, or the matching case never runs. The footstep
    /// name doubles as the sound effect name.
    /// </summary>
    private const string SpineEventAttack = "onatk";
    private const string SpineEventFootStep = "footstep";
    private const string SpineEventOnDie = "ondie";
    private const string SpineEventOnSound = "onsound";
    private const string SpinEventOnWin = "onwin";

    /// <summary>
    /// Bone names passed to skeletonBody.FindBone to place the muzzle for the pistol, dual pistol,
    /// shotgun, bazooka, AWM and thunder gun. The returned bone is used without a null check, so
    /// each name must exist in the body skeleton.
    /// </summary>
    private const string BoneAttackPositionGun = "bone18";
    private const string BoneAttackPositionThunderGun = "bone47";


    /// <summary>
    /// Muzzle offsets in the player root's local space for weapons placed without a bone: bow,
    /// AK47, gatling gun, laser and fire gun. Each Left value is its Right value with x negated, so
    /// the shot mirrors with facing. They go through transform.TransformPoint, so they follow the
    /// root's position, rotation and scale.
    /// </summary>
    Vector3 localBowRight = new Vector3(0.61f,0.45f,0);
    Vector3 localBowLeft = new Vector3(-0.61f, 0.45f, 0);
    Vector3 localAK47Right = new Vector3(1f, 0.3f, 0);
    Vector3 localAK47Left = new Vector3(-1f, 0.3f, 0);
    Vector3 localGatlingGunLeft = new Vector3(-1.3f, 0f, 0);
    Vector3 localGatlingGunRight = new Vector3(1.3f, 0f, 0);
    Vector3 localNuclearGunRight = new Vector3(0.9f, 0.35f, 0);
    Vector3 localNuclearGunLeft = new Vector3(-0.9f, 0.35f, 0f);
    Vector3 localFireGunRight = new Vector3(0.7f, 0.15f, 0);
    Vector3 localFireGunLeft = new Vector3(-0.7f, 0.15f, 0);

    /// <summary>
    /// Layers that the laser's RaycastAll can hit in onAttackNuclearGun. Being a public field, it
    /// is serialized by Unity and set on the component. Colliders on other layers are ignored by
    /// the ray.
    /// </summary>
    public LayerMask layerCast;

    /// <summary>
    /// Reports the body's facing only. Leg flip is set separately in onPlayAnimationLeg, but every
    /// caller here passes the body's direction, so the two normally agree.
    /// </summary>
    public bool isLeft
    {
        get
        {
            return skeletonAnimationBody.Skeleton.FlipX;
        }
    }
    #region unity event
    /// <summary>
    /// Looks up the two children by name. If either is missing, FindChild gives null and the
    /// following GetComponent call throws, so the hierarchy names are a hard requirement.
    /// </summary>
    void Awake()
    {
        skeletonAnimationBody = transform.FindChild("PlayerBodyAnimation").GetComponent<SkeletonAnimation>();
        skeletonAnimationLeg = transform.FindChild("PlayerLegAnimation").GetComponent<SkeletonAnimation>();
        // The renderers come from the same objects as the SkeletonAnimations, so the sorting order
        // always refers to the skeleton being drawn.
        meshRendererBody = skeletonAnimationBody.transform.GetComponent<MeshRenderer>();
        meshRendererLeg = skeletonAnimationLeg.transform.GetComponent<MeshRenderer>();
    }

    // Use this for initialization
    void Start()
    {
        // The state and skeleton are cached here rather than in Awake. After this point the
        // private helpers use them directly instead of going back through the SkeletonAnimation
        // components.
        animationStateBody = skeletonAnimationBody.state;
        skeletonBody = skeletonAnimationBody.skeleton;

        animationStateLeg = skeletonAnimationLeg.state;
        skeletonLeg = skeletonAnimationLeg.skeleton;

        // The body listens to Start, Event and Complete. Start drives the win, appear and
        // sword-swing sounds, Event fires weapons, and Complete chains or ends animations. The
        // legs need only Complete for the sword combo and Event for footsteps.
        animationStateBody.Complete += onCompleteEventBody;
        animationStateBody.Start += onStartEventBody;
        animationStateBody.Event += onHandleEventBody;

        animationStateLeg.Complete += onCompleteEventLeg;
        animationStateLeg.Event += onHandleEventLeg;

        // Plays the appear animation once subscriptions exist. Under the sword, the APPEAR body
        // state maps to "incom" on both halves, and its completion in onCompleteEventSword starts
        // the game.
        OnRestart();
    }

    /// <summary>
    /// Removes the handlers added in Start, reaching the states through the components' state
    /// property rather than the cached fields.
    /// </summary>
    void OnDestroy()
    {
        skeletonAnimationLeg.state.Complete -= onCompleteEventLeg;
        skeletonAnimationBody.state.Complete -= onCompleteEventBody;
        skeletonAnimationBody.state.Start -= onStartEventBody;
        skeletonAnimationBody.state.Event -= onHandleEventBody;
    }
    #endregion

    #region public method

    /// <summary>
    /// Sets facing first, because onResetLeg reads the body's FlipX when not attacking to choose
    /// which idle to play. Legs are reset before the body because onResetBody derives the body idle
    /// direction from the leg state that onResetLeg has just written.
    /// </summary>
    public void OnShow(int bodyLayer, int legLayer, bool _isLeft)
    {
        skeletonAnimationBody.Skeleton.FlipX = _isLeft;
        skeletonAnimationBody.gameObject.SetActive(true);
        skeletonAnimationLeg.gameObject.SetActive(true);
        OnSetLayer(bodyLayer, legLayer);

        onResetLeg();
        onResetBody();
    }

    /// <summary>
    /// Only deactivates the two skeleton children. The root object and this component stay active,
    /// so the animation states and their subscriptions survive until OnShow or OnRestart
    /// reactivates the children.
    /// </summary>
    public void OnHide()
    {
        skeletonAnimationBody.gameObject.SetActive(false);
        skeletonAnimationLeg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reactivates both halves and routes the APPEAR states through PlayerController rather than
    /// calling the play helpers directly.
    /// </summary>
    public void OnRestart()
    {
        skeletonAnimationBody.gameObject.SetActive(true);
        skeletonAnimationLeg.gameObject.SetActive(true);

        PlayerController.Instance.OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE.APPEAR);
        PlayerController.Instance.OnSetAnimationLeg(GameSupport.PLAYER_LEG_STATE.APPEAR);
    }

    /// <summary>
    /// Returns both halves to their idle or run animations using the same leg-then-body order as
    /// OnShow, without changing facing.
    /// </summary>
    public void OnResum()
    {
        onResetLeg();
        onResetBody();
    }

    /// <summary>
    /// Plays "win" once on both halves at the current facing. Its start is caught in
    /// onStartEventBody, which locks the joystick and switches music. Its body "onwin" event kills
    /// the remaining monsters, and its completion reports the rank in onCompleteEventBody.
    /// </summary>
    public void OnGameWin()
    {
        onPlayAnimationBody("win", skeletonBody.FlipX, false);
        onPlayAnimationLeg("win", skeletonBody.FlipX, false);
    }

    public int OnGetSortingLayerBody()
    {
        return meshRendererBody.sortingOrder;
    }

    public int OnGetSortingLayerLeg()
    {
        return meshRendererLeg.sortingOrder;
    }

    /// <summary>
    /// Writes both orders when either differs from the current value.
    /// </summary>
    public void OnSetLayer(int bodyLayer, int legLayer)
    {
        if (meshRendererBody.sortingOrder != bodyLayer || meshRendererLeg.sortingOrder != legLayer)
        {
            meshRendererBody.sortingOrder = bodyLayer;
            meshRendererLeg.sortingOrder = legLayer;
        }
      
    }

    /// <summary>
    /// Plays the drop animation of the given arm, which may differ from the one PlayerController
    /// now holds. When any animation whose name contains "drop" completes, onCompleteEventBody
    /// calls onUseNewArm, which plays the pickup for PlayerController.Instance.playerArms. An arm
    /// not listed here plays nothing, so no pickup follows.
    /// </summary>
    public void OnDropArm(GameSupport.PLAYER_ARMS playerArm)
    {
        switch (playerArm)
        {
            case GameSupport.PLAYER_ARMS.SWORD:
                onPlayAnimationBody("drop", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.PISTOL:
                onPlayAnimationBody("drop1", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.BOW:
                onPlayAnimationBody("drop_bow", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.AK47:
                onPlayAnimationBody("drop_ak47", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.FIRE_GUN:
                onPlayAnimationBody("drop_firegun", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.THUNDER_GUN:
                onPlayAnimationBody("drop_thundergun", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.GATLING_GUN:
                onPlayAnimationBody("drop_gatling", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.DUAL_PISTOL:
                onPlayAnimationBody("drop_2pistol", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.SHOTGUN:
                onPlayAnimationBody("drop_shotgun", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.BAZOOKA:
                onPlayAnimationBody("drop_bazoka", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.AWM_GUN:
                onPlayAnimationBody("drop_awp", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.NUCLEAR_GUN:
                onPlayAnimationBody("drop_laser", skeletonBody.FlipX, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fires the AWM only while GamePlayUIHandle reports ammo for the current arm. The AWM attack
    /// states play "aim_awp" instead, so this is the separate trigger for "atk_awp", whose
    /// completion returns to idle in onCompleteEventAwmGun.
    /// </summary>
    public void OnShootingAwmGun()
    {
        if(GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
        {
            onPlayAnimationBody("atk_awp", skeletonBody.FlipX, false);
        }
    }

    /// <summary>
    /// Run and idle loop, while die and stun play once. Facing is passed explicitly from the
    /// state's side, except that DEAD follows the body's facing and STUN always plays unflipped.
    /// Leg states not listed here, such as the attack states, leave the current leg animation
    /// running.
    /// </summary>
    public void OnSetAnimationLeg(GameSupport.PLAYER_LEG_STATE state)
    {
        switch (state)
        {
            case GameSupport.PLAYER_LEG_STATE.RUN_LEFT:
                onPlayAnimationLeg("run", true, true);
                break;
            case GameSupport.PLAYER_LEG_STATE.RUN_RIGHT:
                onPlayAnimationLeg("run", false, true);
                break;
            case GameSupport.PLAYER_LEG_STATE.IDE_LEFT:
                onPlayAnimationLeg("idle", true, true);
                break;
            case GameSupport.PLAYER_LEG_STATE.IDE_RIGHT:
                onPlayAnimationLeg("idle", false, true);
                break;
            case GameSupport.PLAYER_LEG_STATE.DEAD:
                {
                    // The death animation keeps whichever way the body was facing, so the legs and
                    // body fall the same way.
                    if (isLeft)
                        onPlayAnimationLeg("die", true, false);
                    else
                        onPlayAnimationLeg("die", false, false);
                }
                break;
            case GameSupport.PLAYER_LEG_STATE.STUN:
                onPlayAnimationLeg("stun", false, false);
                break;
        }
    }


    /// <summary>
    /// DEAD is checked before the weapon because "die" is shared by every arm. Every other state is
    /// resolved weapon first, then state. Each ranged attack is gated on GamePlayUIHandle's ammo
    /// count for the current arm. With none, both halves go back to idle instead, and a request
    /// that matches no case only reaches Debug.LogError for the arms that log it.
    /// </summary>
    public void OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE state,bool loop = true)
    {
        if (state == GameSupport.PLAYER_BODY_STATE.DEAD)
        {
            if (isLeft)
                onPlayAnimationBody("die", true, false);
            else
                onPlayAnimationBody("die", false, false);
        }
        else
        {
            switch (PlayerController.Instance.playerArms)
            {
                // The sword plays "hit1" on both body and legs, so both complete handlers run the
                // three-step combo. It is the only arm that maps APPEAR to the "incom" entry
                // animation.
                case GameSupport.PLAYER_ARMS.SWORD:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            onPlayAnimationBody("hit1", true, false);
                            onPlayAnimationLeg("hit1", true, false);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            onPlayAnimationBody("hit1", false, false);
                            onPlayAnimationLeg("hit1", false, false);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.APPEAR:
                            onPlayAnimationBody("incom", false, false);
                            onPlayAnimationLeg("incom", false, false);
                            break;
                        default:
                            Debug.LogError("No state: " + state);
                            break;
                    }
                    break;
                case GameSupport.PLAYER_ARMS.PISTOL:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle1", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle1", false, true);
                            break;
                        // "atk1" loops, so the "onatk" event repeats every cycle while the legs
                        // hold idle. onResetLeg runs before onResetBody so the leg state is
                        // updated first, and onResetBody can then pick the idle direction from it.
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk1", true, true);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk1", false, true);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                // The bow attack plays once per request. The arrow is spawned on "onatk", and
                // onCompleteEventBow returns to idle when the shot animation ends.
                case GameSupport.PLAYER_ARMS.BOW:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_bow", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_bow", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_bow", true, false);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_bow", false, false);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                // The AK47 attack loops and fires on every cycle's "onatk". onCompleteEventAK47
                // stops it at a cycle end once isAttacking is false or ammo runs out.
                case GameSupport.PLAYER_ARMS.AK47:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_ak47", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_ak47", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_ak47", true, true);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_ak47", false, true);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }

                            break;
                        default:
                            break;
                    }
                    break;
                // The gatling gun loops like the AK47. Its completion handler resets only when
                // isAttacking is false, so holding the attack keeps it spinning.
                case GameSupport.PLAYER_ARMS.GATLING_GUN:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_gatling", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_gatling", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_gatling", true, true);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_gatling", false, true);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }

                            break;
                        default:
                            break;
                    }
                    break;
                // The laser attack loops. Every "onatk" in it casts the damage ray in
                // onAttackNuclearGun.
                case GameSupport.PLAYER_ARMS.NUCLEAR_GUN:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_laser", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_laser", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_laser", true, true);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_laser", false, true);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }

                            break;
                        default:
                            break;
                    }
                    break;
                // Besides returning to idle, running out of ammo also ends the flame damage that
                // OnBurningMonster started from the "onatk" events.
                case GameSupport.PLAYER_ARMS.FIRE_GUN:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_firegun", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_firegun", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_firegun", true, true);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                    PlayerController.Instance.OnCancelBurningMonster();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_firegun", false, true);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                    PlayerController.Instance.OnCancelBurningMonster();
                                }
                            }

                            break;
                        default:
                            break;
                    }

                    break;
                // The thunder gun plays once per request. Running out of ammo here, or the
                // animation ending, cancels the discharge that OnDisChargingMonster started.
                case GameSupport.PLAYER_ARMS.THUNDER_GUN:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_thundergun", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_thundergun", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_thundergun", true, false);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                    PlayerController.Instance.OnCancelDisChargingMonster();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_thundergun", false, false);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                    PlayerController.Instance.OnCancelDisChargingMonster();
                                }
                            }

                            break;
                        default:
                            break;
                    }
                    break;
                // The dual pistols always start on the "down" animation. onCompleteEventTwoPistol
                // then alternates it with "atk_2pistol_up" while further presses are counted.
                case GameSupport.PLAYER_ARMS.DUAL_PISTOL:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_2pistol", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_2pistol", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_2pistol_down", true, true);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_2pistol_down", false, true);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }

                            break;
                        default:
                            break;
                    }

                    break;
                // The shotgun plays once, and this arm logs any state other than idle or attack.
                case GameSupport.PLAYER_ARMS.SHOTGUN:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_shotgun", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_shotgun", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_shotgun", true, false);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_shotgun", false, false);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        default:
                            Debug.LogError("No state: " + state);
                            break;
                    }
                    break;
                // Attack states only start the aim animation. "aim_awp" has no case in
                // onCompleteEventAwmGun, so its completion only unlocks control, and the shot
                // itself comes from OnShootingAwmGun.
                case GameSupport.PLAYER_ARMS.AWM_GUN:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_awp", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_awp", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("aim_awp", false, false);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }

                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("aim_awp", true, false);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }

                            break;
                        default:
                            Debug.LogError("No state: " + state);
                            break;
                    }
                    break;
                // The bazooka plays once per request and spawns its rocket from the gun bone on
                // "onatk". It drops no casing.
                case GameSupport.PLAYER_ARMS.BAZOOKA:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_bazoka", true, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_bazoka", false, true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_bazoka", true, false);
                                    onPlayAnimationLeg("idle", true, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            {
                                if (GamePlayUIHandle.Instance.OnGetNumberBullet(PlayerController.Instance.playerArms) > 0)
                                {
                                    onPlayAnimationBody("atk_bazoka", false, false);
                                    onPlayAnimationLeg("idle", false, true);
                                }
                                else
                                {
                                    onResetLeg();
                                    onResetBody();
                                }
                            }

                            break;
                        default:
                            Debug.LogError("No state: " + state);
                            break;
                    }
                    break;
                // Reached for any arm value not listed above; the requested state is then ignored.
                default:
                    Debug.LogError("No arm : " + PlayerController.Instance.playerArms);
                    break;
            }
        }
    }

    #endregion

    #region private event

    /// <summary>
    /// Dispatches Spine events raised by the body animation. "onatk" fires the current weapon from
    /// wherever the animation has placed it at that frame, so the shot timing is authored in the
    /// animation, not in code.
    /// </summary>
    private void onHandleEventBody(TrackEntry trackEntry, Spine.Event evt)
    {
        switch (evt.Data.Name)
        {
            case SpineEventAttack:
                switch (PlayerController.Instance.playerArms)
                {
                    // The sword has no ammo check. The controller moves the blade and runs its own
                    // hit detection at the event frame.
                    case GameSupport.PLAYER_ARMS.SWORD:
                        PlayerController.Instance.OnMoveSword();
                        PlayerController.Instance.OnDetectMonster();
                        break;
                    // The bow spawns its arrow at the fixed offset for the facing side. Its ammo
                    // was checked when the attack started, not here.
                    case GameSupport.PLAYER_ARMS.BOW:
                        {
                            Vector3 pos;
                            if (skeletonBody.FlipX)
                                pos = transform.TransformPoint(localBowLeft);
                            else
                                pos = transform.TransformPoint(localBowRight);

                            PlayerController.Instance.OnCreateBullet(pos);
                            SoundManager.Instance.OnPlaySFX("bow", 1f);
                            break;
                        }
                    // Ammo is checked again because "atk1" loops and raises this event on every
                    // cycle. Bone WorldX/WorldY are in the body skeleton's space, so transforming
                    // them through the body child's transform gives the world muzzle point.
                    case GameSupport.PLAYER_ARMS.PISTOL:
                        {
                            if (GamePlayUIHandle.Instance.OnGetNumberBullet(GameSupport.PLAYER_ARMS.PISTOL) > 0)
                            {
                                Bone bone = skeletonBody.FindBone(BoneAttackPositionGun);
                                Vector3 pos = skeletonAnimationBody.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0f));

                                PlayerController.Instance.OnCreateBullet(pos);
                                PlayerController.Instance.OnCreateBuletCartouche(skeletonBody.FlipX);
                                SoundManager.Instance.OnPlaySFX("pistol", 1f);
                            }
                            else
                            {
                                onResetLeg();
                                onResetBody();
                            }
                        }
                        break;
                    // The AK47 uses a fixed offset instead of a bone. The sound is played before
                    // the casing is created, in the reverse of the pistol's order, which makes no
                    // difference to the result.
                    case GameSupport.PLAYER_ARMS.AK47:
                        {
                            if (GamePlayUIHandle.Instance.OnGetNumberBullet(GameSupport.PLAYER_ARMS.AK47) > 0)
                            {
                                Vector3 pos;
                                if (skeletonBody.FlipX)
                                    pos = transform.TransformPoint(localAK47Left);
                                else
                                    pos = transform.TransformPoint(localAK47Right);

                                PlayerController.Instance.OnCreateBullet(pos);
                                SoundManager.Instance.OnPlaySFX("ak47", 1f);
                                PlayerController.Instance.OnCreateBuletCartouche(skeletonBody.FlipX);
                            }
                            else
                            {
                                onResetLeg();
                                onResetBody();
                            }
                        }
                        break;
                    // The gatling gun re-checks ammo each cycle like the AK47. When empty it
                    // resets both halves mid-loop instead of firing.
                    case GameSupport.PLAYER_ARMS.GATLING_GUN:
                        {
                            if (GamePlayUIHandle.Instance.OnGetNumberBullet(GameSupport.PLAYER_ARMS.GATLING_GUN) > 0)
                            {
                                Vector3 pos;
                                if (skeletonBody.FlipX)
                                    pos = transform.TransformPoint(localGatlingGunLeft);
                                else
                                    pos = transform.TransformPoint(localGatlingGunRight);

                                PlayerController.Instance.OnCreateBullet(pos);
                                SoundManager.Instance.OnPlaySFX("gatling_gun", 1f);
                                PlayerController.Instance.OnCreateBuletCartouche(skeletonBody.FlipX);
                            }
                            else
                            {
                                onResetLeg();
                                onResetBody();
                            }
                        }
                        break;
                    // The dual pistols share the single pistol's bone and sound for every shot of
                    // the down and up animations.
                    case GameSupport.PLAYER_ARMS.DUAL_PISTOL:
                        {
                            if (GamePlayUIHandle.Instance.OnGetNumberBullet(GameSupport.PLAYER_ARMS.DUAL_PISTOL) > 0)
                            {
                                Bone bone = skeletonBody.FindBone(BoneAttackPositionGun);
                                Vector3 pos = skeletonAnimationBody.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0f));

                                PlayerController.Instance.OnCreateBullet(pos);
                                SoundManager.Instance.OnPlaySFX("pistol", 1f);
                                PlayerController.Instance.OnCreateBuletCartouche(skeletonBody.FlipX);
                            }
                            else
                            {
                                onResetLeg();
                                onResetBody();
                            }

                        }
                        break;
                    // The shotgun, bazooka and AWM spawn from the gun bone without re-checking
                    // ammo. They rely on the check made when their animation was started.
                    case GameSupport.PLAYER_ARMS.SHOTGUN:
                        {
                            Bone bone = skeletonBody.FindBone(BoneAttackPositionGun);
                            Vector3 pos = skeletonAnimationBody.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0f));

                            PlayerController.Instance.OnCreateBullet(pos);
                            SoundManager.Instance.OnPlaySFX("shot_gun", 1f);
                            PlayerController.Instance.OnCreateBuletCartouche(skeletonBody.FlipX);
                        }
                        break;
                    case GameSupport.PLAYER_ARMS.BAZOOKA:
                        {
                            Bone bone = skeletonBody.FindBone(BoneAttackPositionGun);
                            Vector3 pos = skeletonAnimationBody.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0f));

                            PlayerController.Instance.OnCreateBullet(pos);
                            SoundManager.Instance.OnPlaySFX("bazooka", 1f);
                        }
                        break;
                    case GameSupport.PLAYER_ARMS.AWM_GUN:
                        {
                            Bone bone = skeletonBody.FindBone(BoneAttackPositionGun);
                            Vector3 pos = skeletonAnimationBody.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0f));

                            PlayerController.Instance.OnCreateBullet(pos);
                            SoundManager.Instance.OnPlaySFX("awp", 1f);
                            PlayerController.Instance.OnCreateBuletCartouche(skeletonBody.FlipX);
                        }
                        break;
                    // The flame re-checks ammo each cycle. It passes the muzzle point to
                    // OnBurningMonster while firing, and cancels the burn when empty so no flame
                    // damage is left running.
                    case GameSupport.PLAYER_ARMS.FIRE_GUN:
                        {
                            if (GamePlayUIHandle.Instance.OnGetNumberBullet(GameSupport.PLAYER_ARMS.FIRE_GUN) > 0)
                            {
                                Vector3 pos;
                                if (skeletonBody.FlipX)
                                    pos = transform.TransformPoint(localFireGunLeft);
                                else
                                    pos = transform.TransformPoint(localFireGunRight);
                                PlayerController.Instance.OnBurningMonster(pos);
                            }
                            else
                            {
                                onResetLeg();
                                onResetBody();
                                PlayerController.Instance.OnCancelBurningMonster();
                            }
                        }
                        break;
                    // The thunder gun uses its own bone, BoneAttackPositionThunderGun, for the
                    // discharge origin.
                    case GameSupport.PLAYER_ARMS.THUNDER_GUN:
                        {
                            Bone bone = skeletonBody.FindBone(BoneAttackPositionThunderGun);
                            Vector3 pos = skeletonAnimationBody.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0f));

                            PlayerController.Instance.OnDisChargingMonster(pos);
                            SoundManager.Instance.OnPlaySFX("thunder_gun", 1f);
                        }
                        break;
                    // Damage is dealt inside onAttackNuclearGun, which recomputes the same offset
                    // as its ray origin from the facing flag passed here.
                    case GameSupport.PLAYER_ARMS.NUCLEAR_GUN:
                        {
                            Vector3 pos;
                            if (skeletonBody.FlipX)
                            {
                                pos = transform.TransformPoint(localNuclearGunLeft);
                                onAttackNuclearGun(true);
                            }
                            else
                            {
                                pos = transform.TransformPoint(localNuclearGunRight);
                                onAttackNuclearGun(false);
                            }

                            SoundManager.Instance.OnPlaySFX("laser_gun", 1f);
                        }
                        break;
                    default:
                        break;
                }

                // Runs after every "onatk" of any weapon, including the sword and the branches
                // that just reset for lack of ammo, so GamePlayUIHandle sees one attack per event.
                GamePlayUIHandle.Instance.OnAttack(PlayerController.Instance.playerArms, false);
                break;
            case SpineEventOnDie:
                SoundManager.Instance.OnPlaySFX("die", 1f);
                break;
            case SpineEventOnSound:
                SoundManager.Instance.OnPlaySFX("z_hit1", 1f);
                break;
            // The body's "onwin" event tells ListMonsterHandle to play the monsters' death
            // animation during the victory animation.
            case SpinEventOnWin:
                ListMonsterHandle.Instance.OnPlayAnimationDead();
                break;
        }
    }

    /// <summary>
    /// Runs as each body animation begins. "incom" snaps the player root to the world origin before
    /// the entry plays. Each sword swing plays its sound at its start rather than on "onatk".
    /// </summary>
    private void onStartEventBody(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "win":
                GamePlayUIHandle.Instance.OnLockJoyStick();
                SoundManager.Instance.OnStopBGM("bgm_ingame");
                SoundManager.Instance.OnPlaySFX("ig_victory", 1f);
                break;
            case "incom":
                transform.position = Vector3.zero;
                break;
            case "hit1":
                SoundManager.Instance.OnPlaySFX("katana", 1f);
                break;
            case "hit2":
                SoundManager.Instance.OnPlaySFX("katana", 1f);
                break;
            case "hit3":
                SoundManager.Instance.OnPlaySFX("katana", 1f);
                break;
        }
    }

    /// <summary>
    /// Any name containing "drop" means a weapon swap has reached its midpoint, so the pickup
    /// animation starts. "die" and "win" end the round. Any other completion goes to the handler of
    /// the currently held weapon, which matches only that weapon's names, then control is unlocked.
    /// Spine raises Complete at the end of every cycle of a looping animation, so looping attacks
    /// reach their handlers once per cycle.
    /// </summary>
    private void onCompleteEventBody(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name.IndexOf("drop") < 0)
        {
            if (trackEntry.Animation.Name == "die")
            {
                PlayerController.Instance.OnGameOver();
                SoundManager.Instance.OnStopBGM("bgm_ingame");
                SoundManager.Instance.OnPlaySFX("ig_fail", 1f);
            }
            else if (trackEntry.Animation.Name == "win")
            {
                // The rank comes from GameAnalys at the moment the win animation finishes.
                GamePlayUIHandle.Instance.OnGameWin(GameAnalys.Instance.rank);
                PlayerController.Instance.OnGameWin();
            }
            else
            {
                switch (PlayerController.Instance.playerArms)
                {
                    case GameSupport.PLAYER_ARMS.AK47:
                        onCompleteEventAK47(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.BAZOOKA:
                        onCompleteEventBazoka(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.BOW:
                        onCompleteEventBow(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.FIRE_GUN:
                        onCompleteEventFireGun(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.GATLING_GUN:
                        onCompleteEventGatlingGun(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.PISTOL:
                        onCompleteEventPistol(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.SHOTGUN:
                        onCompleteEventShotGun(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.AWM_GUN:
                        onCompleteEventAwmGun(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.SWORD:
                        onCompleteEventSword(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.THUNDER_GUN:
                        onCompleteEventThunderGun(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.DUAL_PISTOL:
                        onCompleteEventTwoPistol(trackEntry);
                        break;
                    case GameSupport.PLAYER_ARMS.NUCLEAR_GUN:
                        onCompleEventNuclearGun(trackEntry);
                        break;
                }

                // Unlocks control after every completion that is not a drop, death or win,
                // including each cycle of a looping attack and completions the weapon handler
                // ignored.
                GamePlayUIHandle.Instance.OnUnLockControl();
            }
        }
        else
        {
            onUseNewArm();
        }
    }

    /// <summary>
    /// Completing a pickup animation tells PlayerController the swap finished, passing the facing.
    /// A finished attack returns both halves to idle and clears both attack flags. Every weapon
    /// handler below follows this shape with its own names.
    /// </summary>
    private void onCompleteEventAwmGun(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_awp":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_awp":
                {
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                }
                break;
        }
    }

    /// <summary>
    /// The pickup name "use_shortgun" must match the one played in onUseNewArm for the swap to be
    /// reported.
    /// </summary>
    private void onCompleteEventShotGun(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_shortgun":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_shotgun":
                {
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                }
                break;
        }
    }

    private void onCompleteEventBazoka(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_bazoka":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_bazoka":
                {
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                }
                break;
        }
    }

    private void onCompleEventNuclearGun(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_laser":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_laser":
                {
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                }
                break;
        }
    }
    /// <summary>
    /// Alternates "down" and "up" while presses were counted during the last cycle, clearing the
    /// counts so each new press buys one more cycle. Example: one press during "down" sets the
    /// count to 1, "up" plays and the count goes to 0; with no press during "up", both halves
    /// return to idle.
    /// </summary>
    private void onCompleteEventTwoPistol(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_2pistol":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_2pistol_down":
                {
                    if (PlayerController.Instance.countAttackLeft > 0 || PlayerController.Instance.countAttackRight > 0)
                    {
                        PlayerController.Instance.countAttackLeft = 0;
                        PlayerController.Instance.countAttackRight = 0;
                        // Facing is kept from the body skeleton. Because the name differs from the
                        // current one, onPlayAnimationBody restarts from the setup pose.
                        onPlayAnimationBody("atk_2pistol_up", skeletonBody.FlipX, true);
                    }
                    else
                    {
                        onResetLeg();
                        onResetBody();
                        PlayerController.Instance.isAttackLeft = false;
                        PlayerController.Instance.isAttackRight = false;
                    }
                }
                break;
            case "atk_2pistol_up":
                {
                    if (PlayerController.Instance.countAttackLeft > 0 || PlayerController.Instance.countAttackRight > 0)
                    {
                        PlayerController.Instance.countAttackLeft = 0;
                        PlayerController.Instance.countAttackRight = 0;
                        onPlayAnimationBody("atk_2pistol_down", skeletonBody.FlipX, true);
                    }
                    else
                    {
                        onResetLeg();
                        onResetBody();
                        PlayerController.Instance.isAttackLeft = false;
                        PlayerController.Instance.isAttackRight = false;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Resets only once isAttacking is false. Otherwise the looping animation simply carries on,
    /// and the attack flags are left as they are.
    /// </summary>
    private void onCompleteEventGatlingGun(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_gatling":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_gatling":
                {
                    if (!PlayerController.Instance.isAttacking)
                    {
                        onResetLeg();
                        onResetBody();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The thunder gun's discharge is cancelled when its single attack animation ends, as well as
    /// when ammo runs out at the start.
    /// </summary>
    private void onCompleteEventThunderGun(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_thundergun":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_thundergun":
                {
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                    PlayerController.Instance.OnCancelDisChargingMonster();
                }
                break;
        }
    }

    /// <summary>
    /// Ending the flame stops the burn effect too, but only after the player stops attacking; while
    /// held, the loop continues.
    /// </summary>
    private void onCompleteEventFireGun(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_firegun":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_firegun":
                {
                    if (!PlayerController.Instance.isAttacking)
                    {
                        onResetLeg();
                        onResetBody();
                        PlayerController.Instance.OnCancelBurningMonster();
                        PlayerController.Instance.isAttackLeft = false;
                        PlayerController.Instance.isAttackRight = false;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Stops at a cycle end either when the attack is released or when ammo for the AK47 has
    /// reached zero while still held. Both branches do the same reset.
    /// </summary>
    private void onCompleteEventAK47(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_ak47":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_ak47":
                {
                    if (!PlayerController.Instance.isAttacking)
                    {
                        onResetLeg();
                        onResetBody();
                        PlayerController.Instance.isAttackLeft = false;
                        PlayerController.Instance.isAttackRight = false;
                    }
                    else if (GamePlayUIHandle.Instance.OnGetNumberBullet(GameSupport.PLAYER_ARMS.AK47) <= 0)
                    {
                        onResetLeg();
                        onResetBody();
                        PlayerController.Instance.isAttackLeft = false;
                        PlayerController.Instance.isAttackRight = false;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The bow always returns to idle after one shot animation.
    /// </summary>
    private void onCompleteEventBow(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use_bow":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk_bow":
                {
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                }
                break;
        }
    }

    /// <summary>
    /// Runs the body side of the sword combo. "hit1" moves to "hit2" if any attack was counted,
    /// "hit2" moves to "hit3" only if a count exceeds 1, and "hit3" always ends. Example:
    /// countAttackLeft 2 gives hit1, hit2, hit3, while a count of 1 stops after hit2.
    /// </summary>
    private void onCompleteEventSword(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "hit1":
                {
                    if (PlayerController.Instance.countAttackLeft > 0 || PlayerController.Instance.countAttackRight > 0)
                    {
                        // Direction comes from playerBodyState. If it is neither attack state,
                        // nothing new is started here.
                        if (PlayerController.Instance.playerBodyState == GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT)
                            onPlayAnimationBody("hit2", true, false);
                        else
                            if (PlayerController.Instance.playerBodyState == GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT)
                            onPlayAnimationBody("hit2", false, false);

                    }
                    else
                    {
                        onResetLeg();
                        onResetBody();
                        PlayerController.Instance.isAttackLeft = false;
                        PlayerController.Instance.isAttackRight = false;
                    }
                }
                break;

            case "hit2":
                if (PlayerController.Instance.countAttackLeft > 1 || PlayerController.Instance.countAttackRight > 1)
                {
                    if (PlayerController.Instance.playerBodyState == GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT)
                        onPlayAnimationBody("hit3", true, false);
                    else if (PlayerController.Instance.playerBodyState == GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT)
                        onPlayAnimationBody("hit3", false, false);

                }
                else
                {
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                }
                break;
            case "hit3":
                {
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                    break;
                }
            // "use" is the sword's pickup animation played by onUseNewArm.
            case "use":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            // Completion of the entry animation puts both states at idle facing right before
            // resetting, so the resets play right-facing idles. The game is then started. This
            // case is only reached while the held arm is the sword, since dispatch is by weapon.
            case "incom":
                {
                    PlayerController.Instance.playerLegState = GameSupport.PLAYER_LEG_STATE.IDE_RIGHT;
                    PlayerController.Instance.playerBodyState = GameSupport.PLAYER_BODY_STATE.IDE_RIGHT;
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                    PlayerController.Instance.OnStartGame();
                    break;
                }
        }
    }

    /// <summary>
    /// "atk1" loops. At each cycle end, presses counted during that cycle are cleared and the loop
    /// is left running; a cycle with no presses returns to idle.
    /// </summary>
    private void onCompleteEventPistol(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "use1":
                PlayerController.Instance.OnUseNewArmSuccess(skeletonBody.FlipX);
                break;
            case "atk1":
                if (PlayerController.Instance.countAttackLeft > 0 || PlayerController.Instance.countAttackRight > 0)
                {
                    PlayerController.Instance.countAttackLeft = 0;
                    PlayerController.Instance.countAttackRight = 0;
                }
                else
                {
                    onResetLeg();
                    onResetBody();
                    PlayerController.Instance.isAttackLeft = false;
                    PlayerController.Instance.isAttackRight = false;
                }
                break;
        }
    }
    #endregion

    #region event leg

    /// <summary>
    /// Leg events only play footsteps, using the event name itself as the sound name.
    /// </summary>
    private void onHandleEventLeg(TrackEntry trackEntry, Spine.Event evt)
    {
        switch (evt.Data.Name)
        {
            case SpineEventFootStep:
                SoundManager.Instance.OnPlaySFX(SpineEventFootStep, 1f);
                break;
        }
    }

    /// <summary>
    /// Mirrors the sword combo on the legs with the same count thresholds. Direction comes from
    /// playerLegState, and a finished step returns only the legs to idle, leaving the body to its
    /// own complete handler.
    /// </summary>
    private void onCompleteEventLeg(Spine.TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "hit1":
                if (PlayerController.Instance.countAttackLeft > 0 || PlayerController.Instance.countAttackRight > 0)
                {
                    if (PlayerController.Instance.playerLegState == GameSupport.PLAYER_LEG_STATE.ATTACK_LEFT)
                        onPlayAnimationLeg("hit2", true, false);
                    else if (PlayerController.Instance.playerLegState == GameSupport.PLAYER_LEG_STATE.ATTACK_RIGHT)
                        onPlayAnimationLeg("hit2", false, false);
                }
                else
                {
                    onResetLeg();
                }
                break;

            case "hit2":
                if (PlayerController.Instance.countAttackLeft > 1 || PlayerController.Instance.countAttackRight > 1)
                {
                    if (PlayerController.Instance.playerLegState == GameSupport.PLAYER_LEG_STATE.ATTACK_LEFT)
                        onPlayAnimationLeg("hit3", true, false);
                    else if (PlayerController.Instance.playerLegState == GameSupport.PLAYER_LEG_STATE.ATTACK_RIGHT)
                        onPlayAnimationLeg("hit3", false, false);
                }
                else
                {
                    onResetLeg();
                }
                break;
            case "hit3":
                onResetLeg();
                break;
        }
    }

    #endregion

    #region private method

    /// <summary>
    /// Deals laser damage along a horizontal line in the facing direction. The damage value comes
    /// from GameManager's bullet model for the laser. RaycastAll keeps going past the first
    /// collider, so every target in line is hit.
    /// </summary>
    private void onAttackNuclearGun(bool isLeft)
    {
        ModelBullet modelBullet = GameManager.Instance.OnGetModelBullet(GameSupport.PLAYER_ARMS.NUCLEAR_GUN);
        if(isLeft)
        {
           // The ray starts at the same muzzle offset used by the event handler. Debug.DrawRay
           // only draws in the editor and has no effect on hits.
           Ray2D ray2d = new Ray2D(transform.TransformPoint(localNuclearGunLeft),Vector3.left);
            Debug.DrawRay(ray2d.origin,ray2d.direction * 1000f,Color.red);

            // Casts up to 1000 units on the layers in layerCast only.
            RaycastHit2D[] hits = Physics2D.RaycastAll(ray2d.origin, Vector2.left, 1000f, layerCast.value);
            if (hits.Length > 0)
            {
                for(int i =0;i<hits.Length;i++)
                {
                    if (hits[i].collider!=null)
                    {
                        // Only targets whose transform x lies strictly between the camera's min
                        // and max X take damage; the check uses the object's position, not the hit
                        // point. Example: with minCameraX -5 and maxCameraX 5, a monster whose
                        // transform sits at x 6 is skipped even if the ray touched its collider.
                        if(hits[i].transform.position.x < CameraHandle.Instance.maxCameraX)
                        {
                            if (hits[i].transform.position.x > CameraHandle.Instance.minCameraX)
                            {
                                // A MonsterHandle is tried first and BossHandle only when none is
                                // found. Colliders with neither component are passed over. The
                                // flag passed is false for a leftward shot.
                                MonsterHandle monster = hits[i].transform.GetComponent<MonsterHandle>();
                                if (monster != null)
                                {
                                    monster.OnHitNuclearGun(modelBullet.damage, false);
                                }
                                else
                                {
                                    BossHandle boss = hits[i].transform.GetComponent<BossHandle>();
                                    if (boss != null)
                                    {
                                        boss.OnHitNuclearGun(modelBullet.damage, false);
                                    }
                                }
                            }
                        }
                       
                    }
                }
            }
        }
        else
        {
            // Same as the left branch, with a rightward ray, and true is passed to
            // OnHitNuclearGun.
            Ray2D ray2d = new Ray2D(transform.TransformPoint(localNuclearGunRight), Vector3.right);
            Debug.DrawRay(ray2d.origin, ray2d.direction * 1000f, Color.red);

            RaycastHit2D[] hits = Physics2D.RaycastAll(ray2d.origin, Vector2.right, 1000f, layerCast.value);
            if (hits.Length > 0)
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider != null)
                    {
                        if (hits[i].transform.position.x < CameraHandle.Instance.maxCameraX)
                        {
                            if (hits[i].transform.position.x > CameraHandle.Instance.minCameraX)
                            {
                                MonsterHandle monster = hits[i].transform.GetComponent<MonsterHandle>();
                                if (monster != null)
                                {
                                    monster.OnHitNuclearGun(modelBullet.damage, true);
                                }
                                else
                                {
                                    BossHandle boss = hits[i].transform.GetComponent<BossHandle>();
                                    if (boss != null)
                                    {
                                        boss.OnHitNuclearGun(modelBullet.damage, true);
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }
    }


    /// <summary>
    /// Plays the pickup animation of the weapon PlayerController now holds. The per-weapon complete
    /// handler then calls OnUseNewArmSuccess. An unlisted arm plays nothing, so no success is
    /// reported.
    /// </summary>
    private void onUseNewArm()
    {
        switch (PlayerController.Instance.playerArms)
        {
            case GameSupport.PLAYER_ARMS.SWORD:
                onPlayAnimationBody("use", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.PISTOL:
                onPlayAnimationBody("use1", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.BOW:
                onPlayAnimationBody("use_bow", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.AK47:
                onPlayAnimationBody("use_ak47", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.FIRE_GUN:
                onPlayAnimationBody("use_firegun", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.THUNDER_GUN:
                onPlayAnimationBody("use_thundergun", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.GATLING_GUN:
                onPlayAnimationBody("use_gatling", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.DUAL_PISTOL:
                onPlayAnimationBody("use_2pistol", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.SHOTGUN:
                onPlayAnimationBody("use_shortgun", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.AWM_GUN:
                onPlayAnimationBody("use_awp", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.BAZOOKA:
                onPlayAnimationBody("use_bazoka", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.NUCLEAR_GUN:
                onPlayAnimationBody("use_laser", skeletonBody.FlipX, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears the press count and flag for whichever side was attacking, then picks the idle side
    /// from the leg state and replays through OnSetAnimationBody. Example: body ATTACK_LEFT with
    /// legs RUN_RIGHT clears the left count and flag, sets IDE_RIGHT and plays the held weapon's
    /// idle facing right. If the legs are in any other state, the body idles toward the side it
    /// attacked.
    /// </summary>
    private void onResetBody()
    {
        switch (PlayerController.Instance.playerBodyState)
        {
            case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                PlayerController.Instance.countAttackLeft = 0;
                PlayerController.Instance.isAttackLeft = false;

                PlayerController.Instance.playerBodyState = GameSupport.PLAYER_BODY_STATE.IDE_LEFT;
                break;
            case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                PlayerController.Instance.countAttackRight = 0;
                PlayerController.Instance.isAttackRight = false;

                PlayerController.Instance.playerBodyState = GameSupport.PLAYER_BODY_STATE.IDE_RIGHT;
                break;
        }

        // The legs decide the body's idle direction, so a player who turned around mid-attack
        // idles toward where they are moving.
        if (PlayerController.Instance.playerLegState == GameSupport.PLAYER_LEG_STATE.RUN_LEFT || PlayerController.Instance.playerLegState == GameSupport.PLAYER_LEG_STATE.IDE_LEFT)
        {
            PlayerController.Instance.playerBodyState = GameSupport.PLAYER_BODY_STATE.IDE_LEFT;
        }
        else if (PlayerController.Instance.playerLegState == GameSupport.PLAYER_LEG_STATE.RUN_RIGHT || PlayerController.Instance.playerLegState == GameSupport.PLAYER_LEG_STATE.IDE_RIGHT)
        {
            PlayerController.Instance.playerBodyState = GameSupport.PLAYER_BODY_STATE.IDE_RIGHT;
        }
        OnSetAnimationBody(PlayerController.Instance.playerBodyState);
    }

    /// <summary>
    /// While isAttacking is true, only leg attack states become idle on the same side, so running
    /// legs keep running under a firing body. Otherwise the legs become idle on the body's facing
    /// side, which also stops a run.
    /// </summary>
    private void onResetLeg()
    {
        if (PlayerController.Instance.isAttacking == true)
        {
            switch (PlayerController.Instance.playerLegState)
            {
                case GameSupport.PLAYER_LEG_STATE.ATTACK_LEFT:
                    PlayerController.Instance.playerLegState = GameSupport.PLAYER_LEG_STATE.IDE_LEFT;
                    break;
                case GameSupport.PLAYER_LEG_STATE.ATTACK_RIGHT:
                    PlayerController.Instance.playerLegState = GameSupport.PLAYER_LEG_STATE.IDE_RIGHT;
                    break;
            }

            OnSetAnimationLeg(PlayerController.Instance.playerLegState);
        }
        else
        {
            if (skeletonAnimationBody.Skeleton.FlipX == true)
            {
                PlayerController.Instance.playerLegState = GameSupport.PLAYER_LEG_STATE.IDE_LEFT;
            }
            else
            {
                PlayerController.Instance.playerLegState = GameSupport.PLAYER_LEG_STATE.IDE_RIGHT;
            }
            OnSetAnimationLeg(PlayerController.Instance.playerLegState);
        }
    }

    /// <summary>
    /// The animation is restarted only when the requested name differs from track 0's current one,
    /// so repeated idle or attack requests don't restart a running loop. A repeat request only
    /// updates facing. On a change, the skeleton is put back in its setup pose and the tracks are
    /// cleared, so bones keyed by the old animation don't carry over. FlipX is applied every time.
    /// </summary>
    private void onPlayAnimationBody(string animationName, bool FlipX, bool loop = true)
    {

        if (skeletonAnimationBody.AnimationName != animationName)
        {
            skeletonAnimationBody.Skeleton.SetToSetupPose();
            animationStateBody.ClearTracks();
            animationStateBody.SetAnimation(0, animationName, loop);
        }

        skeletonBody.FlipX = FlipX;
    }

    /// <summary>
    /// Replaces the track 0 animation without a setup-pose reset or track clear, and writes FlipX
    /// only when it changes.
    /// </summary>
    private void onPlayAnimationLeg(string animationName, bool FlipX, bool loop = true)
    {
        if (skeletonAnimationLeg.AnimationName != animationName)
        {
            animationStateLeg.SetAnimation(0, animationName, loop);
        }

        if (skeletonLeg.FlipX != FlipX)
        {
            skeletonLeg.FlipX = FlipX;
        }
    }
    #endregion
}
