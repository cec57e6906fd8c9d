/*
 * The map scene's art: button and slot sprites set on the component, and icons of items and arms
 * loaded by name from Resources.
 */
using UnityEngine;
using GameSupport;

public class ResourceMapHandle : MonoBehaviour {
	public static ResourceMapHandle Instance { get; private set; }

	public Sprite spriteButtonGreen;
	public Sprite spriteButtonGray;
	public Sprite spriteClaimEnable;
	public Sprite spriteClaimDisable;
	public Sprite spriteWeaponNull;
	public Sprite spriteItemNull;

	void Awake(){
		if (Instance == null)
			Instance = this;
	}

	public Sprite OnGetIconItem(ITEM_TYPE type){
		return type == ITEM_TYPE.NONE ? spriteItemNull : Resources.Load<Sprite>("Items/" + type);
	}

	public Sprite OnGetIconWeaponArm(PLAYER_ARMS type){
		return Resources.Load<Sprite>("Arms/" + type);
	}
}
