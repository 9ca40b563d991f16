using System;
using System.Collections.Generic;
using System.Diagnostics;
using log4net;

namespace ZalriLio.SqlPrompt.Cache.Population.Logging
{
    /// <summary>
    /// Times the loading of one database's cache, step by step. Timings are kept only when asked
    /// for (the database cache passes true when auto-refresh is off, so a load is rare and worth
    /// recording).
    /// </summary>
    internal sealed class DatabaseCacheTimer
    {
        private readonly bool _keepTimings;

        public DatabaseCacheTimer(bool keepTimings)
        {
            _keepTimings = keepTimings;
        }

        public DatabaseTimingData StartTimingFor(string serverName, string databaseName)
        {
            return new DatabaseTimingData(serverName, databaseName, _keepTimings);
        }
    }

    /// <summary>
    /// The steps' timings for one load of one database, from StartTimingFor to TimingComplete.
    /// </summary>
    internal sealed class DatabaseTimingData
    {
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
        private readonly List<StepTimingData> _steps = new List<StepTimingData>();
        private readonly bool _keepTimings;

        public DatabaseTimingData(string serverName, string databaseName, bool keepTimings)
        {
            ServerName = serverName;
            DatabaseName = databaseName;
            _keepTimings = keepTimings;
        }

        public string ServerName { get; }
        public string DatabaseName { get; }
        public TimeSpan Duration => _stopwatch.Elapsed;
        public IList<StepTimingData> Steps => _steps;

        public void AddStepTiming(StepTimingData step)
        {
            if (_keepTimings)
            {
                _steps.Add(step);
            }
        }

        public void TimingComplete()
        {
            _stopwatch.Stop();
        }
    }

    /// <summary>
    /// One step's name and time, with the rows it read or the exception that stopped it.
    /// </summary>
    internal sealed class StepTimingData
    {
        private StepTimingData(string stepName, TimeSpan duration, long rows, Exception error)
        {
            StepName = stepName;
            Duration = duration;
            Rows = rows;
            Error = error;
        }

        public string StepName { get; }
        public TimeSpan Duration { get; }
        public long Rows { get; }
        public Exception Error { get; }

        public static StepTimingData ForSuccess(string stepName, TimeSpan duration, long rows)
        {
            return new StepTimingData(stepName, duration, rows, null);
        }

        public static StepTimingData ForError(string stepName, Exception error)
        {
            return new StepTimingData(stepName, TimeSpan.Zero, 0, error);
        }
    }

    /// <summary>
    /// Writes the population's progress lines at debug level.
    /// </summary>
    internal sealed class DebugLogger
    {
        private readonly ILog _log;

        public DebugLogger(ILog log)
        {
            _log = log;
        }

        public void Log(string format, params object[] args)
        {
            _log.DebugFormat(format, args);
        }
    }
}
