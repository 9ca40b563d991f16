using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Resources;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.SqlPrompt.Metadata
{
    /// <summary>
    /// Defines a foreign key linking the columns of two tables
    /// </summary>
    public interface IForeignKey : IDbObject
    {
        /// <summary>
        /// Add pairs of columns that need to be linked
        /// </summary>
        /// <param name="pair">A pair of columns needed to link the tables.</param>
        void AddPairColumns( Pair<IColumnCandidate, IColumnCandidate> pair );

        /// <summary>
        /// A list of all the foreign keys, with pairs to linked columns
        /// </summary>
        System.Collections.Generic.IList<Pair<IColumnCandidate, IColumnCandidate>> ForeignKeys { get; }

        /// <summary>
        /// Used to tell us if this foreign key involves a certain table
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        bool UsesTable( ITableCandidate table );

        /// <summary>
        /// Gets the left side of the foreign key
        /// </summary>
        ITableCandidate Left { get; }

        /// <summary>
        /// Gets the right side of the foreign key
        /// </summary>
        ITableCandidate Right { get; }
    }
}
