/*
 * Three star reward tiers for one map, each a StarRewardModel.
 */
using UnityEngine;
public class MapStarRewardModel {
	public StarRewardModel Reward1;

	public StarRewardModel Reward2;

	public StarRewardModel Reward3;
}
