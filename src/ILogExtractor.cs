/*
 * Declares one operation that extracts logs to a destination path.
 */
namespace CommonLoggerSDK
{
    public interface ILogExtractor
    {
        void ExtractLogs(string destinationPath);
    }
}
