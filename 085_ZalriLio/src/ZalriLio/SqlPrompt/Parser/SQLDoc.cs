/*
 * Declares the contracts of a SQL prompt parser as interfaces and enums only, with no behaviour.
 * By their signatures, a lexer hands out tokens that carry start and end positions. A parser turns
 * a source string and a caret offset into candidate suggestions and a tree of nodes. Collectors,
 * contributors, scopes and alias scopes carry candidates, and grammar transitions step on node
 * types or token IDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.Shared.Utils.Collections;

/// <summary>
/// Declared outside any namespace, as is the next interface. A collector is asked per object type
/// whether it collects that type, and takes runtime candidate sources until StopCollecting is
/// called.
/// </summary>
internal interface ICandidateCollector {
    bool CollectsType(SqlPromptObjectType type);
    void RegisterSource(IRuntimeCandidateSource source);
    void StopCollecting();
}

internal interface ICandidateContributor {
    /// <summary>
    /// Each candidate comes paired with its rank, so one call can yield promoted and regular
    /// candidates together.
    /// </summary>
    IEnumerable<Pair<ICandidate, ContributionRank>> ContributeCandidates(string filter, SqlTree tree,
                                                                         bool caseSensitive);
}

namespace ZalriLio.SqlPrompt.Parser {
    /// <summary>
    /// Promoted is the first member, so it is also the default value of an uninitialised
    /// ContributionRank.
    /// </summary>
    public enum ContributionRank {
        Promoted,
        Regular
    }

    public interface IDbTable : ITableDataType {
        ITableDataType InnerTableDataType { get; }
    }

    /// <summary>
    /// Loc must be IComparable so that token Start and End positions can be ordered against each
    /// other.
    /// </summary>
    public interface ILexer<Loc, IDType> where Loc : IComparable<Loc> {
        /// <summary>
        /// Resets the state of the tokenizer
        /// </summary>
        void Reset();

        IToken<Loc, IDType> Current { get; }

        /// <summary>
        /// GetNext reports through its bool whether another token was produced, and Current exposes
        /// that token.
        /// </summary>
        bool GetNext();

        /// <summary>
        /// Prepares the lexer to work on the source string (hopefully containing a SQL command)
        /// </summary>
        /// <param name="source">SQL source code string</param>
        void SetSource(string source, int startingshift);

        void SetSource(Stream source);

        ServerType ServerType { get; }
    }

    public interface INameOverrideContainer {
        void AddNameOverride(string columnName);
    }

    public interface IObjectResolver {
        bool HasValidNameAndType();
    }

    public interface IParserCandidateSuggestions {
        IndexedParameterPromptInfo ParameterInfo { get; }
        IList<ICandidate> Candidates { get; }
        IList<ICandidate> PromotedCandidates { get; }
        IList<IColumnCandidate> Columns { get; }
        IDictionary<SqlPromptObjectType, IBasicTreeNode> CompletionNodes { get; }
        string Filter { get; }
        IDatabaseCandidate Database { get; }
        bool SuppressAutoPopUp { get; }
        int Offset { get; }
        IToken<int, int> Token { get; set; }
    }

    public interface IParserFeedback {
        int StatementCompleted { get; set; }
    }

    public interface IRuntimeCandidateSource {
        ICandidate GetCandidate();
    }

    public interface ISqlParser {
        /// <summary>
        /// GetCandidateList combines a source, an offset, a starting shift and case sensitivity
        /// into one suggestions object.
        /// </summary>
        IParserCandidateSuggestions GetCandidateList(string source, int offset, int startingshift,
                                                     bool caseSensitive);

        bool Parse(string source);

        /// <summary>
        /// This overload hands back the filter text, database and lexer token through out
        /// parameters rather than a return value.
        /// </summary>
        void Parse(string source, int offset, int startingShift, out string filter, out IDatabaseCandidate db,
                   out IToken<int, int> lexerToken);

        void Parse(string source, int offset, out ITreeNode node);
        bool UseErrorRecovery { get; set; }
        IList<int> Errors { get; }
        IList<ErrorNode> Err { get; }
        string ParseError { get; }
        IDatabaseCandidate DefaultDatabase { get; set; }
        IStack<SqlTree> PromptingStack { get; }
    }

    public interface IToken<Loc, IDType> where Loc : IComparable<Loc> {
        string Text { get; }
        IDType TokenID { get; }

        Loc Start { get; }
        Loc End { get; }

        IDictionary<string, object> PropertyList { get; }

        IDType AnyTokenID { get; }

        IToken<Loc, IDType> SkipToken { get; }

        /// <summary>
        /// Shift takes an int delta whatever Loc is, so callers move token positions by plain
        /// integer amounts.
        /// </summary>
        void Shift(int delta);
    }

    /// <summary>
    /// A node is linked both ways: through Parent and Sibling references and through its Children
    /// list with a separate LastChild.
    /// </summary>
    public interface ITreeNode : IEquatable<ITreeNode>, IBasicTreeNode {
        #region Information on Tree Structure

        ITreeNode Sibling { get; set; }
        ITreeNode Parent { get; set; }
        IList<ITreeNode> Children { get; }
        ITreeNode LastChild { get; set; }

        #endregion

        #region Utility

        int ParentState { get; set; } // the (Shift, Goto Right state) between the current node and the parent node
        object Data { get; set; }
        int Length { get; set; }

        #endregion

        #region functions

        IEnumerable<T> Walk<T>() where T : class;

        IEnumerable<ITreeNode> AllNodes();

        bool IsInside(int offset);

        int Depth();
        ITreeNode ChildByName(string name);
        void WireUp();

        #endregion
    }
}

namespace ZalriLio.SqlPrompt.Parser.CustomNodes {
    public interface IScopeContributor {
        void AddCandidate(ICandidate candidate);
        ICandidateCollection Candidates { get; }
        bool HasCandidatesOfType(SqlPromptObjectType type);
    }
}

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes {
    public interface IAliasScope {
        void AddAlias(string name, Parser_Candidates.TBVAliasCandidate cand);
        ICandidate FindTBVAlias(string name);
        ICandidate FindScopeColumn(string name);
        IEnumerable<ICandidate> Aliases { get; }
        // used to check if the user has already defined an alias, so a prompt shouldn't be shown for a new one
        IDictionary<string, ICandidate> DefinedAliases { get; }
    }
}

namespace ZalriLio.SqlPrompt.Parser.GrammarPrimitives {
    public interface IErrorRecoverer {
        /// <summary>
        /// Maps the current parser state to the states that recovery may move to.
        /// </summary>
        IEnumerable<int> RecoveryStates(int currentState);
    }

    public interface ITransition : IEquatable<ITransition> {
        bool CanStep(int nodeType);
        int GrammarElementID { get; } // node type or Token ID
    }
}
namespace ZalriLio.SqlPrompt.Parser.GrammarProcessor {
    /// <summary>
    /// These numbers are explicit. maxParseToken sits at int.MaxValue, above every other member.
    /// </summary>
    public enum Tokens {
        EOF = 0,

        rbracket = 1,
        lbracket = 2,
        symbol = 3,
        or = 4,
        star = 5,
        col = 6,
        plus = 7,
        semicol = 8,
        term = 9,
        nonterm = 10,
        qmark = 11,
        maxParseToken = int.MaxValue,
    }
}

namespace ZalriLio.SqlPrompt.Parser.Lexer {
    /// <summary>
    /// Shares the name Tokens with the grammar-processor enum, so code that imports both namespaces
    /// must qualify it. Here only EOF and the int.MaxValue bound are defined.
    /// </summary>
    public enum Tokens {
        EOF = 0,
        maxParseToken = int.MaxValue
    }
}
