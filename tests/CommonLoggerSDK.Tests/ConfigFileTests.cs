/*
 * Checks the tools that work on a configuration file: LogLevelsChanger rewrites minlevel
 * attributes, LogExtractor zips the log folders named by the targets, and SerializerManager
 * round-trips a configuration through XML or JSON. Each test writes its file into a fresh
 * temporary folder from TestConfig text, edited with string Replace to add targets, rules or path
 * parts.
 */
using CommonLoggerSDK.Core;
using CommonLoggerSDK.Entities.ConfigNodes;
using CommonLoggerSDK.Serializers;
using CommonLoggerSDK.Service;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace CommonLoggerSDK.Tests
{
    public class ConfigFileTests
    {
        /// <summary>
        /// Returns the minlevel of every logger element in document order, so the result can be
        /// compared rule by rule.
        /// </summary>
        private static string[] MinLevels(string file)
        {
            return XDocument.Parse(File.ReadAllText(file)).Descendants("logger").Select(e => (string)e.Attribute("minlevel")).ToArray();
        }

        [Fact]
        public void LogLevelsChanger_SwitchesAllRulesOrTheNamedOne()
        {
            string file = Path.Combine(TestConfig.NewFolder(), "logger.xml");
            // The extra rule is inserted right after the opening rules tag, so document order is
            // Second, then Main; that is why the named switch of Main shows up as the second entry
            // below.
            File.WriteAllText(file, TestConfig.Xml("logs").Replace("<rules>", "<rules><logger name=\"Second\" minlevel=\"Info\" writeTo=\"etw1\" />"));
            var changer = new LogLevelsChanger(file);

            // With no rule name, every rule is switched.
            changer.Switch(LogLevel.Error);
            Assert.Equal(new[] { "Error", "Error" }, MinLevels(file));

            changer.Switch(LogLevel.Debug, "Main");
            Assert.Equal(new[] { "Error", "Debug" }, MinLevels(file));

            // An unknown rule name is refused with ArgumentException, and a missing file is
            // refused when the changer is constructed, before any switch.
            Assert.Throws<ArgumentException>(() => changer.Switch(LogLevel.Warn, "Unknown"));
            Assert.Throws<FileNotFoundException>(() => new LogLevelsChanger(file + ".missing"));
        }

        [Fact]
        public void LogExtractor_ZipsTheFilesOfTheFileAndEtwTargetFolders()
        {
            string folder = TestConfig.NewFolder();
            string config = Path.Combine(folder, "logger.xml");
            // Adds file1, with an absolute folder, and file2, with a bare file name; the file
            // written below is file.log, not the app.log that file1 names, so the assertion shows
            // that the folder's files are zipped.
            File.WriteAllText(config, TestConfig.Xml(Path.Combine(folder, "etw")).Replace("<targets>",
                $"<targets><target xsi:type=\"File\" name=\"file1\" fileName=\"{folder}/files/app.log\" /><target xsi:type=\"File\" name=\"file2\" fileName=\"app.log\" />"));
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            Directory.CreateDirectory(Path.Combine(folder, "etw"));
            File.WriteAllText(Path.Combine(folder, "files", "file.log"), "file target");
            File.WriteAllText(Path.Combine(folder, "etw", "app.log"), "etw target");
            string destination = Path.Combine(folder, "out");
            Directory.CreateDirectory(destination);

            new LogExtractor(config).ExtractLogs(destination);

            string zip = Assert.Single(Directory.GetFiles(destination, "Logs_*.zip"));
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                // Entries are sorted ordinally because their order in the archive is not part of
                // what is checked; each entry name is the folder name plus the file name.
                Assert.Equal(new[] { "etw/app.log", "files/file.log" },
                    archive.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal).ToArray());
            }
        }

        [Fact]
        public async Task LogExtractor_FindsTheFolderOfAFileNameWithUserNameAndNoVariables()
        {
            string folder = TestConfig.NewFolder();
            string config = Path.Combine(folder, "logger.xml");
            // Drops the variable element and puts the username placeholder straight into the path,
            // so the log lands in folder/<user name>/app.log, which the single zip entry must
            // reflect.
            File.WriteAllText(config, TestConfig.Xml("none").Replace("<variable name=\"logDir\" value=\"none\" />", "")
                .Replace("${var:logDir}", folder + "/${var:username}"));
            var manager = new EtwLoggerManager(config);
            manager.Initialize();
            ICommonLogger logger = manager.GetCommonLogger("Main");
            logger.Info("resolved");
            await logger.SaveToFile();
            string destination = TestConfig.NewFolder();

            new LogExtractor(config).ExtractLogs(destination);

            using (ZipArchive archive = ZipFile.OpenRead(Assert.Single(Directory.GetFiles(destination, "Logs_*.zip"))))
            {
                Assert.Equal(Environment.UserName + "/app.log", Assert.Single(archive.Entries).FullName);
            }
        }

        [Fact]
        public void LogExtractor_WithNoLogFolder_ThrowsFileNotFound()
        {
            string config = Path.Combine(TestConfig.NewFolder(), "logger.xml");
            // The log folder does not exist, and extraction is expected to throw
            // FileNotFoundException rather than write an empty zip.
            File.WriteAllText(config, TestConfig.Xml("/nonexistent/logs"));

            Assert.Throws<FileNotFoundException>(() => new LogExtractor(config).ExtractLogs(TestConfig.NewFolder()));
        }

        [Theory]
        [InlineData("logger.xml")]
        [InlineData("logger.json")]
        public void SerializerManager_ReadsBackWhatItSaved(string fileName)
        {
            // The file extension picks the format for each case; the rule is built from a LogLevel
            // and a target object but reads back as the strings "Warn" and "etw1".
            var etw = new EtwTarget("etw1") { FileName = "${var:logDir}/app.log", SessionName = "Session", ChannelName = "Channel" };
            var config = new CommonLoggerConfig { ApplicationName = "Demo" };
            config.Targets.Add(etw);
            config.Targets.Add(new FileTarget("file1") { FileName = "files/app.log", ArchiveNumbering = ArchiveNumberingMode.Date });
            config.Rules.Add(new Rule("Main", LogLevel.Warn, etw));
            config.Variables.Add(new Variable { Name = "logDir", Value = "logs" });
            var serializer = new SerializerManager(Path.Combine(TestConfig.NewFolder(), fileName));

            serializer.SerializeAndSave(config);
            CommonLoggerConfig read = serializer.DeserializeFile<CommonLoggerConfig>();

            Assert.Equal("Demo", read.ApplicationName);
            var readEtw = Assert.IsType<EtwTarget>(read.Targets[0]);
            Assert.Equal(("etw1", "${var:logDir}/app.log", "Session", "Channel"), (readEtw.Name, readEtw.FileName, readEtw.SessionName, readEtw.ChannelName));
            var readFile = Assert.IsType<FileTarget>(read.Targets[1]);
            Assert.Equal(("file1", "files/app.log", ArchiveNumberingMode.Date), (readFile.Name, readFile.FileName, readFile.ArchiveNumbering));
            Rule rule = Assert.Single(read.Rules);
            Assert.Equal(("Main", "Warn", "etw1"), (rule.Name, rule.MinLevel, rule.WriteTo));
            Assert.Equal(("logDir", "logs"), (read.Variables[0].Name, read.Variables[0].Value));
        }
    }
}
