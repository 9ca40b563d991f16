/*
 * Collects INSERT and UPDATE statements from a parsed script tree so that one insert and the
 * updates that follow it can be handed out at a time. EnterNode admits File and Batch nodes,
 * VisitNode starts a sibling walk from each File node, and TraverseNode dispatches insert, update,
 * updatetext and string-statement nodes; string literals are reparsed with
 * SQLDataCompareStringAnaylser. The first insert found becomes CurrentInsert, later inserts are
 * queued with a rising Tag, and updates are filed under the most recently queued insert's Tag, or
 * go to CurrentUpdates when nothing is queued. ResetSavedStates promotes the oldest queued insert
 * together with its filed updates, and NeedRunParse reports when no current insert is held.
 */
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.Rewriter.Analysis;
using Insert = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.Insert;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    internal class SQLDataCompareScriptAnalysis : IAnalysisPerformer<Element>
    {
        /// <summary>
        /// Token type numbers compared against Element.Type by EnterNode, VisitNode and the switch
        /// in TraverseNode.
        /// </summary>
        private const int BatchNodeType = 12;
        private const int FileNodeType = 13;
        private const int StringStatementNodeType = 253;
        private const int InsertNodeType = 532;
        private const int UpdateNodeType = 541;
        private const int UpdateTextNodeType = 547;

        /// <summary>
        /// Set by the first AddInsertStatement after construction or Reset; after that it changes
        /// only through ResetSavedStates or Reset.
        /// </summary>
        Insert m_CurrentInsert;
        /// <summary>
        /// Only ever incremented, so each queued insert gets a distinct Tag that keys
        /// m_SavedUpdateStatements.
        /// </summary>
        int m_SavedInsertStatementCount;

        /// <summary>
        /// When the Analyses performer is run it only examines the root node.
        /// Root node in a Script has token type File.
        /// </summary>
        public bool EnterNode(Element node, AnalysisProvider<Element> provider)
        {
            // A File node is entered only when it is the root or sits directly under a Batch; a
            // File nested anywhere else returns false.
            if (node.Type == FileNodeType)
            {
                if (node.Parent == null || node.Parent.Type == BatchNodeType)
                {
                    return true;
                }
            }
            // Batch nodes are entered so that the File nodes beneath them can be reached.
            if (node.Type == BatchNodeType)
            {
                return true;
            }
            return false;
        }

        public void VisitNode(Element node, AnalysisProvider<Element> provider)
        {
            // Only File nodes start a walk; entered Batch nodes do nothing here.
            if (node.Type == FileNodeType)
            {
                TraverseNode(node);
            }
        }

        /// <summary>
        /// Handles node and every later sibling, recursing into File children. The parameter is the
        /// antlr AST type because recursive calls pass the result of getFirstChild.
        /// </summary>
        private void TraverseNode(antlr.collections.AST node)
        {
            if (null == node)
            {
                return;
            }
            var snode = (Element) node;
            // Each sibling is handled on its own: a NullReferenceException while handling one is
            // caught below, and the loop goes on to the next sibling.
            for (; snode != null; snode = snode.getNextSibling())
            {
                try
                {
                    var tokentype = snode.Type;
                    switch (tokentype)
                    {
                        case FileNodeType:
                            // Recursing here means File nodes nested inside File nodes are walked
                            // as well.
                            Element childNode = snode.getFirstChild();
                            if (null != childNode)
                            {
                                TraverseNode(childNode);
                            }
                            break;
                        case StringStatementNodeType:
                            // The literal sits two levels below the string statement; if either
                            // child is missing, the resulting NullReferenceException ends handling
                            // of this sibling only.
                            antlr.collections.AST firstNode = snode.getFirstChild().getFirstChild();
                            var statementString = "";
                            // A concatenated literal is an Operator chain whose LHS is a Constant
                            // and whose RHS is either another Operator or the last Constant. Each
                            // LHS is appended, then the final RHS. Example: Op('INSERT ', Op('INTO
                            // t ', 'VALUES(1)')) gives "INSERT INTO t VALUES(1)".
                            if (firstNode is Operator)
                            {
                                Operator operatorFirstNode = (Operator) firstNode;
                                var operatorNode = new StringBuilder(10000);
                                while (operatorFirstNode != null)
                                {
                                    operatorNode.Append(((Constant) operatorFirstNode.LHS).StringValue);
                                    if (operatorFirstNode.RHS is Operator)
                                    {
                                        operatorFirstNode = (Operator) operatorFirstNode.RHS;
                                    }
                                    else
                                    {
                                        operatorNode.Append(((Constant) operatorFirstNode.RHS).StringValue);
                                        operatorFirstNode = null;
                                    }
                                }
                                statementString = operatorNode.ToString();
                            }
                            else
                            {
                                // A single literal is used directly; any other expression leaves
                                // the string empty, so the node is skipped.
                                var secondNode = snode.getFirstChild().getFirstChild() as Constant;
                                if (secondNode != null)
                                {
                                    statementString = secondNode.StringValue;
                                }
                            }
                            if (!string.IsNullOrEmpty(statementString))
                            {
                                var sqlParser = new SQLDataCompareStringAnaylser(statementString);
                                try
                                {
                                    // Only the first statement in the literal text is read.
                                    var statement = sqlParser.NextDataCompareStatement();
                                    //If the statement (or the associated updates) count are non zero then add to the property bag for later retrieval.
                                    if (statement.Insert != null)
                                    {
                                        // The reparsed insert is given the string statement node's
                                        // tree position, so it points at the statement's place in
                                        // the script.
                                        statement.Insert.TreeStart = snode.TreeStart;
                                        statement.Insert.TreeEnd = snode.TreeEnd;
                                        statement.Insert.TreeLength = snode.TreeLength;
                                        AddInsertStatement(statement.Insert);
                                    }
                                    if (statement.AssociatedUpdates != null && statement.AssociatedUpdates.Count > 0)
                                    {
                                        AddUpdateStatements(statement.AssociatedUpdates);
                                    }
                                }
                                catch (antlr.TokenStreamRecognitionException)
                                {
                                }
                                catch (antlr.ANTLRException)
                                {
                                }
                                finally
                                {
                                    // Parse errors in a literal are swallowed so that one bad
                                    // string does not stop the walk; the parser is disposed
                                    // whether parsing succeeded or failed.
                                    sqlParser.Dispose();
                                }
                            }
                            break;

                        case InsertNodeType:
                            ProcessInsertStatement(snode);
                            break;

                        case UpdateTextNodeType:
                            ProcessUpdateTextStatement(snode);
                            break;

                        case UpdateNodeType:
                            ProcessUpdateStatement(snode);
                            break;
                    }
                }
                catch (System.NullReferenceException)
                {
                    //Ignore child node is null
                }
            }
        }

        /// <summary>
        /// Example: insert A becomes current, then update u1, insert B (Tag 0) and update u2 are
        /// found. This leaves CurrentUpdates = [u1] and saved[0] = [u2], so each update stays with
        /// the insert that precedes it.
        /// </summary>
        private void AddUpdateStatements(IEnumerable<UpdateElement> nlue)
        {
            if (m_SavedInsertStatement.Count > 0)
            {
                int tag = (int) m_SavedInsertStatement[m_SavedInsertStatement.Count - 1].Tag;
                List<UpdateElement> tmp;

                // The first update for a Tag creates its list; later updates for the same Tag are
                // appended to it.
                if (!m_SavedUpdateStatements.TryGetValue(tag, out tmp))
                {
                    tmp = new List<UpdateElement>();
                    m_SavedUpdateStatements.Add(tag, tmp);
                }

                tmp.AddRange(nlue);
            }
            else
            {
                m_CurrentUpdateStatements.AddRange(nlue);
            }
        }

        internal Insert CurrentInsert
        {
            get
            {
                return m_CurrentInsert;
            }
        }

        internal IList<UpdateElement> CurrentUpdates
        {
            get
            {
                return m_CurrentUpdateStatements;
            }
        }

        private readonly List<UpdateElement> m_CurrentUpdateStatements = new List<UpdateElement>();
        private readonly List<Insert> m_SavedInsertStatement = new List<Insert>();
        private readonly Dictionary<int, List<UpdateElement>> m_SavedUpdateStatements = new Dictionary<int, List<UpdateElement>>();

        /// <summary>
        /// An UPDATETEXT node is stored as one UpdateElement built from its values and table name.
        /// </summary>
        private void ProcessUpdateTextStatement(Element currentNode)
        {
            var ins = currentNode as UpdateText;
            if (ins != null)
            {
                AddUpdateStatements(new[] { new UpdateElement(ins.UpdateValues, ins.TableName) });
            }
        }

        /// <summary>
        /// An UPDATE node is stored as one UpdateElement built from its SET list and table name.
        /// </summary>
        private void ProcessUpdateStatement(Element currentNode)
        {
            var ins = currentNode as Update;
            if (ins != null)
            {
                AddUpdateStatements(new[] { new UpdateElement(ins.SetList, ins.TableName) });
            }
        }

        /// <summary>
        /// The first insert becomes current; every later one is queued in arrival order with the
        /// next Tag.
        /// </summary>
        private void AddInsertStatement(Insert ins)
        {
            if (m_CurrentInsert == null)
            {
                m_CurrentInsert = ins;
            }
            else
            {
                Insert i = ins;
                if (i != null)
                {
                    i.Tag = m_SavedInsertStatementCount++;
                    m_SavedInsertStatement.Add(i);
                }
            }
        }

        private void ProcessInsertStatement(Element currentNode)
        {
            var ins = currentNode as Insert;
            if (ins != null)
            {
                AddInsertStatement(ins);
            }
        }

        public void ExitNode(Element node, AnalysisProvider<Element> provider)
        {
        }

        /// <summary>
        /// True before any insert has been found, and again after ResetSavedStates runs with an
        /// empty queue.
        /// </summary>
        public bool NeedRunParse
        {
            get
            {
                return m_CurrentInsert == null;
            }
        }

        /// <summary>
        /// Only the queued inserts and the current insert are cleared here.
        /// </summary>
        public void Reset()
        {
            m_SavedInsertStatement.Clear();
            m_CurrentInsert = null;
        }

        /// <summary>
        /// Promotes queued inserts oldest first. CurrentUpdates is replaced by the updates filed
        /// under the promoted insert's Tag, and those are removed from storage. With an empty
        /// queue, both the current insert and the updates are cleared, after which NeedRunParse is
        /// true.
        /// </summary>
        public void ResetSavedStates()
        {
            if (m_SavedInsertStatement.Count > 0)
            {
                m_CurrentInsert = m_SavedInsertStatement[0];
                m_SavedInsertStatement.RemoveAt(0);

                //Can't have updates without an insert, so only
                //move the updates once we're referring to an insert
                m_CurrentUpdateStatements.Clear();
                List<UpdateElement> updates;
                if (m_SavedUpdateStatements.TryGetValue((int) m_CurrentInsert.Tag, out updates))
                {
                    m_CurrentUpdateStatements.AddRange(updates);
                    m_SavedUpdateStatements.Remove((int) m_CurrentInsert.Tag);
                }
            }
            else
            {
                m_CurrentInsert = null;
                m_CurrentUpdateStatements.Clear();
            }
        }
    }
}
