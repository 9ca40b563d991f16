namespace ZalriLio.SqlPrompt.Engine.Completion
{
    /// <summary>
    /// Details about the SQL context of the element under the caret.
    /// </summary>
    public interface ISqlInfo
    {
        /// <summary>
        /// Is this a top level CTE
        /// </summary>
        bool IsTopParentCteInfo { get;}

        /// <summary>
        /// Returns the first query containing the item. this being the first interesting top level object
        /// </summary>
        ISqlInfo TopParent { get; }

        /// <summary>
        /// Returns the immediate Parent query containing the item. 
        /// </summary>
        ISqlInfo Parent { get; }
    }
}
