/*
 * The maps with the stars each needs to unlock and the stars earned on it; totalStar is the sum of
 * the earned stars.
 */
using System.Collections.Generic;
using GameSupport;

[System.Serializable]
public class ModelGameMap {
	public List<ModelMap> listMap = new List<ModelMap>();
	public int totalStar;

	public void OnCountStar(){
		totalStar = 0;
		foreach (ModelMap map in listMap)
			totalStar += map.star;
	}
}

[System.Serializable]
public class ModelMap {
	public MAP_TYPES type;
	public int starUnlock;		//stars needed to unlock
	public int star;			//stars earned

	public int OnGetStarUnlockMap(){
		return starUnlock;
	}
}
