// Stand-in for OneSignal's OSNotificationOpenedResult (OneSignal SDK): what an opened notification reports.
public class OSNotificationOpenedResult
{
}
