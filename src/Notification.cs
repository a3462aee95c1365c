/*
 * Declares a notification provider: a lifecycle provider that adds setup, service registration and
 * an enable toggle.
 */
using BrataRen.Framework.Services;

public interface Notification : IProvider
{
    void Init();
    void RegisterNotificationService();

    bool isEnabled { get; set;}
}
