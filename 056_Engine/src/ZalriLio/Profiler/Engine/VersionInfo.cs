/*
 * Declares the serializable profiling state values and the delegate type for status events that
 * carry StatusEventArgs.
 */
using System;
namespace ZalriLio.Profiler.Engine {
    [Serializable]
    public enum ProfilingState {
        Initializing,
        StartingService,
        LoadingApplication,
        WaitingForConnection,
        Profiling,
        RetrievingCOMPlusInfo,
        StartingIIS,
        StartingASPNET,
        StartingWebService,
        RestartingService,
        StoppingService
    }

    public delegate void StatusEventHandler( object sender, StatusEventArgs e );
}
