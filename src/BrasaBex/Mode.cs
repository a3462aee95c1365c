/*
 * Chooses between a debug mode value and a production mode value.
 */
namespace BrasaBex
{
    public enum Mode
    {
        DEBUG,
        PROD
    }
}
