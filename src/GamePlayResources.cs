/*
 * The gameplay scene's art: the HUD's arm icons set on the component, and the lucky-wheel prize
 * art loaded by name from Resources.
 */
using UnityEngine;
using GameSupport;

public class GamePlayResources : MonoBehaviour {
	public static GamePlayResources Instance { get; private set; }

	public Sprite spriteGamePlaySword;
	public Sprite spriteGamePlayArmBow;
	public Sprite spriteGamePlayPistol;
	public Sprite spriteGamePlayAK47;
	public Sprite spriteGamePlayArmShotGun;
	public Sprite spriteGamePlayArmGaltingGun;
	public Sprite spriteGamePlayAwmGun;
	public Sprite spriteGamePlayArmBazoka;
	public Sprite spriteGamePlayArmFireGun;
	public Sprite spriteGamePlayArmThunderGun;
	public Sprite spriteGamePlayTwoPistol;
	public Sprite spriteGamePlayNuclearGun;

	/// <summary>
	/// Only the first instance becomes Instance; a later one leaves the earlier reference in place.
	/// </summary>
	void Awake(){
		if (Instance == null)
			Instance = this;
	}

	/// <summary>
	/// The prize's count comes from the entry ResourceHomeHandle finds for that type.
	/// </summary>
	public int OnGetNumberOfItemLuckyWheel(ITEM_LUCKY_WHEEL type){
		return ResourceHomeHandle.OnFindItemLuckyWheel(type).quantity;
	}

	public Sprite OnGetItemBGLuckyWheel(ITEM_LUCKY_WHEEL type){
		// The background follows the prize's rate, so a rate of 2 loads "LuckyWheel/bg_rate2".
		return Resources.Load<Sprite>("LuckyWheel/bg_rate" + ResourceHomeHandle.OnFindItemLuckyWheel(type).rate);
	}

	public Sprite OnGetIconItemLuckyWheel(ITEM_LUCKY_WHEEL type){
		// The enum name is the sprite's name, so GOLD3 loads "LuckyWheel/GOLD3". Resources.Load
		// returns null when no sprite has that name.
		return Resources.Load<Sprite>("LuckyWheel/" + type);
	}
}
