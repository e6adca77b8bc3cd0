/*
 * Writes log lines to an IEventLogger, filtering by a minimum level and starting the event logger
 * lazily on the first enabled write. Each public level method formats its input through
 * FormatMessage, and the Encrypted ones first pass the message through SecretContent.EncryptData.
 * The text then goes to WriteMessage, which under _logLock calls Initialize once and then calls
 * Write if the level passes IsLevelWritable. SaveToFile and Finish stop the event logger and drop
 * its reference, after which write calls do nothing. ReloadConfiguration swaps settings in place.
 */
using CommonLoggerSDK.Encrypt;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CommonLoggerSDK.Core
{
    public class EtwLogger : CommonLoggerBase
    {
        /// <summary>
        /// Set only by the constructor and cleared by Stop; once null, Start and Write through the
        /// ?. calls do nothing, and nothing in this class assigns it again.
        /// </summary>
        private IEventLogger _logger;
        /// <summary>
        /// True after Initialize has called Start; Finish resets it so the next write runs
        /// Initialize again.
        /// </summary>
        private bool _isInitialized;
        private Entities.ConfigNodes.EtwTarget _etwTarget{ get; set; }
        /// <summary>
        /// Filter threshold read by IsLevelWritable and passed to Start; parsed from the same text
        /// as _minLogLevel.
        /// </summary>
        private LogLevel _etwMinLevel{ get; set; }
        private bool _logEnabled{ get; set; }
        /// <summary>
        /// Guards starting, stopping and writing; Start takes it again inside WriteMessage's lock,
        /// which works because a C# lock is re-entrant on the same thread.
        /// </summary>
        private readonly object _logLock = new object();
        /// <summary>
        /// Reported by GetCurrentLogLevel; it is not the value the filter reads, though the
        /// constructor and ReloadConfiguration set both together.
        /// </summary>
        private LogLevel _minLogLevel;
        /// <summary>
        /// The filter and GetCurrentLogLevel both take the level from Enum.Parse, which ignores case
        /// and throws on unknown or null text.
        /// </summary>
        public EtwLogger(IEventLogger eventLogger, Entities.ConfigNodes.EtwTarget etwTarget, string minLevel, bool logEnabled)
        {
            _logger = eventLogger;
            _etwTarget = etwTarget;
            _etwMinLevel = (LogLevel)Enum.Parse(typeof(LogLevel), minLevel, true);
            _logEnabled = logEnabled;
            _minLogLevel = (LogLevel)Enum.Parse(typeof(LogLevel), minLevel, true);
        }
        private void Initialize()
        {
            // Disabled logging never starts the event logger, and _isInitialized stays false.
            if (!_logEnabled)
            {
                return;
            }
            if (!_isInitialized)
            {
                Start(_etwTarget, _etwMinLevel);
                _isInitialized = true;
            }
        }
        /// <summary>
        /// Stops the event logger and marks this logger uninitialized; since Stop nulls _logger, a
        /// later write re-runs Initialize but Start and Write then do nothing.
        /// </summary>
        public void Finish()
        {
            Stop();
            _isInitialized = false;
        }
        private void Start(Entities.ConfigNodes.EtwTarget etwTarget, LogLevel minLevel)
        {
            lock (_logLock)
            {
                _logger?.Start(etwTarget, minLevel);
            }
        }
        /// <summary>
        /// Replaces settings in place without restarting: if the event logger already started, it
        /// keeps the target and level it was started with, while the filter and the enabled flag
        /// take effect on the next write. If either Enum.Parse throws, _etwTarget has already been
        /// replaced but the levels and flag keep their old values.
        /// </summary>
        public void ReloadConfiguration(Entities.ConfigNodes.EtwTarget etwTarget, string minLevel, bool logEnabled)
        {
            _etwTarget = etwTarget;
            _etwMinLevel = (LogLevel)Enum.Parse(typeof(LogLevel), minLevel, true);
            _logEnabled = logEnabled;
            _minLogLevel = (LogLevel)Enum.Parse(typeof(LogLevel), minLevel, true);
        }
        private void Stop()
        {
            lock (_logLock)
            {
                // The null check makes a second Stop, or a Stop after SaveToFile, do nothing.
                if (_logger != null)
                {
                    _logger.Stop();
                    _logger = null;
                }
            }
        }
        public override async Task SaveToFile()
        {
            // Does nothing when the event logger is gone or no file name is set; _etwTarget itself
            // must be non-null here.
            if (_logger != null && !string.IsNullOrEmpty(_etwTarget.FileName))
            {
                await _logger.SaveToFile(_etwTarget.FileName);
                // After the save completes the event logger is stopped and released, so later
                // writes are not recorded.
                Finish();
            }
        }
        public override LogLevel GetCurrentLogLevel()
        {
            return _minLogLevel;
        }

        private void WriteMessage(LogLevel level, string message)
        {
            // The enabled flag is read before taking the lock, so a disabled logger costs no
            // locking.
            if (_logEnabled)
            {
                lock (_logLock)
                {
                    if (!_isInitialized)
                    {
                        // The first enabled write starts the event logger with the current target
                        // and filter level.
                        Initialize();
                    }
                    if (IsLevelWritable(level))
                    {
                        _logger?.Write(message, level);
                    }
                }
            }
        }
        private bool IsLevelWritable(LogLevel level)
        {
            // Levels below the minimum are dropped: with minimum Warn (2), Info (1) is skipped and
            // Error (3) is written. A minimum of LogLevel_End (4) drops every level.
            if (level < _etwMinLevel)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// EditorBrowsable(Never) hides it from code completion; like the other single-string
        /// overloads it writes the message as given, with no caller, member or line prefix.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Debug(string message)
        {
            WriteMessage(LogLevel.Debug, message);
        }
        public override void Debug(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Debug, FormatMessage(caller, message, logCoverage, callMember, lineNumber, exception));
        }
        public override void Debug(object caller, string message, LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Debug, FormatMessage(caller, message, logCoverage, callMember, lineNumber));
        }
        public override void DebugEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            // Only the message goes through SecretContent.EncryptData, before formatting; caller,
            // member name and line number are added unchanged.
            WriteMessage(LogLevel.Debug, FormatMessage(caller, SecretContent.EncryptData(message), logCoverage, callMember, lineNumber));
        }
        public override void DebugEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            // FormatMessage adds the exception's type, message and stack trace after that call, so
            // they are not passed through EncryptData.
            WriteMessage(LogLevel.Debug, FormatMessage(caller, SecretContent.EncryptData(message), logCoverage, callMember, lineNumber, exception));
        }
        public override void Info(string message)
        {
            WriteMessage(LogLevel.Info, message);
        }
        public override void Info(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Info, FormatMessage(caller, message, logCoverage, callMember, lineNumber, exception));
        }
        public override void Info(object caller, string message, LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Info, FormatMessage(caller, message, logCoverage, callMember, lineNumber));
        }
        public override void InfoEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Info, FormatMessage(caller, SecretContent.EncryptData(message), logCoverage, callMember, lineNumber));
        }
        public override void InfoEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Info, FormatMessage(caller, SecretContent.EncryptData(message), logCoverage, callMember, lineNumber, exception));
        }
        public override void Warn(string message)
        {
            WriteMessage(LogLevel.Warn, message);
        }
        public override void Warn(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Warn, FormatMessage(caller, message, logCoverage, callMember, lineNumber, exception));
        }
        public override void Warn(object caller, string message, LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Warn, FormatMessage(caller, message, logCoverage, callMember, lineNumber));
        }
        public override void WarnEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Warn, FormatMessage(caller, SecretContent.EncryptData(message), logCoverage, callMember, lineNumber));
        }
        public override void WarnEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Warn, FormatMessage(caller, SecretContent.EncryptData(message), logCoverage, callMember, lineNumber, exception));
        }
        public override void Error(string message)
        {
            WriteMessage(LogLevel.Error, message);
        }
        public override void Error(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Error, FormatMessage(caller, message, logCoverage, callMember, lineNumber, exception));
        }
        public override void Error(object caller, string message, LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Error, FormatMessage(caller, message, logCoverage, callMember, lineNumber));
        }
        public override void ErrorEncrypted(object caller, string message, LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Error, FormatMessage(caller, SecretContent.EncryptData(message), logCoverage, callMember, lineNumber));
        }
        public override void ErrorEncrypted(object caller, Exception exception, string message = "", LogCoverage logCoverage = LogCoverage.APP, [CallerMemberName] string callMember = "", [CallerLineNumber] int lineNumber = 0)
        {
            WriteMessage(LogLevel.Error, FormatMessage(caller, SecretContent.EncryptData(message), logCoverage, callMember, lineNumber, exception));
        }
    }
}
