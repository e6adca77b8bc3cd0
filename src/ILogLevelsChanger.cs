/*
 * Switches the log level for all loggers, or for one logger named by string.
 */
using CommonLoggerSDK.Core;

namespace CommonLoggerSDK
{
    public interface ILogLevelsChanger
    {
        void Switch(LogLevel logLevel);
        void Switch(LogLevel logLevel, string loggerName);
    }
}
