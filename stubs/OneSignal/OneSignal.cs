// Stand-in for the OneSignal push SDK: the log level, the init builder and the in-focus display option, printed.
using System;

public class OneSignal
{
    public enum LOG_LEVEL
    {
        INFO
    }

    public enum OSInFocusDisplayOption
    {
        Notification
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public class UnityBuilder
    {
        private readonly string appID;

        internal UnityBuilder(string appID)
        {
            this.appID = appID;
        }

        /// <summary>
        /// Drops the delegate, so it is never called; the SDK calls it when a user opens a
        /// notification.
        /// </summary>
        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            return this;
        }

        public void EndInit()
        {
            Console.WriteLine("OneSignal.Init " + appID);
        }
    }

    public static OSInFocusDisplayOption inFocusDisplayType
    {
        set { Console.WriteLine("OneSignal.inFocusDisplayType " + value); }
    }

    public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel)
    {
        Console.WriteLine($"OneSignal.SetLogLevel {inLogLevel} {inVisualLevel}");
    }

    public static UnityBuilder StartInit(string appID)
    {
        return new UnityBuilder(appID);
    }
}
