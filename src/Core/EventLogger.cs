/*
 * Records log messages through System.Diagnostics.Tracing. Start looks up or creates an
 * EventSource for the target's channel name in a static cache, then attaches a private
 * EventListener that keeps each event it receives as a text line. Write sends a message to that
 * source at the mapped level, and SaveToFile writes the lines gathered so far to a file. Start
 * must run first: before it, Write does nothing and SaveToFile writes no file.
 */
using CommonLoggerSDK.Entities.ConfigNodes;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.IO;
using System.Threading.Tasks;

namespace CommonLoggerSDK.Core
{
    /// <summary>
    /// An IEventLogger on System.Diagnostics.Tracing. The channel is an EventSource named after the
    /// target's channel, shared by every logger that names it; the session is an EventListener on
    /// that source that records each event it receives until it is stopped.
    /// </summary>
    public class EventLogger : IEventLogger
    {
        /// <summary>
        /// Shared by all instances, so loggers naming the same channel write to one source, and
        /// each of their sessions also records the other loggers' events.
        /// </summary>
        private static readonly Dictionary<string, EventSource> _channels = new Dictionary<string, EventSource>();
        private EventSource _channel;
        private Session _session;

        public void Start(EtwTarget etwTarget, LogLevel minLevel)
        {
            lock (_channels)
            {
                if (!_channels.TryGetValue(etwTarget.ChannelName, out _channel))
                {
                    _channel = new EventSource(etwTarget.ChannelName);
                    _channels.Add(etwTarget.ChannelName, _channel);
                }
            }
            _session = new Session();
            // The listener receives only events at or above the mapped level; for example, Warn
            // maps to Warning, so Verbose and Informational events are not recorded.
            _session.EnableEvents(_channel, ToEventLevel(minLevel));
        }

        public void Write(string log, LogLevel level)
        {
            // The level name becomes the event name and the message is the only payload field,
            // which the session reads back as Payload[0].
            _channel?.Write(level.ToString(), new EventSourceOptions { Level = ToEventLevel(level) }, new { Message = log });
        }

        public void Stop()
        {
            _session?.Dispose();
        }

        public async Task SaveToFile(string filePath)
        {
            if (_session == null)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            // Overwrites the file with every line recorded since Start, so each save replaces the
            // previous content rather than appending to it.
            await File.WriteAllLinesAsync(filePath, _session.GetLines());
        }

        private static EventLevel ToEventLevel(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    return EventLevel.Verbose;
                case LogLevel.Info:
                    return EventLevel.Informational;
                case LogLevel.Warn:
                    return EventLevel.Warning;
                // Error and any other enum value map to Error.
                default:
                    return EventLevel.Error;
            }
        }

        private class Session : EventListener
        {
            private readonly List<string> _lines = new List<string>();

            protected override void OnEventWritten(EventWrittenEventArgs eventData)
            {
                // Events can arrive on any writing thread, hence the lock; GetLines takes the same
                // lock and returns a copy, so the file write enumerates a fixed snapshot.
                lock (_lines)
                {
                    // A line reads like "<ISO 8601 time> Informational started", which is why the
                    // tests check only the end of each line.
                    _lines.Add($"{eventData.TimeStamp:O} {eventData.Level} {eventData.Payload?[0]}");
                }
            }

            public List<string> GetLines()
            {
                lock (_lines)
                {
                    return new List<string>(_lines);
                }
            }
        }
    }
}
