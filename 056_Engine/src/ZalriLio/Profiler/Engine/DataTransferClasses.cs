/*
 * Declares the contracts for a set of profiling results and for views that can be filtered to one
 * thread. A results set reports its kind, file, identity, origin, timing, runtime and
 * architecture, and it can be saved to disk and disposed.
 */
using System;
using ZalriLio.Profiler.Engine.Memory;

namespace ZalriLio.Profiler.Engine {
    #region enum ProfilerResultsType
    /// <summary>
    /// Unknown sits at -1, outside the 0 and 1 used by the known kinds.
    /// </summary>
    public enum ProfilerResultsType {
        Unknown = -1,
        Performance = 0,
        Memory = 1
    }
    #endregion

    #region Public Interface IProfilerResults
    public interface IProfilerResults {
        ProfilerResultsType Type {
            get;
        }

        string FileName {
            get;
        }

        event EventHandler FileNameChanged;
        Guid Guid {
            get;
        }

        Guid SessionGuid {
            get;
        }

        bool Saved {
            get;
        }

        string MachineName {
            get;
        }

        string ProcessName {
            get;
        }

        Project Project {
            get;
        }

        DateTime ProfilingStartTime {
            get;
        }

        DateTime CreatedTime {
            get;
        }

        Version RuntimeVersion {
            get;
        }

        void SaveToDisk( string fileName );

        void Dispose();

        ZalriLio.Profiler.Transfer.Architecture Architecture {
            get;
        }
    }
    #endregion

    public interface IFilterable {
        event EventHandler FilterChanged;

        ulong FilteredThreadID {
            get;
            set;
        }
    }
}
