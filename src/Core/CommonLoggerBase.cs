/*
 * Defines the shared base for loggers and a helper that maps level names to LogLevel values.
 * CommonLoggerBase declares every ICommonLogger member abstract and adds FormatMessage. Subclasses
 * call FormatMessage to turn a caller, a message, an optional exception and the compiler-filled
 * member name and line number into one text line. LogLevelUtil is a standalone static lookup with
 * no shared state.
 */
using CommonLoggerSDK.Encrypt;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CommonLoggerSDK.Core
{
    public abstract class CommonLoggerBase : ICommonLogger
    {
        public abstract Task SaveToFile();
        public abstract LogLevel GetCurrentLogLevel();
        public abstract void Debug(string message);
        /// <summary>
        /// CallerMemberName and CallerLineNumber are filled in by the compiler at each call site
        /// when the caller omits them, so the written line names the calling method and line
        /// without extra effort.
        /// </summary>
        public abstract void Debug(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        public abstract void Debug(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        public abstract void DebugEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
             [CallerMemberName] string callMember = "",
             [CallerLineNumber] int lineNumber = 0);
        public abstract void DebugEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        public abstract void Info(string message);
        public abstract void Info(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
            [CallerMemberName] string callMember = "",
            [CallerLineNumber] int lineNumber = 0);
        public abstract void Info(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);        
        public abstract void InfoEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
             [CallerMemberName] string callMember = "",
             [CallerLineNumber] int lineNumber = 0);
        public abstract void InfoEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        public abstract void Warn(string message);
        public abstract void Warn(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
       [CallerMemberName] string callMember = "",
       [CallerLineNumber] int lineNumber = 0);
        public abstract void Warn(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
            [CallerMemberName] string callMember = "",
            [CallerLineNumber] int lineNumber = 0);        
        public abstract void WarnEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
           [CallerMemberName] string callMember = "",
           [CallerLineNumber] int lineNumber = 0);
        public abstract void WarnEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
            [CallerMemberName] string callMember = "",
            [CallerLineNumber] int lineNumber = 0);
        public abstract void Error(string message);
        public abstract void Error(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
         [CallerMemberName] string callMember = "",
         [CallerLineNumber] int lineNumber = 0);
        public abstract void Error(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        public abstract void ErrorEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
           [CallerMemberName] string callMember = "",
           [CallerLineNumber] int lineNumber = 0);
        public abstract void ErrorEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
                [CallerMemberName] string callMember = "",
           [CallerLineNumber] int lineNumber = 0);

        /// <summary>
        /// Builds the text that the level methods pass on for writing; a null caller is neither int
        /// nor Type, so it reaches caller.GetType() and throws NullReferenceException.
        /// </summary>
        protected static string FormatMessage(object caller, string message, LogCoverage logCoverage, string callMember, int lineNumber, Exception exception = null)
        {
            // The exception's type name, message and stack trace are put in front of the caller's
            // message, separated by a colon and spaces.
            if (exception != null)
            {
                message = exception?.GetType().Name + ":" + exception?.Message + " " + exception?.StackTrace + " " + message;
            }
            // A boxed int caller skips the type lookup, giving for example "Load() 42 done" with
            // no app or class name.
            if (caller is int)
            {
                return String.Format("{0}() {1} {2}", callMember, lineNumber, message);
            }

            string callerName;
            string appName;
            // The template keeps $appName$ and $CallerName$ as placeholders until both names are
            // known.
            string logMessage = String.Format("$appName$ {0}() : $CallerName$ ({1}) {2}", callMember, lineNumber, message);
            // A Type argument lets static code name its class; any other object is described by
            // its runtime type.
            if (caller is Type typeInfo)
            {
                callerName = typeInfo.Name;
                appName = typeInfo.FullName;
            }
            else
            {
                callerName = caller.GetType().Name;
                appName = caller.GetType().FullName;
            }
            try
            {
                // Keeps the text before the first dot, so "MyApp.Views.MainPage" becomes "MyApp";
                // if the split throws, the exception is swallowed and appName keeps its earlier
                // value.
                appName = appName.Split('.')[0];
            }
            catch (Exception)
            {
            }
            return logMessage.Replace("$CallerName$", callerName).Replace("$appName$", appName);
        }
    }

    public class LogLevelUtil
    {
        /// <summary>
        /// Matching is exact and case-sensitive: "warn", null, empty or any unknown text falls to
        /// the default and yields Debug, the lowest level, which lets every level through a
        /// minimum-level filter.
        /// </summary>
        public static LogLevel GetLoggingLevelFromString(string minLevel)
        {
            switch (minLevel)
            {
                case "Debug":
                    return LogLevel.Debug;
                case "Info":
                    return LogLevel.Info;
                case "Warn":
                    return LogLevel.Warn;
                case "Error":
                    return LogLevel.Error;
                default:
                    return LogLevel.Debug;
            }
        }       
    }
}
