/*
 * Rewrites the minimum level of logging rules in a configuration file. Each Switch call reloads
 * the file into _config and changes either every rule or the first rule with the given name. It
 * then saves the whole configuration back through SerializerManager, in the format chosen by the
 * file extension.
 */
using CommonLoggerSDK.Core;
using CommonLoggerSDK.Entities.ConfigNodes;
using CommonLoggerSDK.Serializers;
using System;
using System.IO;

namespace CommonLoggerSDK
{
  public class LogLevelsChanger : ILogLevelsChanger
  {
    private readonly string _configFilePath;
    private CommonLoggerConfig _config;

    public LogLevelsChanger(string configFilePath)
    {
      // Fails early with ArgumentNullException or FileNotFoundException, so later calls can assume
      // the path existed at construction.
      ValidateConfigFilePath(configFilePath);

      _configFilePath = configFilePath;
    }

    public void Switch(LogLevel logLevel)
    {
      DeserializeConfigFile(_configFilePath);
      _config.Rules.ForEach(r => r.SetMinLogLevel(logLevel));

      SerializerManager serializerManager = new SerializerManager(_configFilePath);
      serializerManager.SerializeAndSave(_config);
    }

    public void Switch(LogLevel logLevel, string loggerName)
    {
      DeserializeConfigFile(_configFilePath);

      // Object.Equals compares names as exact ordinal strings. Only the first matching rule
      // changes, and a miss throws before anything is written.
      Rule foundLogger = _config.Rules.Find(r => Equals(r.Name, loggerName));
      if (foundLogger != null)
      {
        foundLogger.SetMinLogLevel(logLevel);
      }
      else
        throw new ArgumentException("LoggerName not found.");

      SerializerManager serializerManager = new SerializerManager(_configFilePath);
      serializerManager.SerializeAndSave(_config);
    }

    private void DeserializeConfigFile(string configFilePath)
    {
      SerializerManager serializerManager = new SerializerManager(configFilePath);
      _config = serializerManager.DeserializeFile<CommonLoggerConfig>();
    }

    private void ValidateConfigFilePath(string configFilePath)
    {
      if (configFilePath == null) throw new ArgumentNullException($"{nameof(configFilePath)}");
      if (File.Exists(configFilePath) == false) throw new FileNotFoundException($"Configuration file {configFilePath} not found!");
    }
  }
}
