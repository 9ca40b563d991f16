/*
 * Holds the completion suggestions the parser produced for one position in the text. Alongside
 * them it keeps the column list, promoted candidates, completion nodes per object type, filter
 * text, database and parameter prompt data. The full constructor sorts the candidate list with
 * CompareCandidates, which orders first by a fixed rank per object type and then by
 * case-insensitive name, with columns grouped by owner name first. The short constructor yields
 * empty lists and dictionary, an empty filter and no database. Apart from Token, the properties
 * here only expose values fixed at construction.
 */
namespace ZalriLio.SqlPrompt.Parser
{
    using ZalriLio.SqlPrompt.Metadata.Candidates;
    using ZalriLio.SqlPrompt.Metadata;
    using ZalriLio.SqlPrompt.Parser.Parser_Candidates;
    using System.Collections.Generic;
    using ZalriLio.SqlPrompt.Engine;
    using System;

    public partial class ParserCandidateSuggestions : IParserCandidateSuggestions
    {
        private readonly IList<ICandidate> _candidates;
        private readonly IDictionary<SqlPromptObjectType, IBasicTreeNode> _completionNodes;
        private readonly string _filter;
        private readonly IDatabaseCandidate _database;
        private readonly bool _supressAutoPopUp;
        private readonly IList<ICandidate> _promotedCandidates;
        private readonly IndexedParameterPromptInfo _parameterPromptInfo;
        private readonly int _offset;
        private List<IColumnCandidate> _columns;
        private IToken<int, int> _token;

        /// <summary>
        /// The only settable member here; the token can be replaced after construction while the
        /// rest of the state stays as built.
        /// </summary>
        public IToken<int, int> Token
        {
            get
            {
                return _token;
            }
            set
            {
                _token = value;
            }
        }

        public bool SuppressAutoPopUp
        {
            get
            {
                return _supressAutoPopUp;
            }
        }

        public int Offset
        {
            get
            {
                return _offset;
            }
        }

        /// <summary>
        /// Lower ranks sort earlier. Leading datasets get 0, ahead of other datasets at 1. A
        /// TBVAliasCandidate alias gets 3, tying with routines, while other aliases get 7. Any
        /// object type not listed falls through to 10000 and sorts last.
        /// </summary>
        public static int CandidateRank(ICandidate x)
        {
            if (x == null)
            {
                return 0;
            }
            switch (x.ObjectType)
            {
                case SqlPromptObjectType.Dataset:
                    if (x is LeadingCandidate)
                    {
                        return 0;
                    }
                    return 1;
                case SqlPromptObjectType.Schema:
                    return 2;
                case SqlPromptObjectType.Routine:
                    return 3;
                case SqlPromptObjectType.Column:
                    return 4;
                case SqlPromptObjectType.View:
                    return 5;
                case SqlPromptObjectType.Table:
                    return 6;
                case SqlPromptObjectType.Alias:
                    if (x is TBVAliasCandidate)
                    {
                        return 3;
                    }
                    return 7;
                case SqlPromptObjectType.KnownKeyword:
                    return 10;
                case SqlPromptObjectType.Database:
                    return 20;
                case SqlPromptObjectType.Server:
                    return 30;
                case SqlPromptObjectType.Snippet:
                    return 35;
                case SqlPromptObjectType.Constraint:
                    return 40;
                case SqlPromptObjectType.Parameter:
                    return 45;
                case SqlPromptObjectType.Field:
                    return 50;
                case SqlPromptObjectType.Trigger:
                    return 60;
                case SqlPromptObjectType.DmlTrigger:
                    return 62;
                case SqlPromptObjectType.ForeignKey:
                    return 65;
                case SqlPromptObjectType.Index:
                    return 68;
                case SqlPromptObjectType.DatabaseDdlTrigger:
                    return 69;
                case SqlPromptObjectType.ServerDdlTrigger:
                    return 70;
                case SqlPromptObjectType.Synonym:
                    return 80;
                case SqlPromptObjectType.Function:
                    return 200;
            }
            return 10000;
        }

        public static int CompareCandidates(ICandidate x, ICandidate y)
        {
            int rank1 = CandidateRank(x);
            int rank2 = CandidateRank(y);
            if (rank1 != rank2)
            {
                // Ranks are small non-negative numbers, so the difference cannot overflow, and
                // Math.Sign reduces it to -1 or 1. Example: a column (4) against a table (6) gives
                // Math.Sign(-2) = -1, so the column comes first.
                return Math.Sign(rank1 - rank2);
            }

            // Null candidates share rank 0 and sort ahead of leading datasets.
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            // Reached only when ranks tie. Columns are grouped by owner before name. Every other
            // pair, including a routine tied with a TBVAliasCandidate alias at rank 3, is ordered
            // by completion name alone.
            if (x.ObjectType == SqlPromptObjectType.Column && y.ObjectType == SqlPromptObjectType.Column)
            {
                return ColumnComparer(x, y);
            }
            return StringComparer.InvariantCultureIgnoreCase.Compare(x.CompletionName, y.CompletionName);
        }

        public static int ColumnComparer(ICandidate x, ICandidate y)
        {
            // Both comparisons use the invariant culture and ignore case, so owners differing only
            // in case tie and the column names decide. StringComparer treats a null name as less
            // than any string.
            int compareOwners = StringComparer.InvariantCultureIgnoreCase.Compare(x.OwnerCandidateName, y.OwnerCandidateName);
            if (compareOwners != 0)
            {
                return compareOwners;
            }
            return StringComparer.InvariantCultureIgnoreCase.Compare(x.CompletionName, y.CompletionName);
        }

        /// <summary>
        /// Empty result for the given offset and token. Auto pop-up is not suppressed and no
        /// parameter prompt info is set, since those fields keep their defaults.
        /// </summary>
        public ParserCandidateSuggestions(int offset, IToken<int, int> token)
        {
            Token = token;
            _candidates = new List<ICandidate>();
            _columns = new List<IColumnCandidate>();
            _completionNodes = new Dictionary<SqlPromptObjectType, IBasicTreeNode>();
            _filter = "";
            _database = null;
            _promotedCandidates = new List<ICandidate>();
            _offset = offset;
        }

        public ParserCandidateSuggestions(List<ICandidate> candidates, List<IColumnCandidate> columns, List<ICandidate> promotedCandidates, IDictionary<SqlPromptObjectType, IBasicTreeNode> completionNodes, string filter, IDatabaseCandidate database, bool supressAutoPopUp, IndexedParameterPromptInfo parameterPromptInfo, int offset, IToken<int, int> token)
        {
            Token = token;
            // Sorts the caller's list in place and then keeps that same list, so the caller also
            // sees the sorted order. List.Sort is not stable, so candidates that compare equal
            // (same rank, names differing only in case) may end up in any relative order. The
            // other lists are stored unsorted, as given.
            candidates.Sort(CompareCandidates);
            _candidates = candidates;
            _columns = columns;
            _promotedCandidates = promotedCandidates;
            _completionNodes = completionNodes;
            _filter = filter;
            _database = database;
            _supressAutoPopUp = supressAutoPopUp;
            _parameterPromptInfo = parameterPromptInfo;
            _offset = offset;
        }

        public IndexedParameterPromptInfo ParameterInfo
        {
            get
            {
                return _parameterPromptInfo;
            }
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so edits made through it change this
        /// object's candidates and can undo the sorted order.
        /// </summary>
        public IList<ICandidate> Candidates
        {
            get
            {
                return _candidates;
            }
        }

        public IList<ICandidate> PromotedCandidates
        {
            get
            {
                return _promotedCandidates;
            }
        }

        public IList<IColumnCandidate> Columns
        {
            get
            {
                return _columns;
            }
        }

        public IDictionary<SqlPromptObjectType, IBasicTreeNode> CompletionNodes
        {
            get
            {
                return _completionNodes;
            }
        }

        public string Filter
        {
            get
            {
                return _filter;
            }
        }

        public IDatabaseCandidate Database
        {
            get
            {
                return _database;
            }
        }
    }
}
