using System;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
    /// <summary>
    /// Argument provided with a <see cref="ColumnFillInformationEvent"/>
    /// </summary>
    public sealed class ColumnFillInformationEventArgs : EventArgs
    {
        /// <summary>
        /// No null check is made; the column comes from the ColumnInformation raising the event,
        /// which always passes itself.
        /// </summary>
        internal ColumnFillInformationEventArgs(ColumnInformation toFill)
        {

            ColumnToFill = toFill;
        }

        /// <summary>
        /// The column information that should be filled in
        /// </summary>
        public ColumnInformation ColumnToFill { get; }
    }
}
