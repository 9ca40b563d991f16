/*
 * Turns a wildcard into the column list it stands for. One factory takes a table type's columns in
 * table order, always qualifies them and allows expansion whenever there are columns. The other
 * takes a wildcard expansion's columns, qualifies them only as the context requires and copies the
 * expansion's IsSafeToExpand flag. Completion then replaces the range starting at the wildcard's
 * parent node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class WildCardCandidate : ColumnGroupCandidate
    {
        private readonly IBasicTreeNode m_CompletionNode;

        public static WildCardCandidate ForStandardWildcard(IWildcardExpansion wildcardExpansion, IBasicTreeNode node)
        {
            return new WildCardCandidate(wildcardExpansion, node);
        }

        public static WildCardCandidate ForTableWildcard(ITableDataType tableDataType, IBasicTreeNode node)
        {
            return new WildCardCandidate(tableDataType.Columns, node);
        }

        public bool IsSafeToExpand { get; }

        private WildCardCandidate(IEnumerable<IColumnCandidate> columns, IBasicTreeNode node)
            : base(columns.TableOrdered())
        {
            m_CompletionNode = node;
            m_ForceQualification = true;

            IsSafeToExpand = Columns.Any();
        }

        private WildCardCandidate(IWildcardExpansion wildcardExpansion, IBasicTreeNode node) : base(wildcardExpansion.GetColumns())
        {
            m_CompletionNode = node;
            m_ForceQualification = false;
            IsSafeToExpand = wildcardExpansion.IsSafeToExpand;
        }

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Wildcard;

        public IBasicTreeNode CompletionNode => m_CompletionNode;

        public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            var result = base.GetCompletionFragment(completer, context);
            // Reads the single character before the parent node's start to see whether the
            // expansion would run into the preceding text.
            var previousCharacter = context.GetText(context.Node.Parent.Start - 1, context.Node.Parent.Start);
            if (previousCharacter.Length > 0)
            {
                if (!char.IsWhiteSpace(previousCharacter[0]))
                {
                    // A space is added when that character is not whitespace and the fragment does
                    // not begin with a bracket; empty text adds nothing.
                    if (!result.Fragment.StartsWith("["))
                    {
                        result.Fragment = " " + result.Fragment;
                    }
                }
            }
            // The range starts at the parent node rather than where the base class placed it,
            // while the end position is kept.
            return new IndexedCompletionFragment(result.Fragment, context.Node.Parent.Start, result.EndPosition);
        }
    }

}
