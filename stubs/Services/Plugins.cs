// Stand-ins for the ads plugin's switch, the leaderboard service's names and the purchase
// plugin's coin pack list.
using System.Collections.Generic;

public class PluginPersistent
{
    public class AdsController
    {
        public bool DisableAds;
    }

    public static readonly PluginPersistent Instance = new PluginPersistent();
    public readonly AdsController Get_AdsController = new AdsController();
}

public static class Leaderboards
{
    public enum Type
    {
        TOTAL_SCORE,
        HIGHT_SCORE
    }
}

[System.Serializable]
public class CoinIAPs
{
    [System.Serializable]
    public class CoinIAP
    {
        public int coin;
        public float usd;
    }

    public List<CoinIAP> coinIaps = new List<CoinIAP>();
}
