/*
 * Turns a parser's raw completion suggestions into the ordered candidate list shown to the user.
 * The constructor expands join placeholders whose names start with the filter and expands database
 * object placeholders into lazy lists keyed by object type. It also adds filtered snippets.
 * CandidateList is then built lazily from groups: promoted candidates first, then one group per
 * remaining candidate, then snippets, reordered so exact filter matches and, in some join
 * contexts, keywords come forward. GetCandidatesOfType reuses the same merge steps, and
 * GetCompletionFragment turns a chosen candidate into text, re-indenting multi-line insertions
 * against the text before the insertion point.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Candidates.EditableCandidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Types;
using ZalriLio.SqlPrompt.Metadata.Options;
using System.Collections;
using ZalriLio.SqlPrompt.Engine.Utils;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Parser.Utils;
using ZalriLio.SqlPrompt.Format;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.Utils.SQLFormat;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

namespace ZalriLio.SqlPrompt.Engine.NewEngine
{
    /// <summary>
    /// Holds one completion request's candidates. It is built once by the constructor, and every
    /// later query reads the fields it set there.
    /// </summary>
    public class Suggestions
    {
        /// <summary>
        /// Passed through unchanged from the parser result and exposed by ParameterPromptInfo.
        /// </summary>
        readonly IndexedParameterPromptInfo parameterInfo;
        /// <summary>
        /// Candidates in parser order. Join placeholders are replaced by their matching joins, the
        /// wildcard candidate is left out, and database placeholders stay in as markers that
        /// CalculateCandidateGroups swaps for their expanded lists.
        /// </summary>
        readonly IList<ICandidate> candidateList;
        readonly IList<ICandidate> promotedCandidates;
        readonly IDatabaseCandidate database;
        /// <summary>
        /// Every column the parser reported, held as a NonLazyList. It is not filtered here;
        /// ColumnsMatchingCurrentFilter applies the filter on demand.
        /// </summary>
        readonly ILazyList<ICandidate> allColumns;
        readonly string rawFilter;
        /// <summary>
        /// Maps an object type to the parse tree node where candidates of that type would be
        /// inserted. The completion, ordering and keyword-placement logic all look nodes up here.
        /// </summary>
        readonly IDictionary<SqlPromptObjectType, IBasicTreeNode> candidateTreeNodeOrigins;
        readonly bool suppressAutoPopUp;

        /// <summary>
        /// Per object type, the expanded placeholder candidates (merged when several placeholders
        /// share a type), plus a Snippet entry that is always present.
        /// </summary>
        readonly Dictionary<SqlPromptObjectType, ILazyList<ICandidate>> candidateHash;
        /// <summary>
        /// The final ordered list. It wraps the enumerable from CalculateCandidateList, so ordering
        /// work runs on the first enumeration, not in the constructor.
        /// </summary>
        readonly LazyList<ICandidate> lazyCandidateList;
        readonly WildCardCandidate wildcardCandidate;
        /// <summary>
        /// Caret offset reported by the parser. FilterStartIndex counts back from it by the raw
        /// filter length.
        /// </summary>
        readonly int offset;
        readonly IToken<int, int> token;

        /// <summary>
        /// Static delegate, created on first use and then reused so that FindUsedTableFunction does
        /// not allocate a new one on each call.
        /// </summary>
        static Predicate<ITableDataType> isTableDataType;
        /// <summary>
        /// Shared predicate returned by FindUsedTableFunction when no used-table information is
        /// available; it is created once like isTableDataType.
        /// </summary>
        static Predicate<ICandidate> alwaysFalse;

        public IToken<int, int> Token
        {
            get { return token; }
        }

        public int FilterStartIndex
        {
            // The raw filter is the text typed just before the offset, so this is where that text
            // starts. For example, offset 20 with raw filter "Us" gives 18.
            get { return offset - rawFilter.Length; }
        }

        public IDatabaseCandidate Database
        {
            get { return database; }
        }

        public SqlGrammar Grammar
        {
            get
            {
                // Without an active database the SQL Server grammar is assumed.
                var serverType = database == null ? ServerType.SqlServer : database.ServerOwner.ServerType;
                return SqlGrammar.GetGrammar(serverType);
            }
        }

        /// <summary>
        /// A shared instance built from an empty parser result at offset 0, with global options and
        /// a zero-width token.
        /// </summary>
        public static Suggestions Empty = new Suggestions(new ParserCandidateSuggestions(0, new TrivialToken(0,0,0)), EngineOptions.GetGlobalOptions());

        public IList<ICandidate> PromotedCandidates
        {
            get
            {
                return promotedCandidates;
            }
        }

        public ILazyList<ICandidate> CandidateList
        {
            get
            {
                return lazyCandidateList;
            }
        }

        public ILazyList<ICandidate> AllColumns
        {
            get
            {
                return allColumns;
            }
        }

        private IEnumerable<ICandidate> ColumnsMatchingCurrentFilter
        {
            get
            {
                // Lazy: each enumeration re-scans AllColumns. The prefix test uses the unescaped
                // Filter and ignores case, so an empty filter yields every column.
                foreach(var column in AllColumns)
                {
                    if (column.Name.StartsWith(Filter, StringComparison.InvariantCultureIgnoreCase))
                        yield return column;
                }
            }
        }

        public WildCardCandidate WildcardCandidate
        {
            get
            {
                return wildcardCandidate;
            }
        }

        public bool AutoCorrectCasing
        {
            // If the filter is a semi-reserved keyword, autocorrecting the casing means that the users can't move through
            // suggestions with by typing. For example if the filter is 'User' and you type 'A', context will immediately turn
            // back to 'user', so 'A' never gets entered.
            get { return !suppressAutoPopUp || token == null || !Grammar.Tokens.IsSemiReservedKeyword(token.TokenID); }
        }

        public bool AutoPopup
        {
            get
            {
                // A parser request to suppress the popup wins over any candidates present.
                if (suppressAutoPopUp)
                    return false;

                // Placeholders in candidateList count as non-snippet entries here even if their
                // expansion turns out empty, because only the list itself is checked.
                foreach (var candidate in candidateList)
                {
                    if (candidate.ObjectType != SqlPromptObjectType.Snippet)
                        return true;
                }

                // Otherwise the popup is still shown if any column name starts with the filter.
                if (new LazyList<ICandidate>(ColumnsMatchingCurrentFilter).Count > 0)
                    return true;

                return false;
            }
        }

        public string RawFilter
        {
            get { return rawFilter; }
        }

        public string Filter
        {
            // Unescaped form of the raw filter. Name matching and snippet lookup use this, while
            // join, snippet filtering and FilterStartIndex use rawFilter.
            get { return SqlGrammar.UnEscapeIdentifier(rawFilter); }
        }

        public Suggestions(IParserCandidateSuggestions pcs, EngineOptions m_Options)
        {
            // Both arguments and the parser's Candidates and Columns lists must be non-null; the
            // later loops enumerate them without further checks.
            if (pcs == null)
                throw new ArgumentNullException("pcs");

            if (m_Options == null)
                throw new ArgumentNullException("m_Options");

            var rawCandidateList = pcs.Candidates;
            var allCols = pcs.Columns;

            if (rawCandidateList == null)
                throw new ArgumentNullException("rawCandidateList");

            if (allCols == null)
                throw new ArgumentNullException("allColumns");

            // get active database\
            var activeDatabase = pcs.Database;

            var allColumnsDisplay = m_Options.EnableAllColumnsDisplay;
            var alwaysIncludeNameMatchedJoinConditions = m_Options.AlwaysIncludeNameMatchedJoinConditions;
            var alwaysIncludeTypeMatchedJoinConditions = m_Options.AlwaysIncludeTypeMatchedJoinConditions;

            // rawFilter must be set before FilterAndTweakPromotedCandidates runs, because that
            // method filters joins by it and ranks exact matches with IsFilterMatch.
            rawFilter = pcs.Filter ?? string.Empty;
            token = pcs.Token;

            // Promoted candidates get the same join expansion as the main list, so later groups
            // can exclude them by identity.
            promotedCandidates = FilterAndTweakPromotedCandidates(pcs.PromotedCandidates,
                                                                 alwaysIncludeNameMatchedJoinConditions,
                                                                 alwaysIncludeTypeMatchedJoinConditions);
            database = activeDatabase;
            candidateTreeNodeOrigins = pcs.CompletionNodes;
            suppressAutoPopUp = pcs.SuppressAutoPopUp;
            parameterInfo = pcs.ParameterInfo;

            candidateList = new List<ICandidate>();

            var candidateHashTable = new Dictionary<SqlPromptObjectType, ILazyList<ICandidate>>();
            var anyCandidateCameFromAliasedCTE = false;

            offset = pcs.Offset;

            // Each raw candidate lands in one of three places: expanded joins, the wildcard slot,
            // or candidateList. A database placeholder goes through the else branch first and is
            // then also expanded into the hash below.
            foreach (var candidate in rawCandidateList)
            {
                // expand join tokens
                if (candidate is JoinSuggestionPlaceholderCandidate)
                {
                    var joinCand = (JoinSuggestionPlaceholderCandidate)candidate;

                    foreach (var join in joinCand.JoinSuggestions(alwaysIncludeNameMatchedJoinConditions, alwaysIncludeTypeMatchedJoinConditions, EngineOptions.GetGlobalOptions().IncludePartialFKJoinConditions))
                    {
                        // Only joins whose name starts with the raw filter, ignoring case, are
                        // kept. An empty filter keeps all of them.
                        if (join.Name.StartsWith(rawFilter,
                                                 StringComparison.InvariantCultureIgnoreCase))

                            candidateList.Add(join);
                    }
                }
                // handle wildcard candidate
                else if (candidate.ObjectType == SqlPromptObjectType.Wildcard)
                {
                    // The wildcard is held apart from the list. Its completion node is registered
                    // under the Wildcard type so TryGetCandidateCompletionNode can find it later.
                    wildcardCandidate = (WildCardCandidate)candidate;
                    candidateTreeNodeOrigins.Add(SqlPromptObjectType.Wildcard, wildcardCandidate.CompletionNode);
                }
                else
                {
                    candidateList.Add(candidate);
                }

                // expand database objects only during intellisense as opposed to SQL Refactor generation.
                if (candidate is IDatabaseObjectPlaceholderCandidate && activeDatabase != null)
                {
                    var databaseCandidate = (IDatabaseObjectPlaceholderCandidate)candidate;
                    var objectType = candidate.ObjectType;

                    // expand the database object into a lazy list
                    var expanded = new LazyList<ICandidate>(ListUtils<ICandidate>.ForceCast(
                        databaseCandidate.ExpandPlaceholder(activeDatabase, m_Options.UseCaseSensitiveCandidateFiltering,
                                                            m_Options.ShowSystemObjects, allColumnsDisplay)));

                    // An Alias placeholder with no owner marks the CTE case, which sets the flag
                    // that triggers the column promotion after the loop.
                    if (objectType == SqlPromptObjectType.Alias && ((ICandidate)databaseCandidate).OwnerCandidate == null)
                    {
                        anyCandidateCameFromAliasedCTE = true;
                        if (!allColumnsDisplay) // we need two columns from the CTE to run the cross join code
                            expanded = LazyList<ICandidate>.Empty;
                    }

                    // the candidateHashTable dictionary object is used for quick checks to see if a candidate exists
                    ILazyList<ICandidate> currentCandidatesOfTheSameType;
                    // A second placeholder of the same type does not replace the first; its
                    // expansion is merged into the existing entry using DbObjectComparer.
                    if (candidateHashTable.TryGetValue(objectType, out currentCandidatesOfTheSameType))
                    {
                        candidateHashTable[objectType] = new LazyList<ICandidate>(
                            LazyListUtils.Merge((IEnumerable<ICandidate>) currentCandidatesOfTheSameType, (IEnumerable<ICandidate>) expanded, (IComparer<ICandidate>) DatabaseCandidateBase.DbObjectComparer.Instance)
                            );
                    }
                    else
                    {
                        candidateHashTable.Add(objectType, expanded);
                    }
                }
            }

            // Must be assigned before the CTE step below, because ColumnsMatchingCurrentFilter
            // enumerates AllColumns.
            allColumns = new NonLazyList<ICandidate>(ListUtils<ICandidate>.ForceCast(allCols));

            // added in workaround for the 'CTE Cross Join' issue (AS00)
            // as we expand the placeholder candidates based on the name and when
            // we do the cross join candidate, we have the opportunity to expand
            // the candidate list to bring in any Aliases that are needed
            if (anyCandidateCameFromAliasedCTE)
            {
                // The indexer cannot miss here: the flag is set only after an Alias placeholder
                // was expanded, and every expanded placeholder is stored under its type, so an
                // Alias entry exists.
                candidateHashTable[SqlPromptObjectType.Alias] =
                    new LazyList<ICandidate>(LazyListUtils.Promote(candidateHashTable[SqlPromptObjectType.Alias], ColumnsMatchingCurrentFilter));
            }

            // prepend candidates that came from snippets
            candidateHashTable.Add(SqlPromptObjectType.Snippet, new LazyList<ICandidate>(GetSnippetCandidates()));
            // candidateHash has to be assigned before the candidate list is built, since the
            // groups from CalculateCandidateGroups read it through GetUnmergedCandidatesOfType.
            candidateHash = candidateHashTable;
            lazyCandidateList = new LazyList<ICandidate>(CalculateCandidateList());
        }

        /// <summary>
        /// Expands join placeholders among the promoted candidates, sorts the result by
        /// CompareCandidates, then moves exact filter matches to the front while keeping their
        /// sorted order.
        /// </summary>
        private IList<ICandidate> FilterAndTweakPromotedCandidates(IList<ICandidate> promoted,
                                                                   bool alwaysIncludeNameMatchedJoinConditions ,
                                                                   bool alwaysIncludeTypeMatchedJoinConditions)
        {
            // Holds rawFilter, or an empty string if it is null; it is used as-is for a
            // case-insensitive prefix test.
            var lowerCaseFilter = rawFilter ?? "";
            var promotedCandidatesWithoutJoinPlaceholders = new List<ICandidate>(promoted.Count);

            foreach (var candidate in promoted)
            {
                if (candidate is JoinSuggestionPlaceholderCandidate)
                {
                    var joinCandidate = (JoinSuggestionPlaceholderCandidate)candidate;
                    foreach (var join in joinCandidate.JoinSuggestions(
                        alwaysIncludeNameMatchedJoinConditions,
                        alwaysIncludeTypeMatchedJoinConditions,
                        EngineOptions.GetGlobalOptions().IncludePartialFKJoinConditions))
                    {
                        // Expanded joins are added only if not already in the list, but other
                        // candidates are appended without a duplicate check.
                        if (join.Name.StartsWith(lowerCaseFilter, StringComparison.InvariantCultureIgnoreCase) &&
                            !promotedCandidatesWithoutJoinPlaceholders.Contains(join))
                            promotedCandidatesWithoutJoinPlaceholders.Add(join);
                    }
                }
                else
                {
                    promotedCandidatesWithoutJoinPlaceholders.Add(candidate);
                }
            }

            // Sort candidates by depth, so unaliased columns (depth of 0) get promoted before (say) the contents of system views (depth of 1)
            promotedCandidatesWithoutJoinPlaceholders.Sort(ParserCandidateSuggestions.CompareCandidates);

            // Runs after the sort so exact matches lead, and their relative order is the one the
            // sort produced.
            MoveAllTypedominantObjectsToFront(promotedCandidatesWithoutJoinPlaceholders, IsFilterMatch);

            return promotedCandidatesWithoutJoinPlaceholders;
        }

        // Puts objects that SHOULD be here to the front of the list.
        static void MoveAllTypedominantObjectsToFront<T>(List<T> candidates, Predicate<T> isDominant)
        {
            // Walking from the end means RemoveAt only shifts elements that were already visited.
            // Inserting each hit at index 0 keeps the hits in their original order. Example: [a,
            // B, c, D] with B and D dominant gives [B, D, a, c].
            var movedElements = new List<T>();
            for (int i = candidates.Count - 1; i >= 0; i--)
            {
                var c = candidates[i];
                if (isDominant(c))
                {
                    movedElements.Insert(0, c);
                    candidates.RemoveAt(i);
                }
            }
            candidates.InsertRange(0, movedElements);
        }

        private IEnumerable<ICandidate> GetSnippetCandidates()
        {
            // Asks the snippet manager again on each call. Snippets are kept when their name
            // starts with the raw filter, ignoring case.
            return LazyListUtils.Filter(GetSnippetManager().GetSnippetCandidates(), IsSnippetFilterMatch);
        }

        static SnippetManager GetSnippetManager()
        {
            return SnippetManager.GetSnippetManager();
        }

        public bool TryGetSnippet(out Snippet snippet)
        {
            var snipMan = GetSnippetManager();
            // Looks the snippet up by the unescaped filter; the result is non-null only when the
            // manager returns one.
            snippet = snipMan.GetSnippet(Filter);

            return (snippet != null);
        }

        IEnumerable<ICandidate> CalculateCandidateList()
        {
            // The groups are produced lazily, so candidateHash and the snippet list are read when
            // CandidateList is enumerated. The used-table and keyword decisions in
            // MergeCandidateGroups are made as soon as this method is called.
            var lazyLists = CalculateCandidateGroups();
            
            return MergeCandidateGroups(lazyLists);
        }

        IEnumerable<ICandidate> MergeCandidateGroups(IEnumerable<IEnumerable<ICandidate>> lazyLists)
        {
            // Get candidates that are used
            var isUsedTable = FindUsedTableFunction();

            // Now the tables are in a better order, 
            // put candidates that wholly match the filter at the front of thier own group
            // this puts exact matches at the front.
            lazyLists = LazyListUtils.MoveGroupwiseFrontToGlobalFront(lazyLists, IsFilterMatch);

            // Keywords lead only when a join completion node's grandparent is a Batch, as
            // ShouldKeywordsGoFirst checks.
            if (ShouldKeywordsGoFirst())
                lazyLists = LazyListUtils.MoveGroupwiseFrontToGlobalFront(lazyLists, IsKeyword);

            // split off unused tables to the back...
            lazyLists = LazyListUtils.Split(lazyLists, x=>IsFilterMatch(x) || !isUsedTable(x));

            return LazyListUtils.Flatten(lazyLists); // And make it into a lazy list - but don't copy the stuff in it.
        }

        static bool IsKeyword(ICandidate x)
        {
            return x is IKeywordCandidate;
        }

        bool IsFilterMatch(ICandidate x)
        {
            var completionName = x.CompletionName;
            // Case-insensitive equality with the unescaped filter. A candidate named "users"
            // matches a filter of "Users", but "user_id" does not.
            return string.Equals(completionName, Filter, StringComparison.InvariantCultureIgnoreCase);
        }

        Predicate<ICandidate> FindUsedTableFunction()
        {
            // pull out the right table type to test against
            IBasicTreeNode node;
            // HasParentByName checks the node's ancestors for one named "tablesource". Without
            // both the node and that ancestor, the always-false predicate is returned.
            if (candidateTreeNodeOrigins.TryGetValue(SqlPromptObjectType.OwnerlessColumn, out node)
                && node.HasParentByName("tablesource"))
            {
                var selectStatement = BasicTreeNodeUtils.FindClosest<SelectStatement>(node);
                if (selectStatement != null)
                {
                    // collect all the preferred table types
                    var descendants = new List<ITableDataType>(BasicTreeNodeUtils.FindDescendants<ITableDataType>(selectStatement));

                    if (isTableDataType == null)
                        isTableDataType = IsTableDataType;

                    var usedTables = descendants.FindAll(isTableDataType).ConvertAll<ITableDataType>(Unalias);

                    // and now return a test that checks if any candidates came from any of the 
                    // tables in the candidate list
                    return candidate =>
                           {
                               var table = candidate as ITableDataType;
                               return table != null && usedTables.Contains(table);
                           };
                }
            }

            if (alwaysFalse == null)
                alwaysFalse = IsAlwaysFalse;

            return alwaysFalse;
        }

        private static ITableDataType Unalias(ITableDataType t)
        {
            // The cast cannot fail for callers in this class, because FindUsedTableFunction
            // filters with IsTableDataType first. Only one level of TBVAliasCandidate wrapping is
            // removed.
            var innerTable = ((IDbTable)t).InnerTableDataType;
            var aliasedInnerTable = innerTable as TBVAliasCandidate;
            if (aliasedInnerTable != null)
                return aliasedInnerTable.InnerTable;
            
            return innerTable;
        }

        bool ShouldKeywordsGoFirst()
        {
            // pull the data from the candidate tree node origins table
            IBasicTreeNode join;
            // True only when a join completion node exists, has a parent, and that parent's parent
            // is a Batch; otherwise keywords keep their group positions.
            if (candidateTreeNodeOrigins.TryGetValue(SqlPromptObjectType.Join, out join)
                    && join.Parent != null
                    && join.Parent.Parent is Batch)
            {
                return true;
            }
            return false;
        }

        IEnumerable<IEnumerable<ICandidate>> CalculateCandidateGroups()
        {
            // promoted candidates always come first
            yield return promotedCandidates;

            // The set is filled when enumeration reaches this point, after the first group.
            // removePromoted captures it so the later lazy groups can exclude promoted items.
            var promotedCandidatesSet = new Set<ICandidate>();
            foreach (var candidate in promotedCandidates)
            {
                promotedCandidatesSet.AddIfNotExists(candidate);
            }

            // the remaining groups leave out anything that has already been promoted
            Converter<IEnumerable<ICandidate>, IEnumerable<ICandidate>> removePromoted =
                group => LazyListUtils.Filter(group, x => !promotedCandidatesSet.Contains(x));

            foreach (var candidate in candidateList)
            {
                // A placeholder stands for the whole hash entry of its type, which holds the
                // merged expansions of every placeholder of that type. Other candidates form a
                // group of one.
                if (candidate is IDatabaseObjectPlaceholderCandidate)
                    yield return removePromoted(GetUnmergedCandidatesOfType(candidate.ObjectType));
                else
                    yield return removePromoted(new ICandidate[] { candidate });
            }

            // Snippets come last, filtered again by the raw filter and without anything already
            // promoted.
            yield return removePromoted(GetSnippetCandidates());
        }

        public bool HaveCandidatesOfType(SqlPromptObjectType objectType)
        {
            ILazyList<ICandidate> candidates;
            // False when the type has no entry or its list is empty. The Snippet key always
            // exists, so only its count decides that case.
            return candidateHash.TryGetValue(objectType, out candidates) && candidates.Count > 0;
        }

        public bool HaveCandidatesOfType(params SqlPromptObjectType[] types)
        {
            // True if any listed type has candidates; an empty array gives false.
            foreach (var type in types)
            {
                if (HaveCandidatesOfType(type))
                    return true;
            }

            return false;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine("Candidates:");
            foreach (var candidate in CandidateList)
            {
                builder.AppendLine(candidate.ToString());
            }

            builder.AppendLine("All Columns:");
            foreach (var candidate in AllColumns)
            {
                builder.AppendLine(candidate.ToString());
            }

            builder.AppendLine("Filter:");
            builder.AppendLine(rawFilter);
            return builder.ToString();
        }

        public IndexedCompletionFragment GetCompletionFragment(ICandidate candidate, EngineOptions options, ZalriLio.SqlPrompt.Format.Layout.LayoutOptions layoutOptions, int startIndex, int endIndex, ZalriLio.Util.Func<int, string> getLineTextToPosition)
        {
            // save any complex processing in the code when possible - if the filer is the same 
            // as the raw filter then we can just complete without some escaping details
            var filterIsChanged = RawFilter != Filter;
            // When unescaping changed the filter, a clone of the options is used with
            // square-bracket enclosing on, so the caller's options object is never changed.
            if (filterIsChanged)
            {
                options = options.Clone();
                options.EncloseIdentifiersInSquareBrackets = true;
            }

            // pull the data from the candidate tree node origins table, and we then pass
            // this down to the candidate so that we can get a correctly configured fragment
            IBasicTreeNode candidateCompletionNode;
            IndexedCompletionFragment completionFragment;

            // Uses the completion node registered for the candidate's type so the fragment is
            // built for its parse context.
            if(TryGetCandidateCompletionNode(candidate, out candidateCompletionNode))
            {
                completionFragment =  candidate.GetCompletionFragment(options, layoutOptions, candidateCompletionNode, startIndex, endIndex, database, Filter);
            }
            else
            {
                // In some cases it's impossible to get the completion candidate node - happens a lot with the rules parser.
                try
                {
                    // Without a node the candidate is tried with null. Any exception falls back to
                    // inserting its plain CompletionText over the same range.
                    completionFragment = candidate.GetCompletionFragment(options, layoutOptions, null, startIndex, endIndex, database, Filter);
                }
                catch (Exception)
                {
                    completionFragment = new IndexedCompletionFragment(candidate.CompletionText, startIndex, endIndex);
                }
            }

            // Snippets are always re-indented using the flattened preceding text. Other candidates
            // are re-indented only when IndentAllInsertions is set, using the leading whitespace
            // of the preceding text.
            if (candidate is Snippet)
            {
                return ConvertMultilineIndentToTabs(completionFragment, getLineTextToPosition(completionFragment.StartPosition));
            }
            if (options.IndentAllInsertions)
            {
                return ProcessMultilineFragment(completionFragment, getLineTextToPosition(completionFragment.StartPosition));
            }
            return completionFragment;
        }

        bool TryGetCandidateCompletionNode(ICandidate candidate, out IBasicTreeNode node)
        {
            // CaseLabel candidates share the Keyword completion node, since no separate CaseLabel
            // lookup is made.
            var candidateTypeOrigin =
                candidate.ObjectType == SqlPromptObjectType.CaseLabel
                    ? SqlPromptObjectType.Keyword
                    : candidate.ObjectType;

            if(candidateTreeNodeOrigins.TryGetValue(candidateTypeOrigin, out node))
                return true;

            // Table-valued function candidates with no node of their own fall back to the
            // KnownFunction node.
            return candidate is ITableValuedFunctionCandidate
                   && candidateTreeNodeOrigins.TryGetValue(SqlPromptObjectType.KnownFunction, out node);
        }

        public IndexedParameterPromptInfo ParameterPromptInfo
        {
            get
            {
                return parameterInfo;
            }
        }

        public bool HaveAnyNonSnippetCandidates
        {
            get
            {
                var lazyList = CandidateList;

                // Stops at the first non-snippet found. Otherwise it enumerates the whole
                // CandidateList, running its deferred ordering work.
                if(IsEmpty(LazyListUtils.Filter(lazyList, x => x.ObjectType != SqlPromptObjectType.Snippet)))
                    return false;

                return true;
            }
        }

        static bool IsEmpty(IEnumerable<ICandidate> candidates)
        {
            // Only one MoveNext is made, so at most one element is produced.
            var enumerator = candidates.GetEnumerator();
            return !enumerator.MoveNext();
        }

        public ILazyList<ICandidate> GetCandidatesOfType(params SqlPromptObjectType[] types)
        {
            // Runs the same ordering as CandidateList, but only over the requested types: promoted
            // ones of those types first, then each type's hash entry in the order given.
            return new LazyList<ICandidate>(MergeCandidateGroups(GetCandidateGroupsOfTypes(types)));
        }

        IEnumerable<IEnumerable<ICandidate>> GetCandidateGroupsOfTypes(params SqlPromptObjectType[] types)
        {
            var promotedCandidatesOfTypes = LazyListUtils.Filter(promotedCandidates, x => Array.Exists(types, t => t == x.ObjectType));
            yield return promotedCandidatesOfTypes;

            // Built from the filtered promoted sequence, so only promoted candidates of the
            // requested types are excluded from the per-type groups.
            var promotedCandidatesSet = new Set<ICandidate>(promotedCandidatesOfTypes);

            foreach (var type in types)
            {
                yield return LazyListUtils.Filter(GetUnmergedCandidatesOfType(type), t => !promotedCandidatesSet.Contains(t));
            }
        }


        /// <summary>
        /// Returns the raw hash entry for a type, without the promotion and exact-match reordering,
        /// or an empty array when the type has no entry.
        /// </summary>
        internal IEnumerable<ICandidate> GetUnmergedCandidatesOfType(SqlPromptObjectType type)
        {
            ILazyList<ICandidate> results;
            if (candidateHash.TryGetValue(type, out results))
                return results;
            return new ICandidate[] { };
        }

        public ILazyList<ICandidate> GetCandidatesOfType(SqlPromptObjectType type)
        {
            return GetCandidatesOfType(new[] { type });
        }

        /// <summary>
        /// Implementation should be very quick, and does not enumerate any LazyLists
        /// </summary>
        public bool HaveColumnCandidates()
        {
            return !IsEmpty(allColumns);
        }

        public bool IsWildcardExpansionAvailable()
        {
            // Needs both a wildcard candidate from the parser and at least one column for it to
            // expand to.
            return wildcardCandidate != null && wildcardCandidate.Columns.Count > 0;
        }

        static IndexedCompletionFragment ConvertMultilineIndentToTabs(IndexedCompletionFragment fragment, string contextText)
        {
            // Each non-whitespace character of the preceding text becomes a space, and tabs and
            // spaces stay as they are. So "\tSELECT " becomes a tab followed by seven spaces, and
            // continuation lines line up under the insertion column.
            var indent = FlattenIndentation(contextText);
            return PreprocessMultilineFragment(fragment, indent);
        }

        static IndexedCompletionFragment ProcessMultilineFragment(IndexedCompletionFragment fragment, string contextText)
        {
            // Only the leading whitespace of the preceding line is reused, so continuation lines
            // match that line's indent.
            var indent = FindIndent(contextText);
            return PreprocessMultilineFragment(fragment, indent);
        }

        static IndexedCompletionFragment PreprocessMultilineFragment(IndexedCompletionFragment fragment, string indent)
        {
            // The caret is made relative to the fragment start so ApplyMultilineIndent can shift
            // it; it is turned back into an absolute position afterwards.
            var caretOffset = fragment.CaretPosition - fragment.StartPosition;
            var text = ApplyMultilineIndent(fragment.Fragment, indent, ref caretOffset);
            // A negative caret position is passed through unchanged instead of being shifted.
            var caretPosition = fragment.CaretPosition < 0
                                    ? fragment.CaretPosition
                                    : fragment.StartPosition + caretOffset;
            return new IndexedCompletionFragment(text, fragment.StartPosition, fragment.EndPosition, caretPosition);

        }

        static string ApplyMultilineIndent(string text, string indent, ref int caretOffset)
        {
            // Splitting on '\n' alone leaves any '\r' at the end of its line, and the indent is
            // inserted after the '\n'. Single-line text is returned unchanged and the caret is not
            // moved.
            var lines = text.Split('\n');
            if (lines.Length == 1)
                return text;

            var sep = '\n' + indent;

            // The capacity allows one separator per line, an upper bound on the output length.
            var builder = new StringBuilder(text.Length +  lines.Length*sep.Length);
            foreach (var line in lines)
            {
                if (builder.Length > 0)
                {
                    // The caret shifts by the indent length for each separator added before it.
                    // Example: "a\nb" with indent "  " and caret offset 3 gives "a\n  b" with
                    // offset 5, while an offset of 1 stays 1.
                    if (builder.Length < caretOffset)
                        caretOffset += indent.Length;

                    builder.Append(sep);
                }
                    
                builder.Append(line);
            }

            return builder.ToString();
        }

        static string FlattenIndentation(string ident)
        {
            var builder = new StringBuilder(ident.Length);
            foreach (var c in ident)
            {
                // Output has the same length as the input, so the indent spans exactly the columns
                // of the preceding text.
                builder.Append(char.IsWhiteSpace(c) ? c : ' ');
            }
            return builder.ToString();
        }

        static string FindIndent(string s)
        {
            // Returns the whitespace prefix. A string made only of whitespace, or an empty string,
            // is returned whole.
            for (var i = 0; i < s.Length; i++)
            {
                if(!char.IsWhiteSpace(s[i]))
                    return s.Substring(0,i);
            }
            return s;
        }

        bool IsSnippetFilterMatch(ICandidate snippetCandidate)
        {
            // Case-insensitive prefix test against the raw filter, so an empty filter keeps every
            // snippet.
            return snippetCandidate.Name.StartsWith(rawFilter, StringComparison.InvariantCultureIgnoreCase);
        }
    
        static bool IsTableDataType(ITableDataType x)
        {
            // Only IDbTable instances pass, which lets Unalias cast without checking.
            return x is IDbTable;
        }

        static bool IsAlwaysFalse(ICandidate candidate)
        {
            // Used when there is no used-table information, so every candidate counts as not used.
            return false;
        }
    }
}
