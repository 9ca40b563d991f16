/*
 * Carries the builder errors as one exception; Builder.AssertNoErrors throws it when ReportErrors,
 * run without fixing, returns a non-empty list.
 */
using System;
using ZalriLio.SQLBackup.Engine.Functional;

namespace ZalriLio.SQLBackup.Engine.Commands
{
    /// <summary>
    /// Command builder exception
    /// </summary>
    /// <see cref="CommandBuilder"/>
    [Serializable]
    internal class BuilderException : Exception
    {
        private readonly FList<BuilderError> m_BuilderErrors;

        public BuilderException(FList<BuilderError> builderErrors)
        {
            m_BuilderErrors = builderErrors;
        }

        /// <summary>
        /// Returns the list exactly as passed to the constructor, so callers can read every error
        /// that was reported.
        /// </summary>
        public FList<BuilderError> BuilderErrors {
            get { return m_BuilderErrors; }
        } // BuilderErrors
    }
} // ZalriLio.SQLBackup.Engine.Commands
