/*
 * Maps token ids to and from names, and classifies and ranks ids.
 */
namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    public interface ISqlTokens
    { 
        bool Keyword(int id);
        bool SemiKeyword(int id);
        bool Exclude(int id);
        /// <summary>
        /// Returns int?, so a name can map to null; check before using the value.
        /// </summary>
        int? Value(string name);
        string Name(int value);
        string CamelCaseName(int value);
        int GetRank(int id);
    }
}
