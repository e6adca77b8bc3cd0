/*
 * Collects log files into one zip archive. ExtractLogs deserializes the configuration and takes
 * the folders of file and ETW targets from GetLogFoldersList. CopyFilesToTempFolder copies their
 * top-level files into a LogTemp folder beside the configuration file, which is zipped into the
 * destination and then deleted. A static mutex lets only one extraction run at a time.
 */
using CommonLoggerSDK.Entities.ConfigNodes;
using CommonLoggerSDK.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;

namespace CommonLoggerSDK
{
  public class LogExtractor : ILogExtractor
  {
    private readonly string _configFilePath;

    private const string USERNAME_VARIABLE = "${var:username}";
    private const string ROOTDRIVE_VARIABLE = "${var:rootdrive}";
    private const string TEMP_FOLDER = "LogTemp";
    private const string LOG_ZIP_NAME = "Logs";
    /// <summary>
    /// Unnamed, so it only orders threads within this process; every LogExtractor shares it.
    /// </summary>
    private static readonly Mutex mutex = new Mutex();

    public LogExtractor(string configFilePath)
    {
      _configFilePath = configFilePath;
    }

    public void ExtractLogs(string destinationPath)
    {
      string tempFolder = Path.Combine(Path.GetDirectoryName(_configFilePath), TEMP_FOLDER);
      bool foundDirectory = false;

      try
      {
        mutex.WaitOne();

        var serializerManager = new Serializers.SerializerManager(_configFilePath);
        var config = serializerManager.DeserializeFile<CommonLoggerConfig>();

        var logFolderList = GetLogFoldersList(config);
        Directory.CreateDirectory(tempFolder);

        // Returns true once any listed folder exists, even an empty one; otherwise the
        // FileNotFoundException below is thrown.
        foundDirectory = CopyFilesToTempFolder(tempFolder, foundDirectory, logFolderList);

        if (!foundDirectory)
          throw new FileNotFoundException("Log folder not found.");

        string logsZipFileName = $"{LOG_ZIP_NAME}_{DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")}.zip";
        string logsZipFile = Path.Combine(destinationPath, logsZipFileName);

        // The name has one-second resolution, so a second call within the same second finds this
        // archive and adds none; the finally block still removes the temp folder.
        if (File.Exists(logsZipFile))
          return;

        ZipFile.CreateFromDirectory(tempFolder, logsZipFile);
      }
      finally
      {
        // Runs on success, on the early return and on failure, so LogTemp never outlives the call,
        // even when it existed beforehand.
        if (Directory.Exists(tempFolder))
          Directory.Delete(tempFolder, true);
        mutex.ReleaseMutex();
      }
    }

    private List<string> GetLogFoldersList(CommonLoggerConfig config)
    {
      List<string> logFolderList = new List<string>();
      config.Targets.ForEach(target =>
      {
        string logFolder = string.Empty;
        // The folder is the text before the last slash or backslash, so C:/Logs/app.log gives
        // C:/Logs. A name with no separator gives an empty string, which the check below drops.
        if (target is FileTarget fileTarget)
          logFolder = fileTarget.FileName.Substring(0, Math.Max(0, fileTarget.FileName.Replace("/", "\\").LastIndexOf("\\")));
        else if (target is EtwTarget etwTarget)
          logFolder = etwTarget.FileName.Substring(0, Math.Max(0, etwTarget.FileName.Replace("/", "\\").LastIndexOf("\\")));

        if (!logFolderList.Contains(logFolder) && string.IsNullOrEmpty(logFolder) == false)
          logFolderList.Add(logFolder);
      });

      // Configuration variables are expanded first, so a variable value that holds ${var:username}
      // or ${var:rootdrive} is still resolved by the replacements after it.
      for (int i = 0; i < logFolderList.Count; i++)
      {
        config.Variables.ForEach(variable =>
        {
          logFolderList[i] = logFolderList[i]
          .Replace("${var:" + variable.Name + "}", variable.Value);
        });
        logFolderList[i] = logFolderList[i]
        .Replace(USERNAME_VARIABLE, LocalUser.GetName())
        .Replace(ROOTDRIVE_VARIABLE, LocalUser.GetRootDrive());
      }

      return logFolderList;
    }

    private bool CopyFilesToTempFolder(string tempFolder, bool foundDirectory, List<string> logFolderList)
    {
      for (int i = 0; i < logFolderList.Count; i++)
      {
        if (Directory.Exists(logFolderList[i]))
        {
          foundDirectory = true;
          string[] files = Directory.GetFiles(logFolderList[i], "*.*", SearchOption.TopDirectoryOnly);
          foreach (var file in files)
          {
            FileInfo fileInfo = new FileInfo(file);
            DirectoryInfo directory = fileInfo.Directory;
            string directoryName = directory.Name;
            string fileName = Path.GetFileName(file);
            string destinationPath = Path.Combine(tempFolder, directoryName, fileName);

            if (!Directory.Exists(Path.GetDirectoryName(destinationPath)))
              Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));

            File.Copy(file, destinationPath, true);
          }
        }
      }

      return foundDirectory;
    }
  }
}
