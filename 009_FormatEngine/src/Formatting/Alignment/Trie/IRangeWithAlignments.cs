/*
 * Pairs a token range with the alignment rules applied within it.
 */
namespace Format.Engine.Formatting.Alignment.Trie
{
    internal interface IRangeWithAlignments
    {
        TokenRange TokenRange { get; }
        AlignmentSet Alignments { get; }
    }
}
