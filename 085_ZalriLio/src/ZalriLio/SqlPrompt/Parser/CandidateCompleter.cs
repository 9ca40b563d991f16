/*
 * Builds the text inserted when a table, view, function, procedure, column or other object is
 * picked from a SQL completion list, returning it as an IndexedCompletionFragment with start, end
 * and an optional caret position. Each public Complete method first produces an escaped and
 * possibly qualified name through GetCompletionFragment or CompleteQualified, which rely on
 * ShouldQualify and RequiresEscaping. It then inspects the parse-tree node's named ancestors to
 * decide what to add: an alias, parentheses, an INSERT column list, an EXEC parameter list or an
 * ALTER body. Generated SQL goes through a layout function, is cut back to the text after the
 * first qualified name found by GetFirstQualifiedPotentialIdentifier, and is appended to the name.
 * The only per-instance state is the grammar, its server type and a regex, and a new lexer is
 * built for each lexing call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using log4net;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Format.Refactor;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;
using ZalriLio.SqlPrompt.Parser.Lexer;
using ZalriLio.Util;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Parser
{
    /// <summary>
    /// Turns a chosen candidate plus the parse-tree node at the cursor into completion text; the
    /// node's ancestor names (tablesource, execbody, itemexp and others) select which extra SQL is
    /// generated.
    /// </summary>
    public class CandidateCompleter :
    ICandidateCompleter
    {
        /// <summary>
        /// Shared logger; in this class it is only written to when generating an ALTER body fails.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (CandidateCompleter).FullName);

        /// <summary>
        /// First test in RequiresEscaping: a name that does not fully match this pattern of
        /// unquoted identifier characters is always bracketed, so the lexer is never consulted for
        /// it.
        /// </summary>
        private readonly Regex myUnquotedIdentifierRegex =
          new Regex("^([#\\p{L}]|{[_#]})([\\p{L}\\p{Nd}_@$#])*$");

        /// <summary>
        /// Ancestor depth used by HasParentWithinNLevels; the count includes the node itself, so 5
        /// means the node plus four parents.
        /// </summary>
        private const int LevelsToSearch = 5;
        /// <summary>
        /// Written into generated EXEC and INSERT text before layout runs; afterwards
        /// GetExecCompletion replaces it with "?" and GenerateInsertStatement removes it.
        /// </summary>
        private const string ObscuringValue = "N'6fe73e4e-5c35-46c8-bb7e-8f22af63676c'";

        /// <summary>
        /// Token id compared with lexer tokens to recognise an identifier, both when lexing a
        /// single name and when scanning for the first name in a script.
        /// </summary>
        private const int IdentifierTokenId = 29;
        /// <summary>
        /// Token id treated as a name token in GetFirstQualifiedPotentialIdentifier, next to
        /// IdentifierTokenId.
        /// </summary>
        private const int QuoteTokenId = 1;
        /// <summary>
        /// Token id that must sit between two name tokens for GetFirstQualifiedPotentialIdentifier
        /// to join them into a single qualified span.
        /// </summary>
        private const int DotTokenId = 23;
        /// <summary>
        /// Node type that CanColumnBeQualified accepts even when no column-related ancestor is
        /// present.
        /// </summary>
        private const int OpenCurlyQuoteNodeType = 7;

        /// <summary>
        /// Grammar whose token table decides which token ids count as keywords and which as
        /// semi-reserved keywords.
        /// </summary>
        private readonly SqlGrammar myGrammar;
        /// <summary>
        /// Read once from the grammar; every lexer created by GetLexer uses this server type.
        /// </summary>
        private readonly ServerType myServerType;

        /// <summary>
        /// Internal constructor: the server type always comes from the grammar, so the lexer
        /// dialect and the keyword table stay consistent.
        /// </summary>
        internal CandidateCompleter(SqlGrammar grammar)
        {
            myGrammar = grammar;
            myServerType = grammar.ServerType;
        }

        /// <summary>
        /// Name comes from GetCompletionFragment, except that built-in functions use the auto-cased
        /// name for the typed filter. Inside an EXEC body a parameter list is appended (laid out by
        /// LayoutSql); inside itemexp or boolitem, parentheses. If either step throws, the plain
        /// name is returned.
        /// </summary>
        public IndexedCompletionFragment CompleteScalarFunction(
        IEngineOptions options, IBasicTreeNode node,
        int index, int endIndex, IScalarFunctionCandidate candidate,
        LayoutOptions layoutOptions,
        IDatabaseCandidate defaultDatabase, string filter)
        {
            string fragment = GetCompletionFragment(options, node, candidate, defaultDatabase);

            if (candidate is IBuiltInFunctionCandidate)
                fragment = layoutOptions.GetAutoCasedName(candidate, filter);

            var fragmentResult = new IndexedCompletionFragment(fragment, index, endIndex);

            try
            {
                // execbody is tested before itemexp/boolitem, so a function inside an EXEC body
                // gets the parameter list and not bare parentheses.
                if (node.HasParentByName("execbody"))
                    return GetExecCompletion(options, candidate.Parameters, fragmentResult,
                      sql => LayoutSql(sql, layoutOptions));


                if (node.HasParentByName("itemexp") ||
                  node.HasParentByName("boolitem"))
                    return AddParenthesesIfNecessary(options, candidate.Parameters, fragmentResult);
            }
            catch (Exception)
            {
            }

            return fragmentResult;
        }

        /// <summary>
        /// Leaves the fragment unchanged when the option is off. Otherwise it appends "()". With no
        /// parameters the caret position is left unset; with parameters it goes between the
        /// brackets, e.g. fragment "LEFT" at start 10 gives "LEFT()" with caret 10+4+1=15.
        /// </summary>
        private static IndexedCompletionFragment AddParenthesesIfNecessary(IEngineOptions options, IList<IParameterCandidate> parameters, IndexedCompletionFragment result)
        {
            if (!options.AutoInsertParenthesesForBuiltInFunctionsAndTypes) return result;
            string newFragment = result.Fragment + "()";
            if (parameters.Count == 0) return new IndexedCompletionFragment(newFragment, result.StartPosition, result.EndPosition);
            int caretPosition = result.StartPosition + result.Fragment.Length + 1;
            return new IndexedCompletionFragment(newFragment, result.StartPosition, result.EndPosition, caretPosition);
        }

        /// <summary>
        /// Aliasing has priority: if the node is in a position where an alias applies, the alias is
        /// added and the INSERT template is skipped; otherwise an INSERT statement within
        /// LevelsToSearch levels receives the full column list.
        /// </summary>
        public IndexedCompletionFragment CompleteTable(IEngineOptions options, LayoutOptions layoutOptions,
          Func<string, string> layout, IBasicTreeNode node,
          int index, int endIndex, ITableCandidate candidate,
          IDatabaseCandidate defaultDatabase)
        {
            string fragment = GetCompletionFragment(options, node, candidate, defaultDatabase);

            var baseResult = new IndexedCompletionFragment(fragment, index, endIndex);

            if (LaterNodeAffectsFragment(node)) return AddAlias(options, layoutOptions, node,
              baseResult, candidate);

            if (ContainingStatementIsInsert(node))
                return AddInsertStatement(options, candidate.Columns, baseResult, layout);
            return baseResult;
        }

        /// <summary>
        /// Only looks at the node and four ancestors, so an insertstatement higher up the tree is
        /// not detected.
        /// </summary>
        private static bool ContainingStatementIsInsert(IBasicTreeNode node)
        {
            return HasParentWithinNLevels(node, "insertstatement", LevelsToSearch);
        }

        /// <summary>
        /// True inside a table source, unless the node is within both a join's continuation and a
        /// search condition, or within an itemexp or boolitem expression. Those are the places
        /// where a table alias is added.
        /// </summary>
        private static bool LaterNodeAffectsFragment(IBasicTreeNode node)
        {
            return node.HasParentByName("tablesource")
                   && !(node.HasParentByName("joinedtablerest") && node.HasParentByName("searchcondition"))
                   && !node.HasParentByName("itemexp")
                   && !node.HasParentByName("boolitem");
        }

        /// <summary>
        /// Uses the raw candidate name with no qualification. Inside expression or boolexpression
        /// it is always bracketed, even if RequiresEscaping would not require it. The alias and
        /// INSERT handling are the same as in CompleteTable.
        /// </summary>
        public IndexedCompletionFragment CompleteTableVariable(IEngineOptions options, LayoutOptions layoutOptions,
          Func<string, string> layout, IBasicTreeNode node,
          int index, int endIndex, ITableCandidate candidate,
          IDatabaseCandidate defaultDatabase)
        {
            var tableVariableFragment = candidate.Name;
            if (node.HasParentByName("expression") || node.HasParentByName("boolexpression"))
                tableVariableFragment = ForceEscapeName(tableVariableFragment);

            var baseCompletion = new IndexedCompletionFragment(tableVariableFragment, index, endIndex);

            if (LaterNodeAffectsFragment(node)) return AddAlias(options, layoutOptions, node,
              baseCompletion, candidate);

            if (ContainingStatementIsInsert(node))
                return AddInsertStatement(options, candidate.Columns, baseCompletion, layout);
            return baseCompletion;
        }

        /// <summary>
        /// In a table-source position the function gets parentheses (if that option is on) and then
        /// an alias, so the alias follows the call, e.g. "dbo.fn() AS f". Elsewhere only the name
        /// is returned.
        /// </summary>
        public IndexedCompletionFragment CompleteTableValuedFunction(IEngineOptions options,
          LayoutOptions layoutOptions,
          IBasicTreeNode node, int index, int endIndex,
          ITableValuedFunctionCandidate candidate, IDatabaseCandidate defaultDatabase, string filter)
        {
            string fragment = GetCompletionFragment(options, node, candidate, defaultDatabase);

            if (candidate is IBuiltInFunctionCandidate)
                fragment = layoutOptions.GetAutoCasedName(candidate, filter);

            var baseResult = new IndexedCompletionFragment(fragment, index, endIndex);

            if (LaterNodeAffectsFragment(node))
            {
                IndexedCompletionFragment functionCallResult = AddParenthesesIfNecessary(options, candidate.Parameters, baseResult);
                return AddAlias(options, layoutOptions, node, functionCallResult, candidate);
            }

            return baseResult;
        }

        /// <summary>
        /// Produces a dotted name by recursing up the owner chain; each level asks ShouldQualify
        /// whether to prefix the parent. The recursive configuration always has
        /// IgnoreNodeQualification false, so only the outermost call may ignore a qualifier already
        /// typed.
        /// </summary>
        public string CompleteQualified(QualificationConfiguration configuration,
          IDbObject candidate, ICandidate CandidateToQualifyWith)
        {
            IEngineOptions options = configuration.Options;
            IBasicTreeNode node = configuration.Node;

            string escapedName = GetEscapedName(candidate, options);

            // When qualifying on behalf of a column and the object's database is not on the
            // server, the bare escaped name is returned and the chain stops here.
            if (configuration.QualifyingColumn && CandidateToQualifyWith != null &&
                CandidateToQualifyWith.ObjectType == SqlPromptObjectType.Column)
            {
                IDatabaseCandidate targetDatabase = GetCandidateOfType<IDatabaseCandidate>(candidate);
                if (targetDatabase != null && !targetDatabase.IsDatabaseOnServer)
                    return escapedName;
            }

            var qualificationConfiguration = new QualificationConfiguration(options, node,
              false, configuration.DefaultDatabase, configuration.QualifyingColumn);

            if (ShouldQualify(candidate, CandidateToQualifyWith, qualificationConfiguration))
            {
                // The cast is valid because ShouldQualify returns true only for a non-null
                // qualifier, and the owner chain here consists of IDbObject instances.
                var parent = (IDbObject)CandidateToQualifyWith;
                string qualifierName = CompleteQualified(qualificationConfiguration, parent, parent.OwnerCandidate);
                return qualifierName + "." + escapedName;
            }

            return escapedName;
        }

        /// <summary>
        /// Qualifies a column with its table owner. forceQualification takes effect only if node
        /// qualification is ignored or the typed identifier has no qualifier yet. In every case the
        /// node has to pass CanColumnBeQualified, or the bare name is returned.
        /// </summary>
        public string CompleteQualifiedColumn(IEngineOptions options, IBasicTreeNode node,
          IColumnCandidate candidate, bool ignoreNodeQualification, bool forceQualification,
          IDatabaseCandidate defaultDatabase)
        {
            string escapedName = GetEscapedName(candidate, options);
            var CandidateToQualifyWith = candidate.TableOwner as ICandidate;
            bool forceQualify = forceQualification &&
                               (ignoreNodeQualification || !IsQualified(node));

            var qualificationConfiguration = new QualificationConfiguration(options, node,
              ignoreNodeQualification, defaultDatabase, true);

            if (CanColumnBeQualified(node))
            {
                if (forceQualify || ShouldQualify(candidate, CandidateToQualifyWith, qualificationConfiguration))
                {
                    var parent = (IDbObject)CandidateToQualifyWith;
                    // On the Sql2000 dialect, a column whose database is not on the server is left
                    // unqualified, unless the owner is the server itself.
                    if (LexerDialectToServerType() == ServerType.Sql2000 &&
                        parent.ObjectType != SqlPromptObjectType.Server)
                    {
                        IDatabaseCandidate candidateDatabase = GetCandidateOfType<IDatabaseCandidate>(parent);
                        if (candidateDatabase != null && !candidateDatabase.IsDatabaseOnServer)
                            return escapedName;
                    }

                    string qualifierName = CompleteQualified(qualificationConfiguration, parent, parent.OwnerCandidate);
                    return qualifierName + "." + escapedName;
                }
            }

            return escapedName;
        }

        /// <summary>
        /// Completes a stored procedure name; inside an EXEC body it appends the parameter list,
        /// and any exception there leaves only the plain name.
        /// </summary>
        public IndexedCompletionFragment CompleteStoredProcedure(IEngineOptions options, Func<string, string> layout,
          IBasicTreeNode node,
          int index, int endIndex, IStoredProcedureCandidate candidate, IDatabaseCandidate defaultDatabase)
        {
            string fragment = GetCompletionFragment(options, node, candidate, defaultDatabase);

            var result = new IndexedCompletionFragment(fragment, index, endIndex);
            try
            {
                if (node.HasParentByName("execbody"))
                    return GetExecCompletion(options, candidate.Parameters, result, layout);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Recursive counterpart of CompleteQualified for object names: the owner is prefixed for
        /// as long as ShouldQualify agrees, with the node's own qualification respected and
        /// QualifyingColumn false. Each owner is escaped separately, e.g. "Sales.[Order Items]".
        /// </summary>
        private string GetCompletionFragment(IEngineOptions engineOptions, IBasicTreeNode node, IDbObject candidate, IDatabaseCandidate defaultDatabase)
        {
            string escapedName = GetEscapedName(candidate, engineOptions);
            ICandidate CandidateToQualifyWith = candidate.HasOwner ? candidate.OwnerCandidate : null;


            // On Sql2000, functions owned by the system_function_schema schema are treated as
            // having no owner, so no schema prefix is added.
            if (myServerType == ServerType.Sql2000 &&
                candidate is IFunction && CandidateToQualifyWith is ISchemaCandidate &&
                CandidateToQualifyWith.Name == "system_function_schema")
                CandidateToQualifyWith = null;

            if (ShouldQualify(candidate, CandidateToQualifyWith,
                new QualificationConfiguration(engineOptions, node, false, defaultDatabase, false)))
            {
                var parent = CandidateToQualifyWith as IDbObject;
                string qualifierName = GetCompletionFragment(engineOptions, node, parent, defaultDatabase);
                return qualifierName + "." + escapedName;
            }
            return escapedName;
        }

        /// <summary>
        /// Only acts when AutoGenerateAlterProcStatement is on and the node or one of its three
        /// nearest ancestors is named alterNodeName. The script is fetched lazily; if fetching or
        /// merging throws, the error is logged and the base fragment is returned.
        /// </summary>
        public IndexedCompletionFragment CompleteAlter(IEngineOptions options, Func<string, string> layout,
          IBasicTreeNode node, Func<string> getScript,
          IndexedCompletionFragment baseFragment,
          string alterNodeName)
        {
            if (options.AutoGenerateAlterProcStatement &&
                HasParentWithinNLevels(node, alterNodeName, LevelsToSearch - 1))
                try
                {
                    string script = getScript.Invoke();
                    return AddAlterStatement(layout, script, baseFragment);
                }
                catch (Exception ex)
                {
                    Log.Error("Couldn't complete alter body", ex);
                    return baseFragment;
                }
            return baseFragment;
        }

        /// <summary>
        /// Checks the node itself and then walks Parent links, at most `levels` nodes in total,
        /// stopping early at the root.
        /// </summary>
        private static bool HasParentWithinNLevels(IBasicTreeNode node, string name, int levels)
        {
            for (int i = 0; node != null && i < levels; node = node.Parent, i++)
                if (node.IsNamed(name))
                    return true;
            return false;
        }

        /// <summary>
        /// Appends everything after the first qualified name in the fetched script, so the user's
        /// chosen name is kept and the rest of the definition follows it. The caret goes straight
        /// after the chosen name. When no name is found in the script, nothing changes.
        /// </summary>
        private IndexedCompletionFragment AddAlterStatement(Func<string, string> layout,
          string alterScript,
          IndexedCompletionFragment baseResult)
        {
            //Resolve the name of the object contained within the result
            var pre = GetFirstQualifiedPotentialIdentifier(alterScript);
            if (pre == null) return baseResult;

            //Take everything after the first name
            var extraScript = alterScript.Substring(pre.End);

            var newFragment = baseResult.Fragment + extraScript;

            return new IndexedCompletionFragment(newFragment,
              baseResult.StartPosition, baseResult.EndPosition,
              baseResult.StartPosition + baseResult.Fragment.Length);
        }

        /// <summary>
        /// A new SqlLexer is created for every call, so lexer state is never shared between
        /// callers.
        /// </summary>
        private ILexer<int, int> GetLexer()
        {
            return new SqlLexer(myServerType);
        }

        /// <summary>
        /// Dialect as reported by a new lexer; the qualification and alias rules use it to tell
        /// Sql2000 from Sql2005/Sql2008.
        /// </summary>
        private ServerType LexerDialectToServerType()
        {
            return GetLexer().ServerType;
        }

        /// <summary>
        /// Walks Owner links from the candidate itself upward and returns the first object of type
        /// T, or null at the top of the chain.
        /// </summary>
        private static T GetCandidateOfType<T>(IDbObject Candidate) where T : class
        {
            if (Candidate == null) return null;
            var result = Candidate as T;

            return result ?? GetCandidateOfType<T>(Candidate.Owner);
        }

        /// <summary>
        /// Does nothing unless AliasTableViewNames is on. With IncludeAsInAliasDefinition the
        /// keyword follows reserved-word casing ("Orders AS o" or "Orders as o"); without it the
        /// result is "Orders o". The existing caret position is kept.
        /// </summary>
        private IndexedCompletionFragment AddAlias(IEngineOptions options, LayoutOptions layoutOptions,
          IBasicTreeNode node,
          IndexedCompletionFragment result,
          IDbObject candidate)
        {
            if (!options.AliasTableViewNames)
                return result;

            var alias = GetAliasName(options, node, candidate);

            string format = options.IncludeAsInAliasDefinition
                            ? "{0}" +
                              (layoutOptions.ReservedWordsCasing == AutoCasingBehaviour.UpperCase ? " AS " : " as ") +
                              "{1}"
                              : "{0} {1}";
            string newCompletionFragment = string.Format(format, result.Fragment, alias);

            return new IndexedCompletionFragment(newCompletionFragment, result.StartPosition, result.EndPosition,
              result.CaretPosition);
        }

        /// <summary>
        /// An alias configured by the user for the candidate name is returned unchanged, with no
        /// check for clashes. Otherwise a default alias is generated and made unique against the
        /// surrounding scope.
        /// </summary>
        private string GetAliasName(IEngineOptions options, IBasicTreeNode node, IDbObject candidate)
        {
            string aliasName;
            if (GetAliasName_UserDefined(candidate, options, out aliasName))
                return aliasName;

            string aliasPrefix = CreateDefaultAlias(options, candidate);
            string defaultAlias = aliasPrefix;
            string alias = GetAliasName(node, defaultAlias, candidate);
            return alias;
        }

        /// <summary>
        /// If the default alias is not valid, numeric suffixes are tried starting at 2: with "o"
        /// taken, "o2" is tried, then "o3", until one passes IsValidAlias.
        /// </summary>
        private string GetAliasName(IBasicTreeNode node, string defaultAlias, IDbObject candidate)
        {
            IEnumerable<string> aliases = LazyListUtils.Map<KeyValuePair<string, ICandidate>, string>(
              GetAliasesFrom(node), alias => alias.Key);
            if (!IsValidAlias(defaultAlias, aliases, candidate))
            {
                int postIndex = 2;
                while (!IsValidAlias(defaultAlias + postIndex, aliases, candidate))
                    postIndex++;
                return defaultAlias + postIndex;
            }

            return defaultAlias;
        }

        /// <summary>
        /// Yields the key of every defined alias from each scope found, skipping scopes whose
        /// DefinedAliases is null; it is evaluated lazily each time it is enumerated.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, ICandidate>> GetAliasesFrom(IBasicTreeNode node)
        {
            foreach (IAliasScope scope in GetAliasScopes(node))
            {
                if (scope.DefinedAliases == null) continue;
                foreach (KeyValuePair<string, ICandidate> alias in scope.DefinedAliases)
                    yield return alias;
            }
        }

        /// <summary>
        /// Starts at the IAliasScope that FindClosestToRoot returns for the node and collects its
        /// IAliasScope descendants, so aliases from nested queries also count as taken.
        /// </summary>
        private static IEnumerable<IAliasScope> GetAliasScopes(IBasicTreeNode node)
        {
            IAliasScope scope = BasicTreeNodeUtils.FindClosestToRoot<IAliasScope>(node);
            return GetAliasScopes(scope);
        }

        /// <summary>
        /// Same as GetAliasScopes but starting from the scope FindClosest returns; the
        /// column-ambiguity check uses this one.
        /// </summary>
        private static IEnumerable<IAliasScope> GetAliasScopesFromAllDescendants(IBasicTreeNode node)
        {
            IAliasScope scope = BasicTreeNodeUtils.FindClosest<IAliasScope>(node);
            return GetAliasScopes(scope);
        }

        /// <summary>
        /// Without a starting scope an empty array is returned, so callers can enumerate without a
        /// null check.
        /// </summary>
        private static IEnumerable<IAliasScope> GetAliasScopes(IAliasScope scope)
        {
            if (scope == null) return new IAliasScope[0];
            return BasicTreeNodeUtils.FindDescendants<IAliasScope>(scope as IBasicTreeNode);
        }

        /// <summary>
        /// An alias is rejected if it would need brackets, if it equals an alias already in scope
        /// (case-insensitive), or if a database lookup by that name for tables, views, procedures,
        /// functions or columns returns a match. Without a database to look in, only the first two
        /// checks apply.
        /// </summary>
        private bool IsValidAlias(string replacementAlias, IEnumerable<string> aliases, IDbObject candidate)
        {
            if (RequiresEscaping(replacementAlias)) return false;
            if (aliases == null) return true;
            foreach (string alias in aliases)
                if (alias.Equals(replacementAlias, StringComparison.InvariantCultureIgnoreCase))
                    return false;

            IDatabaseCandidate databaseCandidate = GetCandidateOfType<IDatabaseCandidate>(candidate);
            if (databaseCandidate == null) return true;

            var kinds = (SqlPromptObjectType[])Enum.GetValues(typeof(SqlPromptObjectType));
            foreach (SqlPromptObjectType kind in kinds)
            {
                IEnumerable objects = null;
                switch (kind)
                {
                    case SqlPromptObjectType.Table:
                    case SqlPromptObjectType.View:
                    case SqlPromptObjectType.StoredProcedure:
                    case SqlPromptObjectType.ScalarFunction:
                    case SqlPromptObjectType.TableValuedFunction:
                        // For object kinds the identifier carries schema "dbo", except on Sql2000
                        // where the schema is left null.
                        var identifier = new QualifiedIdentifier(null, null,
                            LexerDialectToServerType() == ServerType.Sql2000 ? null : "dbo",
                                                                 replacementAlias, null);
                        objects = databaseCandidate.ExpandIdentifier(identifier, kind, false, true, false);
                        break;
                    case SqlPromptObjectType.Column:
                        // For columns, the alias is placed in a different slot of the
                        // QualifiedIdentifier than for object kinds.
                        var idPrefix = new QualifiedIdentifier(null, null, replacementAlias, null, null);
                        objects = databaseCandidate.ExpandIdentifier(idPrefix, kind, false, true, false);
                        break;
                }

                if (objects == null) continue;
                // Only the first object returned by each lookup is compared: when its name
                // differs, the loop stops at once.
                foreach (IDbObject result in objects)
                {
                    if (!result.Name.Equals(replacementAlias, StringComparison.InvariantCultureIgnoreCase)) break;
                    return false;
                }
            }

            return true;
        }

        private static IDatabaseCandidate GetDatabaseCandidateFrom(IDbObject candidate)
        {
            if (candidate == null) return null;
            if (candidate is IDatabaseCandidate) return (IDatabaseCandidate)candidate;
            return GetDatabaseCandidateFrom(candidate.Owner);
        }

        /// <summary>
        /// A name needs brackets if it fails the character pattern, lexes to no token, lexes to a
        /// fully reserved keyword (semi-reserved ones are allowed), or lexes to more than one
        /// token. For example "select" is rejected as a keyword, and "a b" already fails the
        /// pattern.
        /// </summary>
        internal bool RequiresEscaping(string name)
        {
            if (!myUnquotedIdentifierRegex.IsMatch(name)) return true;

            ILexer<int, int> words = GetLexer();

            words.SetSource(name, 0);
            if (!words.GetNext())
                return true;

            if (words.Current.TokenID != IdentifierTokenId)
            {
                int type = words.Current.TokenID;
                SqlTokens grammar = myGrammar.Tokens;
                bool isKeyword = grammar.IsKeyword(type);
                bool isSemiReserved = grammar.IsSemiReservedKeyword(type);
                if (isKeyword && !isSemiReserved)
                    return true;
            }

            if (words.GetNext())
                return true;

            return false;
        }

        /// <summary>
        /// Statistics, variables, transmissions, SQL Agent jobs and alerts are returned exactly as
        /// their completion text. Every other name is bracketed when the square-bracket option is
        /// on or RequiresEscaping says so.
        /// </summary>
        public string GetEscapedName(ICandidate candidate, IEngineOptions options)
        {
            string name = candidate.CompletionText;
            if (candidate.ObjectType == SqlPromptObjectType.Statistic ||
              candidate.ObjectType == SqlPromptObjectType.Variable ||
              candidate.ObjectType == SqlPromptObjectType.Transmission ||
              candidate.ObjectType == SqlPromptObjectType.SqlAgentJob ||
              candidate.ObjectType == SqlPromptObjectType.SqlAgentAlert)
                return name;

            if (candidate is IDatabaseCandidate && candidate.Name.Equals("master"))
                return name; //Don't quote master

            if (options.EncloseIdentifiersInSquareBrackets || RequiresEscaping(name))
                return ForceEscapeName(name);

            return name;
        }

        /// <summary>
        /// Doubles each closing bracket before wrapping, so "a]b" becomes "[a]]b]".
        /// </summary>
        public static string ForceEscapeName(string name)
        {
            string encodedName = name.Replace("]", "]]");
            return string.Format("[{0}]", encodedName);
        }

        /// <summary>
        /// Strips the longest matching configured prefix, case-insensitively unless the owning
        /// database is case-sensitive, then takes the word initials. Falls back to "a" when the
        /// result is empty, and upper-cases it with invariant culture if CapitaliseGeneratedAliases
        /// is set.
        /// </summary>
        internal static string CreateDefaultAlias(IEngineOptions options, IDbObject candidate)
        {
            IDatabaseCandidate defaultDatabase = GetCandidateOfType<IDatabaseCandidate>(candidate);
            bool candidateIsCaseSensitive = defaultDatabase != null && defaultDatabase.IsCaseSensitive;

            var alias = RemovePrefixes(options.IgnoredPrefixes, candidate.Name, !candidateIsCaseSensitive);

            var p = WordInitials.GetInitials(alias);
            if (string.IsNullOrEmpty(p)) p = "a";
            if (options.CapitaliseGeneratedAliases)
                p = p.ToUpper(CultureInfo.InvariantCulture);
            return p;
        }


        /// <summary>
        /// Try-pattern lookup of a user-configured alias keyed by the candidate's unescaped name;
        /// alias is null when there is none.
        /// </summary>
        private static bool GetAliasName_UserDefined(IDbObject candidate, IEngineOptions options, out string alias)
        {
            var candidateName = candidate.Name;
            IUserDefinedAliases userDefinedAliases = options.UserDefinedAliases;
            if (userDefinedAliases.HasAliasFor(candidateName))
            {
                alias = userDefinedAliases[candidateName];
                return true;
            }
            alias = null;
            return false;
        }

        /// <summary>
        /// Prefixes are tried longest first, so with prefixes "t" and "tbl" the name "tblOrders"
        /// becomes "Orders", not "blOrders". A prefix equal to the whole name is never stripped, so
        /// nothing is reduced to an empty string.
        /// </summary>
        private static string RemovePrefixes(IEnumerable<string> prefixes, string name, bool ignoreCase)
        {
            var prefixesList = new List<string>(prefixes);
            prefixesList.Sort(CompareByLength);
            foreach (string prefix in prefixesList)
            {
                if (ignoreCase)
                {
                    if (!prefix.Equals(name, StringComparison.CurrentCultureIgnoreCase) &&
                      name.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase))
                        return name.Substring(prefix.Length);
                }
                else if (prefix != name && name.StartsWith(prefix))
                    return name.Substring(prefix.Length);
            }

            return name;
        }

        /// <summary>
        /// Sorts in descending length order: a longer left string returns -1 and is placed first.
        /// </summary>
        private static int CompareByLength(string left, string right)
        {
            if (left.Length < right.Length) return 1;
            if (left.Length > right.Length) return -1;
            return 0;
        }


        /// <summary>
        /// Builds "EXEC someProc" followed by one "\t@name = value" line per parameter in declared
        /// order, with commas between them and an optional type comment. Values are either the
        /// parameter defaults or the ObscuringValue constant. After layout the constant becomes
        /// "?", and the text after the first qualified name is appended to the chosen name, with
        /// the caret just after that name.
        /// </summary>
        public IndexedCompletionFragment GetExecCompletion(IEngineOptions engineOptions,
          IList<IParameterCandidate> unorderedParameters,
          IndexedCompletionFragment baseFragment,
          Func<string, string> layout)
        {
            var unformattedText = new StringBuilder("EXEC someProc");

            if (engineOptions.InsertInvocationSignatureForFunctionsAndSPs)
            {
                IList<IParameterCandidate> orderedParameters = GetParametersInOrder(unorderedParameters);
                // The line break comes only when there are parameters, so a procedure with none
                // completes with nothing after its name apart from what layout adds.
                if (orderedParameters.Count > 0) unformattedText.AppendLine();
                for (int i = 0; i < orderedParameters.Count; i++)
                {
                    unformattedText.Append(string.Format("\t{0} = {1}", orderedParameters[i].Name,
                      (engineOptions.AddDefaultValuesForParameters) ? orderedParameters[i].Default : ObscuringValue));
                    if (i + 1 != orderedParameters.Count)
                        unformattedText.Append(",");
                    if (engineOptions.InsertTypeHintsForParameters)
                        unformattedText.AppendLine(string.Format(" -- {0}",
                          TypeFormatter.FormatDataType(orderedParameters[i])));
                    else
                        unformattedText.AppendLine();
                }
            }


            //Format SQL
            string formattedText = layout(unformattedText.ToString());

            //Strip back to position right after the procedure name
            string strippedText = formattedText.Replace(ObscuringValue, "?");
            // Text is cut from the end of the first qualified name found in the laid-out script,
            // so the fixed "someProc" in the script is never inserted.
            IToken<int, int> resolvedName = GetFirstQualifiedPotentialIdentifier(strippedText);
            string textAfterName = strippedText.Substring(resolvedName.End);

            string newFragment = baseFragment.Fragment + textAfterName;

            // Caret position is the start plus the length of the base fragment, e.g.
            // "dbo.GetOrders" at 40 puts the caret at 53, right after the name and before the
            // generated parameters.
            return new IndexedCompletionFragment(newFragment, baseFragment.StartPosition, baseFragment.EndPosition,
              baseFragment.StartPosition + baseFragment.Fragment.Length);
        }

        /// <summary>
        /// Copies the parameters into a new list and sorts it by ParameterOrder, leaving the
        /// caller's list as it was.
        /// </summary>
        private static IList<IParameterCandidate> GetParametersInOrder(IEnumerable<IParameterCandidate> parameters)
        {
            var result = new List<IParameterCandidate>(parameters);
            result.Sort((r, s) => r.ParameterOrder - s.ParameterOrder);
            return result;
        }

        /// <summary>
        /// A node with no grandparent can never be qualified. Otherwise the grandparent has to be
        /// one of the column-name nodes, or the node lies inside an expression, or it has
        /// OpenCurlyQuoteNodeType.
        /// </summary>
        public bool CanColumnBeQualified(IBasicTreeNode node)
        {
            if (node.Parent == null || node.Parent.Parent == null) return false;
            var parent = node.Parent.Parent;
            return parent.IsNamed("columnname") || parent.IsNamed("expressioncolumname") ||
                           parent.IsNamed("columnwithtablename") || node.HasParentByName("boolexpression") ||
                           node.HasParentByName("expression") || node.NodeType == OpenCurlyQuoteNodeType;
        }

        /// <summary>
        /// The rules are checked in order and the first that applies wins. The qualifier is
        /// examined first (none, server, database), then an existing qualifier on the typed
        /// identifier, sys table-valued functions, scalar functions (always qualified), DBCC
        /// contexts, column and object options, Sql2000 cross-database objects, and finally the dbo
        /// rule for Sql2005/Sql2008.
        /// </summary>
        public bool ShouldQualify(IDbObject obj, ICandidate CandidateToQualifyWith,
          QualificationConfiguration qualificationConfiguration)
        {
            if (CandidateToQualifyWith == null) return false;

            //If we have a candidate of type server, don't qualify.
            if (CandidateToQualifyWith is IServerCandidate)
                return false;

            //If we have a candidate of type database, check if the database differs from the default database.
            if (CandidateToQualifyWith is IDatabaseCandidate)
            {
                // A database qualifier is added only when a default database is known and is a
                // different instance from the qualifier, except that master never qualifies sys.
                if (CandidateToQualifyWith.Name == "master" &&
                  obj.Name == "sys")
                    return false; //Don't qualify master.sys

                return qualificationConfiguration.DefaultDatabase != null &&
                       !ReferenceEquals(qualificationConfiguration.DefaultDatabase, CandidateToQualifyWith);
            }
            //If the identifier is qualified, don't qualify it again.
            if (!qualificationConfiguration.IgnoreNodeQualification)
            {
                if (IsQualified(qualificationConfiguration.Node))
                    return false;
            }

            //Don't qualify table valued functions in the sys schema here
            if (obj is ITableValuedFunctionCandidate &&
              CandidateToQualifyWith.Name == "sys" &&
              qualificationConfiguration.Node.HasParentByName("colcoltableuserdeffunction"))
                return false;

            //Always qualify scalar functions
            if (obj is IScalarFunctionCandidate)
                return true;

            //Don't qualify inside DBCC statements
            if (qualificationConfiguration.Node.HasParentByName("dbccstatus") ||
              qualificationConfiguration.Node.HasParentByName("dbccmaintanance"))
                return false;

            // Columns are qualified when QualifyColumnNames is set or when the name is ambiguous
            // in scope. On Sql2000, a column whose database is not on the server is never
            // qualified unless the qualifier is the server.
            if (obj is IColumnCandidate)
            {
                if (LexerDialectToServerType() == ServerType.Sql2000)
                {
                    IDatabaseCandidate candidateDatabase = GetCandidateOfType<IDatabaseCandidate>(obj);
                    if (candidateDatabase != null && !candidateDatabase.IsDatabaseOnServer &&
                      CandidateToQualifyWith.ObjectType != SqlPromptObjectType.Server)
                        return false;
                }
                if (qualificationConfiguration.Options.QualifyColumnNames)
                    return true;
                if (ColumnneTableNameExistsInScope((IColumnCandidate)obj, qualificationConfiguration.Node))
                    return true;
            }
            else
            {
                if (qualificationConfiguration.Options.QualifyObjectNames)
                    return true;
            }

            // On Sql2000 any non-column object whose database is not the default database instance
            // is qualified, including when no default database is known.
            if (LexerDialectToServerType() == ServerType.Sql2000 && !(obj is IColumnCandidate))
            {
                var candidateDatabase = GetCandidateOfType<IDatabaseCandidate>(obj);
                if (!ReferenceEquals(qualificationConfiguration.DefaultDatabase, candidateDatabase))
                {
                    //The object is not in the default database, so it has to be qualified
                    return true;
                }
            }

            // In column-driven qualification, falling through to this point means no qualifier, so
            // the dbo rule below applies only to object names.
            if (qualificationConfiguration.QualifyingColumn)
                return false;

            // For Sql2005 and Sql2008 a non-column object is qualified unless its owner is the dbo
            // schema, e.g. "Sales.Orders" keeps its schema while "dbo.Orders" becomes "Orders".
            if (LexerDialectToServerType() == ServerType.Sql2005 || LexerDialectToServerType() == ServerType.Sql2008)
            {
                if (!(obj is IColumnCandidate))
                {
                    if (CandidateToQualifyWith is ISchemaCandidate && CandidateToQualifyWith.Name == "dbo")
                        return false;
                    else
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts same-named columns in the wildcard expansion of every SELECT statement under the
        /// nearby alias scopes. Returns true only when there are two or more, meaning the bare name
        /// would refer to more than one column.
        /// </summary>
        private static bool ColumnneTableNameExistsInScope(IColumnCandidate candidate, IBasicTreeNode node)
        {
            if (node == null) return false;

            int count = 0;
            foreach (IAliasScope scope in GetAliasScopesFromAllDescendants(node))
            {
                foreach (SelectStatement selectStatement in BasicTreeNodeUtils.FindDescendants<SelectStatement>(scope as IBasicTreeNode))
                {
                    foreach (IColumnCandidate column in selectStatement.WildcardExpansion())
                    {
                        if (candidate.Name == column.Name)
                            count++;
                    }
                }
            }

            return count > 1;
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the static method, so callers without
        /// an instance can use it as well.
        /// </summary>
        bool ICandidateCompleter.IsQualified(IBasicTreeNode node)
        {
            return IsQualified(node);
        }

        /// <summary>
        /// Resolves the identifier at the node and finds its first non-null part. The result is
        /// whether the part right after it is also set: "a.b" counts as qualified, while a lone "b"
        /// does not. If no part among the first four is set, the result is false.
        /// </summary>
        public static bool IsQualified(IBasicTreeNode node)
        {
            QualifiedIdentifier id = SqlTree.ResolveIdentifier(node);
            for (int i = 0; i < 4; i++)
                if (id[i] != null)
                    return id[i + 1] != null; //In situation [a.]b, a will be null, a.b will be valid.
            return false;
        }

        /// <summary>
        /// Active only when GenerateFullInsertStatement is on; the column list and VALUES clause
        /// follow the chosen table name, and the caret is put right after that name.
        /// </summary>
        private IndexedCompletionFragment AddInsertStatement(IEngineOptions options,
          IEnumerable<IColumnCandidate> columns,
          IndexedCompletionFragment baseCompletion, Func<string, string> layout)
        {
            if (!options.GenerateFullInsertStatement) return baseCompletion;
            string formattedText = GenerateInsertStatement(options, columns, baseCompletion.Fragment, layout);
            string newFragment = baseCompletion.Fragment + formattedText;
            return new IndexedCompletionFragment(newFragment, baseCompletion.StartPosition, baseCompletion.EndPosition,
              baseCompletion.StartPosition + baseCompletion.Fragment.Length);
        }

        /// <summary>
        /// Builds an insert statement for the table passed in with all of it's columns, with comments afterwards
        /// indicating the type of the corresponding column.
        /// </summary>
        private string GenerateInsertStatement(IEngineOptions options, IEnumerable<IColumnCandidate> columns,
          string objectName,
          Func<string, string> layout)
        {
            //Extract column information
            var nonIdentityColumns = GetNonIdentityColumns(columns);
            // Identity columns are dropped before sorting, so they appear neither in the column
            // list nor in the VALUES list.
            IList<IColumnCandidate> orderedColumns = GetColumnsInOrder(nonIdentityColumns);

            //Options
            bool supplyDefaultValues = options.AddDefaultValuesForInsert;
            bool includeHints = options.IncludeTypeHintsForInsertedValues;
            bool includeNameHints = options.IncludeColumnNameHints;

            var unFormattedText = new StringBuilder("INSERT INTO ");
            unFormattedText.Append(objectName);
            unFormattedText.Append(" ");
            unFormattedText.Append("(");
            for (int i = 0; i < orderedColumns.Count; i++)
            {
                unFormattedText.Append(GetEscapedName(orderedColumns[i], options));
                if (i + 1 != orderedColumns.Count)
                    unFormattedText.Append(",\r\n");
            }
            unFormattedText.Append(")");
            unFormattedText.Append(" VALUES ");
            unFormattedText.Append("(");
            // Without default values the constant is written once at the start of VALUES, so the
            // brackets are not empty when layout runs; it is removed again after layout.
            if (!supplyDefaultValues)
                unFormattedText.Append(ObscuringValue);
            // The per-column loop runs only when it produces text: defaults, name hints or type
            // hints. With none of these the VALUES brackets hold only the constant.
            if (supplyDefaultValues || includeNameHints || includeHints)
            {
                for (int i = 0; i < orderedColumns.Count; i++)
                {
                    if (supplyDefaultValues && orderedColumns[i].DataType != null)
                    {
                        unFormattedText.Append(orderedColumns[i].DataType.Default);
                        unFormattedText.Append(" ");
                    }

                    if (i + 1 != orderedColumns.Count)
                        if (supplyDefaultValues) unFormattedText.Append(",");
                    if (includeHints || includeNameHints)
                    {
                        unFormattedText.Append(" -- ");
                        if (includeNameHints) unFormattedText.Append(orderedColumns[i].CompletionText);
                        if (includeHints && includeNameHints) unFormattedText.Append(" - ");
                        if (includeHints) unFormattedText.Append(TypeFormatter.FormatDataType(orderedColumns[i]));
                    }

                    unFormattedText.AppendLine();
                }
            }
            unFormattedText.Append(")");

            //Invoke anything the user may have provided to format their SQL

            string formattedText = layout(unFormattedText.ToString());
            if (!supplyDefaultValues)
                formattedText = formattedText.Replace(ObscuringValue, string.Empty);
            // Cutting at the end of the first qualified name returns the column list and VALUES
            // clause, so the caller can put them after its own already-escaped fragment.
            return formattedText.Substring(GetFirstQualifiedPotentialIdentifier(formattedText).End);
        }

        private static IList<IColumnCandidate> GetColumnsInOrder(IEnumerable<IColumnCandidate> columns)
        {
            var result = new List<IColumnCandidate>(columns);
            result.Sort((r, s) => r.ColumnIndex - s.ColumnIndex);
            return result;
        }

        private static IEnumerable<IColumnCandidate> GetNonIdentityColumns(IEnumerable<IColumnCandidate> columns)
        {
            foreach (IColumnCandidate column in columns)
                if (!column.IsIdentityColumn)
                    yield return column;
        }

        ///<summary>
        ///Resolve the fully-qualified identifier (not including extraneous parts that may exist after its name) for
        ///the foremost identifer within the SQL provided.
        ///</summary>
        public IToken<int, int> GetFirstQualifiedPotentialIdentifier(string statement)
        {
            // Returns the first identifier, bracketed name or semi-reserved keyword token,
            // extended through any following ".name" pairs, or null if no such token is found. A
            // qualified match becomes a TrivialToken with id -1 spanning from the first part to
            // the last, e.g. "dbo.Orders (" covers "dbo.Orders".
            ILexer<int, int> lexer = GetLexer();
            lexer.SetSource(statement, 0);
            while (lexer.GetNext())
            {
                //We've found our first identifer, but it could be anything
                if (lexer.Current.TokenID == IdentifierTokenId ||
                  lexer.Current.TokenID == QuoteTokenId ||
                  myGrammar.Tokens.IsSemiReservedKeyword(lexer.Current.TokenID))
                {
                    IToken<int, int> firstIdentifier = lexer.Current;
                    IToken<int, int> lastIdentifier = firstIdentifier;
                    while (true)
                    {
                        //If there is no other data, stop here
                        if (!lexer.GetNext()) break;

                        // Two tokens are consumed per step: the first has to be the dot, the
                        // second a name. Any other pair, or reaching the end of input, stops the
                        // extension at the last accepted part.
                        IToken<int, int> next = lexer.Current;

                        //If there isn't anything following "a", then stop at "a".
                        if (!lexer.GetNext()) break;

                        //If "a" is followed by ".b", extend to "a.b".
                        IToken<int, int> secondIdentifier = lexer.Current;

                        // Each "a . b" with a dot and then an identifier, bracketed name or
                        // semi-reserved keyword is merged into one span, so every part of the
                        // qualifier is included.
                        bool followingTokenIsDot = next.TokenID == DotTokenId;
                        bool identifierExists = secondIdentifier.TokenID == IdentifierTokenId ||
                                                secondIdentifier.TokenID == QuoteTokenId ||
                                                myGrammar.Tokens.IsSemiReservedKeyword(lexer.Current.TokenID);

                        if (!(followingTokenIsDot && identifierExists)) break;
                        lastIdentifier = secondIdentifier;
                    }

                    // A single-part name returns the lexer's own token; only multi-part names get
                    // a new combined span.
                    if (!ReferenceEquals(lastIdentifier, firstIdentifier))
                        return new TrivialToken(-1, firstIdentifier.Start, lastIdentifier.End);

                    return firstIdentifier;
                }
            }

            return null;
        }


        /// <summary>
        /// Runs the refactoring layout with the given options. If layout throws, the SQL is
        /// returned as it was, so the completion still works, just without formatting.
        /// </summary>
        public string LayoutSql(string input, LayoutOptions layoutOptions)
        {
            try
            {
                return RefactorEngine.LayOutSql(layoutOptions, input);
            }
            catch (Exception)
            {
                //If the SQL can't be laid out, return it unchanged.
                return input;
            }
        }
    }
}
