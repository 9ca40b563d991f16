/*
 * Records parsed elements that the reader does not handle. Each one is logged and turned into an
 * IgnoredStatement parser message for post-processing, tagged with the source file, the element's
 * line and the text of that line.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
    /// <summary>
    /// Allows an element to be identified and registered as being ignored,
    /// storing a message about the ignored element too.
    /// </summary>
    sealed class NodeIgnorer
    {
        readonly FileInfo m_FileInfo;
        readonly LazyFileContents m_FileContents;
        readonly IWriteOnlyPostProcessing m_PostProcessing;

        public NodeIgnorer(FileInfo fileInfo, LazyFileContents fileContents, IWriteOnlyPostProcessing postProcessing)
        {
            m_FileInfo = fileInfo;
            m_FileContents = fileContents;
            m_PostProcessing = postProcessing;
        }

        /// <summary>
        /// Can be called once per unhandled element, and each call adds one message, so repeated
        /// elements give repeated messages.
        /// </summary>
        public void IgnoreNode(Element currentNode)
        {
            EngineLogger.Parser.LogInformation("Unhandled node type {0} ({1})", currentNode.Type, currentNode);

            // The quoted line is found in the lazily loaded file contents from both the element's
            // line number and its TreeStart offset.
            ParserMessage parserMessage = new ParserMessage(ParserMessageType.IgnoredStatement, m_FileInfo,
                                                    currentNode.Line, m_FileContents.GetLineContaining(currentNode.Line, currentNode.TreeStart), null);
            m_PostProcessing.AddParserMessage(parserMessage);
        }
    }
}
