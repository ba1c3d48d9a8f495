// Stand-in for the OneSignal push SDK: log levels, the init builder and the in-focus display option.
using System;

public class OneSignal
{
    public enum LOG_LEVEL
    {
        NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE
    }

    public enum OSInFocusDisplayOption
    {
        None, InAppAlert, Notification
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public class UnityBuilder
    {
        public string appID;
        public string googleProjectNumber;
        public NotificationOpened notificationOpenedDelegate;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit()
        {
            Console.WriteLine("OneSignal.Init " + appID);
        }
    }

    private static OSInFocusDisplayOption _inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

    public static OSInFocusDisplayOption inFocusDisplayType
    {
        get { return _inFocusDisplayType; }
        set
        {
            _inFocusDisplayType = value;
            Console.WriteLine("OneSignal.inFocusDisplayType " + value);
        }
    }

    public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel)
    {
        Console.WriteLine($"OneSignal.SetLogLevel {inLogLevel} {inVisualLevel}");
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
    }
}
