/*
 * Holds the full-screen horizontal house ad and hides it when its close button asks.
 */
using UnityEngine;

public class ShowFullHorizontalAdsController : MonoBehaviour {
	public static ShowFullHorizontalAdsController Instance { get; private set; }

	public GameObject fullHorizontalAds;

	void Awake(){
		if (Instance == null)
			Instance = this;
	}

	public void HideAds(){
		fullHorizontalAds.SetActive(false);
	}
}
