/// <summary>
/// Definition row for an event character, keyed by id and event_id, with graphics, type and three
/// _koef numbers.
/// </summary>
[System.Serializable]
public struct StructEventCharacter
{
    public int id;
    public string name;
    public int event_id;
    public string graphics;
    public string entity_type;
    public double coins_generate_koef;
    public double mutator_step_price_koef;
    public double mutator_max_steps_count_koef;
}
