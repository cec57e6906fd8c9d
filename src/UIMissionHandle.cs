/*
 * The daily-mission tab of the quest screen.
 */
using UnityEngine;

public class UIMissionHandle : MonoBehaviour {
	public void OnShow(){
		gameObject.SetActive(true);
	}
}
