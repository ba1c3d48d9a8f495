/// <summary>
/// Stage definition row: id, name, the price of the next stage and a bonus number.
/// </summary>
[System.Serializable]
public struct StructStage
{
    public int id;
    public string name;
    public double price_next_stage;
    public int bonus;
}
