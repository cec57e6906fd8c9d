/*
 * Holds the list of per-map star rewards for the whole game.
 */
using System.Collections.Generic;

public class GameStarRewardModel  {

	public List<MapStarRewardModel> GameReward;
	public GameStarRewardModel () {

	}
}
