/*
 * Builds fresh temporary folders and XML or JSON configuration text for the tests. Each
 * configuration has one ETW target, "etw1", writing to ${var:logDir}/app.log, and one rule,
 * "Main", with the given minimum level.
 */
using System;
using System.IO;

namespace CommonLoggerSDK.Tests
{
    /// <summary>
    /// A fresh folder and configuration texts with one ETW target "etw1" and one rule "Main".
    /// </summary>
    public static class TestConfig
    {
        public static string NewFolder()
        {
            // Each call gets a GUID-named folder under the system temp path; nothing here deletes
            // it afterwards.
            string folder = Path.Combine(Path.GetTempPath(), "CommonLoggerSDK.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Xml(string logDir, string minLevel = "Info", bool enableLog = true)
        {
            // Each call uses a new GUID channel name, so configurations never share a cached
            // EventSource. Doubled braces keep ${var:logDir} literal, and enableLog is written in
            // lower case.
            return $@"<common-logger xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" enableLog=""{enableLog.ToString().ToLower()}"" applicationName=""Demo"">
  <variable name=""logDir"" value=""{logDir}"" />
  <targets>
    <target xsi:type=""ETW"" name=""etw1"" fileName=""${{var:logDir}}/app.log"" sessionName=""DemoSession"" channelName=""{Guid.NewGuid()}"" />
  </targets>
  <rules>
    <logger name=""Main"" minlevel=""{minLevel}"" writeTo=""etw1"" />
  </rules>
</common-logger>";
        }

        public static string Json(string logDir, string minLevel = "Info")
        {
            // The "$type" value "Etw" marks the target kind in JSON, matching the xsi:type "ETW"
            // in the XML form.
            return $@"{{
  ""EnableLog"": true,
  ""ApplicationName"": ""Demo"",
  ""Variables"": [ {{ ""Name"": ""logDir"", ""Value"": ""{logDir}"" }} ],
  ""Targets"": [ {{ ""$type"": ""Etw"", ""Name"": ""etw1"", ""FileName"": ""${{var:logDir}}/app.log"", ""SessionName"": ""DemoSession"", ""ChannelName"": ""{Guid.NewGuid()}"" }} ],
  ""Rules"": [ {{ ""Name"": ""Main"", ""MinLevel"": ""{minLevel}"", ""WriteTo"": ""etw1"" }} ]
}}";
        }
    }
}
