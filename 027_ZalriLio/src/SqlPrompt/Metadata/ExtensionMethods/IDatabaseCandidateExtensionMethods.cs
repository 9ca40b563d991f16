/*
 * Helpers on a database candidate. WaitForLoad blocks until loading ends or a timeout passes. The
 * two lookups hand their work to a new IdentifierToCandidateExpander built for each call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZalriLio.SqlPrompt.Metadata.CandidateExpansion;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.ExtensionMethods
{
    public static class IDatabaseCandidateExtensionMethods
    {
        public static void WaitForLoad(this IDatabaseCandidate databaseCandidate, int timeOut = 30000)
        {
            var manualResetEvent = new ManualResetEventSlim();

            var handler = new EventHandler<CacheEventArgs>((o, args) => manualResetEvent.Set());

            try
            {
                // Subscribes before calling Load so that a LoadingFinished raised during Load
                // still releases the wait. The result of Wait is discarded, so after timeOut
                // milliseconds (default 30000) the method returns as if loading had finished.
                databaseCandidate.LoadingFinished += handler;
                databaseCandidate.Load();
                manualResetEvent.Wait(timeOut);
            }
            finally
            {
                // Unsubscribes even when Load throws, so the handler does not outlive the call.
                databaseCandidate.LoadingFinished -= handler;
            }
        }

        public static IEnumerable<ICandidate> ExpandIdentifier(this IDatabaseCandidate databaseCandidate, QualifiedIdentifier identifier, SqlPromptObjectType type, bool fullExpansion, bool fullColumnExpansion)
        {
            var expander = new IdentifierToCandidateExpander(databaseCandidate);
            return expander.Expand(identifier, type, fullExpansion, fullColumnExpansion);
        }

        public static ICandidate FindCandidate(this IDatabaseCandidate databaseCandidate, QualifiedIdentifier identifier, SqlPromptObjectType type, bool fullExpansion)
        {
            var expander = new IdentifierToCandidateExpander(databaseCandidate);
            return expander.Find(identifier, type, fullExpansion);
        }
    }
}
