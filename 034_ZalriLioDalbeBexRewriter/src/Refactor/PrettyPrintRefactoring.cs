/*
 * Lays out parsed source text by recording whitespace, newline and indentation rewrites while the
 * base Refactoring walks the syntax tree, with every choice driven by a PrettyPrintOptions object.
 * EnterNode decides whether a node's subtree is visited and may attach alignment or compaction
 * refactorings to its children. RefactoringForNode hands out a configured
 * PrettyPrintChildRefactoring for some node types. RefactorNode applies layout as each node is
 * reached, and ExitNode closes brackets and statements. Indents pushed on Rewrite in
 * RefactorNodeInner are popped in ExitNode under the same conditions, so the two must stay in
 * step. Reset creates indentStack, which the public constructors leave unset, so it must run
 * before any traversal.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Permissions;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
	#region PrettyPrintRefactoring

	/// <summary>
	/// Chooses layout for each Element by its numeric Type, by its runtime class (Select,
	/// TableSource, Node, Expression, Operator and others) and often by its parent's Type. A Type
	/// is compared only for equality, so each case is tied to the exact number it tests.
	/// </summary>
	public class PrettyPrintRefactoring : Refactoring
	{
		#region Variables

		//Refactoring options
		protected PrettyPrintOptions m_Options;

        //Somewhere to save a root element that might disappear
        private Element rootElement;
		//Indentation level of the program
		int	baseIndent;
		
		// Nesting depth of bracketed table sources, one entry for each query.
		Stack<int> indentStack;

        #endregion

        #region Functions - Constructor

        #region Public Functions - Constructors
        //Constructors
		[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
		public PrettyPrintRefactoring(TextReader source) : base(new GeneralOptions(), source)
		{
			// The base refactoring gets default GeneralOptions, and pretty-print options start at
			// their defaults until the other constructor replaces them.
			m_Options = new PrettyPrintOptions();
		}
		
		/// <summary>
		/// Runs the single-argument constructor first, so m_Options briefly holds defaults and is
		/// then overwritten with the caller's object.
		/// </summary>
		[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
        public PrettyPrintRefactoring(TextReader source, PrettyPrintOptions options) : this(source)
        {
            // The check comes after the chained constructor has run, so a null argument still
            // fails before the object can be used.
            if (options == null)
                throw new ArgumentNullException("options", "Pretty print options must not be null");
            m_Options = options;
        }
        #endregion

        #region Internal Functions - Constructors
        /// <summary>
        /// Makes a refactoring that shares the source's options and indentStack. Because
        /// Stack&lt;int&gt; is a reference type, pushes and pops made through either object change
        /// the same stack. rootElement and baseIndent are not copied; the RootElement property
        /// reads through Parent instead.
        /// </summary>
        internal PrettyPrintRefactoring(PrettyPrintRefactoring source)
            : base(source)
        {
            m_Options = source.m_Options;
			indentStack = source.indentStack;
        }
        #endregion

        #region Resets
		
        /// <summary>
        /// Prepares a fresh run. It clears the root, starts indentStack with a single zero entry,
        /// measures baseIndent from the leading whitespace, pushes that indent at position 0 and
        /// only then calls the base Reset.
        /// </summary>
        protected internal override void Reset()
        {
			rootElement = null;

			indentStack = new Stack<int>();
			// The zero entry lets the Peek calls in RefactorNodeInner and the Pop/Push pair in
			// ExitNode work for table sources that sit outside any query node.
			indentStack.Push(0);

			baseIndent = 0;
			int pos = 0;
			while (true)
			{
				// Each whitespace character adds one column, a tab included, and any '\n' or '\r'
				// starts the count again. For example, "\n\t  X" gives 0 after the newline, then
				// 1, 2, 3, so baseIndent is 3.
				char c = SourceCharacterAtIndex(pos);
				if (!char.IsWhiteSpace(c))
					break;
				if ((c == '\n') || (c == '\r'))
					baseIndent = 0;
				else
					baseIndent++;
				pos++;
			}
			// Applies the original leading indentation from position 0 so that every reformatted
			// line keeps the first line's offset.
			Rewrite.PushIndent(0, baseIndent, false, true);
            base.Reset();
        }

        /// <summary>
        /// Re-pushes the baseIndent measured by the last Reset at the restart position instead of
        /// scanning the source again, then continues with the base partial reset.
        /// </summary>
        protected internal override void PartialReset(int start)
        {
			Rewrite.PushIndent(start, baseIndent, false, true);
            base.PartialReset(start);
        }

        #endregion

        #endregion

        #region Functions - Refactoring

        #region RootElement property which can disappear
        /// <summary>
        /// Holds the statement root used by the default layout case. When the parent refactoring is
        /// also a PrettyPrintRefactoring, reads go to the parent and writes go to both, so nested
        /// refactorings see the root set by whichever one met the statement node. It is assigned in
        /// the cases for types 12, 504 and 13.
        /// </summary>
        private Element RootElement
        {
            get
            {
                if (Parent is PrettyPrintRefactoring)
                    return ((PrettyPrintRefactoring)Parent).RootElement;
                return this.rootElement;
            }
            set
            {
                if (Parent is PrettyPrintRefactoring)
                    ((PrettyPrintRefactoring)Parent).RootElement = value;
                this.rootElement = value;
            }
        }
        #endregion

		#region ElementNodeShouldUseBrackets
		/// <summary>
		/// Returns true if an element is compound and there is trailing whitespace.  If this
		/// is the case, the element should be treated as a coumpound from the point of view
		/// of adding extra indentation.
		/// </summary>
		/// <param name="element">The element being checked</param>
		/// <returns>true if an element is compound and there is trailing whitespace</returns>
		private bool ElementNodeShouldUseBrackets(Element element)
		{
			int elementType = element.Type;

			// Candidates are nodes, expressions, table sources, Select instances and the listed
			// type numbers. Type 62 qualifies through its own equality test even though the
			// TableSource test leaves it out.
			if (element is Node || element is Expression ||
				(elementType != 62 && element is TableSource) ||
				element is Select || elementType == 52 || elementType == 62 ||
				elementType == 96 || elementType == 15 || elementType == 16 ||
				elementType == 901 || elementType == 900 || elementType == 86 ||
				elementType == 234 || elementType == 235)
			{
				// A bracket counts only when it belongs to this element and not to its first
				// child. If the first child starts at the same position, the '(' is the child's.
				// For an element spanning "(a+b)" whose first child begins one character later,
				// the test reaches the bracket check and returns true.
				if (element.getFirstChild() == null || element.getFirstChild().TreeStart != element.TreeStart)
				{
					if ((SourceCharacterAtIndex(element.TreeStart) == '(') && (SourceCharacterAtIndex(element.TreeEnd - 1) == ')'))
						return true;
				}
			}
			// Everything else, including compound elements not wrapped in a '(' ... ')' pair, is
			// treated as unbracketed.
			return false;
		}
		#endregion

		#region QueryShouldIndentWithBrackets
		/// <summary>
		/// Types 52, 96 and 62 and Select instances are treated as queries and follow
		/// IndentWithQueryBrackets. Every other element follows IndentWithExpressionBrackets, since
		/// the last two returns give the same value.
		/// </summary>
		private bool QueryShouldIndentWithBrackets(Element element)
		{
			int elementType = element.Type;
			if (elementType == 52 || elementType == 96 || elementType == 62 || element is Select)
				return m_Options.IndentWithQueryBrackets;

			if (element is Node || element is Expression || elementType == 234)
				return m_Options.IndentWithExpressionBrackets;

			return m_Options.IndentWithExpressionBrackets;
		}
		#endregion

		#region QueryShouldOpenOnNewline
		/// <summary>
		/// Queries use the query-specific newline option; other bracketed elements use the general
		/// open-bracket option.
		/// </summary>
		private bool QueryShouldOpenOnNewline(Element element)
		{
			int elementType = element.Type;
			if (elementType == 52 || elementType == 96 || elementType == 62 || element is Select)
				return m_Options.QueryNewlineAfterOpenBracket;
			return m_Options.OpenBracketsOnNewline;
		}
		#endregion

		#region QueryShouldCloseOnNewline
		/// <summary>
		/// This mirrors QueryShouldOpenOnNewline for the closing bracket.
		/// </summary>
		private bool QueryShouldCloseOnNewline(Element element)
		{
			int elementType = element.Type;
			if (elementType == 52 || elementType == 96 || elementType == 62 || element is Select)
				return m_Options.QueryNewlineBeforeCloseBracket;
			return m_Options.CloseBracketsOnNewline;
		}
		#endregion

		#region QueryShouldIndent
		/// <summary>
		/// Decides whether a bracketed element's contents are broken onto separate lines. ExitNode
		/// calls this again to undo what RefactorNodeInner set up, so the answer must not change
		/// between entering and leaving the element.
		/// </summary>
		private bool QueryShouldIndent(Element element)
		{
			Node node = element as Node;
			int elementType = element.Type;
			Element elementParent = element.Parent;
			int elementParentType = (elementParent != null) ? elementParent.Type : -1;
			// Default: break if either general bracket option asks for a newline.
			bool shouldIndent = m_Options.CloseBracketsOnNewline || m_Options.OpenBracketsOnNewline;

			if (elementType == 52 || elementType == 96 || elementType == 62 || element is Select)
			{
				shouldIndent = m_Options.QueryNewlineAfterOpenBracket || m_Options.QueryNewlineBeforeCloseBracket;
			}
			else if (((node != null) && !node.IsBoolean) || (elementType == 234) ||
				elementType == 86 || elementType == 94 ||
				((elementType == 95) && elementParentType == 194))
			{
				// Non-boolean nodes, types 234, 86 and 94, and type 95 directly under type 194
				// stay inline whatever the options say.
				shouldIndent = false;
			}
			else if ((node != null) && node.IsBoolean)
			{
				// A boolean node breaks only when at least one of its AppliesTo operands is itself
				// boolean. A bracketed boolean with only non-boolean operands, or with a null
				// AppliesTo array, stays inline.
				shouldIndent = false;
				Node[] appliesTo = node.AppliesTo;
				if (appliesTo != null)
					foreach (Node child in appliesTo)
						if (child.IsBoolean)
							shouldIndent = true;
			}
			return shouldIndent;
		}
		#endregion

		#region RefactoringForNode
		/// <summary>
		/// Returns the child refactoring that lays out this node's children, or null when the
		/// children need no special handling. Several cases also rewrite whitespace around the node
		/// itself through this refactoring before returning.
		/// </summary>
		protected internal override Refactoring RefactoringForNode(Element astNode)
		{
			switch (astNode.Type)
			{
				case 8:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(true);
					refactoring.ShouldIndent = false;
					refactoring.SeparateCharactersMightOccurWithoutParent = false;
					refactoring.IndentByKeywordWidth = false;
					// Type 8 normally keeps every child flag on. Under a type 272 parent it
					// switches to keyword-width indentation and turns the flags off with
					// SetAllFor(false).
					int parentType = astNode.Parent.Type;
					if (parentType == 272)
					{
						refactoring.IndentByKeywordWidth = true;
						refactoring.SeparateCharactersMightOccurWithoutParent = true;
						refactoring.SetAllFor(false);
					}
					return refactoring;
				}

				case 9:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(false);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.SeparateCharactersMightOccurWithoutParent = false;
					return refactoring;
				}

				case 10:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					// The rewrite is made on this refactoring, not on the child, so it affects the
					// whitespace at the node itself.
					ReplaceWhitespaceBefore(" ", true);
					refactoring.SetAllFor(true);
					refactoring.ShouldIndent = false;
					refactoring.SeparateCharactersMightOccurWithoutParent = false;
					refactoring.IndentByKeywordWidth = true;
					return refactoring;
				}

				#region Compound statements
				case 27:
				case 34:
				case 81:
				{
					// Without ColumnsOnSingleLine these types get no child refactoring, and the
					// two GotoIndent calls are skipped as well.
					if (m_Options.ColumnsOnSingleLine)
					{
						// The first call runs only when the node has a position in the tree. Its
						// flags depend on whether the node has a keyword start (Start >= 0) and on
						// whether the type is 34 or 81. The second call runs only when a keyword
						// start exists.
						if (astNode.TreeStart >= 0)
							GotoIndent(0, false, m_Options.FirstColumnOnNewline, astNode.Start < 0, astNode.Start >= 0, astNode.Start >= 0, false, astNode.Type == 34 || astNode.Type == 81, 0);
						if (astNode.Start >= 0)
							GotoIndent(-1, false, true, false, false);
						PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
						refactoring.SetAllFor(true);
						refactoring.IndentByKeywordWidth = true;
						refactoring.SeparateCharactersMightOccurWithoutParent = false;
						refactoring.UseSubindenter = false;
						refactoring.KeywordIsTerminator = true;
						refactoring.ShouldIndent = false;
						return refactoring;
					}
					return null;
				}
				#endregion

				case 42:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(false);
					refactoring.KeepChildrenOnSameLine = false;
					refactoring.IndentByKeywordWidth = false;
					refactoring.ChildrenOnSeparateLines = true;
					refactoring.ShouldIndent = false;
					return refactoring;
				}

				case 50:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(true);
					refactoring.KeepChildrenOnSameLine = false;
					refactoring.IndentByKeywordWidth = false;
					refactoring.KeepFirstChildOnSameLine = true;
					return refactoring;
				}

				case 54:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(true);
					refactoring.KeepChildrenOnSameLine = false;
					refactoring.IndentByKeywordWidth = false;
					return refactoring;
				}

				case 78:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(true);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.SeparateCharactersMightOccurWithoutParent = false;
					refactoring.IndentByKeywordWidth = false;
					ReplaceWhitespaceAfter(" ", false);
					return refactoring;
				}

				case 135:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(true);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.SeparateCharactersMightOccurWithoutParent = false;
					refactoring.IndentByKeywordWidth = false;
					int parentType = astNode.Parent.Type;
					// Under a type 455 parent the child flags follow ColumnsOnSingleLine instead
					// of being fixed on.
					if (parentType == 455)
					{
						refactoring.SetAllFor(m_Options.ColumnsOnSingleLine);
						refactoring.SeparateCharactersMightOccurWithoutParent = true;
						refactoring.IndentByKeywordWidth = m_Options.ColumnsOnSingleLine;
					}
					return refactoring;
				}

				case 137:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(true);
					refactoring.ShouldIndent = false;
					refactoring.SeparateCharactersMightOccurWithoutParent = false;
					refactoring.IndentByKeywordWidth = false;
					refactoring.UseSubindenter = false;
					return refactoring;
				}

				case 148:
				case 208:
				{
					// Childless nodes of these types return null, so the whitespace before them is
					// left unchanged.
					if (astNode.getFirstChild() != null)
					{
						ReplaceWhitespaceBefore("", true);
						PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
						refactoring.SetAllFor(true);
						refactoring.KeepChildrenOnSameLine = true;
						refactoring.IndentByKeywordWidth = false;
						refactoring.SeparateCharactersMightOccurWithoutParent = false;
						refactoring.RestartLineAfterFirstChild = true;
						return refactoring;
					}
					return null;
				}

				case 157:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(false);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.IndentByKeywordWidth = false;
					return refactoring;
				}

				#region Parameter lists can have one of two entry points.
				case 173:
				case 180:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(false);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.IndentByKeywordWidth = false;
					// Parameter lists indent their contents through IndentParameterList at the
					// bottom of this class. The handler receives the child refactoring and pushes
					// the indent on its Rewrite.
					refactoring.Handler = new ChildHandler(IndentParameterList);
					return refactoring;
				}
				#endregion

				case 187:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(true);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.SeparateCharactersMightOccurWithoutParent = false;
					refactoring.IndentByKeywordWidth = false;
					// SpaceAroundFirstChild sets the spacing between this node's keyword and its
					// first child.
					refactoring.Handler = new ChildHandler(SpaceAroundFirstChild);
					return refactoring;
				}

				case 230:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					// All child flags follow ExecuteParametersOnSingleLine.
					refactoring.SetAllFor(m_Options.ExecuteParametersOnSingleLine);
					refactoring.ShouldIndent = false;
					refactoring.SeparateCharactersMightOccurWithoutParent = true;
					return refactoring;
				}

				case 263:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.ShouldIndent = false;
					refactoring.SetAllFor(true);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.SeparateCharactersMightOccurWithoutParent = true;
					// Unindent and the single space before the node are applied on this
					// refactoring before the child refactoring is returned.
					Unindent(false);
					ReplaceWhitespaceBefore(" ", true);
					return refactoring;
				}

				case 271:
				{
					if (astNode.getFirstChild() != null)
					{
						PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
						refactoring.SetAllFor(false);
						refactoring.KeepChildrenOnSameLine = true;
						refactoring.IndentByKeywordWidth = false;
						return refactoring;
					}
					return null;
				}

				case 461:
				case 493:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(m_Options.ColumnsOnSingleLine);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.SeparateCharactersMightOccurWithoutParent = false;
					return refactoring;
				}

				case 467:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(false);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.ShouldIndent = false;
					refactoring.SeparateCharactersMightOccurWithoutParent = true;
					return refactoring;
				}

				case 477:
				{
					PrettyPrintChildRefactoring refactoring = new PrettyPrintChildRefactoring(this);
					refactoring.SetAllFor(false);
					refactoring.KeepChildrenOnSameLine = true;
					refactoring.SeparateCharactersMightOccurWithoutParent = true;
					return refactoring;
				}

				default:
					return null;
			}
		}
		#endregion

		#region EnterNode
		/// <summary>
		/// Returning false keeps the walker out of this node's subtree, so no rewrite is made
		/// anywhere inside it. The CREATE and expression filters run before the type switch, so
		/// those options win over every case below.
		/// </summary>
		protected internal override bool EnterNode(Element astNode)
		{
            //Skip over CREATE statements if we don't want any changes inside them
            if (!m_Options.LayoutCreateStatements &&
                (astNode is CreateOrAlterStatement ||
                (astNode.Type == 177) ||
                (astNode.Type == 178) ||
                (astNode.Type == 256) ||
                (astNode.Type == 257)))
                return false;

            //Skip over expressions if we don't want changes inside them
            if (!m_Options.ReformatExpressions)
            {
                if (astNode is Expression || astNode is TableSource)
                    return false;
            }

            int nodeType = astNode.Type;
			switch (nodeType)
			{
				case 14:
				case 455:
				case 464:
				case 479:
				{
					// Types 14, 455, 464 and 479 are skipped as a whole when select layout is off.
					if (!m_Options.LayoutSelectStatements)
						return false;
					break;
				}

				case 27:
				case 29:
				{
					// Columns of these definition lists are aligned by a separate refactoring
					// applied to the children. Types 34 and 81 also keep the children on the same
					// line.
					ApplyToChildren(new TableDefinitionListAlignRefactoring(this));
					break;
				}

				case 34:
				case 81:
				{
					TableDefinitionListAlignRefactoring refactoring = new TableDefinitionListAlignRefactoring(this);
					refactoring.KeepChildrenOnSameLine = true;
					ApplyToChildren(refactoring);
					break;
				}

				case 865:
				{
					// Compaction applies only to a query of type 865 directly under type 96 or 52,
					// with at most one list item, at most one FROM source, no non-empty ordering
					// and no grouping or HAVING. For example, a bracketed query with one column
					// and one table qualifies, while two columns or any GROUP clause stops it.
					if (!m_Options.CompactShortStatements)
						break;
					int parentType = astNode.Parent.Type;
					if (parentType != 96 && parentType != 52)
						break;
					// The cast assumes every node of type 865 is a Select; ShortLength is passed
					// as the compaction limit.
					Select select = (Select)astNode;
					Element list = select.List;
					Element from = select.From;
					if ((list != null && list.getFirstChild() != null && list.getFirstChild().getNextSibling() != null) ||
						(from != null && from.getFirstChild() != null && from.getFirstChild().getNextSibling() != null) ||
						(select.Order != null && select.Order.getFirstChild() != null) ||
						(select.Group != null) || (select.Having != null))
						break;
					ApplyToChildren(new CompactStatementRefactoring(this, m_Options.ShortLength));
					break;
				}
			}
			// Every case that does not return false lets the walker enter the node.
			return true;
		}
		#endregion

		#region ExitNode
		/// <summary>
		/// Undoes, at the end of an element, the bracket indentation and table-source depth added
		/// by RefactorNodeInner, pops the query's indentStack entry, and handles the statement
		/// terminator for type 13.
		/// </summary>
		protected internal override void ExitNode(Element astNode)
		{
			Element parent = astNode.Parent;

            //If we were in a bracketed expression, output the close bracket and fix the indent.
            if (ElementNodeShouldUseBrackets(astNode))
            {
                // These are recomputed with the same functions RefactorNodeInner used, which keeps
                // pushes and pops balanced. Entry pushes two indents when both are true and one
                // when only bracket indentation is on; the pops below remove the same number.
                bool oldShouldBreak = QueryShouldIndent(astNode);
                bool oldShouldIndent = QueryShouldIndentWithBrackets(astNode);
                if (QueryShouldCloseOnNewline(astNode) && (oldShouldBreak != false))
                {
                    // When closing on a newline, the whitespace before ')' is dropped and the
                    // bracket goes onto its own line, one level out (-1) when the contents were
                    // indented.
                    ReplaceWhitespaceBefore(astNode.TreeEnd - 1, "", true);
                    Rewrite.GotoIndent(astNode.TreeEnd - 1, 0, oldShouldIndent ? -1 : 0, true, false);
                }
                else
                {
                    ReplaceWhitespaceBefore(astNode.TreeEnd - 1, (m_Options.SpacesAfterBrackets) ? " " : "", true);
                }

                // First pop matches the inner indent pushed just after '('.
                if (oldShouldIndent)
                {
                    Rewrite.PopIndent(astNode.TreeEnd, false);
                }
                // Second pop matches the outer indent pushed at '(' when both breaking and
                // indenting were on.
                if (oldShouldBreak != false)
                {
                    if (oldShouldIndent)
                    {
                        Rewrite.PopIndent(astNode.TreeEnd - 1, true);
                    }
                }
                // Closing a bracketed table source lowers the current query's depth count,
                // mirroring the increment made on entry.
                if (astNode is TableSource)
                {
                    int top = indentStack.Pop();
                    top--;
					indentStack.Push(top);
				}
			}
			
			switch (astNode.Type)
			{
				case 17:
				case 18:
				case 865:
				{
					// Removes the entry pushed for this query in RefactorNodeInner, so the
					// enclosing query's depth shows again.
					indentStack.Pop();
					break;
				}
				case 13:
				{
					// Statements without a tree position get no terminator handling.
					if (astNode.TreeStart < 0)
						break;
					// The ';' search runs from TreeEnd up to the start of whatever follows: the
					// next sibling, then the parent's next sibling, or 128 characters ahead for a
					// last statement under type 12. If none applies, the search end equals TreeEnd
					// and no ';' is found.
					int endOfStatementSearch = astNode.TreeEnd;
					int endOfStatementStep = astNode.TreeEnd;
					//Look for a semi-colon at the end of the statement
					if (astNode.getNextSibling() != null)
						endOfStatementSearch = astNode.getNextSibling().TreeStart;
					else if ((parent != null) && (parent.getNextSibling() != null))
						endOfStatementSearch = parent.getNextSibling().TreeStart;
					else if ((parent != null) && (parent.Type == 12))
						endOfStatementSearch = astNode.TreeEnd + 128;
					// Positions before FirstAvailableCharacter are not scanned.
					if (endOfStatementStep < FirstAvailableCharacter)
						endOfStatementStep = FirstAvailableCharacter;
					while ((endOfStatementStep < endOfStatementSearch) && Char.IsWhiteSpace(SourceCharacterAtIndex(endOfStatementStep)))
						endOfStatementStep++;
					// Found ';' replaces the gap and the semicolon with " ;". For example, with
					// TreeEnd 20 and ';' at 22, three characters from 20 become " ;". The indent
					// is then popped just past the semicolon.
					if ((endOfStatementStep < endOfStatementSearch) && (SourceCharacterAtIndex(endOfStatementStep) == ';'))
                    {
						Rewrite.AddRewrite(astNode.TreeEnd, (endOfStatementStep - astNode.TreeEnd) + 1, " ;");
						Rewrite.PopIndent(endOfStatementStep + 1, true);
					}
                    else if (m_Options.IndentBeginToken || (astNode.Parent.Type == 13) || (astNode.getFirstChild().Type != 653))
						Unindent(false);
					// A statement at the top (no parent, or a type 12 parent) is where
					// DiscardBufferUpToElement is called for it.
					if ((parent == null) || (parent.Type == 12))
					{
                        DiscardBufferUpToElement(astNode);
					}
					break;
				}
			}
		}
		#endregion

		#region RefactorNode
		protected internal override string RefactorNode(Element astNode)
		{
			return RefactorNodeInner(astNode);
		}

		/// <summary>
		/// Applies layout to one element in three phases. First come spacing rules picked by the
		/// parent's runtime class, then rules picked by the parent's Type, then bracket
		/// indentation, and last rules picked by the element's own Type. Any return in an earlier
		/// phase skips all later ones. Every return path yields null, so the result is carried only
		/// by the rewrites recorded.
		/// </summary>
		private string RefactorNodeInner(Element p)
		{
			// Elements with no position in the source have nothing to rewrite.
			if (p.TreeStart < 0)
				return null;
			int type = p.Type;
			Element parent = p.Parent;
			int parentType = -1;
			if (parent != null)
				parentType = parent.Type;

			if (parent is TableJoin)
			{
				// Only a non-empty sibling that lies after p in the text gets a join break.
				// Otherwise the gap after p stays a single space.
				Element pSib = p.getNextSibling();
				if (pSib != null && pSib.getFirstChild() != null && pSib.TreeStart > p.TreeStart)
				{
					if (m_Options.JoinConditionsOnNewline && (pSib.Type == 95))
					{
						// FindFollowingWhitespace is used as giving the last whitespace index,
						// hence the +1 in the lengths below. For example, with p.TreeEnd at 30 and
						// a result of 32, three characters are replaced by a line break and
						// indent.
						int endOfWhitespace = FindFollowingWhitespace(p.TreeEnd);

						// Zero means the join sits directly in its query, not inside a bracketed
						// table source.
						int leftIndent = indentStack.Peek();

                        if (m_Options.AlignConditionsWithJoins == false)
						{
							// When conditions are not aligned with joins, they get an extra
							// IndentationAmount that lasts until the end of the condition.
							Rewrite.PushIndent(p.TreeEnd, m_Options.IndentationAmount, false, false);

							Rewrite.PopIndent(pSib.TreeEnd, false);
						}
						// The condition line uses -1 instead of 0 as the indent argument only when
						// aligning joins with FROM at the top level of the query.
						if (!m_Options.AlignJoinsWithFrom || leftIndent > 0)
							Rewrite.GotoIndent(p.TreeEnd, endOfWhitespace - p.TreeEnd + 1, 0, true, false);
						else
							Rewrite.GotoIndent(p.TreeEnd, endOfWhitespace - p.TreeEnd + 1, -1, true, false);
					}
					else
						ReplaceWhitespaceAfter(" ", false);
				}
				if (!(p is TableJoin))
					ReplaceWhitespaceBefore(" ", true);

				if (p is Expression)
				{
					// An expression child of a join either goes to the query's own indent (all
					// three alignment options on, at top level) or gets a one-column indent. With
					// a keyword start, it also gets a single space after the keyword.
					if (m_Options.JoinConditionsOnNewline && m_Options.AlignJoinsWithFrom && m_Options.AlignConditionsWithJoins && (indentStack.Peek() == 0))
					{
						GotoIndent(0, false, false, false, true);
					}
					else
					{
						AddIndent((p.Start < 0) ? 0 : 1, true, false, (p.Start < 0));
						if (p.Start >= 0)
							ReplaceWhitespaceAfter(" ", false);
						Unindent(false);
					}
				}
			}
			else if (parent is TableAlias)
			{
				// First child: spaced on both sides when more children follow.
				if (parent.getFirstChild() == p)
				{
					if (p.getNextSibling() != null)
					{
						ReplaceWhitespaceBefore(p.TreeStart, " ", true);
						ReplaceWhitespaceAfter(p.TreeEnd, " ", false);
					}
				}
				else if (parent.getFirstChild().getNextSibling() == p)
				{
					ReplaceWhitespaceBefore(" ", true);
					if (p.getNextSibling() != null)
						ReplaceWhitespaceAfter(" ", false);
				}
				else
				{
					// The third child begins a bracketed list: an indent is pushed at its start
					// and popped at the end of the last child. Children after the third are
					// wrapped or spaced according to the comma options.
					if (parent.getFirstChild().getNextSibling().getNextSibling() == p)
					{
						ReplaceWhitespaceBefore((m_Options.SpacesAfterBrackets) ? " " : "", true);
						Rewrite.PushIndent(p.TreeStart, 0, true, false);
					}
					else if (m_Options.Wrap)
						Wrap(p.TreeStart, p.TreeEnd, m_Options.WrapWidth, true, 0, (m_Options.SinglelineSpacesAfterCommas) ? " " : "");
					else
						ReplaceWhitespaceBefore((m_Options.SinglelineSpacesAfterCommas) ? " " : "", true);

					if (p.getNextSibling() != null)
						ReplaceWhitespaceAfter("", false);
					else
					{
						ReplaceWhitespaceAfter((m_Options.SpacesAfterBrackets) ? " " : "", false);
						Rewrite.PopIndent(p.TreeEnd, true);
					}
				}
			}
			else if (parent is Alias)
			{
				// Alias parts are separated by single spaces. A space follows p only when another
				// part comes after it in the text, which is why positions are compared and not
				// just sibling order.
				ReplaceWhitespaceBefore(p.TreeStart, " ", true);
				Element nextSibling = p.getNextSibling();
				Element firstParentChild = p.Parent.getFirstChild();

				if (nextSibling != null && nextSibling.TreeStart > p.TreeStart)
					ReplaceWhitespaceAfter(p.TreeEnd, " ", false);
				else if (nextSibling == null && firstParentChild != p && firstParentChild.TreeStart > p.TreeStart)
					ReplaceWhitespaceAfter(p.TreeEnd, " ", false);
			}
			else if (parent is Name || (parent != null && parent.Type == 138))
			{
				// Parts of a Name or type 138 parent are joined with no whitespace between them,
				// and the early return skips all later phases for them.
				if (parent.getFirstChild() != p)
					ReplaceWhitespaceBefore("", true);

				if (p.getNextSibling() != null)
					ReplaceWhitespaceAfter("", false);

				return null;
			}

			#region Layout decided by the parent
			switch (parentType)
			{
				case 6:
				{
					// Inside a type 6 parent, p's own children each get one space before them
					// unless p is of type 135 or 197.
					if ((type != 135) && (type != 197))
					{
						foreach (Element child in p.GetChildren())
							ReplaceWhitespaceBefore(child.TreeStart, " ", true);
					}

					// The grandparent's type decides how p is placed. Several branches return at
					// once and so skip the bracket and own-type phases.
					switch (parent.Parent.Type)
					{
						case 231:
						{
							ReplaceWhitespaceBefore(" ", true);
							break;
						}
						case 185:
						case 186:
						case 192:
						case 193:
						case 194:
						case 683:
						{
							if (m_Options.Wrap)
								Wrap(p.TreeStart, p.TreeEnd, m_Options.WrapWidth, true, 0, " ");
							else
								ReplaceWhitespaceBefore(" ", true);
							break;
						}
						case 26:
						case 31:
						case 45:
						case 46:
						case 47:
						case 64:
						case 65:
						case 66:
						case 67:
						case 68:
						case 69:
						case 70:
						case 84:
						case 120:
						case 146:
						case 163:
						case 268:
						case 269:
						{
							ReplaceWhitespaceBefore(" ", true);
							return null;
						}
						case 258:
						case 259:
						{
							// Under types 258 and 259, a child of type 161 goes two levels out
							// (-2) and any other child stays at level 0.
							if (type == 161)
								GotoIndent(-2, false, false, false, false);
							else
								GotoIndent(0, false, false, false, false);
							return null;
						}
						default:
						{
							GotoIndent(0, false, false, false, false);
							return null;
						}
					}
					break;
				}
				case 30:
				{
					GotoIndent(0, false, false, true, false);
					break;
				}
				case 33:
				case 82:
				case 149:
				case 219:
				case 468:
				{
					ReplaceWhitespaceBefore(" ", true);
					return null;
				}
				case 37:
				{
					// Children of type 37 parents are spaced inside, and p is spaced from the
					// brackets or commas around it. The outer spaces follow SpacesAfterBrackets at
					// the list ends and the comma options between items.
					foreach (Element child in p.GetChildren())
						ReplaceWhitespaceBefore(child.TreeStart, " ", true);
					ReplaceWhitespaceAfter(p.TreeEnd, (p.getNextSibling() != null || !m_Options.SpacesAfterBrackets) ? "" : " ", false);
					ReplaceWhitespaceBefore(((parent.getFirstChild() == p) ? !m_Options.SpacesAfterBrackets : !m_Options.SinglelineSpacesAfterCommas) ? "" : " ", true);
					return null;
				}
				case 40:
				case 193:
				case 194:
				case 199:
				case 200:
				case 837:
				case 863:
				{
					ReplaceWhitespaceBefore(" ", true);
					break;
				}
				case 51:
				{
					// The first child of a type 51 parent gets no leading space and the last no
					// trailing space.
					ReplaceWhitespaceBefore((p == parent.getFirstChild()) ? "" : " ", true);
					if (p.getNextSibling() == null)
						ReplaceWhitespaceAfter("", false);
					return null;
				}
				case 71:
				case 72:
				{
					// A type 23 child gets no spacing change.
					if (p.Type == 23)
						break;
					ReplaceWhitespaceBefore(" ", true);
					ReplaceWhitespaceAfter(" ", false);
					break;
				}
				case 121:
				{
					ReplaceWhitespaceBefore(" ", false);
					ReplaceWhitespaceAfter(" ", false);
					ReplaceWhitespaceBefore(p.TreeStart, "", false);
					ReplaceWhitespaceAfter(p.TreeEnd, "", false);
					break;
				}
				case 122:
				{
					// Comma-list spacing: nothing before the first item and nothing after the
					// last, with the comma options used between items.
					if (parent.getFirstChild() == p)
						ReplaceWhitespaceBefore("", true);
					else
						ReplaceWhitespaceBefore((m_Options.SinglelineSpacesAfterCommas) ? " " : "", true);
					if (p.getNextSibling() == null)
						ReplaceWhitespaceAfter("", false);
					else
						ReplaceWhitespaceAfter((m_Options.SinglelineSpacesBeforeCommas) ? " " : "", true);
					break;
				}
				case 127:
				case 128:
				case 129:
				{
					// A type 130 child with a following sibling is wrapped from its keyword start
					// to the end of that sibling, so the pair wraps as one unit.
					if (m_Options.Wrap && p.Type == 130 && p.getNextSibling() != null)
						Wrap(p.Start, p.getNextSibling().TreeEnd, m_Options.WrapWidth, true, -1, " ");
					else
						ReplaceWhitespaceBefore(" ", true);
					break;
				}
				case 135:
				case 197:
				{
					// For a list "(a,b)", item a takes SpacesAfterBrackets before it and
					// SinglelineSpacesBeforeCommas after it. Item b takes
					// SinglelineSpacesAfterCommas before it and SpacesAfterBrackets after it.
					bool spaceAfter = (p.getNextSibling() == null) ? m_Options.SpacesAfterBrackets : m_Options.SinglelineSpacesBeforeCommas;
					bool spaceBefore = (p.Parent.getFirstChild() == p) ? m_Options.SpacesAfterBrackets : m_Options.SinglelineSpacesAfterCommas;
					ReplaceWhitespaceBefore(spaceBefore ? " " : "", true);
					ReplaceWhitespaceAfter(p.TreeEnd, spaceAfter ? " " : "", false);
					break;
				}
				case 136:
				{
					if (parent.getFirstChild() == p)
						ReplaceWhitespaceBefore("", true);
					else
						ReplaceWhitespaceBefore(" ", true);
					break;
				}
				case 145:
				case 220:
				{
					if (parent.getFirstChild() != p)
						ReplaceWhitespaceBefore("", true);
					break;
				}
				case 147:
				{
					if (p.getNextSibling() == null)
						break;
					if (p.Type == 778 || p.getNextSibling().Type == 778)
						ReplaceWhitespaceAfter("", false);
					else
						ReplaceWhitespaceAfter(" ", false);
					break;
				}
				case 183:
				{
					// Children after the first go on a new line unless of type 185. Grandchildren
					// that have a keyword start get one space before it, except under type 207.
					if (p != parent.getFirstChild() && p.Type != 185)
					{
						GotoIndent(0, false, true, true, false);
					}
					if (type != 207)
					{
						foreach (Element child in p.GetChildren())
						{
							if (child.Start >= 0)
								ReplaceWhitespaceBefore(child.Start, " ", true);
						}
					}
					break;
				}
				case 185:
				case 186:
				{
					ReplaceWhitespaceBefore(" ", true);
					if (p.getNextSibling() != null && p.TreeEnd >= 0)
						ReplaceWhitespaceAfter(" ", false);
					break;
				}
				case 188:
				{
					// When p has its own keyword after its tree start, whitespace is removed at
					// the tree start, before the keyword and after the keyword. Otherwise it gets
					// one leading space.
					if (p.Start == p.TreeStart || p.Start < 0)
						ReplaceWhitespaceBefore(" ", true);
					else
					{
						ReplaceWhitespaceBefore(p.TreeStart, "", true);
						ReplaceWhitespaceBefore(p.Start, "", false);
						ReplaceWhitespaceAfter(p.End, "", true);
					}
					return null;
				}
				case 196:
				{
					if (p.getNextSibling() != null)
						ReplaceWhitespaceAfter(" ", false);
					break;
				}
				case 225:
				{
					// The first child that starts together with its parent, where that parent is
					// itself a first child, keeps its whitespace.
					if (p.TreeStart == p.Parent.TreeStart && p.Parent.Parent.getFirstChild() == p.Parent)
						break;
					ReplaceWhitespaceBefore(" ", true);
					break;
				}
				case 290:
				{
					ReplaceWhitespaceAfter("", false);
					break;
				}
				case 465:
				{
					// Neighbours of type 120 are left alone. Type 9 gets one space before it, and
					// other children get operator spacing between them, not after the last one or
					// before a type 9.
					if (p.Type == 120 || (p.getNextSibling() != null && p.getNextSibling().Type == 120))
						break;
					if (p.Type == 9)
						ReplaceWhitespaceBefore(" ", true);
					else
					{
						if (parent.getFirstChild() != p)
							ReplaceWhitespaceBefore((m_Options.SpacesAroundOperators) ? " " : "", true);
						if (p.getNextSibling() != null && p.getNextSibling().Type != 9)
							ReplaceWhitespaceAfter((m_Options.SpacesAroundOperators) ? " " : "", false);
					}
					return null;
				}
				case 469:
				case 481:
				{
					if (p != parent.getFirstChild())
						break;
					// Only the first child is placed. It goes on the same line when the parent has
					// a keyword (Length > 0) and FirstColumnOnNewline is off, and on a new line
					// otherwise.
					if (parent.Length > 0 && !m_Options.FirstColumnOnNewline)
						ReplaceWhitespaceBefore(" ", true);
					else
						GotoIndent(0, false, m_Options.FirstColumnOnNewline, false, false);
					break;
				}
				case 507:
				{
					// Children of type 507 receive no layout at all.
					return null;
				}
				case 987:
				case 988:
				{
					bool spaceBefore = m_Options.SinglelineSpacesAfterCommas;
					bool spaceAfter = m_Options.SinglelineSpacesBeforeCommas;
					Element nextSibling = p.getNextSibling();
					// A missing next sibling, or one with no position, removes the trailing space.
					// When p has no TreeEnd, the position-less overload is used.
					if (nextSibling == null || nextSibling.TreeStart == -1)
						spaceAfter = false;
					if (p.Parent.getFirstChild() == p)
						spaceBefore = false;
					ReplaceWhitespaceBefore(spaceBefore ? " " : "", true);
					if (p.TreeEnd != -1)
						ReplaceWhitespaceAfter(p.TreeEnd, spaceAfter ? " " : "", false);
					else
						ReplaceWhitespaceAfter(spaceAfter ? " " : "", false);
					break;
				}
			}
			#endregion

			#region Hangifyable binary operators
			// Opens a bracketed element; ExitNode reverses each step with the same decisions.
			if (ElementNodeShouldUseBrackets(p))
			{
				bool shouldBreak = QueryShouldIndent(p);
				bool shouldIndent = QueryShouldIndentWithBrackets(p);
				// The outer indent at '(' exists only when both breaking and indenting. The inner
				// one starts after '(' and is one column deeper when SpacesAfterBrackets adds a
				// space there.
				if (shouldBreak && shouldIndent)
					Rewrite.PushIndent(p.TreeStart, 0, true, false);
				if (shouldIndent)
				{
					Rewrite.PushIndent(p.TreeStart + 1, (m_Options.SpacesAfterBrackets ? 1 : 0), true, false);
				}
				if (shouldBreak && QueryShouldOpenOnNewline(p))
				{
					// Opening on a newline replaces the whitespace after '(' up to and including
					// the last whitespace character.
					int firstWhitespace = FindFollowingWhitespace(p.TreeStart + 1) + 1;
					Rewrite.GotoIndent(p.TreeStart + 1, firstWhitespace - (p.TreeStart + 1), 0, true, false);
				}
				else
					ReplaceWhitespaceAfter(p.TreeStart + 1, (m_Options.SpacesAfterBrackets) ? " " : "", true);
				// Entering a bracketed table source raises the current query's depth, which join
				// layout reads through Peek.
				if (p is TableSource)
				{
					int top = indentStack.Pop();
					top++;
					indentStack.Push(top);
				}
			}
			#endregion

			#region Layout decided by the element itself
			switch (type)
			{
				// Type 6 with a keyword start pushes IndentationAmount just after the keyword. The
				// parent decides whether it opens on a new line, follows a single space or is left
				// alone.
				case 6:
				{
					if ((p.getFirstChild() != null) && (p.Start != -1))
					{
						Rewrite.PushIndent(p.Start + 1, m_Options.IndentationAmount, false, false);
						Unindent(false);

						switch (parentType)
						{
							case 31:
							{
								if (p.getNextSibling() != null)
									break;

								GotoIndent(0, false, m_Options.FirstColumnOnNewline, true, true);
								break;
							}
							case 26:
							case 683:
							{
								ReplaceWhitespaceBefore(" ", true);
								break;
							}
							case 185:
							case 186:
								break;
							default:
							{
								GotoIndent(0, false, true, false, false);
								// With a keyword end, a one-column indent is anchored there.
								// Otherwise, when the node has a tree start, an indent is anchored
								// at that start; each push is paired with Unindent.
								if (p.End != -1)
								{
									Rewrite.PushIndent(p.End, 1, true, false);
									GotoIndent(0, false, false, false, true);
									Unindent(false);
									break;
								}
								if (p.TreeStart == -1)
									break;
								Rewrite.PushIndent(p.TreeStart, 0, false, false);
								Unindent(false);
								break;
							}
						}
					}
					else if ((p.getFirstChild() != null) && (p.TreeStart != -1))
					{
						switch (parentType)
						{
							case 26:
							case 31:
							case 45:
							case 46:
							case 64:
							case 65:
							case 66:
							case 67:
							case 68:
							case 69:
							case 70:
							case 71:
							case 72:
							case 81:
							case 84:
							case 146:
							case 163:
							case 185:
							case 186:
							case 192:
							case 193:
							case 194:
							case 231:
							case 683:
							{
								ReplaceWhitespaceBefore(" ", true);
								break;
							}
							case 268:
							case 269:
							{
								GotoIndent(-1, false, true, true, false);
								break;
							}
							default:
							{
								GotoIndent(0, false, true, true, false);
								Rewrite.PushIndent(p.TreeStart, 0, true, false);
								Rewrite.PushIndent(p.TreeStart, m_Options.IndentationAmount, false, false);
								Unindent(false);
								Unindent(false);
								break;
							}
						}
					}
					break;
				}

				case 11:
				case 737:
				case 980:
				case 981:
				{
					// The first child of a statement is left to the statement's own layout.
					if (parentType == 13 && parent.getFirstChild() == p)
						break;
					if ((parentType == 13 || parentType == 256 || parentType == 257) && m_Options.Wrap)
					{
						bool unchanged;
						// Inside statement types 13, 256 and 257 with wrapping on, whitespace from
						// the keyword start is compacted first. It is wrapped if the compaction
						// changed anything, otherwise only re-indented.
						bool didWork = CompactWhitespace(p.Start, -1, m_Options.SinglelineSpacesBeforeCommas, m_Options.SinglelineSpacesAfterCommas, out unchanged);
						if (didWork && ((p.Type != 643) || (m_Options.SinglelineSpacesBeforeCommas)))
						{
							if (!unchanged)
								Rewrite.Wrap(p.Start, 0, p.End, m_Options.WrapWidth, 0, " ");
							else
								Rewrite.GotoIndent(p.Start, 0, 0, false, false);
						}
						break;
					}
					ReplaceWhitespaceBefore(" ", true);
					break;
				}

				case 12:
				case 504:
				{
					// Records the statement root, which the default case uses to compare
					// positions.
					RootElement = p;
					break;
				}

				case 13:
				{
					RootElement = p;
					// With IndentBeginToken off, a leading child of type 653 pops an indent at its
					// start, except for statements nested directly in another statement.
					if (!m_Options.IndentBeginToken)
					{
						Element firstChild = p.getFirstChild();
						if (parentType != 13 && firstChild.Type == 653)
							Rewrite.PopIndent(firstChild.TreeStart, false);
					}
					GotoIndent(0, true, true, true, false);
					if (!m_Options.IndentByKeywordWidth)
					{
						AddIndent(m_Options.IndentationAmount, false, false, true);
						break;
					}
					Element keyword = p.getFirstChild();
					// Keyword-width indentation: the indent is the keyword's width plus one. For a
					// keyword token longer than six characters, only the part up to its first
					// space counts. For example, a token "ABCD EFGH" gives IndexOf 4 and an indent
					// of 5, a four-letter keyword gives 5, and a long token with no space uses its
					// whole length.
					if (keyword != null && keyword.Length > 0)
					{
						if (keyword.Length > 6)
						{
							int keywordWidth = keyword.getText().IndexOf(' ');
							if (keywordWidth < 0)
								keywordWidth = keyword.Length;
							Rewrite.PushIndent(keyword.Start, keywordWidth + 1, true, true);
						}
						else
							Rewrite.PushIndent(keyword.Start, keyword.Length + 1, true, true);
					}
					else
						AddIndent(m_Options.IndentationAmount, false, false, true);
					break;
				}

				case 14:
				{
					// Each AddIndent or push in these cases is paired with Unindent, keeping the
					// indent stack balanced when the node ends.
					AddIndent(0, true, false, true);
					Unindent(false);
					break;
				}

				case 15:
				case 16:
				case 900:
				case 901:
				{
					// Removes leading whitespace and sends both the keyword and what follows to
					// the current indent.
					ReplaceWhitespaceBefore("", true);
					Rewrite.GotoIndent(p.Start, 0, 0, true, false);
					GotoIndent(0, false, true, false, true, true, false);
					break;
				}

				case 17:
				case 18:
				case 865:
				{
					AddIndent(0, true, false, true);
					// Starts a new depth counter for table sources opened inside this query;
					// ExitNode pops it.
					indentStack.Push(0);
					// The indent is anchored six characters after the keyword start, or after the
					// tree start if there is none. For example, Start 10 anchors it at 16.
					if (p.Start >= 0)
						Rewrite.PushIndent(p.Start + 6, m_Options.IndentationAmount, !m_Options.FirstColumnOnNewline, false);
					else
						Rewrite.PushIndent(p.TreeStart + 6, m_Options.IndentationAmount, !m_Options.FirstColumnOnNewline, false);
					
					// A query wrapped in its own brackets pops both indents before ')' and removes
					// the whitespace there, instead of leaving them to Unindent.
					if ((p.TreeEnd >= 0) && (SourceCharacterAtIndex(p.TreeStart) == '(') && (SourceCharacterAtIndex(p.TreeEnd - 1) == ')'))
					{
						ReplaceWhitespaceBefore(p.TreeEnd - 1, "", true);
						Rewrite.PopIndent(p.TreeEnd - 1, false);
						Rewrite.PopIndent(p.TreeEnd - 1, false);
						break;
					}
					Unindent(false);
					Unindent(false);
					break;
				}

				case 20:
				{
					if (parentType == 218)
						ReplaceWhitespaceBefore(" ", true);

					// Operator spacing goes between the first two children. A node with one child
					// gets none, but the code requires a first child to exist.
					Element indentedChild = p.getFirstChild();
					Element alsoIndentedChild = indentedChild.getNextSibling();
					if (alsoIndentedChild == null)
						break;
					ReplaceWhitespaceAfter(indentedChild.TreeEnd, (m_Options.SpacesAroundOperators) ? " " : "", false);
					ReplaceWhitespaceBefore(alsoIndentedChild.TreeStart, (m_Options.SpacesAroundOperators) ? " " : "", true);
					break;
				}

				case 25:
				case 43:
				case 75:
				case 120:
				{
					// Comma-separated children: nothing before the first child, comma options
					// between children, and wrapping for every child after the first when Wrap is
					// on. Children with no position are skipped and do not count as first.
					if (m_Options.ReformatExpressions)
					{
						ReplaceWhitespaceBefore("", true);
						AddIndent(1, true, false, true);
						Unindent(false);
						bool first = true;
						foreach (Element child in p.GetChildren())
						{
							if (child.TreeStart >= 0)
							{
								string rewrite = (first) ? "" : (m_Options.SinglelineSpacesAfterCommas ? " " : "");
								if ((!m_Options.Wrap) || (first))
									ReplaceWhitespaceBefore(child.TreeStart, rewrite, true);
								else
									Wrap(child.TreeStart, child.TreeEnd, m_Options.WrapWidth, true, 0, rewrite);
								
								rewrite = ((child.getNextSibling() != null) && m_Options.SinglelineSpacesBeforeCommas) ? " " : "";
								ReplaceWhitespaceAfter(child.TreeEnd, rewrite, false);
								first = false;
							}
						}
					}
					break;
				}

				case 26:
				{
					Element firstChild = p.getFirstChild();
					if (firstChild == null)
						break;

					ReplaceWhitespaceBefore(" ", true);
					ReplaceWhitespaceAfter(" ", false);
					// The inner bracket spacing is changed only when the first child is itself
					// wrapped in '(' ... ')'.
					if ((SourceCharacterAtIndex(firstChild.TreeStart) != '(') || (SourceCharacterAtIndex(firstChild.TreeEnd - 1) != ')'))
						break;
					ReplaceWhitespaceBefore(firstChild.TreeEnd - 1, (m_Options.SpacesAfterBrackets) ? " " : "", true);
					ReplaceWhitespaceAfter(firstChild.TreeStart + 1, (m_Options.SpacesAfterBrackets) ? " " : "", false);
					break;
				}

				case 28:
				case 29:
				case 30:
				case 32:
				{
					if (p.getFirstChild() == null)
						break;
					GotoIndent(-1, false, true, true, false);
					GotoIndent(0, false, m_Options.FirstColumnOnNewline, false, true);
					break;
				}

				case 31:
				{
					if (p.getFirstChild() == null)
						break;
					GotoIndent(-1, false, true, true, false);
					break;
				}

				case 34:
				{
					if (p.getFirstChild() == null)
						break;
					// Under a Select, the node moves one level out and its first column follows
					// FirstColumnOnNewline. Elsewhere it anchors an indent after its keyword: at
					// Start+6 when the keyword is longer than six characters, otherwise at its
					// end.
					if (parent is Select)
					{
						GotoIndent(-1, false, true, true, false);
						GotoIndent(0, false, m_Options.FirstColumnOnNewline, false, true, true, false, !m_Options.FirstColumnOnNewline, 0);
						break;
					}
					GotoIndent(0, false, true, true, false);
					if (p.Length > 6)
						Rewrite.PushIndent(p.Start + 6, m_Options.IndentationAmount, !m_Options.FirstColumnOnNewline, false);
					else
						Rewrite.PushIndent(p.End, m_Options.IndentationAmount, !m_Options.FirstColumnOnNewline, false);
					GotoIndent(0, false, m_Options.FirstColumnOnNewline, false, true, true, false, !m_Options.FirstColumnOnNewline, 0);
					Unindent(false);
					break;
				}

				case 36:
				case 37:
				case 38:
				case 992:
				{
					if (p.getFirstChild() == null)
						break;
					// A type 35 parent is looked through to the grandparent, so the clause is laid
					// out for the statement that really holds it.
					int dominanceParentType = parentType;
					if (parentType == 35)
						dominanceParentType = parent.Parent.Type;
					if (dominanceParentType == 14)
					{
						// Keywords shorter than six characters are padded with spaces to six, so
						// clause contents start at the same column. For example, a four-letter
						// keyword gains two spaces, and the indent is anchored at its end.
						if (p.Length < 6 && p.Length > 0)
						{
							string keyword = p.getText();
							keyword = keyword + new String(' ', 6 - keyword.Length);
							Rewrite.AddRewrite(p.Start, p.Length, keyword);
							Rewrite.PushIndent(p.End, m_Options.IndentationAmount, !m_Options.FirstColumnOnNewline, false);
						}
						else
							Rewrite.PushIndent(p.TreeStart + 6, m_Options.IndentationAmount, !m_Options.FirstColumnOnNewline, false);
						Unindent(false);

						GotoIndent(-2, false, true, true, false);
						GotoIndent(0, false, m_Options.FirstColumnOnNewline, false, true);
						break;
					}

					GotoIndent(-1, false, true, true, false);
					GotoIndent(0, false, m_Options.FirstColumnOnNewline, false, true);
					break;
				}

				case 41:
				{
					Element expr = p.getNextSibling();
					if ((expr == null) || (expr.TreeEnd == -1))
						break;
					// Indents by one until the end of the following expression. Nothing is done
					// when there is no following expression or it has no end.
					AddIndent(1, true, false, false);
					Rewrite.PopIndent(expr.TreeEnd, false);
					break;
				}

				case 50:
				{
					if (p.Start > 0 && p.getFirstChild() != null)
						break;
					ReplaceWhitespaceBefore(" ", true);
					break;
				}

				case 52:
				case 153:
				case 154:
				case 167:
				case 168:
				case 258:
				case 259:
				case 508:
					break;

				case 64:
				case 65:
				case 66:
				case 67:
				case 68:
				case 69:
				case 70:
				{
					if (!m_Options.ReformatExpressions)
						break;
					// Operator placement: a space before unless operators start lines on a new
					// line, and a space after unless they end lines. Types 64 to 66 pass true as
					// the second argument, the rest false.
					if (!m_Options.OperatorsAtStartOfLine || !m_Options.OperatorsOnNewline)
						ReplaceWhitespaceBefore(" ", true);
					if (m_Options.OperatorsAtStartOfLine || !m_Options.OperatorsOnNewline)
						ReplaceWhitespaceAfter(" ", type <= 66);
					if (!m_Options.OperatorsOnNewline)
						break;
					// At the top level of a query with AlignJoinsWithFrom on, the operator goes
					// one level out. Operators shorter than six characters also move what follows
					// to the indent.
					int leftIndent = indentStack.Peek();
					if (leftIndent == 0 && m_Options.AlignJoinsWithFrom)
					{
						GotoIndent(-1, false, true, false, false);
						if (p.Length < 6)
							GotoIndent(0, false, false, false, true);
						break;
					}
					GotoIndent(0, false, true, false, !m_Options.OperatorsAtStartOfLine);
					break;
				}

				case 71:
				case 72:
				case 193:
				{
					if (p.getFirstChild() == null)
						break;
					ReplaceWhitespaceAfter(" ", false);
					break;
				}

				case 77:
				{
					if (p.getFirstChild() == null)
						break;
					ReplaceWhitespaceAfter((m_Options.SpacesAroundOperators) ? " " : "", false);
					ReplaceWhitespaceBefore(p.getFirstChild().TreeStart, (m_Options.SpacesAroundOperators) ? " " : "", true);
					break;
				}

				case 82:
				{
					GotoIndent(0, false, true, true, false);
					break;
				}

				case 95:
				{
					if (parentType != 221)
						break;
					ReplaceWhitespaceBefore(" ", true);
					ReplaceWhitespaceAfter(" ", true);
					break;
				}

				case 98:
				case 99:
				case 125:
				{
					if (m_Options.ReformatExpressions)
						ReplaceWhitespaceBefore(" ", true);
					break;
				}

				case 100:
				case 907:
				case 922:
				{
					if (m_Options.ReformatExpressions)
					{
						ReplaceWhitespaceBefore(" ", true);
						ReplaceWhitespaceAfter(" ", false);
					}
					break;
				}

				case 101:
				case 909:
				{
					if (m_Options.ReformatExpressions)
					{
						Between between = (Between)p;
						Element lowerLimit = between.LowerLimit;
						Element upperLimit = between.UpperLimit;
						// A range whose estimated size is under half the wrap width stays on one
						// line. For example, with WrapWidth 80 it must estimate under 40
						// characters. Longer ones break after the lower limit and before the upper
						// limit.
						if (CompactStatementRefactoring.EstimateSizeInChars(p) < m_Options.WrapWidth / 2)
						{
							ReplaceWhitespaceBefore(" ", true);
							ReplaceWhitespaceAfter(" ", false);
							ReplaceWhitespaceAfter(lowerLimit.TreeEnd, " ", false);
							ReplaceWhitespaceBefore(upperLimit.TreeStart, " ", true);
						}
						else
						{
							ReplaceWhitespaceBefore(" ", true);
							Rewrite.PushIndent(p.Start, 0, true, false);
							AddIndent(1, true, false, false);
							Unindent(false);
							Unindent(false);
							ReplaceWhitespaceAfter(" ", false);
							// The whitespace after the lower limit, through its last whitespace
							// character, is replaced with a line break at -1. The whitespace
							// before the upper limit is replaced with one at level 0.
							int endOfWhitespace = FindFollowingWhitespace(lowerLimit.TreeEnd) + 1;
							Rewrite.GotoIndent(lowerLimit.TreeEnd, endOfWhitespace - lowerLimit.TreeEnd, -1, true, false);

							int startOfWhitespace = FindPreceedingWhitespace(upperLimit.TreeStart, false);
							Rewrite.GotoIndent(startOfWhitespace, upperLimit.TreeStart - startOfWhitespace, 0, false, false);
						}
					}
					break;
				}

				case 102:
				case 788:
				{
					if (!m_Options.ReformatExpressions)
						break;
					Element name = p.getFirstChild();
					ReplaceWhitespaceBefore(name.TreeStart, " ", true);
					ReplaceWhitespaceAfter(p.End, " ", false);
					ReplaceWhitespaceAfter(name.TreeEnd, " ", false);

					// A subquery among the arguments (a first child of type 96) switches the call
					// to the multi-line layout below. Otherwise all arguments stay inline or are
					// wrapped.
					bool hasSubquery = false;
					for (Element argument = name.getNextSibling(); argument != null; argument = argument.getNextSibling())
					{
						Element argumentChild = argument.getFirstChild();
						if (argumentChild != null && argumentChild.Type == 96)
							hasSubquery = true;
					}

					Element current = name.getNextSibling();
					if (!hasSubquery)
					{
						for (; current != null; current = current.getNextSibling())
						{
							bool isFirst = false;
							bool space;
							if (name.getNextSibling() == current)
							{
								space = m_Options.SpacesAfterBrackets;
								isFirst = true;
							}
							else
								space = m_Options.SinglelineSpacesAfterCommas;

							if (m_Options.Wrap)
								Wrap(current.TreeStart, current.TreeEnd, m_Options.WrapWidth, true, 0, space ? " " : "");
							else
								ReplaceWhitespaceBefore(current.TreeStart, space ? " " : "", true);

							// With IndentWithExpressionBrackets, continuation lines align with the
							// first argument; the indent is popped before the final character.
							if (isFirst && m_Options.IndentWithExpressionBrackets)
								Rewrite.PushIndent(current.TreeStart, 0, true, false);

							if (current.getNextSibling() == null)
								ReplaceWhitespaceAfter(current.TreeEnd, (m_Options.SpacesAfterBrackets) ? " " : "", false);
							else
								ReplaceWhitespaceAfter(current.TreeEnd, (m_Options.SinglelineSpacesBeforeCommas) ? " " : "", false);
						}
						if (m_Options.IndentWithExpressionBrackets)
							Rewrite.PopIndent(p.TreeEnd - 1, true);
						break;
					}

					// Multi-line layout: two indents are pushed, anchored at the call and at the
					// first argument (or at the tree start plus IndentationAmount). Both are
					// popped at the call's end.
					ReplaceWhitespaceBefore(current.TreeStart, (m_Options.SpacesAfterBrackets) ? " " : "", true);
					if (m_Options.IndentWithExpressionBrackets)
					{
						Rewrite.PushIndent(p.Start, 0, true, false);
						Rewrite.PushIndent(current.TreeStart, 0, true, false);
					}
					else
					{
						Rewrite.PushIndent(p.TreeStart, 0, false, false);
						Rewrite.PushIndent(current.TreeStart, m_Options.IndentationAmount, false, false);
					}

					current = name.getNextSibling();
					bool firstArgument = true;
					while (current != null)
					{
						// Each argument after the first is placed by replacing the whitespace
						// before it, either aligned with the statement or after a leading comma.
						// The last argument's closing bracket may go on its own line at -1.
						if (m_Options.MultilineAlignCommasWithStatements && !firstArgument)
						{
							int startOfWhitespace = FindPreceedingWhitespace(current.TreeStart, false);
							Rewrite.GotoIndent(startOfWhitespace, current.TreeStart - startOfWhitespace, 0, false, true);
						}
						else
						{
							ReplaceWhitespaceBefore(current.TreeStart, (m_Options.CommasAtStart && m_Options.MultilineSpacesAfterCommas) ? " " : "", true);
							if (current != name.getNextSibling() && !m_Options.CommasAtStart)
								Rewrite.GotoIndent(current.TreeStart, 0, 0, false, false);
						}

						if (!m_Options.CommasAtStart || current.getNextSibling() == null)
						{
							if (current.getNextSibling() == null)
							{
								if (m_Options.CloseBracketsOnNewline)
								{
									int whitespaceLength = FindFollowingWhitespace(current.TreeEnd) - current.TreeEnd;
									whitespaceLength++;
									Rewrite.GotoIndent(current.TreeEnd, whitespaceLength, -1, true, true);
								}
								else
									ReplaceWhitespaceAfter(current.TreeEnd, (m_Options.SpacesAfterBrackets) ? " " : "", false);
							}
							else
								ReplaceWhitespaceAfter(current.TreeEnd, (m_Options.MultilineSpacesAfterCommas) ? " " : "", false);
						}
						else
						{
							int whitespaceLength = FindFollowingWhitespace(current.TreeEnd) - current.TreeEnd;
							whitespaceLength++;
							Rewrite.GotoIndent(current.TreeEnd, whitespaceLength, (m_Options.MultilineAlignCommasWithStatements) ? -1 : 0, true, true);
						}
						current = current.getNextSibling();
						firstArgument = false;
					}
					Rewrite.PopIndent(p.TreeEnd, false);
					Rewrite.PopIndent(p.TreeEnd, false);
					break;
				}

				case 103:
				case 104:
				case 105:
				{
					if (m_Options.ReformatExpressions)
					{
						ReplaceWhitespaceAfter(" ", false);
						// The layout assumes the second child has a child and spaces that
						// grandchild on both sides.
						Element innerChild = p.getFirstChild().getNextSibling().getFirstChild();
						ReplaceWhitespaceBefore(innerChild.TreeStart, " ", true);
						ReplaceWhitespaceAfter(innerChild.TreeEnd, " ", false);
					}
					break;
				}

				case 121:
				case 987:
				case 988:
				{
					if (p.getFirstChild() == null)
						break;
					ReplaceWhitespaceAfter("", false);
					break;
				}

				case 123:
				{
					if (!m_Options.ReformatExpressions)
						break;
					// The indent is anchored two characters after the keyword start and paired
					// with the two Unindent calls below.
					Rewrite.PushIndent(p.Start + 2, 0, true, false);
					AddIndent(0, true, false, true);
					Unindent(false);
					Unindent(false);
					break;
				}

				case 124:
				{
					if (!m_Options.ReformatExpressions)
						break;
					AddIndent(0, true, false, true);
					AddIndent(1, true, false, false);
					Unindent(false);
					Unindent(false);
					break;
				}

				case 127:
				case 128:
				{
					if (!m_Options.ReformatExpressions)
						break;
					AddIndent(1, true, false, false);
					Unindent(false);
					GotoIndent(0, false, false, false, false);
					break;
				}

				case 129:
				{
					if (!m_Options.ReformatExpressions)
						break;
					if (p.End >= 0)
					{
						AddIndent(1, true, false, false);
						Unindent(false);
					}
					if (p.getFirstChild() != null)
						GotoIndent(0, false, false, false, false);
					// A node with a start but no end gets its end set to its start, which changes
					// the tree so later end-based rewrites have a position.
					if (p.TreeEnd == -1 && p.TreeStart != -1)
						p.TreeEnd = p.TreeStart;
					break;
				}

				case 131:
				case 468:
				case 480:
				{
					GotoIndent(-1, false, true, false, false);
					break;
				}

				case 135:
				{
					if (parentType == 455)
						GotoIndent(0, false, false, true, false);
					break;
				}

				case 136:
				{
					if (!m_Options.ReformatExpressions)
						break;
					ReplaceWhitespaceBefore(" ", true);
					// Bracket spacing just inside both ends, with an indent that aligns wrapped
					// contents one column past '('.
					ReplaceWhitespaceAfter(p.TreeStart + 1, (m_Options.SpacesAfterBrackets) ? " " : "", false);
					ReplaceWhitespaceBefore(p.TreeEnd - 1, (m_Options.SpacesAfterBrackets) ? " " : "", true);
					Rewrite.PushIndent(p.TreeStart + 1, 0, true, false);
					Rewrite.PopIndent(p.TreeEnd - 1, false);
					break;
				}

				case 147:
				case 155:
				case 164:
				case 169:
				case 171:
				case 179:
				case 197:
				case 214:
				case 215:
				case 260:
				case 270:
				{
					ReplaceWhitespaceBefore(" ", true);
					break;
				}

				case 156:
				{
					if (p.getFirstChild() == null)
						break;
					ReplaceWhitespaceBefore("", true);
					ReplaceWhitespaceAfter(p.TreeStart + 1, " ", false);
					break;
				}

				case 158:
				{
					// Only under types 153, 154, 167 and 168. The node goes one level out, and its
					// first child's end gets a space. The second child is placed at the indent, so
					// a first child needs a next sibling.
					if (parentType != 167 && parentType != 168 && parentType != 154 && parentType != 153)
						break;
					GotoIndent(-1, false, false, true, false);
					if (p.getFirstChild() == null)
						break;
					if (p.End != -1)
						ReplaceWhitespaceAfter(p.End, " ", false);
					ReplaceWhitespaceAfter(p.getFirstChild().End, " ", false);
					Rewrite.GotoIndent(p.getFirstChild().getNextSibling().TreeStart, 0, 0, false, false);
					break;
				}

				case 159:
				{
					if (p.getFirstChild() != null && p.End != -1)
						ReplaceWhitespaceAfter(p.End, " ", false);
					if (m_Options.DoNotIndentProcedureContents)
					{
						Rewrite.PushIndent(p.TreeStart, 0, true, false);
						Unindent(false);
					}
					if (parentType != 167 && parentType != 168)
						break;

					Element child = p.getFirstChild();
					if (child == null)
						break;

					// The contents indent starts at the keyword end unless
					// DoNotIndentProcedureContents is on or there is no keyword end.
					Rewrite.PushIndent((p.End != -1 && !m_Options.DoNotIndentProcedureContents) ? p.End : p.TreeStart, 0, true, false);
					Unindent(false);

					Rewrite.GotoIndent(child.Start, 0, 0, false, false);

					Element q = child;
					while (q.getNextSibling() != null)
						q = q.getNextSibling();

					Rewrite.PushIndent(child.End, m_Options.IndentationAmount, false, false);

					// Counts the spaces and tabs at the end of the text before the last child,
					// back to the nearest line break. For example, "--x\n    " gives 4. Those
					// characters are then replaced by a line break at -1.
					string comment = CommentsAndWhitespaceBefore(q.Start);
					int quantity = 0;
					for (int i = comment.Length - 1; i >= 0; i--)
					{
						if (comment[i] == '\n' || comment[i] == '\r' || !char.IsWhiteSpace(comment[i]))
							break;
						quantity++;
					}
					Rewrite.PopIndent(q.End, false);

					Rewrite.GotoIndent(q.Start - quantity, quantity, -1, true, false);
					break;
				}

				case 166:
				{
					if (p.Start == -1 || !m_Options.ReformatExpressions)
						break;
					ReplaceWhitespaceBefore((m_Options.SpacesAroundOperators) ? " " : "", true);
					bool isFirstChild = true;
					foreach (Element child in p.GetChildren())
					{
						// Every child after the first gets a space before it. The first gets one
						// only with SpacesAroundOperators.
						ReplaceWhitespaceBefore(child.TreeStart, (!isFirstChild || m_Options.SpacesAroundOperators) ? " " : "", true);
						isFirstChild = false;
					}
					break;
				}

				case 170:
				{
					if (p.getFirstChild() == null)
						break;
					GotoIndent(-2, false, true, false, false);
					ReplaceWhitespaceAfter(" ", false);
					break;
				}

				case 174:
				{
					if (p.getFirstChild() == null)
						break;
					GotoIndent(-1, false, true, true, false);
					GotoIndent(0, false, true, false, true);
					break;
				}

				case 177:
				{
					if (!m_Options.CreateBracketsAtStartOfLines)
						break;
					AddIndent(0, true, false, true);
					Unindent(false);
					break;
				}

				case 182:
				{
					if (p.getFirstChild() == null)
						break;
					ReplaceWhitespaceBefore(" ", true);
					ReplaceWhitespaceAfter(" ", false);
					break;
				}

				case 183:
				{
					ReplaceWhitespaceBefore(" ", true);
					AddIndent(0, true, false, true);
					Unindent(false);
					break;
				}

				case 185:
				{
					if (parentType != 183)
						GotoIndent(0, false, true, true, false);
					else
						GotoIndent(-2, false, true, true, false);
					AddIndent(m_Options.IndentationAmount, true, false, true);
					Unindent(false);
					break;
				}

				case 186:
				{
					AddIndent(m_Options.IndentationAmount, true, false, true);
					Unindent(false);
					break;
				}

				case 188:
				case 189:
				case 190:
				{
					if (p.getFirstChild() == null)
						break;
					GotoIndent(-1, false, true, false, false);
					GotoIndent(0, false, false, false, true);
					break;
				}

				case 206:
				{
					ReplaceWhitespaceBefore("", true);
					ReplaceWhitespaceAfter(p.TreeStart + 1, "", true);
					ReplaceWhitespaceBefore(p.TreeEnd - 1, "", false);
					break;
				}

				case 207:
				{
					if (p.getFirstChild().getFirstChild() == null)
						break;
					ReplaceWhitespaceAfter("", false);
					break;
				}

				case 209:
				{
					// Definition columns are aligned on one line, and a lone child is flagged so
					// the alignment treats it as such.
					TableDefinitionListAlignRefactoring refactoring = new TableDefinitionListAlignRefactoring(this);
					refactoring.KeepChildrenOnSameLine = true;
					if (p.getFirstChild() != null && p.getFirstChild().getNextSibling() == null)
						refactoring.HasSingleChild = true;
					ApplyToChildren(refactoring);
					break;
				}

				case 211:
				{
					// The first item always gets a leading space. Later items follow
					// SinglelineSpacesAfterCommas, and the last item keeps its trailing
					// whitespace.
					bool spaceBefore = (p == p.Parent.getFirstChild()) || m_Options.SinglelineSpacesAfterCommas;
					bool spaceAfter = m_Options.SinglelineSpacesBeforeCommas;
					if (m_Options.Wrap)
						Wrap(p.TreeStart, p.TreeEnd, m_Options.WrapWidth, true, 0, spaceBefore ? " " : "");
					else
						ReplaceWhitespaceBefore(spaceBefore ? " " : "", true);
					if (p.getNextSibling() == null)
						break;
					ReplaceWhitespaceAfter(p.TreeEnd, spaceAfter ? " " : "", true);
					break;
				}

				case 213:
				{
					ReplaceWhitespaceBefore(" ", true);
					if (p.End >= 0)
						ReplaceWhitespaceAfter(" ", false);
					break;
				}

				case 216:
				{
					GotoIndent(0, false, true, true, false);
					if (p.getNextSibling() != null)
						GotoIndent(0, false, true, true, true);
					if (p.getFirstChild() == null)
						break;
					ReplaceWhitespaceAfter(" ", true);
					break;
				}

				case 221:
				{
					ReplaceWhitespaceAfter(p.End, " ", false);
					break;
				}

				case 223:
				case 926:
				{
					GotoIndent(-1, true, true, false, false);
					ReplaceWhitespaceAfter(p.End, " ", true);
					break;
				}

				case 232:
				{
					if (p.getFirstChild() == null)
						break;
					ReplaceWhitespaceAfter((m_Options.SpacesAroundOperators) ? " " : "", false);
					break;
				}

				case 233:
				{
					ReplaceWhitespaceBefore((m_Options.SpacesAroundOperators) ? " " : "", false);
					break;
				}

				case 261:
				case 453:
				{
					ReplaceWhitespaceBefore(" ", true);
					ReplaceWhitespaceAfter(" ", false);
					break;
				}

				case 262:
				{
					GotoIndent(0, false, false, true, false);
					AddIndent(1, true, false, false);
					break;
				}

				case 264:
				{
					GotoIndent(-1, false, true, false, false);
					if (p.getFirstChild() == null)
						break;
					if (m_Options.DoNotIndentProcedureContents)
					{
						Rewrite.PushIndent(p.TreeStart, 0, true, false);
						Unindent(false);
					}
					GotoIndent(0, false, true, false, true);
					break;
				}

				case 265:
				{
					if (p.getFirstChild() == null)
						break;
					ReplaceWhitespaceBefore(" ", false);
					GotoIndent(0, false, false, false, true);
					break;
				}

				case 272:
				{
					if (p.getFirstChild() == null)
						break;
					GotoIndent(-1, false, false, true, false);
					AddIndent(1, true, false, false);
					Unindent(false);
					break;
				}

				case 273:
				{
					if (p.Start >= 0)
						GotoIndent(-1, false, true, false, false);
					if (p.getFirstChild() == null)
						break;
					GotoIndent(0, false, false, false, true);
					break;
				}

				case 291:
				{
					ReplaceWhitespaceAfter("", false);
					break;
				}

				case 450:
				{
					AddIndent(m_Options.IndentationAmount, true, false, false);
					Rewrite.PopIndent(p.getFirstChild().TreeEnd, false);
					break;
				}

				case 451:
				{
					GotoIndent(0, false, true, true, true);
					break;
				}

				case 452:
				{
					GotoIndent(0, false, false, true, false);
					AddIndent(2, true, false, true);
					Unindent(false);
					if (p.getNextSibling() == null)
						break;
					ReplaceWhitespaceAfter((m_Options.MultilineSpacesAfterCommas) ? " " : "", false);
					break;
				}

				case 454:
				{
					ReplaceWhitespaceBefore(" ", true);
					GotoIndent(0, false, false, false, true);
					Element firstChild = p.getFirstChild();
					if (firstChild.getNextSibling() != null)
						ReplaceWhitespaceAfter(firstChild.TreeEnd, (m_Options.SpacesAfterBrackets) ? " " : "", false);
					bool isFirst = true;
					for (Element column = firstChild.getNextSibling(); column != null; column = column.getNextSibling())
					{
						if (isFirst)
							ReplaceWhitespaceBefore(column.TreeStart, (m_Options.SpacesAfterBrackets) ? " " : "", true);
						else
							ReplaceWhitespaceBefore(column.TreeStart, (m_Options.SinglelineSpacesAfterCommas) ? " " : "", true);

						if (column.getNextSibling() != null)
							ReplaceWhitespaceAfter(column.TreeEnd, "", false);
						else
							ReplaceWhitespaceAfter(column.TreeEnd, (m_Options.SpacesAfterBrackets) ? " " : "", false);
						isFirst = false;
					}
					break;
				}

				case 455:
				{
					// Pushes a zero indent at the start and IndentationAmount six characters
					// later. The flag follows whether the first column starts on a new line; both
					// indents are paired with Unindent calls.
					Rewrite.PushIndent(p.TreeStart, 0, true, false);
					if (m_Options.FirstColumnOnNewline)
						Rewrite.PushIndent(p.TreeStart + 6, m_Options.IndentationAmount, false, false);
					else
						Rewrite.PushIndent(p.TreeStart + 6, m_Options.IndentationAmount, true, false);
					Unindent(false);
					Unindent(false);
					break;
				}

				case 456:
				{
					if (p.getFirstChild() == null)
						break;
					ReplaceWhitespaceBefore(" ", true);
					// The space goes three characters past the tree start, inside the node.
					ReplaceWhitespaceAfter(p.TreeStart + 3, " ", false);
					break;
				}

				case 457:
				{
					// A column list placed on a new line when the parent's first child has content
					// or FirstColumnOnNewline is on. Otherwise it is kept at level 0 with a space
					// after its keyword.
					if (parent.getFirstChild().getFirstChild() != null || m_Options.FirstColumnOnNewline)
					{
						if (p.Start != -1)
						{
							if (m_Options.FirstColumnOnNewline)
								ReplaceWhitespaceBefore(" ", true);
							else
								GotoIndent(-1, false, m_Options.FirstColumnOnNewline, false, false);
						}
						else
							GotoIndent(0, false, m_Options.FirstColumnOnNewline, false, false);
						if (p.End == -1)
							break;
						if (m_Options.FirstColumnOnNewline)
							GotoIndent(0, false, true, false, true);
						else
							GotoIndent(0, false, false, false, true);
						break;
					}
					GotoIndent(0, false, false, false, false);
					if (p.End == -1)
						break;
					ReplaceWhitespaceAfter(" ", false);
					break;
				}

				case 459:
				case 462:
				case 463:
				{
					GotoIndent(0, false, false, true, false);
					break;
				}

				case 460:
				{
					bool hasContent = true;
					// Under a type 486 parent the node always counts as having content. Elsewhere
					// the parent's first two children are checked, which assumes the parent has a
					// second child.
					if (parent.Type != 486)
					{
						hasContent = parent.getFirstChild().getFirstChild() != null ||
							parent.getFirstChild().getNextSibling().getFirstChild() != null;
					}
					if (!hasContent)
					{
						GotoIndent(0, false, false, false, false);
						ReplaceWhitespaceAfter(" ", false);
						break;
					}
					GotoIndent(-1, false, false, false, false);
					GotoIndent(0, false, false, false, true);
					break;
				}

				case 464:
				case 476:
				case 479:
				{
					// The indent is anchored six characters past the tree start, matching the
					// fixed offset used for other query types.
					Rewrite.PushIndent(p.TreeStart, 0, true, false);
					Rewrite.PushIndent(p.TreeStart + 6, m_Options.IndentationAmount, !m_Options.FirstColumnOnNewline, false);
					Unindent(false);
					Unindent(false);
					break;
				}

				case 469:
				case 481:
				{
					if (parent.getFirstChild().getFirstChild() != null || m_Options.FirstColumnOnNewline)
					{
						if (p.Start >= 0)
						{
							if (m_Options.FirstColumnOnNewline)
								ReplaceWhitespaceBefore(" ", true);
							else
								GotoIndent(-1, false, m_Options.FirstColumnOnNewline, false, false);
						}
						else
							GotoIndent(0, false, m_Options.FirstColumnOnNewline, false, false);
						if (p.End == -1)
							break;
						if (m_Options.FirstColumnOnNewline)
							GotoIndent(0, false, true, false, true);
						else
							GotoIndent(0, false, false, false, true);
						break;
					}
					GotoIndent(0, false, false, false, false);
					if (p.End == -1)
						break;
					ReplaceWhitespaceAfter(" ", false);
					break;
				}

				case 492:
				{
					if (p.Start != -1)
						GotoIndent(-1, false, false, false, false);
					if (p.getFirstChild() == null)
						break;
					GotoIndent(0, false, false, false, true);
					break;
				}

				case 494:
				{
					if (p.getFirstChild() == null)
						break;
					GotoIndent(0, false, true, true, false);
					AddIndent(m_Options.IndentationAmount, true, false, true);
					Unindent(false);
					break;
				}

				case 510:
				case 511:
				case 512:
				{
					GotoIndent(-1, true, false, true, false);
					break;
				}

				case 649:
				{
					ReplaceWhitespaceBefore(" ", true);
					ReplaceWhitespaceAfter((m_Options.SpacesAfterBrackets) ? " " : "", false);
					break;
				}

				case 650:
				{
					ReplaceWhitespaceBefore((m_Options.SpacesAfterBrackets) ? " " : "", false);
					break;
				}

				case 654:
				{
					GotoIndent(-1, true, true, false, false);
					break;
				}

				case 689:
				{
					if (p.getFirstChild() == null || !m_Options.ReformatExpressions)
						break;
					Element operand = p.getFirstChild();
					ReplaceWhitespaceAfter(p.End, (m_Options.SpacesAroundOperators) ? " " : "", false);
					ReplaceWhitespaceBefore(operand.Start, (m_Options.SpacesAroundOperators) ? " " : "", true);
					break;
				}

				case 704:
				{
					if (m_Options.ReformatExpressions)
						ReplaceWhitespaceAfter(" ", false);
					break;
				}

				case 709:
				case 710:
				{
					if (!m_Options.ReformatExpressions)
						break;
					if (!m_Options.OperatorsAtStartOfLine || !m_Options.OperatorsOnNewline)
						ReplaceWhitespaceBefore(" ", true);
					if (m_Options.OperatorsAtStartOfLine || !m_Options.OperatorsOnNewline)
						ReplaceWhitespaceAfter(" ", true);
					if (!m_Options.OperatorsOnNewline)
						break;
					GotoIndent(0, false, true, false, !m_Options.OperatorsAtStartOfLine);
					break;
				}

				case 843:
				{
					if (m_Options.ReformatExpressions)
					{
						ReplaceWhitespaceBefore("", true);
						ReplaceWhitespaceAfter("", false);
					}
					break;
				}

				case 862:
				case 995:
				case 1008:
				{
					ReplaceWhitespaceAfter(" ", false);
					break;
				}

				case 910:
				case 911:
				{
					if (m_Options.ReformatExpressions)
					{
						ReplaceWhitespaceAfter(" ", false);
						foreach (Element b in p.GetChildren())
						{
							if (b == p.getFirstChild())
								ReplaceWhitespaceBefore(b.TreeStart, (m_Options.SpacesAfterBrackets) ? " " : "", true);
							else
								ReplaceWhitespaceBefore(b.TreeStart, (m_Options.SinglelineSpacesAfterCommas) ? " " : "", true);

							if (b.getNextSibling() == null)
								ReplaceWhitespaceAfter(b.TreeEnd, (m_Options.SpacesAfterBrackets) ? " " : "", false);
							else
								ReplaceWhitespaceAfter(b.TreeEnd, "", false);
						}
					}
					break;
				}

				case 912:
				{
					if (m_Options.ReformatExpressions)
					{
						ReplaceWhitespaceAfter(" ", false);
						Element firstChild = p.getFirstChild();
						ReplaceWhitespaceBefore(firstChild.TreeStart, " ", true);
						ReplaceWhitespaceAfter(firstChild.TreeEnd, " ", false);
					}
					break;
				}
                
                #region Default
				default:
                {
					if (m_Options.ReformatExpressions)
					{
						// Operator nodes are handled as Binary. A division whose right side leads,
						// through first operands, to a unary minus forces a space after the
						// operator even without SpacesAroundOperators. For example, in a / -b the
						// right side is the unary minus itself.
						if (p is Operator)
						{
							bool hasDoubleUnaryReversal = false;
							Operator op = (Operator)p;
							if (((Binary)op).OperatorType == BinaryOperator.Div)
							{
								Node more = ((Binary)op).RHS;
								while ((more != null) && (!(more is Unary)))
								{
									Node[] appliesTo = more.AppliesTo;
									if ((appliesTo == null) || (appliesTo.Length <= 0))
										more = null;
									else
										more = appliesTo[0];
								}

								if (more is Unary)
								{
									Unary unary = (Unary)more;
									if (unary.OperatorType == UnaryOperator.Minus)
										hasDoubleUnaryReversal = true;
								}
							}

							if (m_Options.Wrap && (m_Options.OperatorsOnNewline))
							{
								// The wrap end is found by following first operands down from the
								// right side until a node has no AppliesTo.
								Node end = ((Binary)op).RHS;
								while (end != null)
								{
									Node[] appliesTo = end.AppliesTo;
									if ((appliesTo == null) || (appliesTo.Length <= 0))
										break;
									end = appliesTo[0];
								}
								if (end == null)
									end = ((Binary)op).RHS;

								// Operators at line starts are wrapped from the operator's own
								// start. Otherwise the wrap begins at the right operand, leaving
								// the operator at the end of the line.
								if (m_Options.OperatorsAtStartOfLine)
								{
									Wrap(p.Start, end.TreeEnd, m_Options.WrapWidth, true, 0, (m_Options.SpacesAroundOperators) ? " " : "");
									ReplaceWhitespaceAfter(((m_Options.SpacesAroundOperators) || (hasDoubleUnaryReversal)) ? " " : "", false);
								}
								else
								{
									ReplaceWhitespaceBefore((m_Options.SpacesAroundOperators) ? " " : "", true);
									Wrap(((Binary)op).RHS.TreeStart, end.TreeEnd, m_Options.WrapWidth, true, 0, ((m_Options.SpacesAroundOperators) || (hasDoubleUnaryReversal)) ? " " : "");
								}
							}
							else
							{
								ReplaceWhitespaceBefore((m_Options.SpacesAroundOperators) ? " " : "", true);
								ReplaceWhitespaceAfter(((m_Options.SpacesAroundOperators) || (hasDoubleUnaryReversal)) ? " " : "", false);
							}
							return null;
						}
						else if (p is Comparison)
						{
							ReplaceWhitespaceBefore((m_Options.SpacesAroundComparisons) ? " " : "", true);
							ReplaceWhitespaceAfter((m_Options.SpacesAroundComparisons) ? " " : "", false);
							return null;
						}
						else if (p is Binary)
						{
							ReplaceWhitespaceBefore((m_Options.SpacesAroundOperators) ? " " : "", true);
							ReplaceWhitespaceAfter((m_Options.SpacesAroundOperators) ? " " : "", false);
							return null;
						}
						else
                        if (p is Unary)
						{
							ReplaceWhitespaceBefore((m_Options.SpacesAroundOperators) ? " " : "", true);
							ReplaceWhitespaceAfter("", false);
							return null;
						}
						else if (p is Node && parentType != 13)
                            return null;
						else if (p is Expression)
							ReplaceWhitespaceBefore(" ", true);
					}
					// Only nodes with a keyword inside the statement root, after its start, are
					// compacted and wrapped or given one space. RootElement must already have been
					// set by the statement cases.
					if (p.Start >= 0 && p.End >= 0 && p.End > p.Start && p.Start > RootElement.TreeStart)
					{
						if (m_Options.Wrap)
						{
							bool unchanged = false;
							bool didWork = CompactWhitespace(p.Start, -1, m_Options.SinglelineSpacesBeforeCommas, m_Options.SinglelineSpacesAfterCommas, out unchanged);
							if (didWork && ((p.Type != 643) || (m_Options.SinglelineSpacesBeforeCommas)))
							{
								if (!unchanged)
									Rewrite.Wrap(p.Start, 0, p.End, m_Options.WrapWidth, 0, " ");
								else
									Rewrite.GotoIndent(p.Start, 0, 0, false, false);
							}
						}
						else
							ReplaceWhitespaceBefore(p.Start, " ", true);
					}
                }
                break;
                #endregion
            }
			#endregion
            return null;
        }
        #endregion

		#region Child handlers
		/// <summary>
		/// Sets the spacing between an element's keyword and its first child when the child starts
		/// after the keyword. The space after the keyword is written through the child refactoring
		/// and the space before the child through this one. It returns false in every case.
		/// </summary>
		private bool SpaceAroundFirstChild(Element element, Refactoring refactoring)
		{
			Element firstChild = element.getFirstChild();
			if (firstChild != null && element.End >= 0 && firstChild.TreeStart > element.End && m_Options.ReformatExpressions)
			{
				((PrettyPrintRefactoring)refactoring).ReplaceWhitespaceAfter((m_Options.SpacesAroundOperators) ? " " : "", false);
				ReplaceWhitespaceBefore(firstChild.TreeStart, (m_Options.SpacesAroundOperators) ? " " : "", true);
			}
			return false;
		}

		/// <summary>
		/// Pushes an IndentationAmount indent one character past the list's start on the child
		/// refactoring's Rewrite and pairs it with Unindent. Lists at position 0 or without
		/// children get nothing, and it returns false in every case.
		/// </summary>
		private bool IndentParameterList(Element element, Refactoring refactoring)
		{
			Element firstChild = element.getFirstChild();
			if (element.TreeStart > 0 && firstChild != null)
			{
				refactoring.Rewrite.PushIndent(element.TreeStart + 1, m_Options.IndentationAmount, false, false);
				((PrettyPrintRefactoring)refactoring).Unindent(false);
			}
			return false;
		}
		#endregion

        #endregion
    }

    #endregion
}
