/// <summary>
/// Named config entry whose value is read as a float.
/// </summary>
[System.Serializable]
public struct StructConfig
{
    public string name;
    public float value;
}
