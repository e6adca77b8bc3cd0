/*
 * Declares the logging surface that callers use: asynchronous saving, the current level, and a set
 * of overloads for each of Debug, Info, Warn and Error. Each level has a bare-string overload,
 * caller-based overloads with and without an exception, and two Encrypted counterparts. In the
 * shown implementation the caller overloads go through CommonLoggerBase.FormatMessage, and the
 * level method chosen sets the severity that is filtered against the minimum.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CommonLoggerSDK.Core
{
    public interface ICommonLogger
    {
        /// <summary>
        /// In EtwLogger this saves to the configured file and then stops the logger, so it ends
        /// recording.
        /// </summary>
        Task SaveToFile();
        /// <summary>
        /// EtwLogger returns the level parsed from its configured text, the same text its filter is
        /// built from.
        /// </summary>
        LogLevel GetCurrentLogLevel();
        /// <summary>
        /// Takes text as is; EtwLogger writes it without caller, member or line information.
        /// </summary>
        void Debug(string message);
        /// <summary>
        /// caller may be an object, a Type for static code, or an int for the short format without
        /// app and class names; exception text is put before message.
        /// </summary>
        void Debug(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        /// <summary>
        /// The member name and line number come from the compiler when omitted, so callers normally
        /// pass only caller and message.
        /// </summary>
        void Debug(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        /// <summary>
        /// Same as Debug, but in EtwLogger the message is passed through SecretContent.EncryptData;
        /// exception details are not.
        /// </summary>
        void DebugEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
             [CallerMemberName] string callMember = "",
             [CallerLineNumber] int lineNumber = 0);
        void DebugEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        void Info(string message);
        void Info(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
            [CallerMemberName] string callMember = "",
            [CallerLineNumber] int lineNumber = 0);
        void Info(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);        
        void InfoEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
             [CallerMemberName] string callMember = "",
             [CallerLineNumber] int lineNumber = 0);
        void InfoEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        void Warn(string message);
        void Warn(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
       [CallerMemberName] string callMember = "",
       [CallerLineNumber] int lineNumber = 0);
        void Warn(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
            [CallerMemberName] string callMember = "",
            [CallerLineNumber] int lineNumber = 0);        
        void WarnEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
           [CallerMemberName] string callMember = "",
           [CallerLineNumber] int lineNumber = 0);
        void WarnEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
            [CallerMemberName] string callMember = "",
            [CallerLineNumber] int lineNumber = 0);
        void Error(string message);
        void Error(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
         [CallerMemberName] string callMember = "",
         [CallerLineNumber] int lineNumber = 0);
        void Error(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
              [CallerMemberName] string callMember = "",
              [CallerLineNumber] int lineNumber = 0);
        void ErrorEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP,
           [CallerMemberName] string callMember = "",
           [CallerLineNumber] int lineNumber = 0);
        void ErrorEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP,
                [CallerMemberName] string callMember = "",
           [CallerLineNumber] int lineNumber = 0);


    }   
}
