/*
 * The skill tab of the equipment popup: one row per owned spell, the equipped ones marked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSupport;

public class SkillPanel : MonoBehaviour {
	public List<Text> listTxtSpell;

	public void OnShow(){
		gameObject.SetActive(true);
		List<ModelSpell> spells = GameManager.Instance.modelPlayerSpell.ListSpellBoughtModel;
		for (int i = 0; i < listTxtSpell.Count; i++) {
			listTxtSpell[i].gameObject.SetActive(i < spells.Count);
			if (i < spells.Count)
				listTxtSpell[i].text = spells[i].spellName + (spells[i].state == (int)TYPE_USE_ITEM.USED ? " (equipped)" : string.Empty);
		}
	}
}
