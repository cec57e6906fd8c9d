/*
 * Plays the gameplay effects: an explosion where a hit lands, drawn just above the given sorting
 * order, gone after half a second.
 */
using UnityEngine;
using GameSupport;

public class EffectManager : MonoBehaviour {
	public static EffectManager Instance { get; private set; }

	public GameObject prefabExplosion;

	void Awake(){
		Instance = this;
	}

	public void OnExplosion(BULLET_TYPE type, Vector3 position, int sortingOrder){
		GameObject explosion = Instantiate(prefabExplosion, position, Quaternion.identity, transform);
		explosion.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + 1;
		Destroy(explosion, 0.5f);
	}
}
