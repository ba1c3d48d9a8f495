/// <summary>
/// Player level row that pairs player_level with characters and xp integers.
/// </summary>
[System.Serializable]
public struct StructPlayer
{
    public int player_level;
    public int characters;
    public int xp;
}
