/*
 * Abstracts the event sink: start with a target and level, write, stop, and save to a file path.
 */
using CommonLoggerSDK.Entities.ConfigNodes;
using System.Threading.Tasks;

namespace CommonLoggerSDK.Core
{
    public interface IEventLogger
    {
        void Start(EtwTarget etwTarget, LogLevel minLevel);
        void Write(string log, LogLevel level);
        void Stop();
        Task SaveToFile(string filePath);
    }
}
