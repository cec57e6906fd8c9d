/*
 * Map-unlock marker that shows the player's total stars against the stars a map needs. It toggles
 * the lock, star and text visuals, and hides itself while its map is selected.
 */
using UnityEngine;
using GameSupport;

public class ModelMapUnlock : MonoBehaviour {
	public TextMesh textValue;
	public MeshRenderer textRenderer;
	public SpriteRenderer rendererName;
	public SpriteRenderer rendererStar;
	public SpriteRenderer rendererLock;
	public MAP_TYPES type = MAP_TYPES.GRAY_1;
	void Start(){
		// Copies the name sprite's sorting layer and order so the mesh text draws in the same
		// layer as the sprites.
		textRenderer.sortingLayerName = rendererName.sortingLayerName;
		textRenderer.sortingOrder = rendererName.sortingOrder;
	}
	public void OnHide(){			
		gameObject.SetActive(false);
	}
	public void OnLockMap(){
		rendererLock.gameObject.SetActive(true);
	}
	public void OnUnLockMap(){
		rendererLock.gameObject.SetActive(false);
		rendererStar.gameObject.SetActive(false);
		textRenderer.gameObject.SetActive(false);
	}
	public void OnSelectMap(){
		OnHide();
	}
	public void OnDeselectMap(){
		gameObject.SetActive(true);
	}
	public void OnShow(MAP_TYPES _type){
		type = _type;
		gameObject.SetActive(true);
		// The label reads total/required: with 7 stars earned and a map needing 12, it shows
		// "7/12".
		textValue.text = GameManager.Instance.modelGameMap.totalStar.ToString() + "/" + onGetStarUnlockMap(_type).ToString();
	}
	private int onGetStarUnlockMap(MAP_TYPES type){
		// The first gray map needs no stars, so no map model is looked up for it.
		if(type == MAP_TYPES.GRAY_1)
			return 0;
		return GameManager.Instance.OnGetModelMap(type).OnGetStarUnlockMap();
	}
}
