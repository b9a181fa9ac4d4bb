/*
 * Keeps a bounded in-memory queue of log lines and echoes lines at or above a threshold to the
 * console. GetInstance returns a shared instance and creates it on the first call. The constructor
 * also registers itself as that instance if none exists yet. Every logging helper funnels into
 * AddLog, which filters by level, stores the line, drops the oldest entry past the limit, then
 * prints. Thresholds and the limit come from one static Config object with fixed defaults.
 */
using System;
using System.Collections.Generic;

namespace JalteNo.Logging.LightWeight
{
    public class WasmLogging
    {
        private WasmLogging.Config _Config;
        /// <summary>
        /// Set by the first constructor call or by GetInstance; objects constructed later still log
        /// but are not registered.
        /// </summary>
        private static WasmLogging _instance;
        public static WasmLogging GetInstance() {
          if (_instance != null) return _instance;
          return _instance = new();
        }
        
        private Queue<LogLine> _logs = new Queue<LogLine>();

        public WasmLogging() {

          _Config = WasmLogging.Config.Settings;

          if (_instance != null) return;

          _instance = this;


        }



        internal void AddLog(LogLevel Level, Exception? ExceptionThatOccurred, string Message)
        {

            // Lines below the memory threshold return before the console check, so they are never
            // printed either.
            if (Level < _Config.MinimumLogLevelMemoryStore) return;
          
            var ll = new LogLine(Level, ExceptionThatOccurred, Message);

            _logs.Enqueue(ll);

            // Removes at most one line per call, so the queue holds steady at the limit; with
            // 1000, the 1001st line evicts the first.
            if (_logs.Count > _Config.EventsToRetainInMemory)
            {
                _logs.Dequeue();
            }

            if (Level >= _Config.MinimumLogLevelConsole)
            {
                // Pads the level name to 11 characters, left-aligned, e.g. "[Debug      ]".
                Console.WriteLine($"[{ll.Level,-11}] {Message}");
                if (ll.Exception != null && _Config.ShowEntireException)
                {
                    Console.WriteLine(ll.Exception.ToString());
                }
            }
        }

        public void LogDebug(string msg)
        {
            LogDebug(msg, null);
        }
        public void LogDebug(string msg, Exception? ExceptionThatOccurred)
        {
            AddLog(LogLevel.Debug, ExceptionThatOccurred, msg);
        }

        public void LogError(string msg, Exception? ExceptionThatOccurred = null)
        {
            AddLog(LogLevel.Error, ExceptionThatOccurred, msg);
        }

        public void LogTrace(string msg)
        {
            AddLog(LogLevel.Trace, null, msg);
        }


        public class Config
        {
            #region Default Values
            private const int NUM_OF_LOGS_DEFAULT =1000;
            private LogLevel MINIMUM_LOGLEVEL_CONSOLE =LogLevel.Debug;
            private LogLevel MINIMUM_LOGLEVEL_MEMORYSTORE =LogLevel.Debug;
            private bool SHOW_FULL_EXCEPTION = false;
            #endregion

            private Config()
            {
            }

            /// <summary>
            /// The private constructor makes this the only Config instance.
            /// </summary>
            public static WasmLogging.Config Settings = new();

            public int EventsToRetainInMemory => NUM_OF_LOGS_DEFAULT;
            public LogLevel MinimumLogLevelConsole => MINIMUM_LOGLEVEL_CONSOLE;
            public LogLevel MinimumLogLevelMemoryStore => MINIMUM_LOGLEVEL_MEMORYSTORE;
            public bool ShowEntireException => SHOW_FULL_EXCEPTION; 

        }
    }

    public class LogLine
    {
        private readonly string _message;
        private readonly DateTime _timestamp;

        internal LogLine(LogLevel Level, Exception? ExceptionThatOccurred, string Message)
        {
            this.Level = Level;
            Exception = ExceptionThatOccurred;
            _message = Message;
            _timestamp = DateTime.UtcNow;
        }

        public Exception? Exception { get; }

        public LogLevel Level { get; }
    }
}
