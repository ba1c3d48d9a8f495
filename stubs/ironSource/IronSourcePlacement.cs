// Stand-in for ironSource's IronSourcePlacement (ironSource SDK): the placement and reward of a rewarded video, printed by ToString.
public class IronSourcePlacement
{
    private readonly string placementName;
    private readonly string rewardName;
    private readonly int rewardAmount;

    internal IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public override string ToString()
    {
        return placementName + " gives " + rewardAmount + " " + rewardName;
    }
}
