/*
 * Scopes APP, SERVICE and BACKGROUNDTASK; APP is the default in every logging overload.
 */
namespace CommonLoggerSDK.Core
{
    public enum LogCoverage
    {
        APP = 0,
        SERVICE = 1,
        BACKGROUNDTASK =2
    }
}
