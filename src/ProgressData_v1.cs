/*
 * Serializable snapshot of version-1 player progress, stored under the ID file name. It holds
 * player level, xp and coins, owned and bought entity ids, analytics counters, era, the music
 * setting and tracking for the daily bonus entity.
 */
using Newtonsoft.Json;
using Object = System.Object;

[System.Serializable]
public struct ProgressData_v1
{
    public const string ID = "save.dat";

    /// <summary>
    /// When Newtonsoft.Json serializes these public fields, the field names become the JSON keys,
    /// so renaming a field changes which saved key it reads.
    /// </summary>
    public string _PlayerId;
    public int _PlayerLevel;
    public int _PlayerXp;
    public BigValue _PlayerCoins;
    public System.Collections.Generic.List<int> _EntityIds;
    public System.Collections.Generic.List<int> _EntityBoughtIds;
    public int _LatestEntityDiscovered;
    public double _LastCoinsTimestamp;
    public int _StartGameCounter;
    public int _MergeEntityCounter;
    public int _Era;
    
    /// <summary> Music is on or off </summary>
    public bool _MusicOn;
    /// <summary> How many times player entered the museum </summary>
    public int _MuseumOpenCounter;
    /// <summary> How many times player opened shop </summary>
    public int _ShopClickedCounter;
    
    public int BonusEntityPerDayCurrentCount;        
    public int BonusEntityPerDayCurrentDay;
}
