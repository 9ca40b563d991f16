/*
 * Builds and caches one SQL grammar per supported server type, turning embedded BNF text into
 * grammar primitives for the prompt engine's parser and completer. GetGrammar is the entry point:
 * it builds each grammar once under a lock and returns the cached instance afterwards. The
 * constructor loads the base grammar text plus version deltas and parses it with the BNF parser.
 * It then computes a first set for each nonterminal and records the IDs of often-used
 * nonterminals. Finally it marks placeholder nonterminals, attaches error recoverers and registers
 * built-in functions, whose candidates are typed later through HandleTypes.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Parser.BuiltInFunctions;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Parser.GrammarPrimitives;
using ZalriLio.SqlPrompt.Parser.Lexer;
using ZalriLio.SqlPrompt.Parser.GrammarProcessor;
using ZalriLio.Shared.Utils;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Parser
{
	/// <summary>
	/// Instances are created only through GetGrammar, because the constructor is private, and are
	/// shared by every caller asking for the same server type.
	/// </summary>
	[Serializable]
	public class SqlGrammar : ISqlGrammar
	{
		/// <summary>
		/// Token table for the server type, assigned in GetGrammarText and again in the constructor
		/// from SqlTokens.GetTokens with the same server type; the built-in function loops use it
		/// to map function names to token values.
		/// </summary>
		public Lexer.SqlTokens Tokens;
        /// <summary>
        /// Receives the nonterminals produced by the BNF parse; it is created with this grammar as
        /// owner before parsing starts, and GrammarPrimitives exposes it read-only.
        /// </summary>
        private GrammarPrimitives.GrammarPrimitivesCollection gp;
        public GrammarPrimitives.GrammarPrimitivesCollection GrammarPrimitives
        {
            get { return gp; }
        }


        /// <summary>
        /// Only this field carries NonSerialized; the table-valued list below has no such
        /// attribute. Both lists are filled once in the constructor from BuiltInFunctionSource and
        /// typed later by BindTypes.
        /// </summary>
        [NonSerialized]
        private readonly CandList<IScalarFunctionCandidate> _builtInScalarFunctions = new CandList<IScalarFunctionCandidate>();
        private readonly CandList<ITableValuedFunctionCandidate> _builtInTableValuedFunctions = new CandList<ITableValuedFunctionCandidate>();

        #region Keywords
        /// <summary>
        /// Token values of keywords flagged as greedy transitions: ELSE and WORK for every
        /// supported version, plus INSERTED and DELETED for 2005 and 2008.
        /// </summary>
        public readonly GrammarProcessor.Set<int> GreedyTransitions = new GrammarProcessor.Set<int>();

        /// <summary>
        /// Maps a token value to true when a built-in scalar function has that name, and to false
        /// for a built-in table-valued function; only function names that exist in the token table
        /// get an entry.
        /// </summary>
        public readonly IDictionary<int, bool> BuiltInIds = new Dictionary<int, bool>();
        #endregion


        /// <summary>
        /// Still read by the constructor through IndexOf to derive the negated IDs below, while the
        /// other lookups go through gp.Nonterminals by name.
        /// </summary>
        [Obsolete( "Use GrammarPrimitives.Nonterminals instead" )]
        public IList<string> Nonterminals = new List<string>();

        #region Interesting nonterminals

        // Special names
        public readonly int BatchNT;
        /// <summary>
        /// These readonly IDs, like BatchNT above, are the negated position of a name in the
        /// Nonterminals list, unlike the GrammarElementID values stored in the fields further down.
        /// </summary>
        public readonly int SelectNT;
        public readonly int ScriptNT;
        public readonly int DeclaredItemNT;

        public readonly int FunctionParameterNT;
        public readonly int SingleSelectNT;

        // aliases
        public readonly int TBVAliasDefinition;
        public readonly int ColumnAliasNT;
        public readonly int TBVAliasReference;

        // Completions of different types
        public int ScalarDataTypeNT;
        /// <summary>
        /// Each of these holds the GrammarElementID of the nonterminal with the matching lowercase
        /// name, set once during construction.
        /// </summary>
        public int SingleSelectStatementNT;
        public int DBTableNT;
        public int DeleteStatementNT;
        public int UpdateNormalNT;

        public int SearchConditionNT;
        public int CreateProcedureNT;
        public int CreateFunctionNT;

        public int CreateProcParamNT;
        public int CreateFunctionParamNT;
        public int DeclareColumnDefinitionNT;
        public int CreateTableNT;
        public int IntoClauseNT;
        public int OnlyStatementNT;
        /// <summary>
        /// The <tt>SqlStatement</tt> <see cref="GrammarPrimitives.NonTerminal"/>.
        /// </summary>
        public int SqlStatementNT;

        /// <summary>
        /// GrammarElementID of mergestatement for SqlServer2008, and -1 for the other server types.
        /// </summary>
        public int MergeStatementNT;

        /// <summary>
        /// GrammarElementID of commontableexpression for SqlServer2005 and SqlServer2008, and -1
        /// for SqlServer2000.
        /// </summary>
        public int CteNT;

        #endregion

        /// <summary>
        /// The steps run in a fixed order. The grammar text is parsed into gp first, then every
        /// nonterminal is checked for a DFA, then first sets are computed. Only after that are IDs,
        /// placeholders, recoverers and built-ins attached to the parsed nonterminals.
        /// </summary>
        private SqlGrammar(ServerType serverType)
        {
            // Stored first because the built-in function loops at the end read this.serverType.
            this.serverType = serverType;
            string grammarText = GetGrammarText(serverType);

            // do some initializations
            gp = new GrammarPrimitives.GrammarPrimitivesCollection(this);

            // This scanner tokenizes the BNF text itself, not SQL; SetSource starts it at offset
            // 0.
            parseBNF.Scanner parser = new parseBNF.Scanner();
            this.Tokens = SqlTokens.GetTokens(serverType);
            parser.SetSource(grammarText, 0);

            // do the parsing of the metagrammar here
            BNFParser bnf = new BNFParser();
            // Lexer is a static member of BNFParser, so it has to be set before Parse. GetGrammar
            // holds its lock around construction, so grammars built through it never share the
            // static lexer at the same time.
            BNFParser.Lexer = parser;

            bnf.Parse(this);

            // Greedy tokens are looked up in the token table of the matching version; ELSE and
            // WORK are added for all three, and INSERTED and DELETED only for 2005 and 2008.
            if (serverType == ServerType.SqlServer2000)
            {
                GreedyTransitions.Add(Sql2000Tokens.Instance.NamesToValues["ELSE"]);
                GreedyTransitions.Add(Sql2000Tokens.Instance.NamesToValues["WORK"]);
            }
            else if (serverType == ServerType.SqlServer2005)
            {
                GreedyTransitions.Add(Sql2005Tokens.Instance.NamesToValues["ELSE"]);
                GreedyTransitions.Add(Sql2005Tokens.Instance.NamesToValues["WORK"]);
                GreedyTransitions.Add(Sql2005Tokens.Instance.NamesToValues["INSERTED"]);
                GreedyTransitions.Add(Sql2005Tokens.Instance.NamesToValues["DELETED"]);
            }
            else if (serverType == ServerType.SqlServer2008)
            {
                GreedyTransitions.Add(Sql2008Tokens.Instance.NamesToValues["ELSE"]);
                GreedyTransitions.Add(Sql2008Tokens.Instance.NamesToValues["WORK"]);
                GreedyTransitions.Add(Sql2008Tokens.Instance.NamesToValues["INSERTED"]);
                GreedyTransitions.Add(Sql2008Tokens.Instance.NamesToValues["DELETED"]);
            }
            // The subquery and allocparams nonterminals are greedy in every version.
            this.GrammarPrimitives.Nonterminals("subquery").GreedyTransition = true;
            this.GrammarPrimitives.Nonterminals("allocparams").GreedyTransition = true;

            // Created with root -1; it is reset to each nonterminal below before prompting.
            TreeConstructor tc = new TreeConstructor(this, -1);

            // Any nonterminal left without a DFA after parsing aborts construction with an
            // exception naming it, before any first set is computed; null slots in the collection
            // are skipped.
            foreach (NonTerminal nt in this.GrammarPrimitives.NonTerminals)
            {
                if (nt != null && nt.Dfa == null)
                {
                    throw new Exception(string.Format("Nonterminal [{0}] not defined", nt.Name));
                }
            }

            // Fail-safe recovery is switched off for the first-set pass below.
            tc.UseFailSafeRecovery = false;
            foreach (NonTerminal nt in this.GrammarPrimitives.NonTerminals)
            {
                if (nt != null)
                {
                    // The constructor is reset to this nonterminal and prompted with empty text at
                    // offset 0; the tokens it offers become the nonterminal's FirstSet.
                    tc.Reset(nt.GrammarElementID);
                    Set<int> firstSet = new Set<int>(tc.Prompt("", 0));
                    nt.FirstSet = firstSet;
                }
            }

            // From here on, IDs are read from the parsed nonterminals by their lowercase names.
            ScriptNT = gp.Nonterminals("script").GrammarElementID;
            ScalarDataTypeNT = gp.Nonterminals("scalardatatype").GrammarElementID;

            SingleSelectStatementNT = gp.Nonterminals("singleselectstatement").GrammarElementID;
            DBTableNT = gp.Nonterminals("dbtable").GrammarElementID;
            DeleteStatementNT = gp.Nonterminals("deletestatement").GrammarElementID;
            UpdateNormalNT = gp.Nonterminals("updatenormal").GrammarElementID;


            SearchConditionNT = gp.Nonterminals("searchcondition").GrammarElementID;
            CreateProcedureNT = gp.Nonterminals("createprocedurebody").GrammarElementID;
            CreateFunctionNT = gp.Nonterminals("createfunctionbody").GrammarElementID;
            CreateProcParamNT = gp.Nonterminals("createprocedureparamdefinition").GrammarElementID;
            CreateFunctionParamNT = gp.Nonterminals("createfunctionparameterdef").GrammarElementID;
            DeclareColumnDefinitionNT = gp.Nonterminals("declare_column_definition").GrammarElementID;
            CreateTableNT = gp.Nonterminals("createtable").GrammarElementID;
            IntoClauseNT = gp.Nonterminals("intoclause").GrammarElementID;
            OnlyStatementNT = gp.Nonterminals("onlystatement").GrammarElementID;
            SqlStatementNT = gp.Nonterminals("sqlstatement").GrammarElementID;

            // mergestatement is looked up only for 2008, and commontableexpression only for 2005
            // and 2008; the other versions store -1.
            MergeStatementNT = serverType == ServerType.SqlServer2008 ? gp.Nonterminals("mergestatement").GrammarElementID : -1;
            CteNT = serverType == ServerType.SqlServer2005 || serverType == ServerType.SqlServer2008 ? gp.Nonterminals("commontableexpression").GrammarElementID : -1;

            // Negated positions in the obsolete Nonterminals list, not GrammarElementIDs.
            SelectNT = -Nonterminals.IndexOf("selectstatement");
            BatchNT = -Nonterminals.IndexOf("batch");
            DeclaredItemNT = -Nonterminals.IndexOf("declareditem");
            SingleSelectNT = -Nonterminals.IndexOf("singleselectstatement");
            FunctionParameterNT = -Nonterminals.IndexOf("createfunctionparameterdef");
            TBVAliasDefinition = -Nonterminals.IndexOf("tbvaliasdefinition");
            TBVAliasReference = -Nonterminals.IndexOf("tbvaliasreference");
            ColumnAliasNT = -Nonterminals.IndexOf("columnalias");

            #region Placeholders
            // Each placeholder gets IsPlaceholder, an IdLevel and the SqlPromptObjectType kinds it
            // accepts. The IdLevel values in this block are 0 for variables, collations and
            // servers, and 1 for databases. They are 2 for schemas, 3 for schema-level objects,
            // aliases, principals and tablevariable, and 4 for columns, statistics and indexes.
            gp.Nonterminals("parameternamevar").IsPlaceholder = true;
            gp.Nonterminals("parameternamevar").IdLevel = 0;
            gp.Nonterminals("parameternamevar").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.ScriptVariable };

            gp.Nonterminals("anyvariable").IsPlaceholder = true;
            gp.Nonterminals("anyvariable").IdLevel = 0;
            gp.Nonterminals("anyvariable").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.ScalarVariable, SqlPromptObjectType.TableValuedVariable };

            gp.Nonterminals("localvariablename").IsPlaceholder = true;
            gp.Nonterminals("localvariablename").IdLevel = 0;
            gp.Nonterminals("localvariablename").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.ScalarVariable, SqlPromptObjectType.ScriptVariable, SqlPromptObjectType.TableValuedVariable };

            gp.Nonterminals("scalarvariablename").IsPlaceholder = true;
            gp.Nonterminals("scalarvariablename").IdLevel = 0;
            gp.Nonterminals("scalarvariablename").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.ScalarVariable, SqlPromptObjectType.ScriptVariable };

            gp.Nonterminals("tablevariable").IsPlaceholder = true;
            // tablevariable uses level 3 like schema-level objects, while the other variable
            // placeholders above use 0.
            gp.Nonterminals("tablevariable").IdLevel = 3;
            gp.Nonterminals("tablevariable").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.TableValuedVariable };

            gp.Nonterminals("collationname").IsPlaceholder = true;
            gp.Nonterminals("collationname").IdLevel = 0;
            gp.Nonterminals("collationname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Collation };


            gp.Nonterminals("serverlimitedname").IsPlaceholder = true;
            gp.Nonterminals("serverlimitedname").IdLevel = 0;
            gp.Nonterminals("serverlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Server };


            gp.Nonterminals("linkedservername").IsPlaceholder = true;
            gp.Nonterminals("linkedservername").IdLevel = 0;
            gp.Nonterminals("linkedservername").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.LinkedServer };



            gp.Nonterminals("databaselimitedname").IsPlaceholder = true;
            gp.Nonterminals("databaselimitedname").IdLevel = 1;
            gp.Nonterminals("databaselimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Database };



            gp.Nonterminals("schemalimitedname").IsPlaceholder = true;
            gp.Nonterminals("schemalimitedname").IdLevel = 2;
            gp.Nonterminals("schemalimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Schema };



            gp.Nonterminals("objectlimitedname").IsPlaceholder = true;
            gp.Nonterminals("objectlimitedname").IdLevel = 3;
            // Accepts the widest set of kinds here: tables, views, stored procedures, both
            // function kinds and data types.
            gp.Nonterminals("objectlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Table, SqlPromptObjectType.View, SqlPromptObjectType.StoredProcedure, SqlPromptObjectType.ScalarFunction, SqlPromptObjectType.TableValuedFunction, SqlPromptObjectType.SystemOrUserDefinedDataType };

            gp.Nonterminals("tableorviewlimitedname").IsPlaceholder = true;
            gp.Nonterminals("tableorviewlimitedname").IdLevel = 3;
            gp.Nonterminals("tableorviewlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Table, SqlPromptObjectType.View, SqlPromptObjectType.TableValuedFunction };

            gp.Nonterminals("objectoralias").IsPlaceholder = true;
            gp.Nonterminals("objectoralias").IdLevel = 3;
            // Same as tableorviewlimitedname below plus TableAlias.
            gp.Nonterminals("objectoralias").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Table, SqlPromptObjectType.View, SqlPromptObjectType.TableValuedFunction, SqlPromptObjectType.TableAlias };

            gp.Nonterminals("tablelimitedname").IsPlaceholder = true;
            gp.Nonterminals("tablelimitedname").IdLevel = 3;
            gp.Nonterminals("tablelimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Table };

            gp.Nonterminals("viewlimitedname").IsPlaceholder = true;
            gp.Nonterminals("viewlimitedname").IdLevel = 3;
            gp.Nonterminals("viewlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.View };


            gp.Nonterminals("scalarfunctionlimitedname").IsPlaceholder = true;
            gp.Nonterminals("scalarfunctionlimitedname").IdLevel = 3;
            gp.Nonterminals("scalarfunctionlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.ScalarFunction };


            gp.Nonterminals("tablefunctionlimitedname").IsPlaceholder = true;
            gp.Nonterminals("tablefunctionlimitedname").IdLevel = 3;
            gp.Nonterminals("tablefunctionlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.TableValuedFunction };


            gp.Nonterminals("functionlimitedname").IsPlaceholder = true;
            gp.Nonterminals("functionlimitedname").IdLevel = 3;
            gp.Nonterminals("functionlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.ScalarFunction, SqlPromptObjectType.TableValuedFunction };


            gp.Nonterminals("procedurelimitedname").IsPlaceholder = true;
            gp.Nonterminals("procedurelimitedname").IdLevel = 3;
            gp.Nonterminals("procedurelimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.StoredProcedure };


            gp.Nonterminals("procedureorfunctionlimitedname").IsPlaceholder = true;
            gp.Nonterminals("procedureorfunctionlimitedname").IdLevel = 3;
            // Combines stored procedures with scalar functions only; table-valued functions are
            // not included.
            gp.Nonterminals("procedureorfunctionlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.StoredProcedure, SqlPromptObjectType.ScalarFunction };



            gp.Nonterminals("datatypelimitedname").IsPlaceholder = true;
            gp.Nonterminals("datatypelimitedname").IdLevel = 3;
            gp.Nonterminals("datatypelimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.SystemOrUserDefinedDataType };


            gp.Nonterminals("rulelimitedname").IsPlaceholder = true;
            gp.Nonterminals("rulelimitedname").IdLevel = 3;
            gp.Nonterminals("rulelimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Rule };


            gp.Nonterminals("triggerlimitedname").IsPlaceholder = true;
            gp.Nonterminals("triggerlimitedname").IdLevel = 3;
            gp.Nonterminals("triggerlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.DMLTrigger };


            gp.Nonterminals("defaultlimitedname").IsPlaceholder = true;
            gp.Nonterminals("defaultlimitedname").IdLevel = 3;
            gp.Nonterminals("defaultlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Default };


            // tbvaliasreference is both a placeholder here and the source of the negated
            // TBVAliasReference ID above.
            gp.Nonterminals("tbvaliasreference").IsPlaceholder = true;
            gp.Nonterminals("tbvaliasreference").IdLevel = 3;
            gp.Nonterminals("tbvaliasreference").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.TableAlias };


            gp.Nonterminals("colcoltableuserdeffunction").IsPlaceholder = true;
            gp.Nonterminals("colcoltableuserdeffunction").IdLevel = 3;
            gp.Nonterminals("colcoltableuserdeffunction").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.CLRTableValuedFunction };


            gp.Nonterminals("columnlimitedname").IsPlaceholder = true;
            gp.Nonterminals("columnlimitedname").IdLevel = 4;
            gp.Nonterminals("columnlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Column };


            gp.Nonterminals("statisticlimitedname").IsPlaceholder = true;
            gp.Nonterminals("statisticlimitedname").IdLevel = 4;
            gp.Nonterminals("statisticlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.SystemOrUserDefinedStatistic };



            gp.Nonterminals("indexlimitedname").IsPlaceholder = true;
            gp.Nonterminals("indexlimitedname").IdLevel = 4;
            gp.Nonterminals("indexlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.HeapOrIndex };


            gp.Nonterminals("masterscalarfunctionlimitedname").IsPlaceholder = true;
            gp.Nonterminals("masterscalarfunctionlimitedname").IdLevel = 3;
            gp.Nonterminals("masterscalarfunctionlimitedname").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.MasterScalarFunction };


            gp.Nonterminals("databaseprincipal").IsPlaceholder = true;
            gp.Nonterminals("databaseprincipal").IdLevel = 3;
            // Offers both roles and users at level 3.
            gp.Nonterminals("databaseprincipal").ObjectTypes = new SqlPromptObjectType[] { SqlPromptObjectType.Role, SqlPromptObjectType.User };

            #endregion Placeholders


            #region Recoverers

            // Recoverers wrap nonterminal objects that already exist, so they can only be attached
            // after parsing. singleselectstatement and updatenormal get clause-based recoverers,
            // and selectlist a comma-list one. The statement-level nonterminals share
            // GotoToNextRecoverer.
            var ss = gp.Nonterminals("singleselectstatement");
            ss.Recoverer = new SelectClausesRecoverer(ss);

            var fs = gp.Nonterminals("firststatement");
            fs.Recoverer = new GotoToNextRecoverer(fs);

            var ss2 = gp.Nonterminals("sqlstatement");
            ss2.Recoverer = new GotoToNextRecoverer(ss2);

            var os = gp.Nonterminals("onlystatement");
            os.Recoverer = new GotoToNextRecoverer(os);

            var selstatement = gp.Nonterminals("selectstatement");
            selstatement.Recoverer = new GotoToNextRecoverer(selstatement);

            var updnr = gp.Nonterminals("updatenormal");

            // The index list passed to UpdateClausesRecoverer differs between SqlServer2000 and
            // the later grammars.
            updnr.Recoverer = serverType == ServerType.SqlServer2000
                ? new UpdateClausesRecoverer(new[] { 2, 3, 4, 5 })
                : new UpdateClausesRecoverer(new[] { 4, 6, 8 });


            var sl = gp.Nonterminals("selectlist");
            sl.Recoverer = new CommaListRecoverer(sl);

            #endregion


            #region Built-in functions

            // Every built-in function for this server type is kept as a candidate. Dictionary.Add
            // throws ArgumentException if two registered functions map to the same token, for
            // example a name present in both the scalar and the table-valued list.
            foreach (var func in BuiltInFunctionSource.GetScalarFunctions(this.serverType))
            {
                _builtInScalarFunctions.Add(func);
                if (Tokens.NamesToValues.ContainsKey(func.Name))
                {
                    BuiltInIds.Add(Tokens.NamesToValues[func.Name], true);
                }
            }

            foreach (var func in BuiltInFunctionSource.GetTableValuedFunctions(this.serverType))
            {
                _builtInTableValuedFunctions.Add(func);
                if (Tokens.NamesToValues.ContainsKey(func.Name))
                {
                    BuiltInIds.Add(Tokens.NamesToValues[func.Name], false);
                }
            }
            #endregion
        }

        /// <summary>
        /// Always starts from the SqlServer2000 resource and layers deltas on top. 2005 appends the
        /// 2005 delta; 2008 appends the 2005 delta and then the 2008 delta, so later rules follow
        /// earlier ones in the text. For SqlServer2000 the base text is returned unchanged.
        /// </summary>
        private string GetGrammarText(ServerType stype)
        {
            Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();

            // The enum value formats as its name, giving a resource name ending in
            // SqlServer2000.txt.
            var grammarFilename = "ZalriLio.SqlPrompt.Parser.SqlGrammar." + ServerType.SqlServer2000 + ".txt";

            Tokens = SqlTokens.GetTokens(stype);

            string grammarText = "";
            // GetManifestResourceStream returns null for a missing resource, and the StreamReader
            // constructor then throws ArgumentNullException.
            using (StreamReader textStreamReader = new StreamReader(thisExe.GetManifestResourceStream(grammarFilename)))
            {
                grammarText = textStreamReader.ReadToEnd();
            }

            if (stype == ServerType.SqlServer2005)
            {
                grammarText = AddGrammarChanges(thisExe, grammarText, ServerType.SqlServer2005);
            }

            if (stype == ServerType.SqlServer2008)
            {

                grammarText = AddGrammarChanges(thisExe, grammarText, ServerType.SqlServer2005);
                grammarText = AddGrammarChanges(thisExe, grammarText, ServerType.SqlServer2008);
            }

            return grammarText;
        }

        /// <summary>
        /// Appends one version delta from the embedded resources to the accumulated grammar text
        /// and returns the combined string.
        /// </summary>
        string AddGrammarChanges(Assembly thisExe, string main, ServerType stype)
        {
            string grammarText;

            var filename2 = "ZalriLio.SqlPrompt.Parser.SqlGrammar." + stype + ".txt";

            using (StreamReader textStreamReader = new StreamReader(thisExe.GetManifestResourceStream(filename2)))
            {
                grammarText = textStreamReader.ReadToEnd();
            }

            // Everything up to and including the first semicolon of the delta is dropped. For a
            // delta reading "X;rules", only "rules" is appended; with no semicolon IndexOf gives
            // -1, first becomes 0 and the whole delta is appended.
            int first = grammarText.IndexOf(';') + 1;
            main += grammarText.Substring(first, grammarText.Length - first);
            return main;
        }


        /// <summary>
        /// Removes square-bracket quoting from an identifier. Null or empty input gives an empty
        /// string; a single character has any bracket trimmed, so "[" becomes empty.
        /// </summary>
        public static string UnEscapeIdentifier(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            else if (s.Length < 2)
            {
                return s.Trim(new[] { '[', ']' });
            }
            else if (s.StartsWith("["))
            {
                // With both brackets, "[a]]b]" gives the substring "a]]b", and the doubled bracket
                // collapses to "a]b". Without a closing bracket, "[abc" keeps everything after the
                // opening one. Trailing spaces inside the brackets are then dropped.
                bool matchedBrackets = s.EndsWith("]");
                return s.Substring(1, matchedBrackets ? s.Length - 2 : s.Length - 1).Replace("]]", "]").TrimEnd(' ');
            }

            // Names not starting with a bracket are returned as given, so "abc]" stays unchanged.
            return s;
        }

        /// <summary>
        /// A new CandidateCompleter wrapping this grammar is created on every read.
        /// </summary>
        public ICandidateCompleter Completer
        {
            get { return new CandidateCompleter(this); }
        }

        /// <summary>
        /// Forwards the int-keyed data types to BindTypes, which types the built-in function
        /// candidates.
        /// </summary>
        public void HandleTypes(IDictionary<int, IDataType> dataTypes)
        {
            this.BindTypes(dataTypes);

        }

        /// <summary>
        /// Returns the same list instance the constructor filled, so any change a caller makes is
        /// seen by every user of the cached grammar.
        /// </summary>
        public CandList<IScalarFunctionCandidate> BuiltInScalarFunctions
        {
            get { return _builtInScalarFunctions; }
        }

        public CandList<ITableValuedFunctionCandidate> BuiltInTableValuedFunctions
        {
            get { return _builtInTableValuedFunctions; }
        }

        /// <summary>
        /// Casts every candidate in both lists to BuiltInFunctionCandidateBase before calling Bind;
        /// a candidate of any other type raises InvalidCastException here.
        /// </summary>
        private void BindTypes(IDictionary<int, IDataType> dataTypes)
        {



            foreach (IScalarFunctionCandidate funcCandidate in _builtInScalarFunctions)
            {
                var cand = (BuiltInFunctions.BuiltInFunctionCandidateBase)funcCandidate;
                cand.Bind(dataTypes);

            }

            foreach (ITableValuedFunctionCandidate funcCandidate in _builtInTableValuedFunctions)
            {

                var cand = (BuiltInFunctions.BuiltInFunctionCandidateBase)funcCandidate;

                cand.Bind(dataTypes);
            }
        }

        /// <summary>
        /// Returns the grammar for a supported server type and builds it on the first request; any
        /// other server type throws NotImplementedException before the lock is taken.
        /// </summary>
        public static SqlGrammar GetGrammar(ServerType serverType)
        {
            if (serverType != ServerType.SqlServer2000 && serverType != ServerType.SqlServer2005 &&
                serverType != ServerType.SqlServer2008)
            {
                throw new NotImplementedException();
            }
            // Construction runs inside the lock, so concurrent first requests wait and then
            // receive the same cached instance. If the constructor throws, nothing is cached and
            // the next call tries again.
            lock (grammars)
            {
                SqlGrammar result;

                if (grammars.TryGetValue(serverType, out result))
                {
                    return result;
                }
                result = new SqlGrammar(serverType);
                grammars.Add(serverType, result);
                return result;
            }

        }
        /// <summary>
        /// Set once in the constructor, before the grammar text is loaded.
        /// </summary>
        private readonly ServerType serverType;
        public ServerType ServerType
        {
            get { return serverType; }
        }

        /// <summary>
        /// Static cache keyed by server type, shared by all callers and guarded by locking on the
        /// dictionary itself in GetGrammar.
        /// </summary>
        private static readonly IDictionary<ServerType, SqlGrammar> grammars = new Dictionary<ServerType, SqlGrammar>();

        public static SqlGrammar Load(string filename)
        {

            return null;
        }




        public void Save(string filename)
        {



        }



    }
}
