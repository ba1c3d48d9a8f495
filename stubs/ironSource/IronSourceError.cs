// Stand-in for ironSource's IronSourceError (ironSource SDK): an error code and its description, printed by ToString.
public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    internal IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public override string ToString()
    {
        return "error " + code + " (" + description + ")";
    }
}
