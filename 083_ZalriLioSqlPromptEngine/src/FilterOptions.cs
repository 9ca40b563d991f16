using System;

namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// Define options for the way in which an item in a candidate list is matched.
	/// </summary>
    [Flags]
    public enum FilterOptions
    {
        /// <summary>
        /// Flags that can be combined. Default enables prefix matching and camel-case matching, but
        /// not case-sensitive matching.
        /// </summary>
        None = 0,
        NameStartsWith = 0x1,
        IncludeCamelCasing = 0x2,
        CaseSensitiveMatching = 0x4,
        Default = NameStartsWith | IncludeCamelCasing
    }
}
