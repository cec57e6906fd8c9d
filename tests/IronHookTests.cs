// The iron mech, the item effects and the butcher hook, in the 4.GamePlay scene.
using System.Linq;
using GameSupport;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Reuses GamePlayTests.Play to start a level and its Anim and Hp helpers to read skeletons and
/// monsters.
/// </summary>
public class IronHookTests
{
    /// <summary>A started level with the player in the mech, idling.</summary>
    static PlayerController Mech()
    {
        // Starts with a gatling gun in slot 1; after entering the mech, 31 frames take the mech
        // from "income" to idle.
        PlayerController player = GamePlayTests.Play(PLAYER_ARMS.GATLING_GUN);
        player.OnShowPlayerIronAnimation();
        Engine.Frames(31);
        return player;
    }

    static string Iron(string half)
    {
        // half is "Body" or "Leg", for the mech's two Spine skeletons.
        return GamePlayTests.Anim("Player/PlayerIron" + half);
    }

    static GameObject Part(string name)
    {
        // Finds the child even while it is inactive, which the checks on hidden halves need.
        return World.Find<Transform>("Player/" + name).gameObject;
    }

    [Fact]
    public void PlayerEntersTheMechWhichComesInIdlesAndHitsWithItsSword()
    {
        PlayerController player = GamePlayTests.Play();
        player.OnShowPlayerIronAnimation();
        // Entering hides the stickman's body at once and starts "income" on both mech halves.
        Assert.False(Part("PlayerBodyAnimation").activeSelf);
        Assert.Equal("income", Iron("Body"));
        Assert.Equal("income", Iron("Leg"));
        Engine.Frames(31);
        Assert.Equal("idle", Iron("Body"));
        Assert.Equal("idle", Iron("Leg"));

        // A right press makes both halves play hit at once; after 25 frames Zombie1 is hurt and
        // pushed past its start of 2.
        player.OnPressAttack(false);
        Assert.Equal("hit", Iron("Body"));
        Assert.Equal("hit", Iron("Leg"));
        Engine.Frames(25);
        Assert.True(GamePlayTests.Hp("Zombie1") < 1000);
        Assert.True(World.Find<MonsterHandle>("Zombie1").transform.position.x > 2f);
    }

    [Fact]
    public void MechResetsLegBeforeBodySoALeftHitEndsInALeftIdle()
    {
        PlayerController player = Mech();
        // A left hit must leave legs and body both in the left idle, with the mech facing left.
        player.OnPressAttack(true);
        Engine.Frames(25);
        Assert.Equal(PLAYER_LEG_STATE.IDE_LEFT, player.playerLegState);
        Assert.Equal(PLAYER_BODY_STATE.IDE_LEFT, player.playerBodyState);
        Assert.Equal("idle", Iron("Body"));
        Assert.True(player.playerIronAnimation.isLeft);
    }

    [Fact]
    public void MechGatlingFiresTwoBulletsAndTwoCasingsAKeyUntilReleased()
    {
        PlayerController player = Mech();
        // A change of arm inside the mech plays use_gatling and reaches idle_gatling after 10
        // frames.
        player.OnChangeArm(PLAYER_ARMS.GATLING_GUN);
        Assert.Equal("use_gatling", Iron("Body"));
        Engine.Frames(10);
        Assert.Equal("idle_gatling", Iron("Body"));

        int damage = GameManager.Instance.OnGetModelBullet(PLAYER_ARMS.GATLING_GUN).damage;
        // atk shows at once; within 5 frames two bullets and two casings have come, for example
        // 1000 - 2 × 10 = 980.
        player.OnPressAttack(false);
        Assert.Equal("atk", Iron("Body"));
        Engine.Frames(5);
        Assert.Equal(1000 - 2 * damage, GamePlayTests.Hp("Zombie1"));
        Assert.Equal(2, SceneManager.GetActiveScene().GetRootGameObjects().Count(go => go.name == "Cartouche(Clone)"));
        // Nine frames later a second pair has landed, four damages in all.
        Engine.Frames(9);
        Assert.Equal(1000 - 4 * damage, GamePlayTests.Hp("Zombie1"));

        // After release the mech idles with the gatling and hp stays at four damages.
        player.OnReleaseAttack();
        Engine.Frames(10);
        Assert.Equal("idle_gatling", Iron("Body"));
        Assert.Equal(1000 - 4 * damage, GamePlayTests.Hp("Zombie1"));
    }

    [Fact]
    public void MechDeathBringsTheStickmanBackFacingTheSameWayButInGameOverEndsTheGame()
    {
        PlayerController player = Mech();
        // The mech faces left before it dies, so the stickman's facing can be checked.
        player.OnPressAttack(true);
        Engine.Frames(25);
        player.OnSetAnimationLeg(PLAYER_LEG_STATE.DEAD);
        player.OnSetAnimationBody(PLAYER_BODY_STATE.DEAD);
        Assert.Equal("die", Iron("Body"));
        // While the game is PLAYING, the mech's death brings back the stickman in idle, facing
        // left as the mech did, and the game goes on.
        Engine.Frames(31);
        Assert.False(Part("PlayerIronBody").activeSelf);
        Assert.True(Part("PlayerBodyAnimation").activeSelf);
        Assert.Equal("idle", GamePlayTests.Anim("Player/PlayerBodyAnimation"));
        Assert.True(player.playerAnimation.isLeft);
        Assert.Equal(GAME_STATE.PLAYING, GameManager.Instance.gameState);

        player.OnShowPlayerIronAnimation();
        Engine.Frames(31);
        // The second time GAMEOVER is set before the body dies, and the mech then stays shown, the
        // stickman stays hidden and "Game over" is logged.
        GameManager.Instance.gameState = GAME_STATE.GAMEOVER;
        player.OnSetAnimationBody(PLAYER_BODY_STATE.DEAD);
        Engine.Frames(31);
        Assert.True(Part("PlayerIronBody").activeSelf);
        Assert.False(Part("PlayerBodyAnimation").activeSelf);
        Assert.Contains("Game over", World.Lines);
    }

    [Fact]
    public void MechWinKillsTheMonstersThenShowsTheResult()
    {
        PlayerController player = Mech();
        // The mech's own OnGameWin, with hp left as it was, gives "3/3 STARS".
        player.playerIronAnimation.OnGameWin();
        Assert.True(GamePlayUIHandle.Instance.isLockControl);
        Engine.Frames(50);
        Assert.All(ListMonsterHandle.Instance.listMonster, m => Assert.Equal(MONSTER_STATE.DEAD, m.monsterState));
        Assert.Equal("3/3 STARS", GamePlayUIHandle.Instance.txtRank.text);
        Assert.Equal(GAME_STATE.WIN, GameManager.Instance.gameState);
    }

    [Fact]
    public void ItemEffectsDrawBehindAndInFrontAndOnlyShownOnesFollowTheLayer()
    {
        GamePlayTests.Play();
        PlayerItemAnimation items = World.Find<PlayerItemAnimation>("Player/PlayerItemEffect");
        Assert.False(items.skeletonAnimationSpeed.gameObject.activeSelf);
        Assert.False(items.skeletonAnimationStrong.gameObject.activeSelf);
        // At order 10 the speed effect draws one below (9) and the strong effect one above (11).
        items.OnPlayAnimationSpeed(10);
        items.OnPlayAnimationStrong(10);
        Assert.Equal(9, items.meshRendererSpeed.sortingOrder);
        Assert.Equal(11, items.meshRendererStrong.sortingOrder);
        Assert.Equal("effect_speed", items.skeletonAnimationSpeed.AnimationName);
        Assert.Equal("effect_strong", items.skeletonAnimationStrong.AnimationName);

        items.OnCancelAnimationSpeed();
        // After speed is cancelled, order 20 moves only strong, to 21; the hidden speed effect
        // keeps 9.
        items.OnSetLayer(20);
        Assert.False(items.skeletonAnimationSpeed.gameObject.activeSelf);
        Assert.Equal(9, items.meshRendererSpeed.sortingOrder);
        Assert.Equal(21, items.meshRendererStrong.sortingOrder);
        items.OnCancelAnimationStrong();
        Assert.False(items.skeletonAnimationStrong.gameObject.activeSelf);

        PlayerAnimation player = PlayerController.Instance.playerAnimation;
        // Setting the body layer again with order 4 puts the leg at order 4.
        player.OnSetLayer(player.OnGetSortingLayerBody(), 4);
        Assert.Equal(4, player.OnGetSortingLayerLeg());
    }

    [Fact]
    public void UseItemShowsAboveTheOrderPlaysOnceAndHides()
    {
        GamePlayTests.Play();
        PlayerUseItemAnimation use = World.Find<PlayerUseItemAnimation>("Player/PlayerUseItem");
        Assert.False(use.gameObject.activeSelf);
        // Setting the order also shows the object, one above the given order: 10 gives 11.
        use.OnSetLayer(10);
        Assert.True(use.gameObject.activeSelf);
        Assert.Equal(11, use.GetComponent<MeshRenderer>().sortingOrder);
        use.OnPlayUseHP();
        Assert.Equal("use_hp", GamePlayTests.Anim("Player/PlayerUseItem"));
        // use_hp plays once: the object is still shown after 10 frames and hidden after 20.
        Engine.Frames(10);
        Assert.True(use.gameObject.activeSelf);
        Engine.Frames(10);
        Assert.False(use.gameObject.activeSelf);
    }

    [Fact]
    public void HookCatchesThePlayerOnceWhenItsColliderIsTurnedOnOverHim()
    {
        PlayerController player = GamePlayTests.Play();
        HookController hook = World.Find<HookController>("Hook");
        BoxCollider2D collider = hook.GetComponent<BoxCollider2D>();
        Assert.False(collider.enabled);
        Assert.False(hook.IsGetPlayer());

        // Turning the collider on over the player catches him within one frame: he is placed at x
        // 0.5, the catch is reported and the collider is switched off again.
        collider.enabled = true;
        Engine.Frames(1);
        Assert.Equal(0.5f, player.transform.position.x);
        Assert.True(hook.IsGetPlayer());
        Assert.False(collider.enabled);

        // Leaving and coming back to x 0.9 does not move him, so a catch happens only once.
        player.transform.position = new Vector3(5f, 0f, 0f);
        Engine.Frames(1);
        player.transform.position = new Vector3(0.9f, 0f, 0f);
        Engine.Frames(1);
        Assert.Equal(0.9f, player.transform.position.x);

        // The reset clears the catch and puts a tilted hook back to identity; its BoneFollower
        // does not follow skeleton flips.
        hook.transform.localRotation = Quaternion.Euler(0f, 0f, 30f);
        hook.ResetIsGetPlayer();
        Assert.False(hook.IsGetPlayer());
        Assert.Equal(Quaternion.identity, hook.transform.localRotation);
        Assert.False(hook.GetComponent<BoneFollower>().followSkeletonFlip);
    }
}
