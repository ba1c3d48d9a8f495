/*
 * What a tap on an entity did: nothing, a merge, or collected coins.
 */
public enum EntityTapCommandResult
{
    None,
    Merge,
    Coins,
}
