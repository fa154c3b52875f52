// Stand-in for HP's logging library (Com.HP.App.HPTools.LogTools), which is not available here:
// only the members this project calls, writing each line to a TextWriter.
using System;
using System.IO;

namespace Com.HP.App.HPTools.LogTools
{
    /// <summary>
    /// The kind of a log message.
    /// </summary>
    public enum LogMessageType
    {
        Debug,
        Informational
    }

    /// <summary>
    /// Writes log lines to a TextWriter; writes nothing while SetPrivateData is true.
    /// </summary>
    public class HPLogger
    {
        private readonly TextWriter _writer;

        /// <summary>
        /// Constructs a logger that writes to the given writer.
        /// </summary>
        public HPLogger(TextWriter writer)
        {
            _writer = writer;
        }

        /// <summary>
        /// True while the caller handles private data (a passphrase): nothing is written then.
        /// </summary>
        public Boolean SetPrivateData { get; set; }

        public void LogInfo(String message, LogMessageType messageType)
        {
            Write("INFO", message, messageType);
        }

        public void LogError(String message, LogMessageType messageType)
        {
            Write("ERROR", message, messageType);
        }

        private void Write(String level, String message, LogMessageType messageType)
        {
            if (!SetPrivateData)
            {
                _writer.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + level + " " + messageType + ": " + message);
            }
        }
    }
}
