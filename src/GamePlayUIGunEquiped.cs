/*
 * Shows the equipped weapon's icon and its ammunition as "xN" on a HUD element, and hides the
 * ammunition display when the weapon is NONE. OnSetData records the weapon and count, then
 * onSetDataArmEquiped draws them. OnResetBullet refills the stored count from the game manager's
 * full-ammo value. OnUpdateBullet only rewrites the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayUIGunEquiped : MonoBehaviour {

	public bool IsEquiped = false;
	public GameSupport.PLAYER_ARMS type;
	public int numberBullet = 0;
	public Image imgIconGun;
	public Text txtGunAmmob;

	public void OnSetData(GameSupport.PLAYER_ARMS type,int numberBullet)
	{
		// On the NONE path the type and numberBullet fields keep their previous values.
		if (type == GameSupport.PLAYER_ARMS.NONE) {
			IsEquiped = false;
			onSetDataArmEquiped (type);
		} else {
			IsEquiped = true;
			this.numberBullet = numberBullet;
			this.type = type;
			onSetDataArmEquiped (type);
		}
	}

	public void OnResetBullet()
	{
		if (type != GameSupport.PLAYER_ARMS.NONE) {
			// The refill value comes from GameManager's record for the stored type, and the field
			// is overwritten so later redraws show the full count.
			numberBullet = GameManager.Instance.OnGetPlayerGun (type).numberBulletFullAmmo;
			txtGunAmmob.text = "x" + numberBullet;
		}
	}

	/// <summary>
	/// The parameter shadows the field, so this changes only the label and never the stored
	/// numberBullet. A count of zero or below, such as -3, shows "x0".
	/// </summary>
	public void OnUpdateBullet(int numberBullet)
	{
		if (numberBullet > 0) {
			txtGunAmmob.text = "x" + numberBullet.ToString ();
		} else {
			txtGunAmmob.text = "x0";
		}
	}

	void onSetDataArmEquiped(GameSupport.PLAYER_ARMS type)
	{
		if (type == GameSupport.PLAYER_ARMS.NONE) {
			// Only the label's parent is hidden, and the icon image is left as it was.
			txtGunAmmob.transform.parent.gameObject.SetActive (false);
		} else {
			imgIconGun.gameObject.SetActive (true);
			txtGunAmmob.transform.parent.gameObject.SetActive (true);
			// This reads the field, so OnSetData must assign numberBullet before calling this
			// method.
			if (numberBullet > 0)
				txtGunAmmob.text = "x" + numberBullet;
			else
				txtGunAmmob.text = "x0";
			// A type with no case here keeps whatever sprite the icon already had.
			switch (type) {
			case GameSupport.PLAYER_ARMS.AK47:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayAK47;
				break;
			case GameSupport.PLAYER_ARMS.AWM_GUN:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayAwmGun;
				break;
			case GameSupport.PLAYER_ARMS.BAZOOKA:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayArmBazoka;
				break;
			case GameSupport.PLAYER_ARMS.BOW:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayArmBow;
				break;
			case GameSupport.PLAYER_ARMS.FIRE_GUN:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayArmFireGun;
				break;
			case GameSupport.PLAYER_ARMS.GATLING_GUN:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayArmGaltingGun;
				break;
			case GameSupport.PLAYER_ARMS.PISTOL:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayPistol;
				break;
			case GameSupport.PLAYER_ARMS.SHOTGUN:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayArmShotGun;
				break;
			case GameSupport.PLAYER_ARMS.THUNDER_GUN:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayArmThunderGun;
				break;
			case GameSupport.PLAYER_ARMS.DUAL_PISTOL:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayTwoPistol;
				break;
			case GameSupport.PLAYER_ARMS.NUCLEAR_GUN:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlayNuclearGun;
				break;
			case GameSupport.PLAYER_ARMS.SWORD:
				imgIconGun.sprite = GamePlayResources.Instance.spriteGamePlaySword;
				break;
			}
		}
	}
}
