/*
 * Registers the database, audio and notification providers with ServiceLocator, keyed by
 * ServiceType, and then sets up notifications. Each getter looks its service up by the same key,
 * so Initialize has to run first; Main.Awake calls it once per process.
 */
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.AudioService;
using BrataRen.Framework.Services.Database;
using System.Collections.Generic;

public static class GameServices {
    public static void Initialize() {
        
        Dictionary<ServiceType, IProvider> providers = new Dictionary<ServiceType, IProvider>();
        providers.Add(ServiceType.Database, new MultiBackendDatabase(new PlayerPrefsDB(false, string.Empty)));
        providers.Add(ServiceType.Audio, new PitchAudioProvider());
        providers.Add(ServiceType.Notification, new NotificationProvider());
        // Boot has to happen before GetNotification, because the lookup reads from the booted
        // locator.
        ServiceLocator<ServiceType>.Boot(providers, null);

        GetNotification().Init();
    }

    public static IDataStore GetDB() {
        return ServiceLocator<ServiceType>.Instance.GetService<IDataStore>(ServiceType.Database);
    }

    public static IAudio<Effect> GetAudio() {
        return ServiceLocator<ServiceType>.Instance.GetService<IAudio<Effect>>(ServiceType.Audio);
    }

    public static Notification GetNotification() {
        return ServiceLocator<ServiceType>.Instance.GetService<Notification>(ServiceType.Notification);
    }
}
