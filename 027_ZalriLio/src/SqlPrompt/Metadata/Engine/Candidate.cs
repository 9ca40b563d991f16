/*
 * Declares two interfaces used for completion. ISqlGrammar holds built-in function lookups keyed
 * by name, the server version and a token table, and it takes the data types to handle.
 * ICandidateCompleter turns a candidate of a given kind plus an ICompletionContext into an
 * IndexedCompletionFragment. It also produces qualified names, escaped names and laid-out SQL as
 * plain strings.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;

namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    public interface ISqlGrammar
    {
        void HandleTypes(IEnumerable<IDataType> dataTypes);
        /// <summary>
        /// Scalar and table-valued built-ins map a name to one candidate. CLR built-ins instead map
        /// a name to an ICandidateCollection, so one name can stand for several candidates.
        /// </summary>
        Dictionary<string, ICandidate> BuiltInScalarFunctions { get; }
        Dictionary<string, ICandidate> BuiltInTableValuedFunctions { get; }
        Dictionary<string, ICandidateCollection> BuiltInClrFunctions { get; }
        ServerVersion ServerVersion { get; }
        ISqlTokens Tokens { get; }
        /// <summary>
        /// Answers by name only and returns no candidate. Use the dictionaries above to get the
        /// candidate itself.
        /// </summary>
        bool IsBuiltInFunction(string functionName);
    };

    public interface ICandidateCompleter
    {
        /// <summary>
        /// Settable, so the naming strategy can be replaced on an existing completer.
        /// </summary>
        INamingStrategy NamingStrategy { get; set; }

        IndexedCompletionFragment CompleteStoredProcedure(IStoredProcedureCandidate candidate,
                                                          ICompletionContext context);

        IndexedCompletionFragment CompleteScalarFunction(IScalarFunctionCandidate candidate, ICompletionContext context);
        IndexedCompletionFragment CompleteClrFunction(IBuiltInClrFunctionCandidate candidate, ICompletionContext context);

        IndexedCompletionFragment CompleteTableValuedFunction(ITableValuedFunctionCandidate candidate,
                                                              ICompletionContext context);

        /// <summary>
        /// CompleteTable takes an ITableDataType, whereas CompleteTableVariable takes an
        /// ITableCandidate, so the two are not interchangeable for the same object.
        /// </summary>
        IndexedCompletionFragment CompleteTable(ITableDataType candidate, ICompletionContext context);

        IndexedCompletionFragment CompleteTableVariable(ITableCandidate candidate, ICompletionContext context);
        IndexedCompletionFragment CompleteDataType(IDbObject dataType, ICompletionContext context);
        IndexedCompletionFragment CompleteKeyword(ICandidate keywordCandidate, ICompletionContext context);
        IndexedCompletionFragment CompleteIndex(IIndexCandidate indexCandidate, ICompletionContext context);

        /// <summary>
        /// Unlike most Complete methods, the two trigger completions take a fragment that is
        /// already built and return a fragment. A caller builds the base fragment first and then
        /// passes it in.
        /// </summary>
        IndexedCompletionFragment CompleteEnableDdlTrigger(ICompletionContext context,
                                                           IndexedCompletionFragment baseFragment);

        IndexedCompletionFragment CompleteEnableDmlTrigger(ICompletionContext context,
                                                           IndexedCompletionFragment getCompletionFragment,
                                                           ITriggerCandidate candidate);

        IndexedCompletionFragment CompleteSqlCmdVariable(ISqlCmdVariableCandidate candidate, ICompletionContext context);

        /// <summary>
        /// The script arrives as a Func&lt;string&gt;, so its text is produced only if and when the
        /// implementation invokes the delegate.
        /// </summary>
        IndexedCompletionFragment CompleteAlter(ICompletionContext context, Func<string> getScript, IndexedCompletionFragment baseFragment, string alterNodeName);

        /// <summary>
        /// Returns a string rather than a fragment. candidateToQualifyWith has the same ICandidate
        /// type that INamingStrategy.GetCandidateToQualifyWith returns.
        /// </summary>
        string CompleteQualified(QualificationConfiguration configuration, IDbObject candidate,
                                 ICandidate candidateToQualifyWith);

        /// <summary>
        /// Two adjacent bool parameters are easy to swap by position. Named arguments keep
        /// ignoreNodeQualification and forceQualification apart at call sites.
        /// </summary>
        string CompleteQualifiedColumn(IBasicTreeNode node, IColumnCandidate columnCandidate,
                                       bool ignoreNodeQualification,
                                       bool forceQualification,
                                       IDatabaseCandidate defaultDatabase);

        string GetEscapedName(ICandidate candidate);
        string LayoutSql(string input);
        bool IsQualified(IBasicTreeNode node);
    }

}
