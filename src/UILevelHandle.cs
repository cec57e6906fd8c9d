/*
 * The level screen of the map: it draws the equipped arms, the items in the two item slots with
 * their counts, and the two equipped spells.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSupport;

public class UILevelHandle : MonoBehaviour {
	public List<Image> listImgArm;
	public List<Image> listImgItem;
	public List<Text> listTxtItem;
	public Text txtSpell1;
	public Text txtSpell2;

	void Start(){
		SetEquipWeapon();
		OnRefreshItemUse();
		OnRefreshSpellUse();
	}

	public void SetEquipWeapon(){
		List<PLAYER_ARMS> arms = GameManager.Instance.OnGetListArmEquiped();
		for (int i = 0; i < listImgArm.Count; i++) {
			listImgArm[i].gameObject.SetActive(i < arms.Count);
			if (i < arms.Count)
				listImgArm[i].sprite = ResourceMapHandle.Instance.OnGetIconWeaponArm(arms[i]);
		}
	}

	public void OnRefreshItemUse(){
		for (int i = 0; i < listImgItem.Count; i++) {
			ModelItem model = GameManager.Instance.OnGetModelItems(i);
			listImgItem[i].sprite = ResourceMapHandle.Instance.OnGetIconItem(model.type);
			listTxtItem[i].text = "x" + model.quantity.get();
		}
	}

	public void OnRefreshSpellUse(){
		txtSpell1.text = GameManager.Instance.modelPlayerSpell.spellEquip1.ToString();
		txtSpell2.text = GameManager.Instance.modelPlayerSpell.spellEquip2.ToString();
	}
}
