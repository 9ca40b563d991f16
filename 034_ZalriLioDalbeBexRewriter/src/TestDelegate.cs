/*
 * Serves the refactoring and analysis callbacks from one in-memory script string and rebuilds the
 * rewritten text by splicing each replacement between the untouched spans. Properties that one
 * statement passes on to its siblings are applied to the next statement, until GoBlock clears
 * them. All parser errors are ignored, and Result holds the full text only after
 * FinishedRefactoring.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Rewriter.Analysis;
using ZalriLio.DalbeBex.Rewriter.Refactor;
using System.Text;

namespace ZalriLio.DalbeBex.Rewriter
{
    sealed class TestDelegate : IRefactoringDelegate, IAnalysisDelegate
    {
        private string m_Script;
        private StringBuilder m_Rewritten;
        private string m_Result;
        /// <summary>
        /// Index in m_Script just past the last replaced span; everything before it is already
        /// copied into m_Rewritten.
        /// </summary>
        private int m_LastRewrite;
        private ICollection<PropertyWithData> m_SiblingProperties;

        public TestDelegate(string script)
        {
            m_Script = script;
            m_Rewritten = new StringBuilder(m_Script.Length);
        }

        public string Result { get { return m_Result; } }
        public IResolver Resolver { get; set; }

        #region IRefactoringDelegate Members

        /// <summary>
        /// Without this, the first statement of a new block would inherit properties from the
        /// previous block's last statement.
        /// </summary>
        public void GoBlock() { m_SiblingProperties = null; }

        public TextReader CreateTextReader()
        {
            return new StringReader(m_Script);
        }

        public TextReader CreatePartialReader(int start, int length)
        {
            var text = m_Script.Substring(start, length);
            return new StringReader(text);
        }

        public void ApplyPropertiesToAST(Element statement)
        {
            // Sibling properties go on first and the resolver last, and the statement's own
            // sibling properties are captured only after both, for the next call.
            if (m_SiblingProperties != null)
            {
                foreach (var siblingProperty in m_SiblingProperties)
                {
                    statement.ApplyProperty(siblingProperty.Property, siblingProperty.Axis, siblingProperty.Conflict, siblingProperty.Value);
                }
            }
            statement.SetDefaultProperties(true);

            if (Resolver != null) statement.ApplyProperty(ResolverProperty.Value, PropertyAxis.Block, PropertyConflict.Uncontested, Resolver);

            m_SiblingProperties = statement.PropertiesForSiblings();
        }

        /// <summary>
        /// Calls must come in increasing, non-overlapping order, since a start below m_LastRewrite
        /// gives Append a negative count. For example, with "abcdef", RewriteSourceText(1, 2, "X")
        /// appends "a" and "X" and moves m_LastRewrite to 3.
        /// </summary>
        public void RewriteSourceText(int start, int length, string replacement)
        {
            m_Rewritten.Append(m_Script, m_LastRewrite, start - m_LastRewrite);
            m_Rewritten.Append(replacement);
            m_LastRewrite = start + length;
        }

        public ErrorAction ParserError(Element errorAST, ICollection<ASTParser.Errors.Error> errors)
        {
            return ErrorAction.IgnoreAndContinue;
        }

        [Obsolete("This doesn't seem to ever be called.  Is anybody using this?  Please email support@vendor.example if you are.")]
        public void ParserException(global::antlr.ANTLRException exception)
        {
        }

        public void CancelRefactoring()
        {
        }

        public bool ContinueAfterAst(Element ast)
        {
            return true;
        }

        public void FinishedRefactoring()
        {
            // Copies the tail after the last rewrite, so "abcdef" with the rewrite above ends as
            // "aXdef". Both buffers are dropped, so the instance cannot be used again.
            m_Rewritten.Append(m_Script, m_LastRewrite, m_Script.Length - m_LastRewrite);
            m_Script = null;

            m_Result = m_Rewritten.ToString();
            m_Rewritten = null;
        }
        #endregion

        #region IAnalysisDelegate Members

        /// <summary>
        /// Drops the buffers without setting Result.
        /// </summary>
        public void FinishedAnalysis()
        {
            m_Script = null;
            m_Rewritten = null;
        }
        #endregion
	}
}
