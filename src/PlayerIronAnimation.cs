/*
 * Drives a mech suit drawn as two Spine skeletons, a body and legs found as child objects, and
 * turns their animation events into gameplay. The public OnSet methods map player states to
 * animation names and facing. Spine callbacks react to animation starts, completions and keyed
 * events: attack keys fire gatling bullets or start a sword sweep, and completions of one-shot
 * animations return both parts to idle through onResetLeg and onResetBody. Facing is stored in
 * each skeleton's FlipX, and the body's value is the one the rest of the code reads. Shared state
 * lives on PlayerController, which these methods both read and write, so the order in which the
 * reset helpers run matters.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class PlayerIronAnimation : MonoBehaviour
{
    SkeletonAnimation skeletonAnimationBody;
    SkeletonAnimation skeletonAnimationLeg;

    MeshRenderer meshRendererBody;
    MeshRenderer meshRendererLeg;

    AnimationState animationStateBody;
    AnimationState animationStateLeg;

    Skeleton skeletonBody;
    Skeleton skeletonLeg;

    /// <summary>
    /// Names of events keyed inside the Spine animations; they must match the event names in the
    /// skeleton data, or the cases below never run.
    /// </summary>
    const string SpineEventAttack = "onatk";
    const string SpineEventOnDie = "ondie";
    const string SpineEventFootStep = "footstep";
    const string SpineEventOnWin = "onwin";

    /// <summary>
    /// Local muzzle points for the two gatling barrels, mirrored on x for the left-facing pose;
    /// each attack event fires one bullet from each.
    /// </summary>
    Vector3 localGatlingGunDownRight = new Vector3(0.85f, 0.6f, 0);
    Vector3 localGatlingGunDownLeft = new Vector3(-0.85f, 0.6f, 0);

    Vector3 localGatlingGunUpRight = new Vector3(1.7f, 0.87f, 0);
    Vector3 localGatlingGunUpLeft = new Vector3(-1.7f, 0.87f, 0);

    /// <summary>
    /// True when the body skeleton is flipped, which is how the left-facing pose is drawn; the
    /// leg's flip is set separately and is not consulted.
    /// </summary>
    public bool isLeft
    {
        get
        {
            return skeletonAnimationBody.Skeleton.FlipX;
        }
    }

    void Awake()
    {
        // Children are looked up by name, so renaming PlayerIronBody or PlayerIronLeg in the
        // hierarchy breaks Awake.
        skeletonAnimationBody = transform.FindChild("PlayerIronBody").GetComponent<SkeletonAnimation>();
        skeletonAnimationLeg = transform.FindChild("PlayerIronLeg").GetComponent<SkeletonAnimation>();

        meshRendererBody = transform.FindChild("PlayerIronBody").GetComponent<MeshRenderer>();
        meshRendererLeg = transform.FindChild("PlayerIronLeg").GetComponent<MeshRenderer>();
    }

    void Start()
    {
        // These are read in Start, which Unity runs after every Awake, so the SkeletonAnimation
        // components have already built their state and skeleton.
        animationStateBody = skeletonAnimationBody.state;
        animationStateLeg = skeletonAnimationLeg.state;

        skeletonBody = skeletonAnimationBody.skeleton;
        skeletonLeg = skeletonAnimationLeg.skeleton;

        animationStateBody.Complete += onCompleteEventBody;
        animationStateBody.Start += onStartEventBody;
        animationStateBody.Event += onHandleEventBody;

        animationStateLeg.Complete += onCompleteEventLeg;
        animationStateLeg.Event += onHandleEventLeg;

        // Both parts start hidden; OnShow is what makes the mech appear.
        OnRestart();
    }

    void onHandleEventLeg(TrackEntry trackEntry, Spine.Event evt)
    {
        switch (evt.Data.Name)
        {
            case SpineEventFootStep:
                SoundManager.Instance.OnPlaySFX("iron_footstep");
                break;
            case SpineEventOnWin:
                // A win event keyed on the leg track makes every monster play its death animation.
                ListMonsterHandle.Instance.OnPlayAnimationDead();
                break;
        }
    }

    void onCompleteEventLeg(TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            // The leg intro always ends in idle facing right, whatever the body does.
            case "income":
                PlayerController.Instance.OnSetAnimationLeg(GameSupport.PLAYER_LEG_STATE.IDE_RIGHT);
                break;
        }
    }

    void onStartEventBody(TrackEntry trackEntry)
    {
        switch(trackEntry.Animation.Name)
        {
            case "win":
                // Win is handled when the animation starts: input is locked and the music is
                // swapped for the victory sound, while the result screen waits for the completion
                // handler below.
                GamePlayUIHandle.Instance.OnLockJoyStick();
                SoundManager.Instance.OnStopBGM("bgm_ingame");
                SoundManager.Instance.OnPlaySFX("ig_victory");
                break;
            case "hit":
                SoundManager.Instance.OnPlaySFX("katana");
                break;
        }
    }

    void onCompleteEventBody(TrackEntry trackEntry)
    {
        // Spine raises Complete at the end of every loop of a looping animation, not only for
        // one-shot ones, so the branch below also runs repeatedly while idle, run or atk loops.
        if(trackEntry.Animation.Name == "win")
        {
            GamePlayUIHandle.Instance.OnGameWin(GameAnalys.Instance.rank);
            PlayerController.Instance.OnGameWin();
        }
        else
        {
            switch (PlayerController.Instance.playerArms)
            {
                case GameSupport.PLAYER_ARMS.SWORD:
                    onCompleteEventSword(trackEntry);
                    break;
                case GameSupport.PLAYER_ARMS.GATLING_GUN:
                    onCompleteEventGatling(trackEntry);
                    break;
            }
            // Every completion other than win unlocks control, whatever arm is held.
            GamePlayUIHandle.Instance.OnUnLockControl();
        }
    }

    void onCompleteEventGatling(TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "income":
                // The gatling intro ends in the idle that matches the current body facing, for
                // both parts.
                if (!isLeft)
                {
                    PlayerController.Instance.OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE.IDE_RIGHT);
                    PlayerController.Instance.OnSetAnimationLeg(GameSupport.PLAYER_LEG_STATE.IDE_RIGHT);
                }
                else
                {
                    PlayerController.Instance.OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE.IDE_LEFT);
                    PlayerController.Instance.OnSetAnimationLeg(GameSupport.PLAYER_LEG_STATE.IDE_LEFT);
                }
                break;
            case "atk":
                // atk loops, so this check runs at the end of each cycle; the mech keeps firing
                // until the controller stops attacking, then returns to idle at the next cycle
                // end.
                if (!PlayerController.Instance.isAttacking)
                {
                    onResetLeg();
                    onResetBody();
                }
                break;
            case "use_gatling":
                if (!isLeft)
                {
                    PlayerController.Instance.OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE.IDE_RIGHT);
                }
                else {
                    PlayerController.Instance.OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE.IDE_LEFT);
                }
                break;
            case "die":
                // Outside game over, the death only ends the mech: the controller's
                // OnShowPlayerAnimation is called and both skeletons are hidden. During game over
                // the controller's OnGameOver is called instead.
                if (GameManager.Instance.gameState != GameSupport.GAME_STATE.GAMEOVER)
                {
                    PlayerController.Instance.OnShowPlayerAnimation();
                    skeletonAnimationLeg.gameObject.SetActive(false);
                    skeletonAnimationBody.gameObject.SetActive(false);
                }
                else
                {
                    PlayerController.Instance.OnGameOver();
                }
                break;
        }
    }

    void onCompleteEventSword(TrackEntry trackEntry)
    {
        switch (trackEntry.Animation.Name)
        {
            case "income":
                PlayerController.Instance.OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE.IDE_RIGHT);
                GamePlayUIHandle.Instance.OnUnLockControl();
                break;
            case "use":
                if (isLeft)
                {
                    PlayerController.Instance.OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE.IDE_LEFT);
                }
                else
                {
                    PlayerController.Instance.OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE.IDE_RIGHT);
                }
                GamePlayUIHandle.Instance.OnUnLockControl();
                break;
            case "hit":
                // The leg is reset first because onResetBody derives the body state from the leg
                // state it leaves behind.
                onResetLeg();
                onResetBody();
                GamePlayUIHandle.Instance.OnUnLockControl();
                break;
            case "die":
                if (GameManager.Instance.gameState != GameSupport.GAME_STATE.GAMEOVER)
                {
                    PlayerController.Instance.OnShowPlayerAnimation();
                    skeletonAnimationLeg.gameObject.SetActive(false);
                    skeletonAnimationBody.gameObject.SetActive(false);
                }
                else
                {
                    PlayerController.Instance.OnGameOver();
                }
                break;
        }
    }

    void onHandleEventBody(TrackEntry trackEntry, Spine.Event evt)
    {
        switch (evt.Data.Name)
        {
            case SpineEventAttack:
                switch (PlayerController.Instance.playerArms)
                {
                    case GameSupport.PLAYER_ARMS.GATLING_GUN:
                        // Attack keys are ignored unless the game is in PLAYING, so an animation
                        // that is still running after a win or loss spawns nothing.
                        if (GameManager.Instance.gameState == GameSupport.GAME_STATE.PLAYING)
                        {
                            Vector3 up;
                            Vector3 down;

                            if (skeletonBody.FlipX)
                            {
                                up = transform.TransformPoint(localGatlingGunUpLeft);
                                down = transform.TransformPoint(localGatlingGunDownLeft);
                            }
                            else
                            {
                                up = transform.TransformPoint(localGatlingGunUpRight);
                                down = transform.TransformPoint(localGatlingGunDownRight);
                            }
                            // Each attack key fires two bullets, lower barrel first, and ejects
                            // two cartridges toward the facing side.
                            PlayerController.Instance.OnCreateBulletIron(down);
                            PlayerController.Instance.OnCreateBulletIron(up);

                            SoundManager.Instance.OnPlaySFX("gatling_gun");

                            PlayerController.Instance.OnCreateBuletCartouche(skeletonBody.FlipX);
                            PlayerController.Instance.OnCreateBuletCartouche(skeletonBody.FlipX);
                        }
                        break;
                    case GameSupport.PLAYER_ARMS.SWORD:
                        if (GameManager.Instance.gameState == GameSupport.GAME_STATE.PLAYING)
                        {
                            // For the sword, the key calls the controller's OnMoveSword and then
                            // OnDetectMonster; no projectile is spawned here.
                            PlayerController.Instance.OnMoveSword();
                            PlayerController.Instance.OnDetectMonster();
                        }
                        break;
                }
                break;
            case SpineEventOnDie:
                SoundManager.Instance.OnPlaySFX("die");
                break;
        }
    }

    #region public function
    /// <summary>
    /// Makes the mech appear with its one-shot intro on both parts; the completion handlers then
    /// move it to idle. The given sorting orders are applied directly to the two renderers.
    /// </summary>
    public void OnShow(int layerBody, int layerLeg, bool _isLeft)
    {
        skeletonAnimationBody.gameObject.SetActive(true);
        skeletonAnimationLeg.gameObject.SetActive(true);
        onPlayAnimationLeg("income", _isLeft, false);
        onPlayAnimationBody("income", _isLeft, false);
        OnSetLayer(layerBody, layerLeg);
    }

    /// <summary>
    /// Plays the one-shot death on both parts with the body's facing; the die completion decides
    /// whether the mech is hidden or the game ends.
    /// </summary>
    public void OnHide()
    {
        onPlayAnimationBody("die", skeletonBody.FlipX, false);
        onPlayAnimationLeg("die", skeletonBody.FlipX, false);
    }

    /// <summary>
    /// Plays the one-shot arm-handling animation for the given arm type, and its completion returns
    /// the body to idle. Control is unlocked right away, not after the animation.
    /// </summary>
    public void OnDropArm(GameSupport.PLAYER_ARMS type)
    {
        switch(type)
        {
            case GameSupport.PLAYER_ARMS.SWORD:
                onPlayAnimationBody("use", skeletonBody.FlipX, false);
                break;
            case GameSupport.PLAYER_ARMS.GATLING_GUN:
                onPlayAnimationBody("use_gatling", skeletonBody.FlipX, false);
                break;
        }
        GamePlayUIHandle.Instance.OnUnLockControl();
    }

    /// <summary>
    /// Body and leg both play win once; the body's start and completion callbacks lock input,
    /// switch the sound and show the result screen.
    /// </summary>
    public void OnGameWin()
    {
        onPlayAnimationBody("win", skeletonBody.FlipX, false);
        onPlayAnimationLeg("win", skeletonBody.FlipX, false);
    }

    public int OnGetSortingLayerLeg()
    {
        return meshRendererLeg.sortingOrder;
    }

    public int OnGetSortingLayerBody()
    {
        return meshRendererBody.sortingOrder;
    }

    public void OnSetLayer(int bodyLayer, int legLayer)
    {
        meshRendererBody.sortingOrder = bodyLayer;
        meshRendererLeg.sortingOrder = legLayer;
    }
    
    /// <summary>
    /// Leg states not listed here, such as the attack states, leave the current leg animation
    /// untouched.
    /// </summary>
    public void OnSetAnimationLeg(GameSupport.PLAYER_LEG_STATE state)
    {
        switch (state)
        {
            case GameSupport.PLAYER_LEG_STATE.IDE_LEFT:
                onPlayAnimationLeg("idle", true);
                break;
            case GameSupport.PLAYER_LEG_STATE.IDE_RIGHT:
                onPlayAnimationLeg("idle", false);
                break;
            case GameSupport.PLAYER_LEG_STATE.RUN_LEFT:
                onPlayAnimationLeg("run", true);
                break;
            case GameSupport.PLAYER_LEG_STATE.RUN_RIGHT:
                onPlayAnimationLeg("run", false);
                break;
            case GameSupport.PLAYER_LEG_STATE.DEAD:
                if (isLeft)
                {
                    onPlayAnimationLeg("die", true, false);
                }
                else {
                    onPlayAnimationLeg("die", false, false);
                }
                
                break;
        }
    }

    /// <summary>
    /// Animation names depend on the held arm. The sword attack plays hit once on body and leg
    /// together, while the gatling attack loops atk on the body only and leaves the legs free to
    /// run. Any other arm plays nothing.
    /// </summary>
    public void OnSetAnimationBody(GameSupport.PLAYER_BODY_STATE state, bool loop = true)
    {
        if (state == GameSupport.PLAYER_BODY_STATE.DEAD)
        {
            if (isLeft)
            {
                onPlayAnimationBody("die", true, false);
            }
            else
            {
                onPlayAnimationBody("die", false, false);
            }
        }
        else
        {
            switch (PlayerController.Instance.playerArms)
            {
                case GameSupport.PLAYER_ARMS.SWORD:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle", true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle", false);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            onPlayAnimationBody("hit", true, false);
                            onPlayAnimationLeg("hit", true, false);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            onPlayAnimationBody("hit", false, false);
                            onPlayAnimationLeg("hit", false, false);
                            break;
                    }
                    break;
                case GameSupport.PLAYER_ARMS.GATLING_GUN:
                    switch (state)
                    {
                        case GameSupport.PLAYER_BODY_STATE.IDE_LEFT:
                            onPlayAnimationBody("idle_gatling", true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.IDE_RIGHT:
                            onPlayAnimationBody("idle_gatling", false);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                            onPlayAnimationBody("atk", true);
                            break;
                        case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                            onPlayAnimationBody("atk", false);
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns both parts to idle from the controller's current states, leg before body.
    /// </summary>
    public void OnResum()
    {
        onResetLeg();
        onResetBody();
    }

    public void OnRestart()
    {
        skeletonAnimationBody.gameObject.SetActive(false);
        skeletonAnimationLeg.gameObject.SetActive(false);
    }

    #endregion


    #region private function

    /// <summary>
    /// While attacking, only an attack leg state is turned into the idle of the same side; run and
    /// idle states are kept. Otherwise the leg is put into idle facing the body's FlipX. Either way
    /// the resulting state is written back to the controller and played.
    /// </summary>
    void onResetLeg()
    {
        if (PlayerController.Instance.isAttacking)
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
            if (skeletonAnimationBody.Skeleton.FlipX)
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

    void onResetBody()
    {
        // Clears the attack counter and flag of the side that was attacking. Only the right case
        // sets a body state here; the left case relies on the leg check below.
        switch (PlayerController.Instance.playerBodyState)
        {
            case GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT:
                PlayerController.Instance.countAttackLeft = 0;
                PlayerController.Instance.isAttackLeft = false;
                break;
            case GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT:
                PlayerController.Instance.countAttackRight = 0;
                PlayerController.Instance.isAttackRight = false;
                PlayerController.Instance.playerBodyState = GameSupport.PLAYER_BODY_STATE.IDE_RIGHT;
                break;
        }
        // The body state then follows the side of the leg state: run or idle left gives IDE_LEFT,
        // and right gives IDE_RIGHT. Example: a leg in RUN_LEFT after a right attack gives
        // IDE_LEFT, replacing the IDE_RIGHT set above. Any other leg state leaves the body state
        // as it is.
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

    void onPlayAnimationBody(string animationName, bool FlipX, bool loop = true)
    {
        // The animation is restarted only when a different one is playing, so repeated calls with
        // the same name, even a one-shot one, neither restart it nor change its loop flag; facing
        // is still applied on every call.
        if (skeletonAnimationBody.AnimationName != animationName)
        {
            animationStateBody.SetAnimation(0, animationName, loop);
        }

        skeletonBody.FlipX = FlipX;
    }

    void onPlayAnimationLeg(string animationName, bool FlipX, bool loop = true)
    {
        if (skeletonAnimationLeg.AnimationName != animationName)
        {
            animationStateLeg.SetAnimation(0, animationName, loop);
        }

        // The leg flip is written only when it changes, which gives the same result as the body
        // helper's unconditional write.
        if (skeletonLeg.FlipX != FlipX)
        {
            skeletonLeg.FlipX = FlipX;
        }
    }

    #endregion
}
