/*
 * Prize wheel data for three wheels: free, normal and advance. Each wheel has a full item pool and
 * a shown layout of 12 items, which a Mix method builds by drawing a fixed count from each rate
 * tier in a fixed order, so every tier sits at a known index range. The getRandom methods roll a
 * percentage, choose an index range from it and return one shown item, so the matching Mix must
 * run before a spin. CheckResetAll refills swaps and free spins once a day and saves the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameSupport;
/// <summary>
/// One wheel entry: reward type, name, rate tier (which decides where the Mix methods place it) and
/// the quantity granted.
/// </summary>
[System.Serializable]
public class ModelItemLuckyWheel
{
    public ITEM_LUCKY_WHEEL type;//loai item
    public string name;//Ten item
    public int rate;//thanh phan cua item
    public int quantity;//so luong co the nhan duoc khi item dc chon
    public ModelItemLuckyWheel() { }
    public ModelItemLuckyWheel(ITEM_LUCKY_WHEEL type, string name, int rate, int quantity)
    {
        this.type = type;
        this.name = name;
        this.rate = rate;
        this.quantity = quantity;
    }
}

/// <summary>
/// Saved wheel state: item pools, the current shown layouts, the remaining swaps and free spins,
/// and timestamps; DateTimeReset is read back with DateTime.FromBinary.
/// </summary>
[System.Serializable]
public class ModelLuckyWheel
{
    public List<ModelItemLuckyWheel> listItemFreeWheel;//danh sach cac item trong free wheel
    public List<ModelItemLuckyWheel> listItemNormalWheel;//danh sach cac item trong normal wheel
    public List<ModelItemLuckyWheel> listItemAdvanceWheel;//danh sach cac item trong advance wheel
    public List<ModelItemLuckyWheel> ItemShowingFreeWheel;//danh sach cac item sau khi xao trong free wheel
    public List<ModelItemLuckyWheel> ItemShowingNormalWheel;//danh sach cac item sau khi xao trong normal wheel
    public List<ModelItemLuckyWheel> ItemShowingAdvanceWheel;//danh sach cac item sau khi xao trong advance wheel
    public int CurrentSwap;//so luong lan co the xao mix
    public int CurrentFreeSpin;//so luong lan co the spin free
    public long DateTime;//thoi gian cap nhat free spin tu server
    public long DateTimeReset;//thoi gian cap nhat currentswap va currentfreespin
    public ModelLuckyWheel()
    {
        listItemFreeWheel = new List<ModelItemLuckyWheel>();
        listItemNormalWheel = new List<ModelItemLuckyWheel>();
        listItemAdvanceWheel = new List<ModelItemLuckyWheel>();

        ItemShowingFreeWheel = new List<ModelItemLuckyWheel>();
        ItemShowingNormalWheel = new List<ModelItemLuckyWheel>();
        ItemShowingAdvanceWheel = new List<ModelItemLuckyWheel>();

    }
    /// <summary>
    /// Rebuilds the free wheel as 9 rate-0 items at indexes 0-8 followed by 3 rate-1 items at 9-11.
    /// Pool items of any other rate are never shown here.
    /// </summary>
    public void MixFreeWheel()
    {
        ItemShowingFreeWheel = new List<ModelItemLuckyWheel>();
        List<ModelItemLuckyWheel> listrate0 = getListItemByRate(0, listItemFreeWheel);//lay list co rate = 0
        List<ModelItemLuckyWheel> listrate1 = getListItemByRate(1, listItemFreeWheel);//lay list co rate = 1
        ItemShowingFreeWheel.AddRange(getRandomArrayModelItemLuckyWheel(9, listrate0));
        ItemShowingFreeWheel.AddRange(getRandomArrayModelItemLuckyWheel(3, listrate1));

    }
    /// <summary>
    /// Normal layout: rate 0 at indexes 0-2, rate 1 at 3-8, rate 2 at 9-10 and rate 3 at 11, twelve
    /// slots in all.
    /// </summary>
    public void MixNormalWheel()
    {
        ItemShowingNormalWheel = new List<ModelItemLuckyWheel>();
        List<ModelItemLuckyWheel> listrate0 = getListItemByRate(0, listItemNormalWheel);//lay list co rate = 0
        List<ModelItemLuckyWheel> listrate1 = getListItemByRate(1, listItemNormalWheel);//lay list co rate = 1
        List<ModelItemLuckyWheel> listrate2 = getListItemByRate(2, listItemNormalWheel);//lay list co rate = 2
        List<ModelItemLuckyWheel> listrate3 = getListItemByRate(3, listItemNormalWheel);//lay list co rate = 3
		ItemShowingNormalWheel.AddRange(getRandomArrayModelItemLuckyWheel(3, listrate0));
		ItemShowingNormalWheel.AddRange(getRandomArrayModelItemLuckyWheel(6, listrate1));
		ItemShowingNormalWheel.AddRange(getRandomArrayModelItemLuckyWheel(2, listrate2));
        ItemShowingNormalWheel.AddRange(getRandomArrayModelItemLuckyWheel(1, listrate3));

    }
    /// <summary>
    /// Advance layout: rate 0 at indexes 0-1, rate 1 at 2-5, rate 2 at 6-9, and rates 3 and 4
    /// together filling 10-11.
    /// </summary>
    public void MixAdvanceWheel()
    {
        ItemShowingAdvanceWheel = new List<ModelItemLuckyWheel>();
        List<ModelItemLuckyWheel> listrate0 = getListItemByRate(0, listItemAdvanceWheel);//lay list co rate = 0
        List<ModelItemLuckyWheel> listrate1 = getListItemByRate(1, listItemAdvanceWheel);//lay list co rate = 1
        List<ModelItemLuckyWheel> listrate2 = getListItemByRate(2, listItemAdvanceWheel);//lay list co rate = 2
        List<ModelItemLuckyWheel> listrate3 = getListItemByRate(3, listItemAdvanceWheel);//lay list co rate = 3
        // Rate-4 items join the rate-3 pool, so slots 10 and 11 may hold either rate;
        // getRandomAdvanceWheel checks for rate 4 in those slots.
        listrate3.AddRange(getListItemByRate(4, listItemAdvanceWheel));
        ItemShowingAdvanceWheel.AddRange(getRandomArrayModelItemLuckyWheel(2, listrate0));
        ItemShowingAdvanceWheel.AddRange(getRandomArrayModelItemLuckyWheel(4, listrate1));
        ItemShowingAdvanceWheel.AddRange(getRandomArrayModelItemLuckyWheel(4, listrate2));
        ItemShowingAdvanceWheel.AddRange(getRandomArrayModelItemLuckyWheel(2, listrate3));
    }
    /// <summary>
    /// Keeps the items whose rate matches exactly, in pool order; it returns an empty list when
    /// none match.
    /// </summary>
    private List<ModelItemLuckyWheel> getListItemByRate(int rate, List<ModelItemLuckyWheel> list)
    {
        List<ModelItemLuckyWheel> listitem = new List<ModelItemLuckyWheel>();
        foreach (ModelItemLuckyWheel item in list)
        {
            if (item.rate == rate)
                listitem.Add(item);
        }
        return listitem;
    }
    /// <summary>
    /// Draws number items from list. When number is above zero and below list.Count, each pick is
    /// retried until its type is not already in the array, so no type repeats. Otherwise picks are
    /// independent and may repeat: 3 from a list of 5 gives 3 distinct types, while 3 from a list
    /// of 3 may give the same item twice.
    /// </summary>
    private ModelItemLuckyWheel[] getRandomArrayModelItemLuckyWheel(int number, List<ModelItemLuckyWheel> list)
    {
        ModelItemLuckyWheel[] array;
        // A number equal to list.Count goes to the repeating branch, not the distinct one.
        if (number > 0 && number < list.Count)
        {
            array = new ModelItemLuckyWheel[number];
            for (int i = 0; i < number; i++)
            {
                // Null marks a slot not filled yet; CheckArrayContainType stops at the first null.
                array[i] = null;
            }
            for (int j = 0; j < number; j++)
            {
                bool searching = true;
                while (searching)
                {
                    int index = UnityEngine.Random.Range(0, list.Count);//random item hoac cac item
                    if (CheckArrayContainType(list[index].type, array) == false)
                    {
                        array[j] = list[index];
                        searching = false;
                    }
                }

            }
            return array;
        }
        else
        {
            array = new ModelItemLuckyWheel[number];
            for (int i = 0; i < number; i++)
            {
                array[i] = null;
            }
            for (int i = 0; i < number; i++)
            {
                // An empty list with number above zero makes Range(0, 0) return 0, and list[0]
                // then throws.
                int index = UnityEngine.Random.Range(0, list.Count);//random item hoac cac item
                array[i] = list[index];
            }
            return array;
        }
    }
    /// <summary>
    /// Slots are filled from index 0 upward, so the first null means nothing after it has been set
    /// and the scan can stop with false.
    /// </summary>
    private bool CheckArrayContainType(ITEM_LUCKY_WHEEL type, ModelItemLuckyWheel[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] != null)
            {
                if (arr[i].type == type)
                    return true;
            }
            else
                return false;
        }
        return false;
    }
    /// <summary>
    /// Roll r in 0-99. Below 90 (90%) returns one of the rate-0 indexes 0-8, and the remaining 10%
    /// returns one of the rate-1 indexes 9-11. Range's integer upper bound is exclusive, so
    /// Range(0, 9) yields 0 to 8. It needs the 12 items from MixFreeWheel or the index throws.
    /// </summary>
    public ModelItemLuckyWheel getRandomFreeWheel()
    {
        int r = UnityEngine.Random.Range(0, 100);//random
        if (r < 90)//neu rate < 90
        {

            r = UnityEngine.Random.Range(0, 9);//random cua vi tri trong mang
            return ItemShowingFreeWheel[r];
        }
        else
        {
            r = UnityEngine.Random.Range(9, 12);//random cua vi tri trong mang
            return ItemShowingFreeWheel[r];
        }

    }
    /// <summary>
    /// Roll r in 0-99: below 35 picks index 0-3 (35%), 35-94 picks 4-6 (60%), 95-98 picks 7-10
    /// (4%), and 99 returns index 11 (1%).
    /// </summary>
    public ModelItemLuckyWheel getRandomNormalWheel()
    {

        int r = UnityEngine.Random.Range(0, 100);
        if (r < 35)
        {
            r = UnityEngine.Random.Range(0, 4);//random cua vi tri trong mang
            return ItemShowingNormalWheel[r];

        }
        else if (r < 95)
        {
            r = UnityEngine.Random.Range(4, 7);//random cua vi tri trong mang
            return ItemShowingNormalWheel[r];
        }
        else if (r < 99)
        {
            r = UnityEngine.Random.Range(7, 11);//random cua vi tri trong mang
            return ItemShowingNormalWheel[r];
        }
        else
        {
            return ItemShowingNormalWheel[11];
        }

    }
    /// <summary>
    /// Roll r in 0-99: below 20 picks index 0-2 (20%), 20-89 picks 3-4 (70%), 90-97 picks 5-9 (8%),
    /// and 98-99 (2%) picks from slots 10 and 11.
    /// </summary>
    public ModelItemLuckyWheel getRandomAdvanceWheel()
    {
        int r = UnityEngine.Random.Range(0, 100);
        if (r < 20)
        {
            r = UnityEngine.Random.Range(0, 3);//random cua vi tri trong mang
            return ItemShowingAdvanceWheel[r];

        }
        else if (r < 90)
        {
            r = UnityEngine.Random.Range(3, 5);//random cua vi tri trong mang
            return ItemShowingAdvanceWheel[r];
        }
        else if (r < 98)
        {
            r = UnityEngine.Random.Range(5, 10);//random cua vi tri trong mang
            return ItemShowingAdvanceWheel[r];
        }
        else
        {
            // When exactly one of slots 10 and 11 holds a rate-4 item, the other slot is returned,
            // so a rate-4 item here is won only when both slots are rate 4.
            if (ItemShowingAdvanceWheel[10].rate == 4 && ItemShowingAdvanceWheel[11].rate != 4)
            {
                return ItemShowingAdvanceWheel[11];
            }
            else if (ItemShowingAdvanceWheel[10].rate != 4 && ItemShowingAdvanceWheel[11].rate == 4)
            {
                return ItemShowingAdvanceWheel[10];
            }
            else
            {
                r = UnityEngine.Random.Range(10, 12);//random cua vi tri trong mang
                return ItemShowingAdvanceWheel[r];
            }

        }
    }
    /// <summary>
    /// Once more than 86400 seconds (one day) have passed since DateTimeReset, it refills swaps to
    /// 10 and free spins to 5, stamps the new reset time and saves the game manager's wheel model;
    /// otherwise it does nothing.
    /// </summary>
    public void CheckResetAll()
    {
        // System.DateTime is written out in full because the field named DateTime hides the type
        // inside this class.
        if ((System.DateTime.Now - System.DateTime.FromBinary(DateTimeReset)).TotalSeconds > 86400d)
        {
            Debug.Log("WTFHH");
            ResetCurrentSwap();
            ResetCurrentSpin();
            DateTimeReset = System.DateTime.Now.ToBinary();
            DataManager.OnSaveDataLuckyWheel(GameManager.Instance.modelLuckyWheel);
        }

    }
    public void ResetCurrentSwap()
    {
        CurrentSwap = 10;

    }
    public void ResetCurrentSpin()
    {
        CurrentFreeSpin = 5;

    }
}
