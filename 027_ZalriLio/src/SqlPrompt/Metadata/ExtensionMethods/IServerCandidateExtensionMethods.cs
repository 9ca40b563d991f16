/*
 * Internal helper that blocks until a server candidate finishes loading or timeOut milliseconds
 * pass. Unlike the database version, it returns at once when IsLoaded is already true.
 */
using System;
using System.Threading;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;


namespace ZalriLio.SqlPrompt.Metadata.ExtensionMethods
{
    static class IServerCandidateExtensionMethods
    {
        public static void WaitForLoad(this IServerCandidate serverCandidate, int timeOut = 30000)
        {
            if (serverCandidate.IsLoaded) return; 

            var manualResetEvent = new ManualResetEventSlim();

            var handler = new Action<IServerCandidate, CacheEventArgs>((o, args) => manualResetEvent.Set());

            try
            {
                // The handler is attached before Load and removed in the finally block. A
                // timed-out wait is ignored and the method returns normally.
                serverCandidate.ServerLoadFinished += handler;
                serverCandidate.Load();
                manualResetEvent.Wait(timeOut);
            }
            finally
            {
                serverCandidate.ServerLoadFinished -= handler;
            }
        }
    }
}
