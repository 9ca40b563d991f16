using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// <para> Provides access to the metadata model for a connection. We keep this
    /// stuff in a database independent form, so that it can be persisted by
    /// different persisters, which will allow us, for example, to store them into
    /// a SQLite local cache. </para>
    /// 
    /// <para>All IMetadata implementations must be thread-safe, because <b>lots</b>
    /// of other methods hold onto the object.</para>
    /// </summary>
    /// <seealso cref="ZalriLio.SqlPrompt.Metadata.Candidates.ICandidate" />
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "Not named as per .net interface suffix requirements a b/c we are translating from java and didn't want to deviate back then!.")]
    public interface IMetadata
    {
        /// <summary>
        /// Search all registered IDatabaseCandidates for the given candidates.
        /// </summary>
        /// <param name="sessionToken">
        /// A unique token for this session, i.e. this connection and the associated
        /// active document. This is useful so that you can pass the same objects to
        /// this Metadata engine as well as the ParseInformation from the same session,
        /// and have each keyed uniquely.
        /// </param>
        /// <param name="filter">
        /// A Regex string which will be used to control the search
        /// </param>
        /// <param name="owners">What <see cref="IDatabaseCandidate">owners</see> the candidates must have, otherwise null or empty for none</param>
        /// <param name="objectTypes">The allowed types of objects which will be returned </param>
        /// <returns>List of <see cref="ICandidate"/></returns>
        IList<ICandidate> GetDBObjects(
            object sessionToken,
            string filter,
            IList<IDatabaseCandidate> owners,
            params SqlPromptObjectType[] objectTypes);
        
        /// <summary>
        /// Given a name as it appears in SQL, find candidates that match it.
        /// Do not include OBJECT_ID and TYPE_ID.
        /// Sorts nearest matches first.
        /// </summary>
        /// <param name="name">An object name (optionally including alias and/or owner name) as it appears in SQL.
        /// For example "dbo.sysusers" or "master.dbo.sysusers".  
        /// To exclude auto-case, surround with single or double quotes.
        /// The matching is case-insensitive and quote-significant.
        /// </param>
        /// <returns>A list of matching candidates, which may be empty</returns>
        IList<ICandidate> ResolveObject(string name);
    }
}
