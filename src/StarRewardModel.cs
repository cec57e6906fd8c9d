/*
 * One star reward: an index, a star value, coin and diamond amounts, and a claimed flag, all set
 * by the full constructor.
 */
using System;

public class StarRewardModel
{
    public int Index;

    public int Star;

    public int CoinReward;

    public int DiamondReward;

    public bool isClaimed;

    public StarRewardModel() { }

    public StarRewardModel(int index, int star, int coin, int diamond, bool isClaim)
    {
        Index = index;
        Star = star;
        CoinReward = coin;
        DiamondReward = diamond;
        isClaimed = isClaim;
    }
}
