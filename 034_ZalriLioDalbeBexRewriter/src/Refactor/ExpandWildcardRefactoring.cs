/*
 * Replaces `*` wildcards inside SELECT statements with an expanded replacement during a tree walk.
 * Reset must run first, because the stack of selects is only created there. EnterNode skips nodes
 * outside an optional text range and pushes each Select it enters. ExitNode pops that Select again
 * when the walk leaves it. RefactorNode asks ExpandWildcard for the replacement using the
 * innermost Select, and turns an expansion failure into a warning with a null result.
 */
using System;
using System.Collections.Generic;
using ASTNS = ZalriLio.DalbeBex.ASTParser.Syntax;
using ParserNS = ZalriLio.DalbeBex.ASTParser;
using ResolversNS = ZalriLio.DalbeBex.ASTParser.Resolvers;
using WarningErrorsNS = ZalriLio.DalbeBex.Rewriter.Refactor.Errors;
using System.Security.Permissions;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    public class ExpandWildcardRefactoring : Refactoring
    {
        /// <summary>
        /// Holds the Select nodes the walk is inside, with the innermost one on top.
        /// </summary>
        private Stack<ASTNS.Select> _selectsOfInterest;
        /// <summary>
        /// -1 here means no range was given, so no node is skipped.
        /// </summary>
        private int _position = -1;
        private int _end = -1;

        [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
        public ExpandWildcardRefactoring(KeyValue options)
            : base(options)
        {
        }

        [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
        public ExpandWildcardRefactoring(KeyValue options, int start, int length)
            : base(options)
        {
            _position = start;
            // For example, start 10 and length 5 give a range of 10 to 15.
            _end = _position + length;
        }

        #region Overrides

        protected internal override void Reset()
        {
            _selectsOfInterest = new Stack<ASTNS.Select>();
        }

        protected internal override bool EnterNode(ASTNS.Element astNode)
        {
            // Nodes whose TreeStart is -1 are never skipped.
            if ((_position != -1) && (astNode.TreeStart != -1))
            {
                // A node is skipped only when it lies wholly outside the range. With a range of 10
                // to 15, a node spanning 12 to 30 is kept.
                if ((astNode.TreeEnd < _position) || (astNode.TreeStart > _end))
                {
                    return false;
                }
            }
            ASTNS.Select selectNode = astNode as ASTNS.Select;
            if (selectNode != null)
            {
                // A skipped node never gets here, so it is never pushed.
                _selectsOfInterest.Push(selectNode);
            }
            return true;
        }

        protected internal override void ExitNode(ASTNS.Element astNode)
        {
            if (_selectsOfInterest.Count > 0)
            {
                // The check is by reference, so only the node that was pushed pops itself.
                if (_selectsOfInterest.Peek() == astNode)
                {
                    _selectsOfInterest.Pop();
                }
            }
        }

        protected internal override string RefactorNode(ASTNS.Element astNode)
        {
            string replacement;
            // A qualified wildcard is an Everything node whose first child is a Name.
            ASTNS.Name name = astNode.Type == ParserNS.StructureParserTokenTypes.Everything ? astNode.getFirstChild() as ASTNS.Name : null;
            // A wildcard outside any Select has nothing to expand against.
            if ((name != null) && (_selectsOfInterest.Count > 0))
            {
                // Expand out fully qualified wildcard references 
                ASTNS.Select selectNode = _selectsOfInterest.Peek();
                ExpandWildcard fqre = new ExpandWildcard(name, selectNode, true, DelimitIdentifiers);
                try
                {
                    replacement = fqre.GetReplacement();
                }
                catch (CouldNotExpandWildcardException cne)
                {
                    ResolversNS.ISqlObject failedObject = cne.FailedObject;
                    string failedName = "";
                    // The warning names the failed object as schema.object when a schema is
                    // present. A nameless object gets the derived-object message.
                    if ((failedObject.Object != null) && (failedObject.Object != string.Empty))
                    {
                        if (failedObject.Schema != string.Empty)
                        {
                            failedName = ASTNS.Name.QuoteIdentifier(failedObject.Schema, ASTNS.QuotingStyle.Standard, !DelimitIdentifiers) + ".";
                        }
                        failedName += ASTNS.Name.QuoteIdentifier(failedObject.Object, ASTNS.QuotingStyle.Standard, !DelimitIdentifiers);
                    }
                    else
                    {
                        failedName = WarningErrorsNS.Messages.DerivedObjectName;
                    }
                    AddProblem(new WarningErrorsNS.CouldNotExpandWildcardWarning(failedName));
                    replacement = null; // We couldn't get a replacement, so there's not one to use.
                }
            } // As above, but for "bare" * wildcards that don't form part of a two-part name.
            else if (astNode.Type == ParserNS.StructureParserTokenTypes.Everything && astNode.getFirstChild() == null && astNode.Parent.Type != ParserNS.StructureParserTokenTypes.TopPart && !(astNode.Parent is ASTNS.Name) && (_selectsOfInterest.Count > 0))
            {
                // A bare wildcard reaches here only when it has no child, its parent is not a
                // TopPart and its parent is not a Name.
                ASTNS.Select selectNode = _selectsOfInterest.Peek();
                ExpandWildcard sre = new ExpandWildcard(selectNode, true, DelimitIdentifiers);
                try
                {
                    replacement = sre.GetReplacement();
                }
                catch (CouldNotExpandWildcardException cne)
                {
                    // The failure is handled the same way as for the qualified form above.
                    ResolversNS.ISqlObject failedObject = cne.FailedObject;
                    string failedName = "";
                    if ((failedObject.Object != null) && (failedObject.Object != string.Empty))
                    {
                        if (failedObject.Schema != string.Empty)
                        {
                            failedName = ASTNS.Name.QuoteIdentifier(failedObject.Schema, ASTNS.QuotingStyle.Standard, !DelimitIdentifiers) + ".";
                        }
                        failedName += ASTNS.Name.QuoteIdentifier(failedObject.Object, ASTNS.QuotingStyle.Standard, !DelimitIdentifiers);
                    }
                    else
                    {
                        failedName = WarningErrorsNS.Messages.DerivedObjectName;
                    }
                    AddProblem(new WarningErrorsNS.CouldNotExpandWildcardWarning(failedName));
                    replacement = null; // We couldn't get a replacement, so there's not one to use.
                }
            }
            else
            {
                // Nodes that are not wildcards, or that are not inside a Select, get no
                // replacement.
                return null;
            }
            // On failure this is null, and the problem has been recorded with AddProblem.
            return replacement;
        }

        #endregion
    }
}
