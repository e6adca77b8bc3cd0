using CommonLoggerSDK.Core;
using CommonLoggerSDK.Service;
using System;
using System.IO;
using System.Threading.Tasks;

namespace CommonLoggerSDK.Example
{
    /// <summary>
    /// The caller's part: loggers from logger.xml, a few messages, the session saved to file, the
    /// levels switched in the copied configuration and the logs zipped. All folders lie beside the
    /// program.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            var manager = new EtwLoggerManager("logger.xml", "config");
            manager.Initialize();
            ICommonLogger logger = manager.GetCommonLogger("Main");

            logger.Debug(typeof(Program), "dropped: below the rule's minlevel");
            logger.Info(typeof(Program), "started");
            logger.InfoEncrypted(typeof(Program), "card number 1234");
            logger.Warn(typeof(Program), "disk almost full");
            logger.Error(typeof(Program), new InvalidOperationException("boom"), "request failed");
            await logger.SaveToFile();
            Console.WriteLine(File.ReadAllText(Path.Combine("logs", LocalUser.GetName(), "app.log")));

            string copiedConfig = Path.Combine("config", "logger.xml");
            new LogLevelsChanger(copiedConfig).Switch(LogLevel.Error);

            if (Directory.Exists("extracted"))
                Directory.Delete("extracted", true);
            Directory.CreateDirectory("extracted");
            new LogExtractor(copiedConfig).ExtractLogs("extracted");
            Console.WriteLine(Path.GetFileName(Directory.GetFiles("extracted", "Logs_*.zip")[0]));
        }
    }
}
