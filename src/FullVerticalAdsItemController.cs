/*
 * Shows the full-screen vertical ad: SetUpItem keeps the advertiser and downloads its Image URL
 * into this object's Image component, and a tap opens its Link; there is no close handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FullVerticalAdsItemController : MonoBehaviour
{
    public AdvertiserInfo advertiserInfo;

    public void SetUpItem(AdvertiserInfo adsInfo)
    {
        advertiserInfo = adsInfo;
        StartCoroutine(IELoadSprite(adsInfo));
    }

    IEnumerator IELoadSprite(AdvertiserInfo adsInfo)
    {
        // A null Image URL skips the download and leaves the sprite as it was.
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
                // Takes a 400 by 600 portrait area from the texture's bottom-left corner.
                GetComponent<Image>().sprite = Sprite.Create(www.texture, new Rect(Vector2.zero, new Vector2(400, 600)), Vector2.zero);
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
