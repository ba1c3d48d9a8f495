/// <summary>
/// One character definition row: id, name, era, graphics, type, coin rate, mutator step price and
/// step limit.
/// </summary>
[System.Serializable]
public struct StructCharacter
{
    public int id;
    public string name;
    public int era;
    public string graphics;
    public string entity_type;
    public double coins_generate;
    public double mutator_step_price;
    public int mutator_max_steps_count;
}
