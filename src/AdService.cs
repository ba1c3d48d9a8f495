/*
 * Ad networks the AdsService can use.
 */
public enum AdService
{
    AdMob,
    IronSource,
}
