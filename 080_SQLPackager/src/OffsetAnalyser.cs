/*
 * Parses a SQL text with the Analyser base class and records character offsets where nodes of type
 * 12 or 13 end. The constructor registers the instance as its own performer. Analyse stores the
 * text, which CreateTextReader hands to the parser, then starts the background analysis and waits
 * for it. Offsets is therefore complete when Analyse returns. ParserError answers
 * IgnoreAndContinue, so parse errors do not stop the walk.
 */
using System;
using System.Collections.Generic;
using antlr;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Rewriter.Analysis;
using ZalriLio.DalbeBex.Rewriter.Refactor;
using ZalriLio.DalbeBex.ASTParser.Errors;
using System.IO;

class OffsetAnalyser : Analyser<Element>, IAnalysisDelegate, IAnalysisPerformer<Element>
{
    string text;
    /// <summary>
    /// Offsets accumulate across Analyse calls; nothing in this class clears the list, and Reset is
    /// empty.
    /// </summary>
    readonly IList<int> offsets = new List<int>(1024);

    public OffsetAnalyser()
    {
        AddPerformer(this);
    }

    public IList<int> Offsets
    {
        get { return offsets; }
    }
    #region IAnalysisPerformer<Element> Members

    public void GoBlock()
    {
    }

    public bool EnterNode(Element node, AnalysisProvider<Element> provider)
    {
        return node.Type == 12;
    }

    public bool ContinueAfterAst(Element statement)
    {
        return true;
    }

    public void ApplyPropertiesToAST(Element statement)
    {
        
    }

    public void VisitNode(Element node, AnalysisProvider<Element> provider)
    {
        
    }

    /// <summary>
    /// Nodes with a negative TreeEnd add nothing. A type 13 node adds its end offset. A type 12
    /// node adds its end and the position four characters later, so TreeEnd 100 adds 100 and 104.
    /// </summary>
    public void ExitNode(Element node, AnalysisProvider<Element> provider)
    {
        if (node.TreeEnd < 0)
            return;

        if (node.Type == 13)
            Offsets.Add(node.TreeEnd);

        else if (node.Type == 12)
        {
            Offsets.Add(node.TreeEnd);
            Offsets.Add(node.TreeEnd + 4);
        }
    }

    #endregion

    #region IAnalysisDelegate Members

    public void Reset()
    {
        
    }

    public TextReader CreateTextReader()
    {
        return new StringReader(text);
    }

    public ErrorAction ParserError(Element errorAst, ICollection<Error> errors)
    {
        return ErrorAction.IgnoreAndContinue;
    }

    public void ParserException(ANTLRException exception)
    {

    }

    public void CancelRefactoring()
    {
    }

    public void FinishedAnalysis()
    {
    }

    public void Analyse(string sql)
    {
        text = sql;
        StartAnalysisInBackground(this);
        WaitForBackgroundThread();
    }

    #endregion

}
