// The 4.GamePlay scene: the player appears, attacks with every arm, spends ammo, changes
// arm, wins and dies.
using System.Collections.Generic;
using System.Linq;
using GameSupport;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test boots a fresh world through Play or Hold, drives the player directly and advances time
/// with Engine.Frames; monsters are checked against a starting hp of 1000, and Zombie1 starts at x
/// 2 on the right.
/// </summary>
public class GamePlayTests
{
    /// <summary>A new player with these guns in the weapon slots (instead of the bow), in a started level.</summary>
    internal static PlayerController Play(params PLAYER_ARMS[] guns)
    {
        World.Boot();
        // The bow is unequipped only when guns are given, so the first gun given takes HUD slot 1,
        // which Hold and the slot tests rely on.
        if (guns.Length > 0) GameManager.Instance.OnUnEquipArm(PLAYER_ARMS.BOW);
        foreach (PLAYER_ARMS gun in guns)
        {
            // Each gun is added before it is equipped, and the order given sets the slot order:
            // Play(FIRE_GUN, THUNDER_GUN) puts the flame gun in slot 1 and the thunder gun in slot
            // 2.
            GameManager.Instance.OnAddNewArm(gun);
            GameManager.Instance.OnEquipArm(gun);
        }
        World.Load("4.GamePlay");
        // Forty frames cover the "incom" entry, after which the game is PLAYING and control is
        // unlocked, so callers start with an idle, free player.
        Engine.Frames(40);
        return PlayerController.Instance;
    }

    /// <summary>The gun in the first weapon slot, taken in hand by a tap on its HUD slot.</summary>
    static PlayerController Hold(PLAYER_ARMS gun)
    {
        PlayerController player = Play(gun);
        // The click changes arm through a drop and pickup that lock control; by twenty frames the
        // body idles with the gun and control is free again.
        Click("HUD/listGunEquiped1");
        Engine.Frames(20);
        return player;
    }

    static void Click(string path)
    {
        // Calls the button's click handler directly with a bare event, so no pointer or raycast is
        // needed.
        World.Find<Button>(path).OnPointerClick(new PointerEventData(null));
    }

    internal static string Anim(string path)
    {
        return World.Find<SkeletonAnimation>(path).AnimationName;
    }

    static string Body()
    {
        return Anim("Player/PlayerBodyAnimation");
    }

    internal static float Hp(string monster)
    {
        // Read through the model's getter; tests compare it with the starting 1000.
        return World.Find<MonsterHandle>(monster).modelMonster.hp.get();
    }

    static GamePlayUIGunEquiped Slot(int i)
    {
        // Slot 1 holds the first gun set up by Play and slot 2 the second; clicking slot 0 takes
        // the player off the gun.
        return World.Find<GamePlayUIGunEquiped>("HUD/listGunEquiped" + i);
    }

    static int Damage(PLAYER_ARMS arm)
    {
        // Per-shot damage, so expected hp is 1000 minus a multiple of it.
        return GameManager.Instance.OnGetModelBullet(arm).damage;
    }

    [Fact]
    public void PlayerComesInWithIncomThenTheGameStarts()
    {
        World.Boot();
        World.Load("4.GamePlay");
        // No frame has run since loading, so "incom" is still playing on both halves, control is
        // locked and play has not begun.
        Assert.Equal("incom", Body());
        Assert.Equal("incom", Anim("Player/PlayerLegAnimation"));
        Assert.True(GamePlayUIHandle.Instance.isLockControl);
        Assert.NotEqual(GAME_STATE.PLAYING, GameManager.Instance.gameState);

        Engine.Frames(40);
        Assert.Equal("idle", Body());
        Assert.Equal("idle", Anim("Player/PlayerLegAnimation"));
        Assert.Equal(GAME_STATE.PLAYING, GameManager.Instance.gameState);
        Assert.False(GamePlayUIHandle.Instance.isLockControl);
    }

    [Theory]
    [InlineData(PLAYER_ARMS.BOW)]
    [InlineData(PLAYER_ARMS.PISTOL)]
    [InlineData(PLAYER_ARMS.AK47)]
    [InlineData(PLAYER_ARMS.SHOTGUN)]
    [InlineData(PLAYER_ARMS.GATLING_GUN)]
    [InlineData(PLAYER_ARMS.BAZOOKA)]
    [InlineData(PLAYER_ARMS.DUAL_PISTOL)]
    public void EachGunHurtsTheNearestMonsterAndSpendsAShotOnItsAttackKey(PLAYER_ARMS gun)
    {
        PlayerController player = Hold(gun);
        // Full ammo is read before firing, and one tap must leave one round less: a full load of
        // 200 would show "x199".
        int full = GameManager.Instance.OnGetPlayerGun(gun).numberBulletFullAmmo;
        // A press followed at once by a release is a single tap, even for guns that keep firing
        // while held.
        player.OnPressAttack(false);
        player.OnReleaseAttack();
        Engine.Frames(8);

        Assert.True(Hp("Zombie1") < 1000);
        Assert.Equal("x" + (full - 1), Slot(1).txtGunAmmob.text);
        // Any exception raised during the frames is collected in Engine.exceptions, and none is
        // allowed.
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(1, "hit1 idle")]
    [InlineData(2, "hit1 hit2 idle")]
    [InlineData(3, "hit1 hit2 hit3 idle")]
    public void SwordComboGoesOnOneStepForEachCountedPress(int presses, string steps)
    {
        PlayerController player = Play();
        // The first press starts hit1 and each further press is counted in countAttackRight, so 3
        // presses leave a count of 2.
        for (int i = 0; i < presses; i++) player.OnPressAttack(false);
        Assert.Equal(presses - 1, player.countAttackRight);

        // Records the body animation only when it changes, so hit1, hit1, hit2, idle over the
        // frames becomes "hit1 hit2 idle".
        List<string> seen = new List<string> { Body() };
        for (int f = 0; f < 70; f++)
        {
            Engine.Frames(1);
            if (seen.Last() != Body()) seen.Add(Body());
        }
        Assert.Equal(steps.Split(' '), seen);
        Assert.True(Hp("Zombie1") < 1000);
        // A position past its start of 2 means the hit pushed Zombie1 to the right.
        Assert.True(World.Find<MonsterHandle>("Zombie1").transform.position.x > 2f);
    }

    [Fact]
    public void LeftSwordAttackStepsLeftAndPushesTheMonsterLeft()
    {
        PlayerController player = Play();
        player.OnPressAttack(true);
        Engine.Frames(25);

        // A left attack moves the player below x 0 and knocks Zombie3, on the left, beyond -3.
        Assert.True(player.transform.position.x < 0f);
        Assert.True(Hp("Zombie3") < 1000);
        Assert.True(World.Find<MonsterHandle>("Zombie3").transform.position.x < -3f);
    }

    [Fact]
    public void SwordSparesAppearingMonstersAndThoseOutOfItsHeight()
    {
        PlayerController player = Play();
        MonsterHandle zombie = World.Find<MonsterHandle>("Zombie1");
        // A monster still appearing from the right is neither hurt nor moved: hp stays 1000 and x
        // stays 2.
        zombie.monsterState = MONSTER_STATE.APPEAR_RIGHT;
        player.OnPressAttack(false);
        Engine.Frames(25);
        Assert.Equal(1000, Hp("Zombie1"));
        Assert.Equal(2f, zombie.transform.position.x);

        zombie.monsterState = MONSTER_STATE.IDLE;
        // Back in IDLE but raised to y 1, out of the sword's height, so the second press must miss
        // as well.
        zombie.transform.position = new Vector3(2f, 1f, 0f);
        player.OnPressAttack(false);
        Engine.Frames(25);
        Assert.Equal(1000, Hp("Zombie1"));
    }

    [Fact]
    public void ASweepCutShortByAHitLeavesTheNextOneStartingUpright()
    {
        PlayerController player = Play();
        GameObject sword = player.playerSword.gameObject;
        // Counts the frames the sword object is active in the 40 frames after a press, which gives
        // the length of one sweep.
        int SweepFrames(bool left)
        {
            player.OnPressAttack(left);
            int frames = 0;
            for (int f = 0; f < 40; f++)
            {
                Engine.Frames(1);
                if (sword.activeSelf) frames++;
            }
            return frames;
        }
        // The first sweep's count is dropped, so whole comes from a sweep that follows another
        // sweep, as the last one does.
        SweepFrames(true);
        int whole = SweepFrames(true);
        // Zombie1 is set two units right of the player at y 1.2, so the right sweep hits it and
        // ends early.
        World.Find<MonsterHandle>("Zombie1").transform.position = new Vector3(player.transform.position.x + 2f, 1.2f, 0f);
        Assert.True(SweepFrames(false) < whole);
        // The left sweep after the cut one must last the full length again.
        Assert.Equal(whole, SweepFrames(true));
    }

    [Fact]
    public void AnAttackEndedWhileStunnedIdlesTowardItsSide()
    {
        PlayerController player = Play();
        player.OnPressAttack(true);
        Engine.Frames(2);
        // Two frames into a left attack the legs are forced into STUN; thirty frames later the
        // body must idle to the left.
        player.playerLegState = PLAYER_LEG_STATE.STUN;
        Engine.Frames(30);
        Assert.Equal(PLAYER_BODY_STATE.IDE_LEFT, player.playerBodyState);
    }

    [Fact]
    public void AnEmptyGunOrALockedControlDoesNotAttack()
    {
        PlayerController player = Hold(PLAYER_ARMS.AK47);
        // With no rounds in the slot the press is refused at once: no frame is needed for the body
        // to be idle_ak47 and IDE_RIGHT.
        Slot(1).numberBullet = 0;
        player.OnPressAttack(false);
        Assert.Equal("idle_ak47", Body());
        Assert.Equal(PLAYER_BODY_STATE.IDE_RIGHT, player.playerBodyState);
        Engine.Frames(10);
        Assert.Equal(1000, Hp("Zombie1"));

        Slot(1).numberBullet = 5;
        // Ammo is back, so the locked joystick alone must block this attack.
        GamePlayUIHandle.Instance.OnLockJoyStick();
        player.OnPressAttack(false);
        Engine.Frames(10);
        Assert.Equal("idle_ak47", Body());
        Assert.Equal(1000, Hp("Zombie1"));
    }

    [Fact]
    public void AHeldGunFiresEachLoopWithACasingUntilItRunsDryThenIdles()
    {
        PlayerController player = Hold(PLAYER_ARMS.AK47);
        // Two rounds and a key that is never released: the gun fires each loop until it is empty.
        Slot(1).numberBullet = 2;
        player.OnPressAttack(false);
        Engine.Frames(5);
        // After 5 frames there is exactly one casing clone at the scene root, one for the first
        // shot.
        Assert.Single(SceneManager.GetActiveScene().GetRootGameObjects(), go => go.name == "Cartouche(Clone)");

        Engine.Frames(25);
        // Two shots landed, for example 1000 - 2 × 10 = 980 at damage 10, and the counter reads
        // "x0".
        Assert.Equal(1000 - 2 * Damage(PLAYER_ARMS.AK47), Hp("Zombie1"));
        Assert.Equal("x0", Slot(1).txtGunAmmob.text);
        // isAttacking stays true because the key is still held, while the body has already gone
        // back to idle for lack of ammo.
        Assert.True(player.isAttacking);
        Assert.Equal("idle_ak47", Body());
    }

    [Fact]
    public void FireGunKeepsABurningMonsterFromCatchingFireAgainAndStopsOnRelease()
    {
        PlayerController player = Hold(PLAYER_ARMS.FIRE_GUN);
        player.OnPressAttack(false);
        // After 45 frames the flame is burning, Zombie1 burns, and it has taken exactly two damage
        // ticks.
        Engine.Frames(45);
        Assert.True(player.playerFireGun.isBurning);
        Assert.True(World.Find<MonsterHandle>("Zombie1").isBurning);
        Assert.Equal(1000 - 2 * Damage(PLAYER_ARMS.FIRE_GUN), Hp("Zombie1"));

        player.OnReleaseAttack();
        Engine.Frames(10);
        // Ten frames after release the flame object is off and the body idles with the flame gun.
        Assert.False(player.playerFireGun.gameObject.activeSelf);
        Assert.Equal("idle_firegun", Body());
    }

    [Fact]
    public void ChangingArmOrEnteringTheMechEndsTheFlameAndTheDischarge()
    {
        PlayerController player = Play(PLAYER_ARMS.FIRE_GUN, PLAYER_ARMS.THUNDER_GUN);
        Click("HUD/listGunEquiped1");
        Engine.Frames(20);
        player.OnPressAttack(false);
        Engine.Frames(30);
        Click("HUD/listGunEquiped0");
        // After switching to slot 0 in the middle of the flame, hp is sampled once things have
        // settled and must not drop over the next 100 frames.
        Engine.Frames(100);
        float hp = Hp("Zombie1");
        Engine.Frames(100);
        Assert.False(player.playerFireGun.gameObject.activeSelf);
        Assert.Equal(hp, Hp("Zombie1"));

        player.OnReleaseAttack();
        Click("HUD/listGunEquiped2");
        Engine.Frames(20);
        player.OnPressAttack(false);
        Engine.Frames(6);
        Assert.True(player.playerThunderGun.isDischarging);
        // Entering the mech must end the discharge and hide the thunder gun within the same call,
        // with no frame run.
        player.OnShowPlayerIronAnimation();
        Assert.False(player.playerThunderGun.isDischarging);
        Assert.False(player.playerThunderGun.gameObject.activeSelf);
    }

    [Fact]
    public void ThunderGunShocksOnlyTheFirstMonsterWithinFourUnits()
    {
        PlayerController player = Hold(PLAYER_ARMS.THUNDER_GUN);
        player.OnPressAttack(false);
        // One press gives one shock: Zombie1 loses one damage, Zombie2 none, and the thunder
        // object is off again.
        Engine.Frames(20);
        Assert.Equal(1000 - Damage(PLAYER_ARMS.THUNDER_GUN), Hp("Zombie1"));
        Assert.Equal(1000, Hp("Zombie2"));
        Assert.False(player.playerThunderGun.gameObject.activeSelf);

        // With both monsters moved out to x 6 and 7, the second press hits neither, so Zombie1
        // keeps the hp from the first shock.
        World.Find<MonsterHandle>("Zombie1").transform.position = new Vector3(6f, 0f, 0f);
        World.Find<MonsterHandle>("Zombie2").transform.position = new Vector3(7f, 0f, 0f);
        player.OnPressAttack(false);
        Engine.Frames(20);
        Assert.Equal(1000 - Damage(PLAYER_ARMS.THUNDER_GUN), Hp("Zombie1"));
        Assert.Equal(1000, Hp("Zombie2"));
    }

    [Fact]
    public void LaserHitsEveryMonsterInsideTheCameraRangeOnly()
    {
        PlayerController player = Hold(PLAYER_ARMS.NUCLEAR_GUN);
        int damage = Damage(PLAYER_ARMS.NUCLEAR_GUN);
        player.OnPressAttack(false);
        Engine.Frames(15);
        Assert.Equal(1000 - damage, Hp("Zombie1"));
        Assert.Equal(1000 - damage, Hp("Zombie2"));
        // Zombie4 starts outside the camera's range and is spared.
        Assert.Equal(1000, Hp("Zombie4"));

        // Moving the camera right brings Zombie4 into range; one frame passes before the next
        // shot.
        World.Find<CameraHandle>("Camera").transform.position = new Vector3(4f, 0f, 0f);
        Engine.Frames(1);
        player.OnPressAttack(false);
        Engine.Frames(15);
        Assert.Equal(1000 - damage, Hp("Zombie4"));
    }

    [Fact]
    public void AwmAimsOnAttackAndShootsOnOnShootingAwmGun()
    {
        PlayerController player = Hold(PLAYER_ARMS.AWM_GUN);
        player.OnPressAttack(false);
        Engine.Frames(20);
        Assert.Equal("aim_awp", Body());
        Assert.Equal(1000, Hp("Zombie1"));

        // The shot comes from this call, not from the press, and the body switches to atk_awp at
        // once.
        player.playerAnimation.OnShootingAwmGun();
        Assert.Equal("atk_awp", Body());
        Engine.Frames(20);
        Assert.Equal(1000 - Damage(PLAYER_ARMS.AWM_GUN), Hp("Zombie1"));
        Assert.Equal("x" + (GameManager.Instance.OnGetPlayerGun(PLAYER_ARMS.AWM_GUN).numberBulletFullAmmo - 1), Slot(1).txtGunAmmob.text);
        Assert.Equal("idle_awp", Body());
    }

    [Fact]
    public void AHudSlotChangesArmThroughTheOldArmsDropAndTheNewArmsPickup()
    {
        PlayerController player = Play(PLAYER_ARMS.AK47);
        // The click sets playerArms at once and starts the drop animation.
        Click("HUD/listGunEquiped1");
        Assert.Equal(PLAYER_ARMS.AK47, player.playerArms);
        Assert.Equal("drop", Body());
        // A press made during the change is ignored, and the body keeps playing drop.
        player.OnPressAttack(false);
        Assert.Equal("drop", Body());

        // The gun's use animation plays with control still locked; ten frames later idle_ak47
        // plays and control is free.
        Engine.Frames(10);
        Assert.Equal("use_ak47", Body());
        Assert.True(GamePlayUIHandle.Instance.isLockControl);
        Engine.Frames(10);
        Assert.Equal("idle_ak47", Body());
        Assert.False(GamePlayUIHandle.Instance.isLockControl);
    }

    [Fact]
    public void HudShowsEachEquippedGunWithItsAmmoAndRefillsIt()
    {
        Play(PLAYER_ARMS.AK47);
        Assert.Equal("spriteGamePlayAK47", Slot(1).imgIconGun.sprite.name);
        Assert.Equal("x200", Slot(1).txtGunAmmob.text);
        // Slot 2 holds no gun, so the parent of its ammo label is hidden.
        Assert.False(Slot(2).IsEquiped);
        Assert.False(Slot(2).txtGunAmmob.transform.parent.gameObject.activeSelf);

        Slot(1).numberBullet = 5;
        // The refill sets both the count and the text back to the full 200.
        Slot(1).OnResetBullet();
        Assert.Equal("x200", Slot(1).txtGunAmmob.text);
        Assert.Equal(200, Slot(1).numberBullet);
    }

    [Fact]
    public void WinKillsTheMonstersThenShowsTheResultWithTheRank()
    {
        PlayerController player = Play();
        // Half the default hp gives "2/3 STARS" below, while the mech win with hp left as it was
        // gives "3/3 STARS".
        player.modelPlayer.hp = new ProtectedFloat(DataManager.OnGetModelPlayerDefault().hp.get() / 2);
        // The win locks control and logs the victory sound before any frame runs.
        player.playerAnimation.OnGameWin();
        Assert.True(GamePlayUIHandle.Instance.isLockControl);
        Assert.Contains("Sound: Sounds/ig_victory", World.Lines);

        Engine.Frames(50);
        Assert.All(ListMonsterHandle.Instance.listMonster, m => Assert.Equal(MONSTER_STATE.DEAD, m.monsterState));
        Assert.True(GamePlayUIHandle.Instance.panelResult.activeSelf);
        Assert.Equal("2/3 STARS", GamePlayUIHandle.Instance.txtRank.text);
        Assert.Equal(GAME_STATE.WIN, GameManager.Instance.gameState);
    }

    [Fact]
    public void DeathPlaysDieAndEndsInGameOver()
    {
        PlayerController player = Play();
        // Setting both halves to DEAD makes each play "die" at once.
        player.OnSetAnimationLeg(PLAYER_LEG_STATE.DEAD);
        player.OnSetAnimationBody(PLAYER_BODY_STATE.DEAD);
        Assert.Equal("die", Body());
        Assert.Equal("die", Anim("Player/PlayerLegAnimation"));

        // After 31 frames the game is GAMEOVER and the fail sound has been logged.
        Engine.Frames(31);
        Assert.Equal(GAME_STATE.GAMEOVER, GameManager.Instance.gameState);
        Assert.Contains("Sound: Sounds/ig_fail", World.Lines);
    }
}
