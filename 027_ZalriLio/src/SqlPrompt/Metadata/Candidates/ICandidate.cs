using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Resources;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    /// <summary>
    /// Defines a candidate that can be inserted into a query window, but is not a raw piece of text within the query. Ex: tables, columns, functions
    /// </summary>
    public interface ICandidate : System.IEquatable<ICandidate>, System.IFormattable, IFormatToIcon
    {
        /// <summary>
        /// The name of the candidate.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Whether the candidate has an owner (e.g. a table (candidate) will have a schema owner).
        /// </summary>
        bool HasOwner { get; }

        /// <summary>
        /// Returns this candidate's owner, or null if no owner.
        /// </summary>
        /// <remarks>
        /// For SQL Server a column's owner is a table, a table's owner is a schema, 
        /// and a schema's owner is a database (or the server for the master database)
        /// </remarks>
        /// <example>
        /// 'dbo' is the owner candidate owner of 'actors'
        /// which is the owner candidate of 'actors.actor_id'
        /// and the name candidate is 'actor_id'
        /// </example>
        ICandidate OwnerCandidate { get; }

        /// <summary>
        /// Returns the the collection of candidates that this candidate owns
        /// </summary>
        ICandidateCollection Children { get; }

        /// <summary>
        /// Name of the candidates owner
        /// </summary>
        string OwnerCandidateName { get; }

        /// <summary>
        /// The name as is should be adde into the completion list.  Use whenever determining a completion list item.
        /// </summary>
        string CompletionName { get; }

        /// <summary>
        /// Text that should be inserted when this candidate is choosen 
        /// </summary>
        string CompletionText { get; }

        /// <summary>
        /// An indexed section of the candidate that will be shown in the completion item, highlighted 
        /// differently until the insertion position has passed the index.
        /// </summary>
        /// <param name="engineOptions">The options controlling the whole engine.</param>
        /// <param name="layoutOptions">The layout options that control the layout of the data.</param>
        /// <param name="node">Current node</param>
        /// <param name="startIndex">The index into the statement that is the start of the current fragment.</param>
        /// <param name="endIndex">The index into the statement that is the end of the current fragment.</param>
        /// <param name="defaultDatabase">The database candidate if known at the cursor position.</param>
        /// <param name="filter">the filter string for this candidate</param>
        /// <returns></returns>
        IndexedCompletionFragment GetCompletionFragment(IEngineOptions engineOptions, LayoutOptions layoutOptions, IBasicTreeNode node,
            int startIndex, int endIndex, IDatabaseCandidate defaultDatabase, string filter);                                                                          

        /// <summary>
        /// The <see cref="SqlPromptObjectType"/> of this candidate
        /// </summary>
        SqlPromptObjectType ObjectType { get; }

        /// <summary>
        /// Bool to check to see if the table is in the system schema
        /// </summary>
        bool IsSystemObject { get; }

        /// <summary>
        /// Checks to see if the object is apart of the script. Use this when searching for a ICandidate to update.
        /// </summary>
        bool IsScripted { get; }

        /// <summary>
        /// Checks to see if the object is an alias
        /// </summary>
        bool IsAlias { get; }

        /// <summary>
        /// Checks to see if the object is an unresolved candidate placeholder candidate, 
        /// generally one that has been expanded from PromptHintUnqualifiedColumns or PromptHintUnqualifiedIdentifiers
        /// </summary>
        bool IsUnresolved { get; }
    }
}
