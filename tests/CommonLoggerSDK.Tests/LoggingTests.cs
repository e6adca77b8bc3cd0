/*
 * Checks level filtering, line formatting, the enableLog switch and encrypted messages. Each test
 * runs LogAndSave, which builds a manager from a fresh XML configuration and returns the saved
 * app.log lines.
 */
using CommonLoggerSDK.Core;
using CommonLoggerSDK.Encrypt;
using CommonLoggerSDK.Service;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace CommonLoggerSDK.Tests
{
    public class LoggingTests
    {
        /// <summary>
        /// Returns null when no file was written, which the disabled-log test relies on.
        /// </summary>
        private static async Task<string[]> LogAndSave(string minLevel, bool enableLog, Action<ICommonLogger> log)
        {
            string folder = TestConfig.NewFolder();
            string source = Path.Combine(folder, "logger.xml");
            File.WriteAllText(source, TestConfig.Xml(folder, minLevel, enableLog));
            var manager = new EtwLoggerManager(source);
            manager.Initialize();
            ICommonLogger logger = manager.GetCommonLogger("Main");
            log(logger);
            await logger.SaveToFile();
            string file = Path.Combine(folder, "app.log");
            return File.Exists(file) ? File.ReadAllLines(file) : null;
        }

        [Fact]
        public async Task Levels_BelowTheRuleAreDropped_AndTheRestAreFormatted()
        {
            var exception = new InvalidOperationException("boom");
            string[] lines = await LogAndSave("Info", true, logger =>
            {
                Assert.Equal(LogLevel.Info, logger.GetCurrentLogLevel());
                logger.Debug(this, "hidden");
                logger.Info(this, "object caller", lineNumber: 10);
                logger.Warn(typeof(Uri), "type caller", callMember: "Run", lineNumber: 20);
                logger.Error(7, exception, "int caller", callMember: "Run", lineNumber: 30);
            });

            // Debug is below the Info rule, so only three of the four calls produce lines.
            Assert.Equal(3, lines.Length);
            // Where no callMember is passed, the line shows the test method's name; the object
            // caller gives "CommonLoggerSDK" and its type name, and typeof(Uri) gives "System" and
            // "Uri".
            Assert.EndsWith(" Informational CommonLoggerSDK Levels_BelowTheRuleAreDropped_AndTheRestAreFormatted() : LoggingTests (10) object caller", lines[0]);
            Assert.EndsWith(" Warning System Run() : Uri (20) type caller", lines[1]);
            // An int caller uses a different layout, with member, number, exception type and
            // message, then two spaces before the text.
            Assert.EndsWith(" Error Run() 30 InvalidOperationException:boom  int caller", lines[2]);
        }

        [Fact]
        public async Task MinLevelInLowerCase_FiltersAsItsLevel()
        {
            // Lower-case "warn" is expected to parse as Warn.
            string[] lines = await LogAndSave("warn", true, logger =>
            {
                Assert.Equal(LogLevel.Warn, logger.GetCurrentLogLevel());
                logger.Info("dropped");
                logger.Warn("written");
            });

            Assert.EndsWith(" Warning written", Assert.Single(lines));
        }

        [Fact]
        public async Task DisabledLog_WritesNothing()
        {
            string[] lines = await LogAndSave("Debug", false, logger => logger.Error("not written"));

            Assert.Null(lines);
        }

        [Fact]
        public async Task InfoEncrypted_WritesTheTextEncryptedWithThePkey()
        {
            string[] lines = await LogAndSave("Info", true, logger => logger.InfoEncrypted(this, "secret text", lineNumber: 5));

            string line = Assert.Single(lines);
            Assert.DoesNotContain("secret text", line);
            // The cipher text follows the "(5) " marker, so it starts four characters after that
            // marker, and decrypting it must give back the original text.
            Assert.Equal("secret text", CommonLoggerAes.Decrypt(line.Substring(line.IndexOf("(5) ") + 4)));
        }
    }
}
