/*
 * Drives the quest screen by booting a fresh game with only the Story pref set to 1, finding the
 * UIQuest controller and opening it on a tab before acting. Achievement rows are looked up by
 * model name through Row, so the achievement tab must be shown first for its rows to exist under
 * Content. Gold is read from GameManager before an action and compared after it, so the checks
 * hold whatever the starting balance is.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests
{
    static AchievementItem Row(UIQuestController quest, string name)
    {
        // GetComponentsInChildren without an argument skips inactive rows, and First throws when
        // no row has the name, so a missing or hidden achievement fails with an exception.
        return quest._achievement.Content.GetComponentsInChildren<AchievementItem>().First(row => row.model.name == name);
    }

    [Fact]
    public void QuestScreenOpensOnATabSwitchesTabsAndFollowsGold()
    {
        World.Boot(("Story", 1));
        UIQuestController quest = World.Find<UIQuestController>("UIQuest");

        quest.OnShow(FocusPanel.DAILY);
        Assert.True(quest.missionPanel.gameObject.activeSelf);
        Assert.False(quest._achievement.gameObject.activeSelf);
        Assert.Equal(GameSupport.HOME_PANEL_UI.Quest, UIHomeHandle.Instance.currentUI.Peek());

        World.Click(quest.btnAchievementDeactive);
        Assert.True(quest._achievement.gameObject.activeSelf);
        Assert.Equal(60f, quest.tapAchievement.transform.localPosition.x);
        Assert.Equal(30f, quest.tapDaily.transform.localPosition.x);

        GameManager.Instance.OnSaveGameGold(1000);
        // The label is compared with the balance formatted the same way, so a balance of 4000 must
        // read "4,000".
        Assert.Equal(GameManager.Instance.gold.ToString("#,##0"), quest.lbGold.text);

        quest.OnHide();
        Assert.Empty(UIHomeHandle.Instance.currentUI);
        GameManager.Instance.OnSaveGameDiamond(5);
        // NotEqual checks that a hidden screen stops following the balance: the diamond change
        // after OnHide must not reach lbDiamond.
        Assert.NotEqual(GameManager.Instance.diamond.ToString("#,##0"), quest.lbDiamond.text);

        quest.OnShowChangeGold();
        Assert.True(UIBuyGoldController.Instance.panelBuyGold.activeSelf);
    }

    [Fact]
    public void UnlockedAchievementPaysItsGoldOnceAndStaysClaimed()
    {
        World.Boot(("Story", 1));
        UIQuestController quest = World.Find<UIQuestController>("UIQuest");
        quest.OnShow(FocusPanel.ACHIEVEMENT);
        Assert.Equal(SocialManager.Instance.ListModelAchievement.Count, quest._achievement.Content.childCount);
        AchievementItem armed = Row(quest, "Armed");
        int gold = GameManager.Instance.gold;
        Assert.True(UIHomeHandle.Instance.imgNotificationQuest.activeSelf);

        World.Click(armed.btnClaim);
        // The second click must not pay again; the check below expects exactly one reward on top
        // of the balance read before.
        World.Click(armed.btnClaim);
        Assert.Equal(gold + armed.model.gold.get(), GameManager.Instance.gold);
        Assert.True(armed.imgIconTick.gameObject.activeSelf);
        Assert.False(UIHomeHandle.Instance.imgNotificationQuest.activeSelf);

        // Restart keeps the prefs, so the claim must persist and a click on the fresh row still
        // pays nothing; armed belongs to the old scene and is used only for its reward value.
        World.Restart();
        quest = World.Find<UIQuestController>("UIQuest");
        quest.OnShow(FocusPanel.ACHIEVEMENT);
        World.Click(Row(quest, "Armed").btnClaim);
        Assert.True(Row(quest, "Armed").imgIconTick.gameObject.activeSelf);
        Assert.Equal(gold + armed.model.gold.get(), GameManager.Instance.gold);
    }

    [Fact]
    public void LockedAchievementCannotBeClaimedUntilItsStepsReachTheTotal()
    {
        World.Boot(("Story", 1));
        UIQuestController quest = World.Find<UIQuestController>("UIQuest");
        quest.OnShow(FocusPanel.ACHIEVEMENT);
        AchievementItem collector = Row(quest, "Collector");
        int gold = GameManager.Instance.gold;

        World.Click(collector.btnClaim);
        Assert.Equal(gold, GameManager.Instance.gold);
        Assert.Equal("2/5", collector.txtProgressValue.text);

        // The test expects three new arms to carry the 2/5 progress to its total of 5, and the
        // first map's 3 stars to give Star Hunter 3 steps once OnCountStar has run and the tab is
        // shown again.
        GameManager.Instance.OnAddNewArm(GameSupport.PLAYER_ARMS.AK47);
        GameManager.Instance.OnAddNewArm(GameSupport.PLAYER_ARMS.PISTOL);
        GameManager.Instance.OnAddNewArm(GameSupport.PLAYER_ARMS.SHOTGUN);
        GameManager.Instance.modelGameMap.listMap[0].star = 3;
        GameManager.Instance.modelGameMap.OnCountStar();
        quest.OnShow(FocusPanel.ACHIEVEMENT);
        Assert.True(collector.model.isUnlocked);
        Assert.Equal(3, Row(quest, "Star Hunter").model.currentSteps.get());
        Assert.Equal(1, Row(quest, "Faithful").model.currentSteps.get());
        World.Click(collector.btnClaim);
        Assert.Equal(gold + collector.model.gold.get(), GameManager.Instance.gold);
    }
}
