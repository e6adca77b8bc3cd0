/*
 * A LoggerManager whose GetLoggerConfig yields an EtwLoggerConfig; the three constructors pass no
 * path, a source path, or source and destination paths to the base.
 */
namespace CommonLoggerSDK.Service
{
  public class EtwLoggerManager : LoggerManager
  {
    public EtwLoggerManager()
    {
    }

    public EtwLoggerManager(string configFileSourcePath) : base(configFileSourcePath)
    {
    }

    public EtwLoggerManager(string configFileSourcePath, string configFileDestinationPath) : base(configFileSourcePath, configFileDestinationPath)
    {
    }

    protected override ILoggerConfig GetLoggerConfig()
    {
      return new EtwLoggerConfig();
    }
  }
}
