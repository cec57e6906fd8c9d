/*
 * Shows one banner ad: SetUpItem keeps the advertiser and downloads its Image URL into this
 * object's Image component; a tap opens the kept Link, so SetUpItem must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BannerAdsItemController : MonoBehaviour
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

            // A failed download is only logged, and the sprite and scale stay unchanged.
            if (!String.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
            }
            else
            {
                // Cuts a 320 by 140 area from the texture's bottom-left corner, with the pivot at
                // bottom-left.
                GetComponent<Image>().sprite = Sprite.Create(www.texture, new Rect(Vector2.zero, new Vector2(320, 140)), Vector2.zero);
                transform.localScale = Vector3.one;
            }
            www.Dispose();
        }
    }

    public void OnItemClick()
    {
        Application.OpenURL(advertiserInfo.Link);
    }
}
