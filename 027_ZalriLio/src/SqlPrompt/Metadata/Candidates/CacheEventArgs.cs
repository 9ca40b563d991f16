using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    /// <summary>
    /// Class to facilitate passing warning information to cache events without
    /// disrupting cache operation
    /// </summary>
    public class CacheEventArgs : EventArgs
    {
        private readonly List<Exception> warnings;
        private readonly bool cacheWasLoaded;
        private bool userInformed = false;
        
        /// <summary>
        /// Constructs a new CacheEventArgs based on the warnings provided
        /// </summary>
        /// <param name="warnings">List of warnings</param>
        public CacheEventArgs(params Exception[] warnings) : this((IEnumerable<Exception>)warnings, false)
        {
        }

        /// <summary>
        /// Constructs a new CacheEventArgs based on the warnings provided
        /// </summary>
        /// <param name="warnings">List of warnings</param>
        public CacheEventArgs(IEnumerable<Exception> warnings) : this(warnings, false)
        {
        }

        /// <summary>
        /// Constructs a new CacheEventArgs based on the warnings provided
        /// </summary>
        /// <param name="warnings">List of warnings</param>
        /// <param name="wasAlreadyLoaded">Was the cache already loaded?</param>
        public CacheEventArgs(IEnumerable<Exception> warnings, bool wasAlreadyLoaded)
        {
            // The input is copied so later changes to the caller's sequence don't show here; a
            // null sequence throws.
            this.warnings = new List<Exception>(warnings);
            cacheWasLoaded = wasAlreadyLoaded;
        }

        /// <summary>
        /// Set from wasAlreadyLoaded: true means the cache was already loaded and no load took
        /// place.
        /// </summary>
        public bool LoadingWasSkipped
        {
            get
            {
                return cacheWasLoaded;
            }
        }

        /// <summary>
        /// Checks if the cache has reported any warnings toward load operation
        /// </summary>
        public bool HaveWarnings
        {
            get
            {
                // check if there are any warnings which are not instance of
                // MasterNotLoadedException or DecryptionException
                return this.Warnings.Exists(
                    delegate(Exception cacheWarning)
                        {
                            // Failures to load master or decrypt don't count here; a list holding
                            // only those reports no warnings, although Warnings is not empty.
                            return !(cacheWarning is MasterNotLoadedException) && !(cacheWarning is DecryptionException);
                        });
            }
        }

        /// <summary>
        /// Get a list of warnings from a cache event
        /// </summary>
        public List<Exception> Warnings
        {
            get
            {
                return warnings;
            }
        }

        /// <summary>
        /// Returns a string representation of the warnings from this cache event
        /// instance
        /// </summary>
        public string WarningsString
        {
            get
            {
                // Only messages are joined, one per line; stack traces appear only in
                // ToDetailedString.
                return String.Join("\n", Array.ConvertAll<Exception, string>(
                    warnings.ToArray(), delegate(Exception e) { return e.Message; }));
            }
        }

        /// <summary>
        /// Returns the string representation of this cache event instance (same as WarningsString)
        /// </summary>
        /// <returns>String representation of warnings</returns>
        public override string ToString()
        {
            return WarningsString;
        }

        public string ToDetailedString()
        {
            // Checks every warning, including those HaveWarnings ignores.
            if (Warnings.Count == 0)
                return "Cache finished with no warnings";
            else
                return "Cache finished with warnings:\n" +
                       String.Join("\n\n", Array.ConvertAll<Exception, string>(warnings.ToArray(), delegate(Exception e) { return e.ToString(); }));
        }

        /// <summary>
        /// Whether or not the user has been informed of these warnings.
        /// </summary>
        public bool UserInformed
        {
            get { return userInformed; }
            // Left for handlers to set, so later handlers can skip warnings already shown to the
            // user.
            set { userInformed = value; }
        }
    }
}
