/*
 * Shows the check-in calendar and, when GameAnalys.Instance.isDailyReward is set, grants the day's
 * rewards once before drawing. show reads today's day index from GameManager and grants the daily
 * gift. On the last day of a block (index 4, 14 or 29) it also grants every gift in that block's
 * extra list, then clears the flag so reopening does not grant again. It then fills the day tiles,
 * picks the current block, fills the extra tiles and the counter, and marks past days from
 * StatusCheckin. OnShow pushes the panel on the UI stack and Close pops it, so the two must be
 * paired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSupport;

public class Checkin : MonoBehaviour
{
    public List<CheckinGift> listCheckinGift;
    public List<CheckinGift> listExtraCheckingGift;
    public GameObject objHighLight;
    public Text txtTotalDayCheckin;
    public Text txtCurrentBlock;

    public LookCheckinPopupController _lookCheckinPopupController;

    /// <summary>
    /// Index into extraGifts: 0 for days 0 to 4, 1 for days 5 to 14, 2 from day 15 on.
    /// </summary>
    private int currentBlock;
    /// <summary>
    /// Zero-based index of today in the 30-day calendar; listCheckinGift must have a tile at this
    /// index.
    /// </summary>
    private int currentDay;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void show()
    {
        currentDay = GameManager.Instance.OnGetCurrentDayCheckIn();

        objHighLight.SetActive(true);
        // Moves the highlight onto today's tile icon.
        objHighLight.transform.position = listCheckinGift[currentDay].imgIcon.transform.position;

        if (GameAnalys.Instance.isDailyReward)
        {
            //DailyReward
            onClaimReward(GameManager.Instance.checkinGiftData.dailyGifts[currentDay].type, GameManager.Instance.checkinGiftData.dailyGifts[currentDay].quantity);

            //ExtraReward
            if (currentDay == 4)
            {
                for (var i = 0; i < GameManager.Instance.checkinGiftData.extraGifts[0].gifts.Count; i++)
                    onClaimReward(GameManager.Instance.checkinGiftData.extraGifts[0].gifts[i].type, GameManager.Instance.checkinGiftData.extraGifts[0].gifts[i].quantity);
            }
            else if (currentDay == 14)
            {
                for (var i = 0; i < GameManager.Instance.checkinGiftData.extraGifts[1].gifts.Count; i++)
                    onClaimReward(GameManager.Instance.checkinGiftData.extraGifts[1].gifts[i].type, GameManager.Instance.checkinGiftData.extraGifts[1].gifts[i].quantity);
            }
            else if (currentDay == 29)
            {
                for (var i = 0; i < GameManager.Instance.checkinGiftData.extraGifts[2].gifts.Count; i++)
                    onClaimReward(GameManager.Instance.checkinGiftData.extraGifts[2].gifts[i].type, GameManager.Instance.checkinGiftData.extraGifts[2].gifts[i].quantity);
            }

            // Cleared after granting, so the rewards are paid once each time the flag is set.
            GameAnalys.Instance.isDailyReward = false;

            // At day index 0 the saved day is written back as 0; no other day is saved here.
            if (currentDay == 0)
            {
                GameManager.Instance.OnSaveCurrentDayCheckIn(0);
            }
        }

        setupCheckinGiftData();

        // Example: index 7 falls in block 1, so the counter reads "8" over "/15 DAYS" and the
        // extra tiles show extraGifts[1].
        if (currentDay < 5)
        {
            currentBlock = 0;
        }
        else if (currentDay < 15)
        {
            currentBlock = 1;
        }
        else
        {
            currentBlock = 2;
        }
        setupExtraCheckinGiftData();

        // A status of 0 ends the scan, so days after the first 0 keep their current marks. A
        // status of 1 shows the done mark and any other value the missed mark. Marks are only
        // switched on here, never off.
        for (int i = 0; i < GameManager.Instance.StatusCheckin.Count; i++)
        {
            if (GameManager.Instance.StatusCheckin[i] == 0)
            {
                break;
            }
            if (GameManager.Instance.StatusCheckin[i] == 1)
            {
                listCheckinGift[i].objDone.SetActive(true);
            }
            else
            {
                listCheckinGift[i].objUnDone.SetActive(true);
            }
        }
    }

    #region action
    /// <summary>
    /// Grants one gift by its GIFT_TYPE code; codes without a case, such as the wheel ticket, grant
    /// nothing. Gold and diamonds go through the save methods, items through OnAddItem, and the
    /// gatling gun is unlocked as an arm.
    /// </summary>
    private void onClaimReward(int type, int quantity)
    {
        switch (type)
        {
            case (int)GIFT_TYPE.GIFT_TYPE_IRON:
                GameManager.Instance.OnAddItem(ITEM_TYPE.IRON, quantity);
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_GOLD:
                GameManager.Instance.OnSaveGameGold(quantity);
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_SHOES_SPEED:
                GameManager.Instance.OnAddItem(ITEM_TYPE.SHOE_SPEED, quantity);
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_POWER_DRINK:
                GameManager.Instance.OnAddItem(ITEM_TYPE.POWER_DRINK, quantity);
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_BLOOD_BOX:
                GameManager.Instance.OnAddItem(ITEM_TYPE.BLOOD_BOX, quantity);
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_DIAMOND:
                GameManager.Instance.OnSaveGameDiamond(quantity);
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_ARM_GATLING_GUN:
                GameManager.Instance.OnAddNewArm(PLAYER_ARMS.GATLING_GUN);
                break;
        }
    }

    /// <summary>
    /// One tile per daily gift, in list order; listCheckinGift needs at least as many tiles as
    /// there are daily gifts.
    /// </summary>
    private void setupCheckinGiftData()
    {
        for (int i = 0; i < GameManager.Instance.checkinGiftData.dailyGifts.Count; i++)
        {
            listCheckinGift[i].SetupNormalData(GameManager.Instance.checkinGiftData.dailyGifts[i]);
        }
    }

    private void setupExtraCheckinGiftData()
    {
        // listExtraCheckingGift needs at least as many tiles as the current block has gifts.
        for (int i = 0; i < GameManager.Instance.checkinGiftData.extraGifts[currentBlock].gifts.Count; i++)
        {
            listExtraCheckingGift[i].SetupExtraData(GameManager.Instance.checkinGiftData.extraGifts[currentBlock].gifts[i]);
        }

        // Shown as a one-based count, so index 0 reads "1".
        txtTotalDayCheckin.text = (currentDay + 1).ToString();

        switch (currentBlock)
        {
            case 0:
                txtCurrentBlock.text = "/5 DAYS";
                break;
            case 1:
                txtCurrentBlock.text = "/15 DAYS";
                break;
            case 2:
                txtCurrentBlock.text = "/30 DAYS";
                break;
        }

    }
    #endregion
    #region Button event
    public void Close()
    {
        gameObject.SetActive(false);
        UIHomeHandle.Instance.currentUI.Pop();
    }

    public void OnShow()
    {
        UIHomeHandle.Instance.currentUI.Push(HOME_PANEL_UI.Checkin);
        gameObject.SetActive(true);
        show();
    }

    public void OnBtnLookClick()
    {
        _lookCheckinPopupController.OnShow();
    }
    #endregion
}
