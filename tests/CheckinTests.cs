/*
 * Checks the daily check-in calendar: one payment of the day's gift per day, the done and missed
 * marks in StatusCheckin, the item and block gifts tied to a day, and the fresh calendar after day
 * 29. Each test boots with the story seen, rewinds the two saved dates, then calls World.Restart
 * so the game reads them again. Gold, diamonds and items are compared with values read beforehand.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class CheckinTests
{
    /// <summary>Moves the saved calendar back, as if it began and was last opened days ago.</summary>
    static void SetCalendarBack(int startDays, int lastDays)
    {
        // Dates are written as invariant-culture yyyy-MM-dd text; with startDays 4 the start key
        // holds the date four days before today.
        PlayerPrefs.SetString("StartDayCheckin", DateTime.Today.AddDays(-startDays).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        PlayerPrefs.SetString("LastDayCheckin", DateTime.Today.AddDays(-lastDays).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
    }

    [Fact]
    public void FirstOpenOfTheDayGrantsTheDaysGiftOnceAndMarksTheDay()
    {
        World.Boot(("Story", 1));
        int gold = GameManager.Instance.gold;
        int gift = GameManager.Instance.checkinGiftData.dailyGifts[0].quantity;
        Checkin checkin = World.Find<Checkin>("Checkin");

        // The first show of the first day pays dailyGifts[0], ticks tile 0 only, moves the
        // highlight onto it and counts 1 against a five-day block.
        checkin.OnShow();
        Assert.Equal(gold + gift, GameManager.Instance.gold);
        Assert.True(checkin.listCheckinGift[0].objDone.activeSelf);
        Assert.False(checkin.listCheckinGift[1].objDone.activeSelf);
        Assert.Equal(checkin.listCheckinGift[0].imgIcon.transform.position, checkin.objHighLight.transform.position);
        Assert.Equal("1", checkin.txtTotalDayCheckin.text);
        Assert.Equal("/5 DAYS", checkin.txtCurrentBlock.text);

        // Closing, reopening, restarting and reopening must not pay again, so gold stays one gift
        // above the start.
        checkin.Close();
        checkin.OnShow();
        World.Restart();
        World.Find<Checkin>("Checkin").OnShow();
        Assert.Equal(gold + gift, GameManager.Instance.gold);
    }

    [Fact]
    public void AGiftNotGrantedBeforeARestartIsGrantedOnceAfterIt()
    {
        World.Boot(("Story", 1));
        int gold = GameManager.Instance.gold;
        // Restarting before the panel is ever shown still ends in exactly one payment of the first
        // day's gift.
        World.Restart();
        World.Find<Checkin>("Checkin").OnShow();
        Assert.Equal(gold + GameManager.Instance.checkinGiftData.dailyGifts[0].quantity, GameManager.Instance.gold);
    }

    [Fact]
    public void NextDayMarksTodayDoneAndGrantsAgain()
    {
        World.Boot(("Story", 1));
        // Started and last opened yesterday, so today is index 1: the restart alone marks it done
        // beside yesterday, leaves index 2 pending and sets the daily reward flag.
        SetCalendarBack(1, 1);
        World.Restart();

        Assert.Equal(1, GameManager.Instance.OnGetCurrentDayCheckIn());
        Assert.Equal(new[] { 1, 1, 0 }, GameManager.Instance.StatusCheckin.GetRange(0, 3));
        Assert.True(GameAnalys.Instance.isDailyReward);
    }

    [Fact]
    public void DayEightGrantsTheItemItsTileShows()
    {
        World.Boot(("Story", 1));
        // Started seven days ago, so today is index 7; its tile shows the iron sprite and its
        // quantity becomes the iron count.
        SetCalendarBack(7, 1);
        World.Restart();
        Checkin checkin = World.Find<Checkin>("Checkin");

        checkin.OnShow();
        Assert.Equal(7, GameManager.Instance.OnGetCurrentDayCheckIn());
        Assert.Equal(ResourceHomeHandle.Instance.spriteItemIron, checkin.listCheckinGift[7].imgIcon.sprite);
        Assert.Equal(GameManager.Instance.checkinGiftData.dailyGifts[7].quantity, GameManager.Instance.OnGetModelItem(GameSupport.ITEM_TYPE.IRON).quantity.get());
    }

    [Fact]
    public void SkippedDaysAreMissedAndDayFiveGrantsTheFirstBlock()
    {
        World.Boot(("Story", 1));
        // Started and last opened four days ago: index 0 stays done, 1 to 3 become missed (2),
        // today's index 4 is done and index 5 is pending.
        SetCalendarBack(4, 4);
        World.Restart();
        int diamond = GameManager.Instance.diamond;
        Checkin checkin = World.Find<Checkin>("Checkin");

        checkin.OnShow();
        Assert.Equal(new[] { 1, 2, 2, 2, 1, 0 }, GameManager.Instance.StatusCheckin.GetRange(0, 6));
        Assert.True(checkin.listCheckinGift[2].objUnDone.activeSelf);
        Assert.Equal(checkin.listCheckinGift[4].imgIcon.transform.position, checkin.objHighLight.transform.position);
        // Day five also pays the diamond entry of the first extra gift, so diamonds rise by
        // dailyGifts[4] plus that amount.
        int extra = GameManager.Instance.checkinGiftData.extraGifts[0].gifts.Find(g => g.type == (int)GameSupport.GIFT_TYPE.GIFT_TYPE_DIAMOND).quantity;
        Assert.Equal(diamond + GameManager.Instance.checkinGiftData.dailyGifts[4].quantity + extra, GameManager.Instance.diamond);

        // The popup counts five days against both the 5 and 15 day blocks and ticks only the
        // first.
        checkin.OnBtnLookClick();
        Assert.Equal("5/5 DAYS", checkin._lookCheckinPopupController.txtCheckingGift0.text);
        Assert.Equal("5/15 DAYS", checkin._lookCheckinPopupController.txtCheckingGift1.text);
        Assert.True(checkin._lookCheckinPopupController.imgCheckingGift0.activeSelf);
        Assert.False(checkin._lookCheckinPopupController.imgCheckingGift1.activeSelf);
    }

    [Fact]
    public void AfterDay29ANewCalendarBeginsWithTheMarksCleared()
    {
        World.Boot(("Story", 1));
        // Thirty days after the start a new calendar begins: today is index 0 marked done, 29
        // entries read pending and the start key becomes today.
        SetCalendarBack(30, 1);
        World.Restart();

        Assert.Equal(0, GameManager.Instance.OnGetCurrentDayCheckIn());
        Assert.Equal(1, GameManager.Instance.StatusCheckin[0]);
        Assert.Equal(29, GameManager.Instance.StatusCheckin.FindAll(status => status == 0).Count);
        Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), PlayerPrefs.GetString("StartDayCheckin"));
    }
}
