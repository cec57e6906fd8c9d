/*
 * The home scene's art: button and gift sprites set on the component, and icons of items, arms,
 * achievements and lucky-wheel prizes loaded by name from Resources.
 */
using UnityEngine;
using GameSupport;

public class ResourceHomeHandle : MonoBehaviour {
	public static ResourceHomeHandle Instance { get; private set; }

	[Header("Button")]
	public Sprite spriteButtonGreen;
	public Sprite spriteButtonGray;
	public Sprite spriteClaimEnable;
	public Sprite spriteClaimDisable;

	[Header("Equip")]
	public Sprite spriteWeaponNull;
	public Sprite spriteItemNull;

	[Header("Gift")]
	public Sprite spriteItemIron;
	public Sprite spriteGold;
	public Sprite spriteItemShoeSpeed;
	public Sprite spriteItemPowerDrink;
	public Sprite spriteItemBloodBox;
	public Sprite spriteDiamond;
	public Sprite spriteWheelNormal;
	public Sprite spriteWheelAdvance;
	public Sprite spriteItemArmGaltingGun;

	void Awake(){
		if (Instance == null)
			Instance = this;
	}

	public Sprite OnGetIconAchievement(string id){
		return Resources.Load<Sprite>("Achievements/" + id);
	}

	public Sprite OnGetIconItem(ITEM_TYPE type){
		return type == ITEM_TYPE.NONE ? spriteItemNull : Resources.Load<Sprite>("Items/" + type);
	}

	public Sprite OnGetIconWeaponArm(PLAYER_ARMS type){
		return Resources.Load<Sprite>("Arms/" + type);
	}

	public int OnGetNumberOfItemLuckyWheel(ITEM_LUCKY_WHEEL type){
		return OnFindItemLuckyWheel(type).quantity;
	}

	public Sprite OnGetItemBGLuckyWheel(ITEM_LUCKY_WHEEL type){
		return Resources.Load<Sprite>("LuckyWheel/bg_rate" + OnFindItemLuckyWheel(type).rate);
	}

	public Sprite OnGetIconItemLuckyWheel(ITEM_LUCKY_WHEEL type){
		return Resources.Load<Sprite>("LuckyWheel/" + type);
	}

	/// <summary>
	/// The prize of that type in the wheel's pools: free, then normal, then advance.
	/// </summary>
	public static ModelItemLuckyWheel OnFindItemLuckyWheel(ITEM_LUCKY_WHEEL type){
		ModelLuckyWheel wheel = GameManager.Instance.modelLuckyWheel;
		return wheel.listItemFreeWheel.Find(item => item.type == type)
			?? wheel.listItemNormalWheel.Find(item => item.type == type)
			?? wheel.listItemAdvanceWheel.Find(item => item.type == type);
	}
}
