/*
 * Rate-popup state: last showing time, whether it may show, how many times it was shown, and
 * whether rating finished.
 */
using UnityEngine;
using System;

[System.Serializable]
public class RateModel
{
    public DateTime timeShowing;

    public bool canShowRatePopUp;

    public int countShowTime;

    public bool finishRate;

	public RateModel(){}
}
