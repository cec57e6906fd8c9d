/*
 * Trades diamonds for gold: each gold pack of the game data has a row; buying one spends its
 * diamonds, adds its gold and reports the pack to the stats server. Too few diamonds buys nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBuyGoldController : MonoBehaviour {
	public static UIBuyGoldController Instance { get; private set; }

	public GameObject panelBuyGold;
	public List<Text> listTxtPack;

	void Awake(){
		if (Instance == null)
			Instance = this;
	}

	public void OnShow(){
		panelBuyGold.SetActive(true);
		List<GoldPackData> packs = DataManager.OnGetGameData().goldPacks;
		for (int i = 0; i < listTxtPack.Count && i < packs.Count; i++)
			listTxtPack[i].text = "+" + packs[i].gold.ToString("#,##0") + " gold for " + packs[i].diamond + " diamonds";
	}

	public void OnHide(){
		panelBuyGold.SetActive(false);
	}

	public void OnBuyGoldPack(int index){
		GoldPackData pack = DataManager.OnGetGameData().goldPacks[index];
		if (GameManager.Instance.diamond < pack.diamond) {
			Debug.Log("Not enough diamonds for " + pack.id);
			return;
		}
		GameManager.Instance.OnSaveGameDiamond(-pack.diamond);
		GameManager.Instance.OnSaveGameGold(pack.gold);
		APIController.Instance.PostGoldpackBoughtTracking(pack.id);
	}
}
