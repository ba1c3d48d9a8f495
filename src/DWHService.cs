/*
 * Routes analytics events to the data warehouse through a ColibriClient that Start creates when
 * DWH is enabled. Events tracked before Start are held in a list and replayed once Start has run.
 * After Start, with DWH disabled, events are dropped. TrackInitialEvents sends the session-opening
 * events, and the ad-id event follows whenever the asynchronous ad-id request answers.
 */
using System.Collections.Generic;
using DalleMex.Libraries.EventTracking;
using DalleMex.Libraries.EventTracking.DataHelper;
using DalleMex.Libraries.EventTracking.DWHEvents;
using UnityEngine;

public class DWHService : MonoBehaviour
{
    private bool Initialized;
    private ColibriClient ColibriClient;
    private List<DWHEvent> EventsBeforeInitialized;

    void Start()
    {
        var settings = MainApp.GameSettingsData.ExternalServicesData.DWHSettings;
        if (settings.Enabled)
        {
            ColibriClient = new ColibriClient(this, settings.UrlEndpoint, settings.Name, settings.Password)
            {
                Verbose = settings.Verbose
            };
        }
        else
        {
            ColibriClient = null;
        }

        // Initialized must be set before the replay: otherwise, with DWH disabled, TrackEvent
        // would add each replayed event back into the list being enumerated, which List
        // enumeration does not allow.
        Initialized = true;
        if (EventsBeforeInitialized != null)
        {
            foreach (var dwhEvent in EventsBeforeInitialized)
            {
                TrackEvent(dwhEvent);
            }

            EventsBeforeInitialized = null;
        }
    }

    public void TrackEvent(DWHEvent dwhEvent)
    {
        if (ColibriClient != null)
        {
            ColibriClient.TrackEvent(dwhEvent);
        }
        else if (!Initialized)
        {
            if (EventsBeforeInitialized == null)
            {
                EventsBeforeInitialized = new List<DWHEvent>();
            }

            EventsBeforeInitialized.Add(dwhEvent);
        }
    }

    public void TrackInitialEvents(bool trackRegistration, IpInfo ipInfo)
    {
        if (trackRegistration)
        {
            TrackEvent(new RegistrationDWHEvent(ipInfo));
        }
        TrackEvent(new LoginDWHEvent());
        TrackEvent(new CapabilitiesDWHEvent());
        // The callback runs later, so this event can arrive after other events; disabled is the
        // inverse of trackingEnabled.
        Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) =>
        {
            TrackEvent(new DeviceAdIDObtainedDWHEvent(advertisingId, !trackingEnabled));
        });
    }
}
