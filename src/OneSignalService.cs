/*
 * Starts OneSignal push notifications at Start with the configured app id; verbose settings raise
 * both log levels to INFO.
 */
using UnityEngine;

public class OneSignalService : MonoBehaviour
{
    void Start()
    {
        if (MainApp.GameSettingsData.ExternalServicesData.OneSignalSettings.Verbose)
        {
            OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.INFO, OneSignal.LOG_LEVEL.INFO);
        }
        // Opened notifications go to HandleNotificationOpened, which takes no action;
        // notifications that arrive while the app is in focus are still shown as notifications.
        OneSignal.StartInit(MainApp.GameSettingsData.ExternalServicesData.OneSignalSettings.AppId).HandleNotificationOpened(HandleNotificationOpened).EndInit();
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    private static OneSignal.NotificationOpened cn;

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
