/*
 * Builds a rewritten copy of a regular expression tree by recursing through leaves, unary nodes
 * and trees, cloning or rebuilding each one. In case-insensitive mode it drops a lowercase ASCII
 * letter from a character set when the uppercase letter is also present. In every alternation it
 * keeps only the first literal of each spelling and the first empty branch, compared with or
 * without case. The static Rewrite is the entry point; the instance only carries the case flag.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    /// <summary>
    /// Rewrites a regular expression tree to remove duplicate and redundant nodes.
    /// </summary>
    internal class UniqueTransform
    {
        private readonly bool m_IsCaseSensitive;

        private UniqueTransform(bool isCaseSensitive)
        {
            m_IsCaseSensitive = isCaseSensitive;
        }

        public static RENode Rewrite(RENode re, bool isCaseSensitive)
        {
            return new UniqueTransform(isCaseSensitive).Rewrite(re);
        }

        public RENode Rewrite(RENode re)
        {
            if (re is RELeaf)
            {
                if (re is RECSet)
                {
                    return m_IsCaseSensitive
                        ? (RENode)((RECSet)re).Clone()
                        : RemoveDuplicateChars((RECSet)re);
                }
                return (RENode)re.Clone();
            }
            if (re is REUnary)
            {
                var unary = (REUnary) re;
                // The child is rewritten first, and the unary node is then rebuilt around it with
                // its own settings.
                return unary.CloneUnary(Rewrite(unary.Child));
            }
            if (re is RETree)
            {
                var tree = (RETree)re;
                if (re is REAlt)
                {
                    // Deduplicate / remove redundant branches
                    var comparer = m_IsCaseSensitive ? StringComparer.InvariantCulture : StringComparer.InvariantCultureIgnoreCase;
                    // Alternation branches are deduplicated here instead of going through
                    // RewriteNodes; DeDuplicate rewrites any branch that is not a literal or
                    // empty.
                    var nodes = DeDuplicate(re.GetChildren(), comparer).ToArray();
                    return tree.CloneTree(nodes);
                }
                return tree.CloneTree(RewriteNodes(re.GetChildren()));
            }
            throw new NotSupportedException(re.GetType().ToString());
        }

        private static RENode RemoveDuplicateChars(RECSet re)
        {
            var set = new CSet(re.CSet);
            // Checks ASCII pairs only, where lowercase is uppercase plus 32; for example, the set
            // [aAb] becomes [Ab].
            for (char u = 'A'; u <= 'Z'; u++)
            {
                char l = (char)(u + 32);
                if (set.Contains(u) && set.Contains(l))
                {
                    set.Remove(l);
                }
            }
            return new RECSet(set);
        }

        private IEnumerable<RENode> RewriteNodes(IEnumerable<RENode> nodes)
        {
            foreach (var node in nodes)
            {
                yield return Rewrite(node);
            }
        }

        private List<RENode> DeDuplicate(IEnumerable<RENode> list, IEqualityComparer<string> comp)
        {
            var dict = new Dictionary<string, bool>(comp);
            var values = new List<string>();
            var results = new List<RENode>();
            foreach (var node in list)
            {
                if (node is RELiteral)
                {
                    // Literals are keyed by their ToString text under the chosen comparer, so with
                    // case ignored "Abc" and "abc" keep only the one that comes first.
                    var value = ((RELiteral)node).ToString();
                    if (!dict.ContainsKey(value))
                    {
                        values.Add(value);
                        dict.Add(value, false);
                        results.Add(node);
                    }
                }
                else if (node is REEmpty)
                {
                    // Empty branches share the key "", so only the first one, or the first literal
                    // whose text is "", is kept.
                    if (!dict.ContainsKey(""))
                    {
                        values.Add("");
                        dict.Add("", false);
                        results.Add(node);
                    }
                }
                else
                {
                    // Other branches are rewritten and kept without any duplicate check.
                    results.Add(Rewrite(node));   
                }
            }
            return results;
        }
    }
}
