/*
 * Orders severities so higher values pass a minimum filter; LogLevel_End sits above Error.
 */
namespace CommonLoggerSDK.Core
{
    public enum LogLevel
    {
        Debug = 0,
        Info = 1,
        Warn = 2,
        Error = 3,
        LogLevel_End = 4
    }
}
