/*
 * Loads the logger configuration and hands out loggers by name. Initialize can copy the source
 * configuration into a destination folder, then gets an ILoggerConfig from a subclass and builds
 * loggers from the working file. Initialize(json) builds from a JSON string instead. Each runs at
 * most once per instance, and GetCommonLogger throws until one has run.
 */
using CommonLoggerSDK.Core;
using CommonLoggerSDK.Entities.ConfigNodes;
using CommonLoggerSDK.Serializers;
using System;
using System.Collections.Generic;
using System.IO;

namespace CommonLoggerSDK.Service
{
  public class LoggerManager : ILoggerManager
  {
    private readonly string _sourcePath;
    private readonly string _destinationPath;

    private bool _isInitialized;
    /// <summary>
    /// Path of the configuration file that is actually read: either the full path of the source or
    /// its copy in the destination folder.
    /// </summary>
    private string _newConfigFile;
    private ILoggerConfig _loggerConfig;

    private Dictionary<string, CommonLoggerBase> _currentCommonLoggers = new Dictionary<string, CommonLoggerBase>();

    protected LoggerManager()
    {
    }

    protected LoggerManager(string configFileSourcePath)
    {
      ValidateConfigFileSourcePath(configFileSourcePath);

      _sourcePath = configFileSourcePath;
    }

    /// <summary>
    /// Runs after the chained constructor has checked the source path, and creates the destination
    /// folder if it is missing.
    /// </summary>
    protected LoggerManager(string configFileSourcePath, string configFileDestinationPath) : this(configFileSourcePath)
    {
      ValidateDestinationPath(configFileDestinationPath);

      _destinationPath = configFileDestinationPath;
    }

    public ICommonLogger GetCommonLogger(string loggerName)
    {
      return GetLogger(loggerName);
    }

    public void Initialize()
    {
      if (_isInitialized)
        return;

      // Must come before CreateConfiguration, which reads the _newConfigFile path set here.
      CopyConfigFileToDestination();

      _loggerConfig = GetLoggerConfig();
      CreateConfiguration();

      _currentCommonLoggers = GetAllLoggers();

      _isInitialized = true;
    }

    /// <summary>
    /// Skips the file copy; _newConfigFile stays unset and the JSON text is parsed directly.
    /// </summary>
    public void Initialize(string json)
    {
      if (_isInitialized)
        return;

      _loggerConfig = GetLoggerConfig();
      CreateConfiguration(json);

      _currentCommonLoggers = GetAllLoggers();

      _isInitialized = true;
    }

    /// <summary>
    /// Requires Initialize to have set _loggerConfig first.
    /// </summary>
    public Dictionary<string, CommonLoggerBase> GetAllLoggers()
    {
      return _loggerConfig.GetAllLoggers();
    }

    /// <summary>
    /// Forces a fresh copy of the source over the destination file; with no destination it only
    /// refreshes _newConfigFile.
    /// </summary>
    public void OverwriteConfigFile()
    {
      CopyConfigFileToDestination(true);
    }

    private CommonLoggerBase GetLogger(string loggerName)
    {
      if (_isInitialized == false)
        throw new InvalidOperationException($"{nameof(LoggerManager)} not initialized. You must call {nameof(this.Initialize)} method first.");

      // A null name makes ContainsKey throw ArgumentNullException rather than the not-found error.
      if (_currentCommonLoggers.ContainsKey(loggerName))
        return _currentCommonLoggers[loggerName];

      throw new ArgumentException($"Logger name: {loggerName} not found!");
    }

    private void ValidateConfigFileSourcePath(string configFileSourcePath)
    {
      if (File.Exists(configFileSourcePath) == false)
        throw new FileNotFoundException($"Configuration file {configFileSourcePath} not found!");
    }

    private void ValidateDestinationPath(string configFileDestinationPath)
    {
      if (configFileDestinationPath == null)
        throw new ArgumentNullException($"{nameof(configFileDestinationPath)}", "Destination folder path could not be null");

      if (configFileDestinationPath.Trim() == string.Empty)
        throw new ArgumentException("Destination folder path could not be empty", $"{nameof(configFileDestinationPath)}");

      if (Directory.Exists(configFileDestinationPath) == false)
        Directory.CreateDirectory(configFileDestinationPath);
    }

    private void CopyConfigFileToDestination(bool overwriteConfigFile = false)
    {
      if (string.IsNullOrEmpty(_destinationPath))
      {
        _newConfigFile = new FileInfo(_sourcePath).FullName;
        return;
      }

      _newConfigFile = Path.Combine(_destinationPath, Path.GetFileName(_sourcePath));
      // Reads as (missing | overwrite) || IsCorrupted(), so IsCorrupted runs only when the copy
      // exists and no overwrite was requested, and FileInfo.Length never sees a missing file.
      if (File.Exists(_newConfigFile) == false | overwriteConfigFile || IsCorrupted())
      {
        File.Copy(_sourcePath, _newConfigFile, true);
      }
    }

    private bool IsCorrupted()
    {
      FileInfo file = new FileInfo(_newConfigFile);
      // A zero-length copy counts as corrupted and is replaced from the source.
      return file.Length == 0;
    }

    protected virtual ILoggerConfig GetLoggerConfig()
    {
      throw new NotSupportedException($"{nameof(GetLoggerConfig)} must be overridden.");
    }

    private void CreateConfiguration()
    {
      var serializerManager = new SerializerManager(_newConfigFile);
      var commonLoggerConfig = serializerManager.DeserializeFile<CommonLoggerConfig>();
      _loggerConfig.BuildConfiguration(commonLoggerConfig);
    }

    private void CreateConfiguration(string json)
    {
      // The string .json only selects the JSON serializer; Deserialize parses the given text and
      // never opens a file.
      var serializerManager = new SerializerManager(".json");
      var commonLoggerConfig = serializerManager.Deserialize<CommonLoggerConfig>(json);
      _loggerConfig.BuildConfiguration(commonLoggerConfig);
    }
  }
}
