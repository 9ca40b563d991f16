using System;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Tells temporary tables by their names: #name is temporary, ##name global temporary.
    /// </summary>
    internal static class TempTableUtils
    {
        public static bool IsTemporary(ICandidate table)
        {
            return table.Name != null && table.Name.StartsWith("#", StringComparison.Ordinal);
        }

        public static bool IsGlobalTemporary(ICandidate table)
        {
            return table.Name != null && table.Name.StartsWith("##", StringComparison.Ordinal);
        }
    }
}
