/*
 * Keeps the day's state across scenes: whether today's check-in gift is still to be granted (saved),
 * and the rank of the level being played.
 */
using UnityEngine;

public class GameAnalys : MonoBehaviour {
	public static GameAnalys Instance { get; private set; }

	/// <summary>
	/// Set by GameManager on the first launch of a day; Checkin clears it once the gift is granted.
	/// Saved, so a gift not yet granted waits for the calendar across restarts.
	/// </summary>
	public bool isDailyReward {
		get { return PlayerPrefs.GetInt("DailyReward") == 1; }
		set { PlayerPrefs.SetInt("DailyReward", value ? 1 : 0); }
	}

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
