/*
 * Supplies EventLogger as the event logger for the LoggerEtwConfig base.
 */
using CommonLoggerSDK.Core;

namespace CommonLoggerSDK.Service
{
  public class EtwLoggerConfig : LoggerEtwConfig
  {
    protected override IEventLogger GetEventLogger()
    {
      return new EventLogger();
    }
  }
}
