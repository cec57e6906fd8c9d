/*
 * Runs the quest screen. OnShow subscribes this object to gold and diamond changes, fills both
 * labels, pushes Quest onto the home UI stack and opens the requested tab. OnHide pops the stack,
 * refreshes the quest notification and unsubscribes. Each tab click swaps the active and inactive
 * buttons, shifts both tabs sideways and sets FocusPanel, whose setter toggles the two panels and
 * calls OnShow on the one shown.
 */
using GameSupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UIQuestController : MonoBehaviour
{
    [Header("Menu")]
    public GameObject tapDaily;
    public EventTrigger btnDailyDeactive;
    public GameObject btnDailyActive;
    public GameObject tapAchievement;
    public GameObject btnAchievementActive;
    public EventTrigger btnAchievementDeactive;
    FocusPanel focusPanel;

    [Header("Panel")]
    public UIMissionHandle missionPanel;
    public UIQuestAchievementController _achievement;

    public Text lbGold;
    public Text lbDiamond;

    /// <summary>
    /// Local x for a tab: 60 when selected, 30 when not, with y and z kept.
    /// </summary>
    float deactivePosionX = 30;
    float activePosionX = 60;
    public FocusPanel FocusPanel
    {
        get
        {
            return focusPanel;
        }
        // Setting the same value again still re-runs OnShow on that panel, and any value other
        // than DAILY or ACHIEVEMENT is only stored.
        set
        {
            focusPanel = value;

            switch (focusPanel)
            {
                case FocusPanel.DAILY:
                    missionPanel.gameObject.SetActive(true);
                    _achievement.gameObject.SetActive(false);
                    missionPanel.OnShow();
                    break;

                case FocusPanel.ACHIEVEMENT:

                    missionPanel.gameObject.SetActive(false);
                    _achievement.gameObject.SetActive(true);
                    _achievement.OnShow();
                    break;
            }
        }
    }

    /// <summary>
    /// Only the inactive-state triggers are wired, so a tab responds only while it is not selected.
    /// </summary>
    private void Start()
    {
        GameSupportUI.OnInitButton(btnDailyDeactive, OnClickDailyButton, "click_button");
        GameSupportUI.OnInitButton(btnAchievementDeactive, OnClickAchievementButton, "click_button");
    }
    public void OnShow(FocusPanel fp)
    {
        // Paired with the unsubscribes at the end of OnHide.
        GameManager.Instance.OnSubcribeGoldText(gameObject);
        GameManager.Instance.OnSubcribeDiamondText(gameObject);
        OnUpdateGold();
        OnUpdateDiamond();
        if (UIHomeHandle.Instance != null)
        {
            // OnHide pops under the same null check, keeping the stack balanced.
            UIHomeHandle.Instance.currentUI.Push(HOME_PANEL_UI.Quest);
        }
        // The screen is activated before a tab is chosen, so the chosen panel is shown inside an
        // active hierarchy.
        gameObject.SetActive(true);
        switch (fp)
        {
            case FocusPanel.ACHIEVEMENT:
                OnClickAchievementButton();
                break;
            case FocusPanel.DAILY:
                OnClickDailyButton();
                break;
        }
    }

    public void OnHide()
    {
        gameObject.SetActive(false);
        if (UIHomeHandle.Instance != null)
        {
            UIHomeHandle.Instance.currentUI.Pop();
            UIHomeHandle.Instance.SetUpNotificationQuest();
        }
        GameManager.Instance.OnUnSubcribeGoldText(gameObject);
        GameManager.Instance.OnUnSubcribeDiamondText(gameObject);
    }

    void OnClickDailyButton()
    {
        btnDailyActive.SetActive(true);

        btnDailyDeactive.gameObject.SetActive(false);

        tapDaily.transform.localPosition = new Vector3(activePosionX, tapDaily.transform.localPosition.y, tapDaily.transform.localPosition.z);

        // The setter runs after this tab's button state changes but before the other tab is reset.
        FocusPanel = FocusPanel.DAILY;

        btnAchievementActive.SetActive(false);

        btnAchievementDeactive.gameObject.SetActive(true);

        tapAchievement.transform.localPosition = new Vector3(deactivePosionX, tapAchievement.transform.localPosition.y, tapAchievement.transform.localPosition.z);

    }

    void OnClickAchievementButton()
    {
        btnAchievementActive.SetActive(true);

        btnAchievementDeactive.gameObject.SetActive(false);

        tapAchievement.transform.localPosition = new Vector3(activePosionX, tapAchievement.transform.localPosition.y, tapAchievement.transform.localPosition.z);

        FocusPanel = FocusPanel.ACHIEVEMENT;

        btnDailyActive.SetActive(false);

        btnDailyDeactive.gameObject.SetActive(true);

        tapDaily.transform.localPosition = new Vector3(deactivePosionX, tapDaily.transform.localPosition.y, tapDaily.transform.localPosition.z);

    }

    public void OnUpdateGold()
    {
        // "#,##0" groups thousands with no decimals, so 1234567 shows as 1,234,567, using the
        // current culture's separator.
        lbGold.text = GameManager.Instance.gold.ToString("#,##0");
    }
    public void OnUpdateDiamond()
    {
        lbDiamond.text = GameManager.Instance.diamond.ToString("#,##0");
    }
    public void OnUpdateGoldText()
    {
        OnUpdateGold();
    }
    public void OnUpdateDiamondText()
    {
        OnUpdateDiamond();
    }

    public void OnShowChangeGold()
    {
        UIBuyGoldController.Instance.OnShow();
    }
}
