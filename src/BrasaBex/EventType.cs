/*
 * Names four tracked event kinds: install, login, generic event and revenue.
 */
namespace BrasaBex
{
    public enum EventType
    {
        INSTALL,
        LOGIN,
        EVENT,
        REVENUE
    }
}
