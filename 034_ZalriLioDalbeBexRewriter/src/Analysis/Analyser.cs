/*
 * Runs a set of analysis performers over parsed statement trees, either synchronously over a
 * supplied sequence or on two thread-pool workers fed from a delegate's text. Each performer walks
 * the trees through EnterNode, VisitNode and ExitNode, and can decline a subtree, after which it
 * sees nothing inside it. In the background mode one worker parses statements and queues them, at
 * most 20 waiting, while the other dequeues and walks them. GO batch boundaries travel through the
 * queue as Generic marker elements. Three monitors coordinate the pair, and the last worker to
 * stop closes the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Rewriter.Refactor;
namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
	public class Analyser<T>
	{
		/// <summary>
		/// Pairs a performer with the provider handed back to the caller and the node, if any, at
		/// which the performer declined to enter.
		/// </summary>
		private sealed class Performer
		{
			public IAnalysisPerformer<T> m_Performer;
			/// <summary>
			/// While non-null the performer gets no EnterNode, VisitNode or ExitNode calls; the
			/// walk clears it when it exits this very node, so the performer still gets ExitNode
			/// for the node it declined.
			/// </summary>
			public Element m_DoNotEnter;
			public AnalysisProvider<T> m_Provider;
		}
		private readonly IList<Performer> m_Analyses = new List<Performer>();
		/// <summary>
		/// Parsing pauses once this many statements wait in the queue, until the analysis worker
		/// dequeues one.
		/// </summary>
		private const int c_MaxWaitingStatements = 20;
		private const LexerOptions c_DefaultLexerOptions = LexerOptions.Defaults;
		/// <summary>
		/// Guards m_AstPump and m_EndOfFile and is pulsed when a statement arrives, at end of input
		/// or on stop; where a worker holds both queue monitors it takes the choke monitor first.
		/// </summary>
		private readonly object m_AstPumpMonitor = new object();
		/// <summary>
		/// Pulsed when the analysis worker dequeues or stops, waking a parser blocked on a full or
		/// undrained queue.
		/// </summary>
		private readonly object m_AstChokeMonitor = new object();
		/// <summary>
		/// Guards the run flags, thread count, error list and failure, and is pulsed when the last
		/// worker finishes.
		/// </summary>
		private readonly object m_AnalysisFinishedMonitor = new object();
		private TextReader m_ThreadReader;
		private IAnalysisDelegate m_Delegate;
		private bool m_ThreadRunning;
		/// <summary>
		/// Starts at 2; each worker decrements it on exit and the one that reaches 0 does the
		/// end-of-run cleanup.
		/// </summary>
		private int m_RunningThreadCount;
		private bool m_ThreadCancelled;
		/// <summary>
		/// Set on cancel and on failure, but also when either worker finishes normally, so it does
		/// not by itself mean the run failed.
		/// </summary>
		private bool m_StopThread;
		private Queue<Element> m_AstPump;
		private bool m_EndOfFile;
		private LexerOptions m_LexerOptions = c_DefaultLexerOptions;
		private List<Error> m_ParserErrors;
		private Exception m_FailureReason;
		/// <summary>
		/// Performers run in the order added; the returned provider collects this performer's
		/// results and is reset at the start of every run.
		/// </summary>
		public AnalysisResults<T> AddPerformer(IAnalysisPerformer<T> performer)
		{
			Performer entry = new Performer();
			entry.m_Performer = performer;
			entry.m_Provider = new AnalysisProvider<T>();
			m_Analyses.Add(entry);
			return entry.m_Provider;
		}
		/// <summary>
		/// A Generic element closes the current batch root and opens a new one. Every performer gets
		/// ExitNode on each batch root, even one it never entered, as with no elements at all.
		/// </summary>
		public void Analyse(IEnumerable<Element> elements)
		{
			// Resets each performer, its provider and its declined node so nothing carries over
			// from an earlier run.
			foreach (Performer analyse in m_Analyses)
			{
				analyse.m_Provider.Reset();
				analyse.m_Performer.Reset();
				analyse.m_DoNotEnter = null;
			}
			// Each statement is a wrapper whose first child is the real statement; the batch root
			// takes each wrapper's first child in turn, so at ExitNode it holds the batch's last
			// statement, with TreeEnd from the last and TreeStart from the first.
			Element batchRoot = new Element();
			batchRoot.Type = StructureParserTokenTypes.GoBlock;
			bool firstInBatch = true;
			foreach (Element statement in elements)
			{
				if (statement.Type == StructureParserTokenTypes.Generic)
				{
					foreach (Performer analyse in m_Analyses)
					{
						analyse.m_Performer.ExitNode(batchRoot, analyse.m_Provider);
						analyse.m_DoNotEnter = null;
					}
					batchRoot = new Element();
					batchRoot.Type = StructureParserTokenTypes.GoBlock;
					firstInBatch = true;
					continue;
				}
				batchRoot.setFirstChild(statement.getFirstChild());
				if (batchRoot.TreeStart == -1)
				{
					batchRoot.TreeStart = statement.TreeStart;
				}
				batchRoot.TreeEnd = statement.TreeEnd;
				// Performers enter the batch root once, at its first statement; one that declines
				// keeps the batch root as its declined node and so skips every statement until the
				// batch is closed.
				if (firstInBatch)
				{
					foreach (Performer analyse in m_Analyses)
					{
						if (analyse.m_DoNotEnter == null)
						{
							if (analyse.m_Performer.EnterNode(batchRoot, analyse.m_Provider))
							{
								analyse.m_Performer.VisitNode(batchRoot, analyse.m_Provider);
							}
							else
							{
								analyse.m_DoNotEnter = batchRoot;
							}
						}
					}
				}
				// Walks the wrapped statement and any siblings after it; the wrapper itself is
				// never visited.
				IList<Element> children = statement.GetChildren();
				if (children.Count > 0)
				{
					AnalyseNode(children[0]);
				}
				firstInBatch = false;
			}
			foreach (Performer analyse in m_Analyses)
			{
				analyse.m_Performer.ExitNode(batchRoot, analyse.m_Provider);
				analyse.m_DoNotEnter = null;
			}
		}
		/// <summary>
		/// Iterative depth-first walk from root through root's later siblings, keeping ancestors on
		/// an explicit stack. With root A having children B and C, an entering performer sees Enter
		/// A, Enter B, Exit B, Enter C, Exit C, Exit A.
		/// </summary>
		private void AnalyseNode(Element root)
		{
			Element current = root;
			Stack<Element> stack = new Stack<Element>();
			if (root == null)
			{
				return;
			}
			while (true)
			{
				// Records whether any performer is still walking; when none is, the children are
				// skipped because nobody would see them.
				bool entered = false;
				foreach (Performer analyse in m_Analyses)
				{
					if (analyse.m_DoNotEnter == null)
					{
						if (analyse.m_Performer.EnterNode(current, analyse.m_Provider))
						{
							analyse.m_Performer.VisitNode(current, analyse.m_Provider);
						}
						else
						{
							analyse.m_DoNotEnter = current;
						}
						entered = true;
					}
				}
				Element next;
				Element firstChild = (next = current.getFirstChild());
				Element nextSibling = current.getNextSibling();
				if (!entered)
				{
					next = null;
				}
				// A leaf, or a node nobody entered, is exited at once; performers that declined at
				// this node also get ExitNode here and then resume.
				if (next == null)
				{
					foreach (Performer analyse in m_Analyses)
					{
						if (analyse.m_DoNotEnter == null || analyse.m_DoNotEnter == current)
						{
							analyse.m_Performer.ExitNode(current, analyse.m_Provider);
							analyse.m_DoNotEnter = null;
						}
					}
				}
				if (next != null)
				{
					stack.Push(current);
					current = firstChild;
					continue;
				}
				if (nextSibling != null)
				{
					current = nextSibling;
					continue;
				}
				// Climbs back up: each popped ancestor gets its delayed ExitNode, then the walk
				// moves to its next sibling or keeps climbing when it has none.
				current = null;
				while (current == null && stack.Count > 0)
				{
					current = stack.Pop();
					foreach (Performer analyse in m_Analyses)
					{
						if (analyse.m_DoNotEnter == null || analyse.m_DoNotEnter == current)
						{
							analyse.m_Performer.ExitNode(current, analyse.m_Provider);
							analyse.m_DoNotEnter = null;
						}
					}
					current = current.getNextSibling();
				}
				if (current == null)
				{
					break;
				}
			}
		}
		/// <summary>
		/// Returns once both workers have started and the performers are reset; the end of the run
		/// is observed through WaitForBackgroundThread or the delegate.
		/// </summary>
		public void StartAnalysisInBackground(IAnalysisDelegate backgroundDelegate)
		{
			StartAnalysisInBackground(backgroundDelegate, c_DefaultLexerOptions);
		}
		private void StartAnalysisInBackground(IAnalysisDelegate backgroundDelegate, LexerOptions options)
		{
			// Run state is set under the completion monitor, so a second start while a run is
			// active is refused instead of overwriting it.
			Monitor.Enter(m_AnalysisFinishedMonitor);
			try
			{
				if (m_ThreadRunning)
				{
					throw new InvalidOperationException("An attempt was made to start an analysis that was already running");
				}
				m_ThreadReader = backgroundDelegate.CreateTextReader();
				m_AstPump = new Queue<Element>();
				m_ParserErrors = new List<Error>();
				m_FailureReason = null;
				m_LexerOptions = options;
				m_EndOfFile = false;
				m_ThreadCancelled = false;
				m_StopThread = false;
				m_Delegate = backgroundDelegate;
				m_ThreadRunning = true;
			}
			finally
			{
				Monitor.Exit(m_AnalysisFinishedMonitor);
			}
			// Holding both monitors before queuing the workers means their start-up pulses cannot
			// fire before this thread waits: the analysis worker pulses choke after resetting
			// performers, and only then can the parser take the pump monitor to pulse it.
			Monitor.Enter(m_AstPumpMonitor);
			Monitor.Enter(m_AstChokeMonitor);
			m_RunningThreadCount = 2;
			ThreadPool.QueueUserWorkItem(AstThread);
			ThreadPool.QueueUserWorkItem(AnalysisThread);
			Monitor.Wait(m_AstChokeMonitor);
			Monitor.Exit(m_AstChokeMonitor);
			Monitor.Wait(m_AstPumpMonitor);
			Monitor.Exit(m_AstPumpMonitor);
		}
		/// <summary>
		/// Returns at once when no run is active or a stop is already under way; with wait true it
		/// blocks until the last worker's completion pulse.
		/// </summary>
		public void CancelBackgroundThread(bool wait)
		{
			Monitor.Enter(m_AnalysisFinishedMonitor);
			if (!m_ThreadRunning || m_StopThread)
			{
				Monitor.Exit(m_AnalysisFinishedMonitor);
				return;
			}
			// The delegate is told first; the workers see the stop flag only at their next check.
			m_Delegate.CancelRefactoring();
			m_ThreadCancelled = true;
			m_StopThread = true;
			if (wait)
			{
				Monitor.Wait(m_AnalysisFinishedMonitor);
			}
			Monitor.Exit(m_AnalysisFinishedMonitor);
		}
		/// <summary>
		/// Blocks until the run ends, rethrows a worker failure, and otherwise returns false only
		/// if the run was cancelled; with no run ever started it returns true at once.
		/// </summary>
		public bool WaitForBackgroundThread()
		{
			Monitor.Enter(m_AnalysisFinishedMonitor);
			try
			{
				while (m_ThreadRunning)
				{
					Monitor.Wait(m_AnalysisFinishedMonitor);
				}
				if (m_FailureReason != null)
				{
					ThrowWithBestStackTrace(m_FailureReason);
				}
				return !m_ThreadCancelled;
			}
			finally
			{
				Monitor.Exit(m_AnalysisFinishedMonitor);
			}
		}
		/// <summary>
		/// Keeps the worker's stack trace: it is copied into Data, and when the type has a (string,
		/// Exception) constructor a new exception of that type is thrown with the original as inner
		/// exception. Without such a constructor, or if it throws, the original is rethrown and the
		/// Data entry holds its earlier trace.
		/// </summary>
		private static void ThrowWithBestStackTrace(Exception exception)
		{
			exception.Data["OldStackTrace"] = exception.StackTrace;
			var constructor = exception.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(string), typeof(Exception) }, null);
			if (constructor == null)
			{
				throw exception;
			}
			Exception wrapped;
			try
			{
				wrapped = (Exception)constructor.Invoke(new object[] {exception.Message, exception});
			}
			catch
			{
				throw exception;
			}
			throw wrapped;
		}
		/// <summary>
		/// Errors from the latest run, minus those the delegate answered with DoNotLogAndContinue;
		/// null before the first background run.
		/// </summary>
		public ICollection<Error> LastParseErrors
		{
			get
			{
				return m_ParserErrors;
			}
		}
		public Exception LastException
		{
			get
			{
				return m_FailureReason;
			}
		}
		/// <summary>
		/// Overridable hook for releasing the reader; it runs under the completion monitor on
		/// whichever worker finishes last.
		/// </summary>
		protected virtual void HandleThreadReaderClose()
		{
			if (m_ThreadReader != null)
			{
				m_ThreadReader.Close();
			}
			m_ThreadReader = null;
		}
		/// <summary>
		/// Clearing m_ThreadRunning here is what lets WaitForBackgroundThread return and a new run
		/// start.
		/// </summary>
		private void LastThreadFinishing()
		{
			if (!m_ThreadCancelled)
			{
				m_Delegate.FinishedAnalysis();
			}
			HandleThreadReaderClose();
			m_AstPump = null;
			m_ThreadRunning = false;
			m_Delegate = null;
		}
		/// <summary>
		/// Called once by the parser on exit; the pump pulse wakes an analysis worker waiting for
		/// statements so it sees the stop flag.
		/// </summary>
		private void StopAstThread()
		{
			Monitor.Enter(m_AnalysisFinishedMonitor);
			try
			{
				m_StopThread = true;
				Monitor.Enter(m_AstPumpMonitor);
				Monitor.PulseAll(m_AstPumpMonitor);
				Monitor.Exit(m_AstPumpMonitor);
				m_RunningThreadCount--;
				if (m_RunningThreadCount == 0)
				{
					LastThreadFinishing();
					Monitor.PulseAll(m_AnalysisFinishedMonitor);
				}
			}
			finally
			{
				Monitor.Exit(m_AnalysisFinishedMonitor);
			}
		}
		/// <summary>
		/// Called once by the analysis worker on exit; the choke pulse wakes a parser waiting for
		/// queue room or for the queue to drain.
		/// </summary>
		private void StopAnalysisThread()
		{
			Monitor.Enter(m_AnalysisFinishedMonitor);
			try
			{
				m_StopThread = true;
				Monitor.Enter(m_AstChokeMonitor);
				Monitor.PulseAll(m_AstChokeMonitor);
				Monitor.Exit(m_AstChokeMonitor);
				m_RunningThreadCount--;
				if (m_RunningThreadCount == 0)
				{
					LastThreadFinishing();
					Monitor.PulseAll(m_AnalysisFinishedMonitor);
				}
			}
			finally
			{
				Monitor.Exit(m_AnalysisFinishedMonitor);
			}
		}
		/// <summary>
		/// False only while 20 or more statements wait and no stop is requested; a stop always lets
		/// the parser proceed so it can exit.
		/// </summary>
		private bool ShouldContinueParsing
		{
			get
			{
				if (m_StopThread)
				{
					return true;
				}
				return m_AstPump.Count < c_MaxWaitingStatements;
			}
		}
		/// <summary>
		/// Parses the delegate's whole text one statement at a time, reports errors and queues each
		/// accepted statement wrapped in a GoBlock element; the opening pump pulse completes the
		/// start-up handshake.
		/// </summary>
		private void AstThread(object o)
		{
			Monitor.Enter(m_AstPumpMonitor);
			Monitor.PulseAll(m_AstPumpMonitor);
			Monitor.Exit(m_AstPumpMonitor);
			try
			{
				bool firstInBatch = true;
				bool queueStatements = true;
				int statementStart = 0;
				IStructureParser structureParser = StandardFactory.CreateParseStream(m_ThreadReader.ReadToEnd(), m_LexerOptions);
				while (!m_StopThread)
				{
					// Marks that a GO preceded this statement, so a Generic batch marker is queued
					// ahead of it.
					bool afterGo = false;
					while (!m_StopThread && (structureParser.LA(1) == StructureParserTokenTypes.GO || structureParser.LA(1) == StructureParserTokenTypes.SEMICOLON))
					{
						if (structureParser.LA(1) == StructureParserTokenTypes.GO)
						{
							SqlToken sqlToken = (SqlToken)structureParser.LT(1);
							// The next statement's range starts right after the GO token: one
							// starting at 100 with 2 characters gives 102. SEMICOLON tokens are skipped
							// with no other effect.
							statementStart = sqlToken.Start + sqlToken.getText().Length;
							afterGo = true;
							firstInBatch = true;
						}
						structureParser.consume();
					}
					if (structureParser.LA(1) == StructureParserTokenTypes.EOF || m_StopThread)
					{
						break;
					}
					// Errors are cleared per statement so each error list belongs to one
					// statement; the first statement of the input or after a GO uses the
					// first-in-batch entry point.
					structureParser.ClearErrors();
					if (firstInBatch)
					{
						structureParser.statementFirstInBatch();
					}
					else
					{
						structureParser.statement();
					}
					firstInBatch = false;
					Element statement = (Element)structureParser.getAST();
					while (!m_StopThread && structureParser.LA(1) == StructureParserTokenTypes.SEMICOLON)
					{
						structureParser.consume();
					}
					if (m_StopThread)
					{
						break;
					}
					ICollection<Error> errors = structureParser.Errors;
					// With no errors this stays RefactorError, the only value that lets a
					// statement be queued.
					ErrorAction errorAction = ErrorAction.RefactorError;
					if (errors != null && errors.Count > 0)
					{
						Monitor.Enter(m_AnalysisFinishedMonitor);
						try
						{
							errorAction = m_Delegate.ParserError(statement, errors);
							if (errorAction != ErrorAction.DoNotLogAndContinue)
							{
								m_ParserErrors.AddRange(errors);
							}
						}
						finally
						{
							Monitor.Exit(m_AnalysisFinishedMonitor);
						}
						switch (errorAction)
						{
						case ErrorAction.RefactorError:
							break;
						case ErrorAction.IgnoreAndContinue:
							break;
						case ErrorAction.DoNotLogAndContinue:
							break;
						// AbandonAndParse stops queuing for the rest of the run while parsing goes
						// on, so later errors are still reported. Stop cancels without waiting,
						// since the run cannot finish until this worker does.
						case ErrorAction.AbandonAndParse:
							queueStatements = false;
							break;
						case ErrorAction.Stop:
							CancelBackgroundThread(false);
							break;
						}
					}
					if (m_StopThread || !m_Delegate.ContinueAfterAst(statement))
					{
						break;
					}
					Element root = new Element();
					root.Type = StructureParserTokenTypes.GoBlock;
					root.setFirstChild(statement);
					// statementStart moves only past a GO, so every statement in one batch gets
					// the same start here.
					root.TreeStart = statementStart;
					// TreeEnd is the start of the token after the statement and its trailing SEMICOLON
					// tokens.
					root.TreeEnd = ((SqlToken)structureParser.LT(1)).Start;
					Element sibling = statement;
					while (sibling != null)
					{
						sibling = sibling.getNextSibling();
					}
					statement = root;
					// Statements with errors, whatever the delegate chose, and everything after
					// AbandonAndParse are parsed but never analysed.
					if (!queueStatements || errorAction != ErrorAction.RefactorError)
					{
						continue;
					}
					Monitor.Enter(m_AstChokeMonitor);
					Monitor.Enter(m_AstPumpMonitor);
					try
					{
						if (afterGo)
						{
							Element batchBreak = new Element();
							batchBreak.Type = StructureParserTokenTypes.Generic;
							m_AstPump.Enqueue(batchBreak);
						}
						m_AstPump.Enqueue(statement);
						Monitor.PulseAll(m_AstPumpMonitor);
						// Back-pressure: at 20 waiting the parser releases pump and waits on
						// choke, which the analysis worker pulses after each dequeue; pump is
						// retaken after the wait.
						while (!ShouldContinueParsing && !m_StopThread)
						{
							Monitor.Exit(m_AstPumpMonitor);
							Monitor.Wait(m_AstChokeMonitor);
							Monitor.Enter(m_AstPumpMonitor);
						}
					}
					finally
					{
						Monitor.Exit(m_AstPumpMonitor);
						Monitor.Exit(m_AstChokeMonitor);
					}
				}
				// Waits for the queue to drain first, because StopAstThread sets the stop flag and
				// the analysis worker drops anything still queued once it sees it.
				Monitor.Enter(m_AstChokeMonitor);
				Monitor.Enter(m_AstPumpMonitor);
				while (!m_StopThread && m_AstPump.Count > 0)
				{
					Monitor.Exit(m_AstPumpMonitor);
					Monitor.Wait(m_AstChokeMonitor);
					Monitor.Enter(m_AstPumpMonitor);
				}
				Monitor.Exit(m_AstPumpMonitor);
				Monitor.Exit(m_AstChokeMonitor);
				Monitor.Enter(m_AnalysisFinishedMonitor);
				// End of input is flagged only on a normal finish; either way the pulse wakes a
				// waiting analysis worker.
				if (!m_StopThread)
				{
					Monitor.Enter(m_AstPumpMonitor);
					m_EndOfFile = true;
					Monitor.PulseAll(m_AstPumpMonitor);
					Monitor.Exit(m_AstPumpMonitor);
				}
				else
				{
					Monitor.Enter(m_AstPumpMonitor);
					Monitor.PulseAll(m_AstPumpMonitor);
					Monitor.Exit(m_AstPumpMonitor);
				}
				Monitor.Exit(m_AnalysisFinishedMonitor);
			}
			catch (Exception e)
			{
				Monitor.Enter(m_AnalysisFinishedMonitor);
				try
				{
					// A failure after a stop was requested is not recorded, so a cancel is not
					// reported as an error.
					if (!m_StopThread)
					{
						m_FailureReason = e;
						m_Delegate.CancelRefactoring();
						m_ThreadCancelled = true;
					}
					m_StopThread = true;
				}
				finally
				{
					Monitor.Exit(m_AnalysisFinishedMonitor);
					Monitor.Enter(m_AstPumpMonitor);
					Monitor.PulseAll(m_AstPumpMonitor);
					Monitor.Exit(m_AstPumpMonitor);
				}
			}
			finally
			{
				StopAstThread();
			}
		}
		/// <summary>
		/// Resets performers, then dequeues statements and walks them as Analyse does, also telling
		/// the delegate of batch breaks and letting it annotate each statement before the walk.
		/// </summary>
		private void AnalysisThread(object o)
		{
			Monitor.Enter(m_AstChokeMonitor);
			foreach (Performer analyse in m_Analyses)
			{
				analyse.m_Provider.Reset();
				analyse.m_Performer.Reset();
				analyse.m_DoNotEnter = null;
			}
			Monitor.PulseAll(m_AstChokeMonitor);
			Monitor.Exit(m_AstChokeMonitor);
			// Succeeds only once the starter waits on the pump monitor, so work starts after the
			// handshake.
			Monitor.Enter(m_AstPumpMonitor);
			Monitor.Exit(m_AstPumpMonitor);
			Element batchRoot = new Element();
			batchRoot.Type = StructureParserTokenTypes.GoBlock;
			bool firstInBatch = true;
			try
			{
				while (!m_StopThread)
				{
					Element statement;
					Monitor.Enter(m_AstChokeMonitor);
					Monitor.Enter(m_AstPumpMonitor);
					try
					{
						// The choke monitor is released before waiting so the parser can take both
						// monitors to enqueue; both are retaken choke first.
						while (m_AstPump.Count == 0 && !m_EndOfFile && !m_StopThread)
						{
							Monitor.Exit(m_AstChokeMonitor);
							Monitor.Wait(m_AstPumpMonitor);
							Monitor.Exit(m_AstPumpMonitor);
							Monitor.Enter(m_AstChokeMonitor);
							Monitor.Enter(m_AstPumpMonitor);
						}
						// A stop wins over queued statements; an empty queue here means end of
						// input.
						if (m_StopThread || m_AstPump.Count == 0)
						{
							break;
						}
						statement = m_AstPump.Dequeue();
						Monitor.PulseAll(m_AstChokeMonitor);
					}
					finally
					{
						Monitor.Exit(m_AstPumpMonitor);
						Monitor.Exit(m_AstChokeMonitor);
					}
					// A Generic element closes the batch: performers exit the root, the delegate is
					// told, and a new root begins.
					if (statement.Type == StructureParserTokenTypes.Generic)
					{
						foreach (Performer analyse in m_Analyses)
						{
							analyse.m_Performer.ExitNode(batchRoot, analyse.m_Provider);
							analyse.m_DoNotEnter = null;
						}
						m_Delegate.GoBlock();
						batchRoot = new Element();
						batchRoot.Type = StructureParserTokenTypes.GoBlock;
						firstInBatch = true;
						continue;
					}
					batchRoot.setFirstChild(statement.getFirstChild());
					if (batchRoot.TreeStart == -1)
					{
						batchRoot.TreeStart = statement.TreeStart;
					}
					batchRoot.TreeEnd = statement.TreeEnd;
					m_Delegate.ApplyPropertiesToAST(statement);
					if (firstInBatch)
					{
						foreach (Performer analyse in m_Analyses)
						{
							if (analyse.m_DoNotEnter == null)
							{
								if (analyse.m_Performer.EnterNode(batchRoot, analyse.m_Provider))
								{
									analyse.m_Performer.VisitNode(batchRoot, analyse.m_Provider);
								}
								else
								{
									analyse.m_DoNotEnter = batchRoot;
								}
							}
						}
					}
					IList<Element> children = statement.GetChildren();
					if (children.Count > 0)
					{
						AnalyseNode(children[0]);
					}
					firstInBatch = false;
				}
				// Closes the current batch on end of input or a stop; a failure skips this.
				foreach (Performer analyse in m_Analyses)
				{
					analyse.m_Performer.ExitNode(batchRoot, analyse.m_Provider);
					analyse.m_DoNotEnter = null;
				}
			}
			catch (Exception e)
			{
				Monitor.Enter(m_AnalysisFinishedMonitor);
				try
				{
					// Unlike the parser's handler, a failure here is recorded even when a stop was
					// already requested.
					m_FailureReason = e;
					if (!m_StopThread)
					{
						m_Delegate.CancelRefactoring();
						m_ThreadCancelled = true;
					}
					m_StopThread = true;
				}
				finally
				{
					Monitor.Exit(m_AnalysisFinishedMonitor);
				}
				// Wakes a parser blocked on a full or undrained queue so it sees the stop.
				Monitor.Enter(m_AstChokeMonitor);
				Monitor.PulseAll(m_AstChokeMonitor);
				Monitor.Exit(m_AstChokeMonitor);
			}
			finally
			{
				StopAnalysisThread();
			}
		}
	}
}
