/*
 * The shop over the weapon panel: the weapon tab lists the guns for sale, the items tab
 * (FocusPanel.OTHER) the items, each through a UnitItemController set up with inShop. A pick shows
 * its name and price, and a buy with enough gold adds the gun or one item, then the weapon panel
 * lists it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSupport;

public class UIShopItemWeaponController : MonoBehaviour {
	public GameObject PrefabUnitItem;
	public Transform Content;
	public WeaponPanel weaponPanel;
	public Text txtName;
	public Text txtPrice;

	/// <summary>
	/// Which tab is open; OnBuy passes it back to OnShow so the rebuilt list stays on the same tab.
	/// </summary>
	private FocusPanel focusPanel;
	/// <summary>
	/// At most one of selectedArm and selectedItem is set, because each click handler resets the
	/// other to NONE and OnShow resets both.
	/// </summary>
	private PLAYER_ARMS selectedArm = PLAYER_ARMS.NONE;
	private ITEM_TYPE selectedItem = ITEM_TYPE.NONE;
	private List<UnitItemController> ListItem = new List<UnitItemController>();

	public void OnShow(FocusPanel fp){
		focusPanel = fp;
		gameObject.SetActive(true);
		// Rows from the previous showing are destroyed and the list is cleared first, so showing
		// again does not stack duplicate rows.
		foreach (UnitItemController item in ListItem)
			Destroy(item.gameObject);
		ListItem.Clear();
		selectedArm = PLAYER_ARMS.NONE;
		selectedItem = ITEM_TYPE.NONE;
		txtName.text = string.Empty;
		txtPrice.text = string.Empty;
		if (fp == FocusPanel.OTHER) {
			foreach (ModelItem model in DataManager.OnGetGameData().items)
				onCreateItem(model.type, PLAYER_ARMS.NONE);
		} else {
			foreach (ArmData arm in DataManager.OnGetGameData().arms) {
				// The sword is left out of the guns for sale.
				if (arm.type != PLAYER_ARMS.SWORD)
					onCreateItem(ITEM_TYPE.NONE, arm.type);
			}
		}
	}

	public void OnHide(){
		gameObject.SetActive(false);
	}

	public void OnClickToItem(ITEM_TYPE type){
		onUnselectAll();
		selectedItem = type;
		selectedArm = PLAYER_ARMS.NONE;
		ModelItem model = GameManager.Instance.OnGetModelItem(type);
		txtName.text = model.name;
		txtPrice.text = model.gold.get().ToString("#,##0");
	}

	public void OnClickToWeapon(PLAYER_ARMS type){
		onUnselectAll();
		selectedArm = type;
		selectedItem = ITEM_TYPE.NONE;
		txtName.text = GameManager.Instance.OnGetPlayerGun(type).name;
		txtPrice.text = DataManager.OnGetPriceArm(type).ToString("#,##0");
	}

	public void OnBuy(){
		int price;
		// An arm is priced only when it is picked and not yet owned. A picked arm that is already
		// owned leaves selectedItem at NONE, so the buy stops at the final return with nothing
		// spent.
		if (selectedArm != PLAYER_ARMS.NONE && !GameManager.Instance.MODELPLAYERARM.ListGunType.Contains(selectedArm))
			price = DataManager.OnGetPriceArm(selectedArm);
		else if (selectedItem != ITEM_TYPE.NONE)
			price = GameManager.Instance.OnGetModelItem(selectedItem).gold.get();
		else
			return;
		// With 500 gold and a price of 800, the buy is only logged, and no gold or stock changes.
		if (GameManager.Instance.gold < price) {
			Debug.Log("Not enough gold");
			return;
		}
		GameManager.Instance.OnSaveGameGold(-price);
		if (selectedArm != PLAYER_ARMS.NONE)
			GameManager.Instance.OnAddNewArm(selectedArm);
		else
			GameManager.Instance.OnAddItem(selectedItem, 1);
		// After the gun or item is added, the weapon panel redraws to list it. OnShow then
		// rebuilds the rows and clears the pick, so buying again needs a new click.
		weaponPanel.OnShow();
		OnShow(focusPanel);
	}

	private void onCreateItem(ITEM_TYPE itemType, PLAYER_ARMS armType){
		UnitItemController item = Instantiate(PrefabUnitItem, Content).GetComponent<UnitItemController>();
		item.SetupData(itemType, armType, gameObject, true);
		ListItem.Add(item);
	}

	private void onUnselectAll(){
		foreach (UnitItemController item in ListItem)
			item.OnUnselected();
	}
}
