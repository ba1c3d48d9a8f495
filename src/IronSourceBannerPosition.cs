/// <summary>
/// Banner placement at the top or bottom of the screen; the values start at 1.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1, BOTTOM = 2
}
