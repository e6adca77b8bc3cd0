/*
 * Builds configuration from a CommonLoggerConfig and returns every resulting CommonLoggerBase
 * keyed by string name.
 */
using CommonLoggerSDK.Core;
using CommonLoggerSDK.Entities.ConfigNodes;
using System.Collections.Generic;

namespace CommonLoggerSDK.Service
{
    public interface ILoggerConfig
    {
        void BuildConfiguration(CommonLoggerConfig commonLoggerConfig);
        Dictionary<string, CommonLoggerBase> GetAllLoggers();
    }
}
