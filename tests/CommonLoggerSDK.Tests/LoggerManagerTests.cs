/*
 * Drives EtwLoggerManager and EtwLoggerConfig end to end. The tests copy a source configuration to
 * a destination, build loggers from a file or from JSON text, restore an edited copy, rebuild over
 * existing loggers, and refuse broken or premature input. The assertions read the app.log file
 * that SaveToFile produces and check only the end of each line, since each line starts with a
 * timestamp.
 */
using CommonLoggerSDK.Core;
using CommonLoggerSDK.Entities.ConfigNodes;
using CommonLoggerSDK.Serializers;
using CommonLoggerSDK.Service;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace CommonLoggerSDK.Tests
{
    public class LoggerManagerTests
    {
        [Fact]
        public async Task XmlConfigFile_IsCopiedOverAnEmptyCopy_AndTheSessionIsSavedToTheResolvedFileName()
        {
            string folder = TestConfig.NewFolder();
            string source = Path.Combine(folder, "logger.xml");
            // The path holds the username placeholder, which resolves to Environment.UserName, as
            // the file read below shows.
            File.WriteAllText(source, TestConfig.Xml(Path.Combine(folder, "logs", "${var:username}")));
            string destination = Path.Combine(folder, "copy");
            Directory.CreateDirectory(destination);
            // An existing empty copy is created first, so the equality check shows that Initialize
            // replaces it with the source text.
            File.WriteAllText(Path.Combine(destination, "logger.xml"), "");

            var manager = new EtwLoggerManager(source, destination);
            manager.Initialize();
            ICommonLogger logger = manager.GetCommonLogger("Main");
            logger.Info("first");
            logger.Error("second");
            await logger.SaveToFile();
            // The file is expected to hold only the two lines logged before the first save, so
            // "after save" must not appear after the second save.
            logger.Info("after save");
            await logger.SaveToFile();

            Assert.Equal(File.ReadAllText(source), File.ReadAllText(Path.Combine(destination, "logger.xml")));
            string[] lines = File.ReadAllLines(Path.Combine(folder, "logs", Environment.UserName, "app.log"));
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" Informational first", lines[0]);
            Assert.EndsWith(" Error second", lines[1]);
        }

        [Fact]
        public async Task JsonConfigFile_IsCopied_AndItsLoggerWrites()
        {
            string folder = TestConfig.NewFolder();
            string source = Path.Combine(folder, "logger.json");
            File.WriteAllText(source, TestConfig.Json(folder));
            // The destination folder is not created here; the test expects Initialize to create it
            // and place logger.json inside.
            string destination = Path.Combine(folder, "copy");

            var manager = new EtwLoggerManager(source, destination);
            manager.Initialize();
            ICommonLogger logger = manager.GetCommonLogger("Main");
            logger.Warn("from json");
            await logger.SaveToFile();

            Assert.True(File.Exists(Path.Combine(destination, "logger.json")));
            Assert.EndsWith(" Warning from json", Assert.Single(File.ReadAllLines(Path.Combine(folder, "app.log"))));
        }

        [Fact]
        public async Task JsonString_BuildsTheLoggers()
        {
            string folder = TestConfig.NewFolder();

            var manager = new EtwLoggerManager();
            // With no paths given, the configuration comes from the JSON text passed to
            // Initialize.
            manager.Initialize(TestConfig.Json(folder));
            ICommonLogger logger = manager.GetCommonLogger("Main");
            logger.Info("from string");
            await logger.SaveToFile();

            Assert.EndsWith(" Informational from string", Assert.Single(File.ReadAllLines(Path.Combine(folder, "app.log"))));
        }

        [Fact]
        public void OverwriteConfigFile_PutsTheSourceBackOverAnEditedCopy()
        {
            string folder = TestConfig.NewFolder();
            string source = Path.Combine(folder, "logger.xml");
            File.WriteAllText(source, TestConfig.Xml(folder));
            string copy = Path.Combine(folder, "copy", "logger.xml");
            var manager = new EtwLoggerManager(source, Path.Combine(folder, "copy"));
            manager.Initialize();
            File.WriteAllText(copy, "edited");

            manager.OverwriteConfigFile();

            Assert.Equal(File.ReadAllText(source), File.ReadAllText(copy));
        }

        [Fact]
        public async Task BuildConfiguration_Again_GivesTheExistingLoggerTheNewLevelAndTarget()
        {
            string folder = TestConfig.NewFolder();
            // Given only an extension, used here just to turn the JSON text into a
            // CommonLoggerConfig.
            var serializer = new SerializerManager(".json");
            var loggerConfig = new EtwLoggerConfig();
            loggerConfig.BuildConfiguration(serializer.Deserialize<CommonLoggerConfig>(TestConfig.Json(folder)));
            CommonLoggerBase logger = loggerConfig.GetAllLoggers()["Main"];
            logger.Info("before");

            string newFolder = Path.Combine(folder, "new");
            // The rebuild points at a new folder with minlevel Warn; the existing logger instance
            // must be kept, take the new level, and write "before" and "after", but not "dropped",
            // into the new folder's file.
            loggerConfig.BuildConfiguration(serializer.Deserialize<CommonLoggerConfig>(TestConfig.Json(newFolder, "Warn")));
            logger.Info("dropped");
            logger.Warn("after");
            await logger.SaveToFile();

            Assert.Same(logger, loggerConfig.GetAllLoggers()["Main"]);
            Assert.Equal(LogLevel.Warn, logger.GetCurrentLogLevel());
            string[] lines = File.ReadAllLines(Path.Combine(newFolder, "app.log"));
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" before", lines[0]);
            Assert.EndsWith(" after", lines[1]);
        }

        /// <summary>
        /// Each case breaks one field: an empty application name, a renamed key that leaves
        /// ChannelName, FileName or SessionName unset, or a WriteTo that names no target. ThrowsAny
        /// also accepts types derived from ArgumentException.
        /// </summary>
        [Theory]
        [InlineData("\"ApplicationName\": \"Demo\"", "\"ApplicationName\": \"\"")]
        [InlineData("\"ChannelName\": \"", "\"Channel\": \"")]
        [InlineData("\"FileName\": \"", "\"File\": \"")]
        [InlineData("\"SessionName\": \"", "\"Session\": \"")]
        [InlineData("\"WriteTo\": \"etw1\"", "\"WriteTo\": \"other\"")]
        public void BadConfiguration_IsRefused(string text, string replacement)
        {
            string json = TestConfig.Json(TestConfig.NewFolder()).Replace(text, replacement);

            Assert.ThrowsAny<ArgumentException>(() => new EtwLoggerManager().Initialize(json));
        }

        [Fact]
        public void GetCommonLogger_BeforeInitializeOrWithAnUnknownName_IsRefused()
        {
            var manager = new EtwLoggerManager();
            // Asking for a logger before Initialize is refused with InvalidOperationException, and
            // an unknown rule name after it with ArgumentException.
            Assert.Throws<InvalidOperationException>(() => manager.GetCommonLogger("Main"));

            manager.Initialize(TestConfig.Json(TestConfig.NewFolder()));
            Assert.Throws<ArgumentException>(() => manager.GetCommonLogger("Other"));
        }
    }
}
