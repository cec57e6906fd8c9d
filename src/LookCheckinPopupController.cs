/*
 * Shows a popup with all three milestone reward sets and the player's progress toward each. show
 * turns the saved day index into a one-based day count. setupExtraCheckinGiftData fills each
 * block's tiles from extraGifts 0, 1 and 2 and writes a "count/target DAYS" label per block. It
 * also switches on the marker for every block whose target the count has reached. OnShow pushes
 * the popup on the home UI stack and OnHide pops it.
 */
using System.Collections.Generic;
using GameSupport;
using UnityEngine;
using UnityEngine.UI;

public class LookCheckinPopupController : MonoBehaviour
{
    public List<CheckinGift> listExtraCheckingGift0;
    public List<CheckinGift> listExtraCheckingGift1;
    public List<CheckinGift> listExtraCheckingGift2;
    public Text txtCheckingGift0;
    public Text txtCheckingGift1;
    public Text txtCheckingGift2;
    public GameObject imgCheckingGift0;
    public GameObject imgCheckingGift1;
    public GameObject imgCheckingGift2;

    private int currentDay;
    public void OnShow()
    {
        UIHomeHandle.Instance.currentUI.Push(HOME_PANEL_UI.LookCheckinPopup);
        gameObject.SetActive(true);
        show();
    }

    private void show()
    {
        // A one-based count, so index 0 becomes day 1.
        currentDay = GameManager.Instance.OnGetCurrentDayCheckIn() + 1;

        setupExtraCheckinGiftData();
    }

    private void setupExtraCheckinGiftData()
    {
        // Each list needs at least as many tiles as its block has gifts.
        for (int i = 0; i < GameManager.Instance.checkinGiftData.extraGifts[0].gifts.Count; i++)
        {
            listExtraCheckingGift0[i].SetupExtraData(GameManager.Instance.checkinGiftData.extraGifts[0].gifts[i]);
        }

        for (int i = 0; i < GameManager.Instance.checkinGiftData.extraGifts[1].gifts.Count; i++)
        {
            listExtraCheckingGift1[i].SetupExtraData(GameManager.Instance.checkinGiftData.extraGifts[1].gifts[i]);
        }

        for (int i = 0; i < GameManager.Instance.checkinGiftData.extraGifts[2].gifts.Count; i++)
        {
            listExtraCheckingGift2[i].SetupExtraData(GameManager.Instance.checkinGiftData.extraGifts[2].gifts[i]);
        }

        // All markers are cleared first, so a repeat show does not keep stale ones.
        imgCheckingGift0.SetActive(false);
        imgCheckingGift1.SetActive(false);
        imgCheckingGift2.SetActive(false);

        // Example: a count of 7 takes the second branch, giving "5/5 DAYS", "7/15 DAYS" and "7/30
        // DAYS" with only the first marker on. A count of 5 already fills the first block. A count
        // of 30 or more reaches the last branch, where all three labels are full.
        if (currentDay < 5)
        {
            txtCheckingGift0.text = currentDay.ToString() + "/5 DAYS";
            txtCheckingGift1.text = currentDay.ToString() + "/15 DAYS";
            txtCheckingGift2.text = currentDay.ToString() + "/30 DAYS";
        }
        else if (currentDay < 15)
        {
            txtCheckingGift0.text = "5/5 DAYS";
            txtCheckingGift1.text = currentDay.ToString() + "/15 DAYS";
            txtCheckingGift2.text = currentDay.ToString() + "/30 DAYS";
            imgCheckingGift0.SetActive(true);
        }
        else if (currentDay <= 29)
        {
            txtCheckingGift0.text = "5/5 DAYS";
            txtCheckingGift1.text = "15/15 DAYS";
            txtCheckingGift2.text = currentDay.ToString() + "/30 DAYS";
            imgCheckingGift0.SetActive(true);
            imgCheckingGift1.SetActive(true);
        }
        else
        {
            txtCheckingGift0.text = "5/5 DAYS";
            txtCheckingGift1.text = "15/15 DAYS";
            txtCheckingGift2.text = "30/30 DAYS";
            imgCheckingGift0.SetActive(true);
            imgCheckingGift1.SetActive(true);
            imgCheckingGift2.SetActive(true);
        }
    } 

    public void OnHide()
    {
        gameObject.SetActive(false);
        UIHomeHandle.Instance.currentUI.Pop();
    }
}
