/*
 * Shows the full-screen horizontal ad: SetUpItem keeps the advertiser and downloads its Image URL
 * into this object's Image component, a tap opens its Link, and the close button asks the shared
 * ShowFullHorizontalAdsController instance to hide the ad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FullHorizontalAdsItemController : MonoBehaviour
{
    public AdvertiserInfo advertiserInfo;

    public void SetUpItem(AdvertiserInfo adsInfo)
    {
        advertiserInfo = adsInfo;
        StartCoroutine(IELoadSprite(adsInfo));
    }

    IEnumerator IELoadSprite(AdvertiserInfo adsInfo)
    {
        if (adsInfo.Image != null)
        {
            WWW www = new WWW(adsInfo.Image);
            yield return (www);

            if (!String.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
            }
            else
            {
                // Takes a 600 by 400 landscape area from the texture's bottom-left corner.
                GetComponent<Image>().sprite = Sprite.Create(www.texture, new Rect(Vector2.zero, new Vector2(600, 400)), Vector2.zero);
                transform.localScale = Vector3.one;
            }
            www.Dispose();
        }
    }

    public void OnItemClick()
    {
        Application.OpenURL(advertiserInfo.Link);
    }

    public void OnXbtnClick()
    {
        ShowFullHorizontalAdsController.Instance.HideAds();
    }
}
