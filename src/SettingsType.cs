/*
 * Lists the setting keys for sound effects, ads and notifications.
 */
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services;

public enum SettingsType {
    SFX,
    ADS_ENABLED,
    NOTIFICATIONS_ENABLED
}
