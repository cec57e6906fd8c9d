/*
 * The store screen: showing its panel enables the cards on it, which fill themselves; pack icons
 * are loaded by product id from Resources.
 */
using UnityEngine;

public class UIStoreHandle : MonoBehaviour {
	public static UIStoreHandle Instance { get; private set; }

	public GameObject panelStore;

	void Awake(){
		if (Instance == null)
			Instance = this;
	}

	public void OnShow(){
		panelStore.SetActive(true);
	}

	public void OnHide(){
		panelStore.SetActive(false);
	}

	public Sprite OnGetIconPack(string idProduct){
		return Resources.Load<Sprite>("Packs/" + idProduct);
	}
}
