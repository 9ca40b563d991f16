/*
 * Carries the result of a metadata cache load to event handlers. The constructor taking warnings
 * and a token describes a finished load and records whether cancellation was requested. The
 * parameterless constructor describes a skipped load with no warnings. HaveWarnings ignores two
 * exception types, while WarningsString and ToDetailedString report every stored warning. The file
 * also defines two exception types that can appear among those warnings.
 */
namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
    using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    public class CacheEventArgs : EventArgs
    {
        private readonly List<Exception> m_warnings;

        private readonly Boolean m_LoadingWasSkipped;
        private readonly Boolean m_LoadingWasCancelled;

        public CacheEventArgs(IEnumerable<Exception> warnings, CancellationToken cancellationToken)
        {
            // The warnings are copied into a new list, so later changes to the caller's sequence
            // are not seen here.
            m_warnings = new List<Exception>(warnings);
            m_LoadingWasSkipped = false;
            // The token is read once, here. A cancellation requested after this event object is
            // built is not reflected.
            m_LoadingWasCancelled = cancellationToken.IsCancellationRequested;
        }

        public CacheEventArgs()
        {
            m_warnings = new List<Exception>();
            m_LoadingWasSkipped = true;
            m_LoadingWasCancelled = false;
        }

        public Boolean LoadingWasSkipped
        {
            get { return m_LoadingWasSkipped; }
        }

        public Boolean WasCancelled
        {
            get { return m_LoadingWasCancelled; }
        }

        public Boolean HaveWarnings
        {
            // MasterNotLoadedException and DecryptionException are not counted. A list holding
            // only those gives false, yet Warnings.Count is non-zero and ToDetailedString still
            // lists them.
            get { return Warnings.Exists(x => !(x is MasterNotLoadedException) && !(x is DecryptionException)); }
        }

        public List<Exception> Warnings
        {
            // Returns the stored list itself, so handlers can add or remove warnings and every
            // other member sees the change.
            get { return m_warnings; }
        }

        /// <summary>
        /// Gets a string of messages concatenated together.
        /// Maybe not the most useful of strings for debugging, but good for users.
        /// </summary>
        public String WarningsString
        {
            // Only each exception's Message is used, one per line. An empty list gives an empty
            // string.
            get { return String.Join("\n", Array.ConvertAll(m_warnings.ToArray(), c => c.Message)); }
        }

        public override string ToString()
        {
            return WarningsString;
        }

        public string ToDetailedString()
        {
            // Cancellation is checked first, so a cancelled load with warnings reports only the
            // cancellation. A skipped load is neither cancelled nor warned and reports no
            // warnings.
            if (WasCancelled)
            {
                return "Caching was cancelled";
            }
            if (Warnings.Count == 0)
            {
                return "Cache finished with no warnings";
            }
            // Uses each exception's full ToString rather than only its Message, with warnings
            // separated by blank lines.
            return "Cache finished with warnings:\n" + String.Join("\n\n", Array.ConvertAll(m_warnings.ToArray(), c => c.ToString()));
        }

        /// <summary>
        /// Set this to true if you're informing the user via MessageBox (or otherwise)
        /// to stop PromptMin displaying another dialog at a later point.
        /// </summary>
        public bool UserInformed { get; set; }
    }

    public class MasterNotLoadedException : Exception
    {
        public MasterNotLoadedException() : base("The master database could not be loaded")
        {
        }
    }

    public class DatabaseContainsTooManyColumnsException : Exception
    {
        public DatabaseContainsTooManyColumnsException(Int64 limit)
            : base(string.Format("The database could not be loaded as it contained too many columns - limit is {0}", limit))
        {
        }

        /// <summary>
        /// Unlike the one-argument form, this message also states how many columns were attempted.
        /// </summary>
        public DatabaseContainsTooManyColumnsException(Int64 attempted, Int64 limit)
            : base(string.Format("The database could not be loaded as it contained {0} columns - limit is {1}", attempted, limit))
        {
        }
    }
}
