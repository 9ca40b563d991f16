/*
 * Lets an object order itself against a trie Node, returning an int.
 */
using Format.Engine.Formatting.Alignment.Trie;

namespace Format.Engine.Formatting.Helpers.Comparers
{
    internal interface INodeComparer
    {
        int CompareTo(Node node);
    }
}
