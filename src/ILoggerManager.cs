/*
 * Returns loggers by name, initializes with or without JSON text, and can overwrite the config
 * file.
 */
using CommonLoggerSDK.Core;

namespace CommonLoggerSDK
{
    public interface ILoggerManager
    {
        ICommonLogger GetCommonLogger(string loggerName);
        void Initialize();
        void Initialize(string json);
        void OverwriteConfigFile();
    }
}
