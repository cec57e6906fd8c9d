/*
 * Keeps the day's state across scenes: whether today's check-in gift is still to be granted, and
 * the rank of the level being played.
 */
using UnityEngine;

public class GameAnalys : MonoBehaviour {
	public static GameAnalys Instance { get; private set; }

	/// <summary>
	/// Set by GameManager on the first launch of a day; Checkin clears it once the gift is granted.
	/// </summary>
	public bool isDailyReward;

	/// <summary>
	/// The level's stars from the share of the player's hp left: 3 from 70%, 2 from 40%, else 1.
	/// </summary>
	public int rank {
		get {
			float share = PlayerController.Instance.modelPlayer.hp.get() / DataManager.OnGetModelPlayerDefault().hp.get();
			if (share >= 0.7f)
				return 3;
			if (share >= 0.4f)
				return 2;
			return 1;
		}
	}

	void Awake(){
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
}
