using System;
using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets
{
    /// <summary>
    /// A change set's differences. No file calls a member of it; callers name only its exception
    /// (written from the callers).
    /// </summary>
    public interface IDifferences
    {
        /// <summary>
        /// The user chose changes the change set no longer holds.
        /// </summary>
        public class InvalidChangeSelectionException : Exception
        {
            public InvalidChangeSelectionException(IEnumerable<string> missingChangeIds)
                : base("No such change: " + string.Join(", ", missingChangeIds))
            {
            }
        }
    }
}
