/*
 * Covers the lucky-wheel model, its prize tiles, the map unlock markers, the weapon event and a
 * new player's starting gear. Wheel tests seed UnityEngine.Random with InitState before mixing, so
 * each layout is repeatable, and compare layouts by prize rate through Rates. One test builds a
 * ModelLuckyWheel with its own pool from Prize instead of the booted game's lists. The reset test
 * moves DateTimeReset, a DateTime.ToBinary value, around the 24-hour mark and uses World.Restart
 * to show which values persist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSupport;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WheelMapTests
{
    static int[] Rates(List<ModelItemLuckyWheel> items)
    {
        // Keeps the list order, so the expected arrays also check that shown prizes are sorted by
        // rate.
        return items.Select(item => item.rate).ToArray();
    }

    static ModelItemLuckyWheel Prize(ITEM_LUCKY_WHEEL type, int rate)
    {
        return new ModelItemLuckyWheel(type, type.ToString(), rate, 1);
    }

    [Fact]
    public void WheelsLayOutTwelvePrizesByRateAndSpinFromThem()
    {
        World.Boot(("Story", 1));
        // With seed 7 the free and normal wheels each show twelve prizes in ascending rate; the
        // advance wheel's first ten are fixed and the rest may be rate 3 or 4.
        UnityEngine.Random.InitState(7);
        ModelLuckyWheel wheel = GameManager.Instance.modelLuckyWheel;

        wheel.MixFreeWheel();
        wheel.MixNormalWheel();
        wheel.MixAdvanceWheel();

        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1 }, Rates(wheel.ItemShowingFreeWheel));
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 1, 1, 1, 2, 2, 3 }, Rates(wheel.ItemShowingNormalWheel));
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 1, 2, 2, 2, 2 }, Rates(wheel.ItemShowingAdvanceWheel).Take(10));
        Assert.All(wheel.ItemShowingAdvanceWheel.Skip(10), item => Assert.InRange(item.rate, 3, 4));
        // Three hundred spins per wheel must each return a prize that is on show.
        for (int i = 0; i < 300; i++)
        {
            Assert.Contains(wheel.getRandomFreeWheel(), wheel.ItemShowingFreeWheel);
            Assert.Contains(wheel.getRandomNormalWheel(), wheel.ItemShowingNormalWheel);
            Assert.Contains(wheel.getRandomAdvanceWheel(), wheel.ItemShowingAdvanceWheel);
        }
    }

    [Fact]
    public void MixPicksDistinctPrizesOnlyFromAPoolLargerThanItsCount()
    {
        ModelLuckyWheel wheel = new ModelLuckyWheel();
        // Pool of 13: ten rate-0 prizes with types 0 to 9 and three rate-1 diamonds. Nine slots
        // drawn from ten rate-0 prizes must all differ, while three slots from exactly three
        // rate-1 prizes may repeat.
        for (int i = 0; i < 10; i++) wheel.listItemFreeWheel.Add(Prize((ITEM_LUCKY_WHEEL)i, 0));
        wheel.listItemFreeWheel.Add(Prize(ITEM_LUCKY_WHEEL.DIAMON1, 1));
        wheel.listItemFreeWheel.Add(Prize(ITEM_LUCKY_WHEEL.DIAMON2, 1));
        wheel.listItemFreeWheel.Add(Prize(ITEM_LUCKY_WHEEL.DIAMON3, 1));
        bool repeated = false;
        for (int seed = 0; seed < 40; seed++)
        {
            UnityEngine.Random.InitState(seed);
            wheel.MixFreeWheel();
            List<ModelItemLuckyWheel> shown = wheel.ItemShowingFreeWheel;
            Assert.Equal(9, shown.Take(9).Select(item => item.type).Distinct().Count());
            // The flag accumulates over 40 seeds, so the assertion needs at least one seed with a
            // repeat among the last three slots.
            repeated |= shown.Skip(9).Select(item => item.type).Distinct().Count() < 3;
        }
        Assert.True(repeated);
    }

    [Fact]
    public void ResetRefillsSwapsAndSpinsOnceADayAndTheGateSurvivesARestart()
    {
        World.Boot(("Story", 1));
        ModelLuckyWheel wheel = GameManager.Instance.modelLuckyWheel;
        // At 23 hours no reset happens and the counters stay at 0; at 25 hours the reset refills
        // to 10 swaps and 5 free spins and stamps the current time.
        wheel.DateTimeReset = DateTime.Now.AddHours(-23).ToBinary();

        wheel.CheckResetAll();
        Assert.Equal(0, wheel.CurrentSwap);
        Assert.Equal(0, wheel.CurrentFreeSpin);

        wheel.DateTimeReset = DateTime.Now.AddHours(-25).ToBinary();
        wheel.CheckResetAll();
        Assert.Equal(10, wheel.CurrentSwap);
        Assert.Equal(5, wheel.CurrentFreeSpin);
        long stamp = wheel.DateTimeReset;
        Assert.InRange(DateTime.Now - DateTime.FromBinary(stamp), TimeSpan.Zero, TimeSpan.FromMinutes(1));

        // After a restart the swaps and the stamp persist, and because the stamp is fresh,
        // CheckResetAll leaves a lowered swap count of 2 alone.
        World.Restart();
        wheel = GameManager.Instance.modelLuckyWheel;
        Assert.Equal(10, wheel.CurrentSwap);
        Assert.Equal(stamp, wheel.DateTimeReset);
        wheel.CurrentSwap = 2;
        wheel.CheckResetAll();
        Assert.Equal(2, wheel.CurrentSwap);
    }

    [Fact]
    public void TilesShowCountsAndIconsAndTheHighlightSlidesTheContent()
    {
        World.Boot(("Story", 1));
        ModelLuckyWheel wheel = GameManager.Instance.modelLuckyWheel;
        ItemLuckyWheelController gold = World.Find<ItemLuckyWheelController>("LuckyWheel/Tile0");
        ItemLuckyWheelController gun = World.Find<ItemLuckyWheelController>("LuckyWheel/Tile1");

        // The gold prize shows its count as "X100" and a rate-0 background; the AK47 prize hides
        // the count.
        gold.SetupData(wheel.listItemFreeWheel.Find(item => item.type == ITEM_LUCKY_WHEEL.GOLD1));
        gun.SetupData(wheel.listItemNormalWheel.Find(item => item.type == ITEM_LUCKY_WHEEL.AK47));

        Assert.True(gold.number.gameObject.activeSelf);
        Assert.Equal("X100", gold.number.text);
        Assert.Equal("LuckyWheel/GOLD1", gold.imgIcon.sprite.name);
        Assert.Equal("LuckyWheel/bg_rate0", gold.imgBackground.sprite.name);
        Assert.False(gun.number.gameObject.activeSelf);
        Assert.Equal("LuckyWheel/AK47", gun.imgIcon.sprite.name);

        // Two frames let the highlight move Content up to y 15, and unhighlighting returns it to
        // 0.
        gold.OnHighLight();
        Engine.Frames(2);
        Assert.True(gold.HighLight.activeSelf);
        Assert.Equal(15f, gold.Content.transform.localPosition.y);

        gold.OnUnHighLight();
        Engine.Frames(2);
        Assert.False(gold.HighLight.activeSelf);
        Assert.Equal(0f, gold.Content.transform.localPosition.y);
    }

    [Fact]
    public void MarkersShowTotalOverNeededAndSwitchTheirParts()
    {
        World.Boot(("Story", 1));
        // Saved map data is loaded by Restart; its stars add up to 3 + 1 + 0 = 4, the number
        // before the slash, and the number after it matches the marker's own starUnlock, 0 or 12.
        PlayerPrefs.SetString("ModelGameMap", "{\"listMap\":[{\"type\":0,\"starUnlock\":0,\"star\":3},{\"type\":1,\"starUnlock\":6,\"star\":1},{\"type\":2,\"starUnlock\":12,\"star\":0}]}");
        World.Restart();
        World.Load("3.Map");
        ModelMapUnlock gray1 = World.Find<ModelMapUnlock>("MapGRAY_1");
        ModelMapUnlock gray3 = World.Find<ModelMapUnlock>("MapGRAY_3");

        gray1.OnShow(MAP_TYPES.GRAY_1);
        gray3.OnShow(MAP_TYPES.GRAY_3);
        gray3.OnLockMap();
        Assert.Equal("4/0", gray1.textValue.text);
        Assert.Equal("4/12", gray3.textValue.text);
        Assert.True(gray3.rendererLock.gameObject.activeSelf);

        // Unlocking hides the lock, star and text; selecting hides the whole marker and
        // deselecting shows it again.
        gray3.OnUnLockMap();
        Assert.False(gray3.rendererLock.gameObject.activeSelf);
        Assert.False(gray3.rendererStar.gameObject.activeSelf);
        Assert.False(gray3.textRenderer.gameObject.activeSelf);
        gray3.OnSelectMap();
        Assert.False(gray3.gameObject.activeSelf);
        gray3.OnDeselectMap();
        Assert.True(gray3.gameObject.activeSelf);
    }

    [Fact]
    public void WeaponEventStepsToNuclearGunThenEndsHidden()
    {
        // The first reset moves the event to the nuclear gun and shows it; a second reset while
        // already there ends the event and hides it.
        ModelEvent e = new ModelEvent(false);
        e.OnResetEvent();
        Assert.Equal(PLAYER_ARMS.NUCLEAR_GUN, e.playerArm);
        Assert.False(e.isOverEvent);
        Assert.True(e.isShowEvent);

        e.OnResetEvent();
        Assert.Equal(PLAYER_ARMS.NUCLEAR_GUN, e.playerArm);
        Assert.True(e.isOverEvent);
        Assert.False(e.isShowEvent);
    }

    [Fact]
    public void NewPlayerIsEquippedWithTheSwordTheBowAndTwoSpells()
    {
        World.Boot(("Story", 1));
        UIEquipPanel equip = World.Find<UIEquipPanel>("UIEquipPanel");

        equip.OnShow(FocusPanel.WEAPON);
        // A new player has the sword and bow equipped, an empty second slot shown with the null
        // sprite, and Flash and Rocket Drop bought, each with state 1.
        Assert.Equal(new[] { PLAYER_ARMS.SWORD, PLAYER_ARMS.BOW }, GameManager.Instance.OnGetListArmEquiped());
        Assert.Equal("Arms/BOW", World.Find<Image>("UIEquipPanel/weaponPanel/EquipSlot1Icon").sprite.name);
        Assert.Equal("spriteWeaponNull", World.Find<Image>("UIEquipPanel/weaponPanel/EquipSlot2Icon").sprite.name);

        ModelPlayerSpell spells = GameManager.Instance.modelPlayerSpell;
        Assert.Equal(SPELL_TYPE.FLASH, spells.spellEquip1);
        Assert.Equal(SPELL_TYPE.ROCKET_DROP, spells.spellEquip2);
        Assert.Equal(new[] { "Flash", "Rocket Drop" }, spells.ListSpellBoughtModel.Select(spell => spell.spellName));
        Assert.All(spells.ListSpellBoughtModel, spell => Assert.Equal(1, spell.state));
    }
}
