using System;
using antlr;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Syntax.Variables;
using CreateOrAlter = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
	/// <summary>
	/// Tree factory that builds typed Element nodes from token types and keeps each node's
	/// TreeStart, TreeEnd, Line and Column consistent when subtrees are joined.
	/// </summary>
	public sealed class StandardFactory : FactoryBase
	{
		#region Static Members
		/// <summary>
		/// Use StandardFactory as Factory
		/// </summary>
		/// <param name="sql">Sql statement.</param>
		/// <param name="options">Lexer options.</param>
		/// <returns></returns>
		public static IStructureParser CreateParseStream(string sql, LexerOptions options)
		{
			// Element is passed as the default node type; the create overloads below still return
			// the subclass chosen by token type.
			StandardFactory factory = new StandardFactory(typeof (Element));
			return CreateParseStream(sql, options, factory);
		}
		#endregion

		#region Constructor
		private StandardFactory(Type nodeType) : base(nodeType)
		{
		}
		#endregion

		/// <summary>
		/// Joins nodes[0] as root with nodes[1..] as its children, linked as one sibling chain.
		/// Along the way it widens source spans: the root's span covers every child, and nodes with
		/// no position borrow the start of the next positioned node.
		/// </summary>
		public override AST make(params AST[] nodes)
		{
			int prevTreeStart = 0;
			int treeStart = -1;
			int treeEnd = -1;
			// If nodes[0] is null, the first non-null node among the following entries becomes the
			// root instead.
			AST root = nodes[0];
			AST lastChild = null;
			// link all nodes al first child of root
			if (root != null)
			{
				// Existing children of the root are dropped, so calling this again on the same
				// root does not append to an old chain.
				root.setFirstChild(null);
			}
			for (int i = 0; i < nodes.Length; i++)
			{
				// From index 2 on, each entry is hung after the last sibling of the previous
				// chain, so entries that are chains themselves keep their inner order.
				if (lastChild != null && i > 1)
				{
					lastChild.setNextSibling(nodes[i]);
				}
				else
				{
					// lastChild may still point into the root's own sibling chain, walked at index
					// 0. It is cleared so that nodes[1] becomes the first child and is not linked
					// as a sibling of the root.
					if (i == 1)
					{
						// set lastChild to null for new start
						lastChild = null;
					}
					if (root == null)
					{
						root = nodes[i];
					}
					else if (i >= 1)
					{
						root.setFirstChild(nodes[i]);
					}
				}
				// Walks the whole sibling chain of this entry. lastChild ends at its tail, and
				// every sibling adds to the overall span.
				for (AST child = nodes[i]; child != null; child = child.getNextSibling())
				{
					lastChild = child;
					Element childElement = child as Element;
					if (childElement != null)
					{
						// correct TreeEnd by looking at childrens
						int treeEndOfChildren = childElement.TreeEnd;
						// Only direct children are checked. A node's TreeEnd grows to the largest
						// TreeEnd among them, e.g. own 12 with children 15 and 9 becomes 15.
						for (AST grandChild = childElement.getFirstChild(); grandChild != null; grandChild = grandChild.getNextSibling())
						{
							Element grandChildElement = grandChild as Element;
							if (grandChildElement != null)
							{
								int grandChildTreeEnd = grandChildElement.TreeEnd;
								if (grandChildTreeEnd > treeEndOfChildren)
								{
									treeEndOfChildren = grandChildTreeEnd;
								}
							}
						}
						// A negative value means no position is known, so it never overwrites a
						// known end.
						if (treeEndOfChildren >= 0)
						{
							childElement.TreeEnd = treeEndOfChildren;
						}
						// The first child always seeds treeStart, even when it is -1. After that
						// only non-negative starts that are smaller replace it.
						if (treeStart == -1 || childElement.TreeStart >= 0 && childElement.TreeStart < treeStart)
						{
							treeStart = childElement.TreeStart;
						}
						if (treeEnd == -1 || childElement.TreeEnd > treeEnd)
						{
							treeEnd = childElement.TreeEnd;
						}
						// Nodes before this one that were not yet given a start (indices
						// prevTreeStart up to i-1) inherit this node's position.
						if (childElement.TreeStart >= 0)
						{
							if (prevTreeStart < i)
							{
								int lastTreeStart = childElement.TreeStart;
								int line = childElement.Line;
								int column = childElement.Column;
								// Follows first children down to the leftmost descendant, so the
								// borrowed start is where this subtree's text actually begins.
								for (AST grandChild = childElement.getFirstChild(); grandChild != null; grandChild = grandChild.getFirstChild())
								{
									Element grandChildElement = grandChild as Element;
									if (grandChildElement != null && grandChildElement.TreeStart >= 0 && grandChildElement.TreeStart <= lastTreeStart)
									{
										lastTreeStart = grandChildElement.TreeStart;
									}
								}
								// Example: entries [root, a, b] with only b positioned at start 10
								// give root and a TreeStart 10. They also get b's Line and Column
								// where those are not above zero.
								for (int j = prevTreeStart; j < i; j++)
								{
									Element element = nodes[j] as Element;
									if (element != null)
									{
										element.TreeStart = lastTreeStart;
										if (element.Line <= 0)
										{
											element.Line = line;
										}
										if (element.Column <= 0)
										{
											element.Column = column;
										}
									}
								}
							}
							// Later siblings in the same chain fail the prevTreeStart < i test, so
							// only the first positioned node of an entry fills the gap.
							prevTreeStart = i + 1;
						}
					}
				}
			}
			// Runs after the loop so the span of nodes[0] covers all children. It overrides any
			// start borrowed above and only applies values that are non-negative.
			Element element2 = nodes[0] as Element;
			if (element2 != null)
			{
				if (treeStart >= 0)
				{
					element2.TreeStart = treeStart;
				}
				if (treeEnd >= 0)
				{
					element2.TreeEnd = treeEnd;
				}
			}
			// This may differ from nodes[0] when that entry was null.
			return root;
		}

        /// <summary>
        /// Maps a token type to the Element subclass that represents it. Any type not listed falls
        /// back to a plain Element, so an unknown type still yields a usable node.
        /// </summary>
        public static Element ElementForTokenType(int type)
        {
            switch (type)
            {
                default: return new Element();
                case 572: return new UpdateText();
                case 557: return new Insert();
                case 581: return new Delete();
                case 566: return new Syntax.Statements.Update();
                case 584: return new Merge();
                case 15: case 16: case 17: case 18: case 1165: case 1244: case 1245: return new Select();
                case 14: return new SelectStatement();
                case 552: return new WithCteStatement();
                case 554: return new WithCte();
                case 247: return new Declare();
                case 249: return new DeclareVariable();
                case 199: return new FunctionReturnsTable();
                case 22: return new AliasExpression();
                case 26: return new TopPart();
                case 27: return new ListPart();
                case 29: return new FromPart();
                case 31: return new GroupPart();
                case 34: return new WindowPart();
                case 37: return new OrderPart();
                case 99: return new Expression();
                case 9: return new ExpressionList();
                case 100: return new SearchCondition();
                case 157: case 1092: case 1248: case 1269: case 1270: case 1271: case 1272: case 1273: return new Operator();
                case 113: case 114: case 115: case 116: case 778: case 1262: case 1266: return new Comparison();
                case 1267: case 1268: return new Join();
                case 792: case 909: return new LogicalOperator();
                case 787: return new LogicalNot();
                case 129: case 130: case 1274: return new Unary();
                case 1028: return new Dot();
                case 1292: return new Over();
                case 798: return new Collate();
                case 88: return new GrandTotal();
                case 132: return new AtTimeZone();
                case 1392: return new Unknown();
                case 598: case 599: case 600: case 601: return new ChangeTableParameter();
                case 103: case 104: return new IsNull();
                case 105: case 106: return new IsDistinctFrom();
                case 158: return new Column();
                case 107: case 1257: return new Like();
                case 109: case 1047: return new In();
                case 108: case 1258: return new Between();
                case 102: return new BetweenValues();
                case 1260: return new Contains();
                case 1261: return new Freetext();
                case 1183: return new Exists();
                case 110: case 111: case 112: return new SomeAllAny();
                case 123: case 124: case 125: case 126: case 127: case 128: return new SetComparison();
                case 159: case 754: case 781: case 836: case 1026: case 1320: case 1397: case 1398: return new Constant();
                case 770: return new Variable();
                case 133: return new Function();
                case 136: return new ConvertFunction();
                case 135: return new CastFunction();
                case 138: return new ParseFunction();
                case 143: case 144: case 145: return new TrimFunction();
                case 137: return new NextValueForFunction();
                case 139: return new IifFunction();
                case 140: return new PercentileFunction();
                case 141: return new ApproxPercentileFunction();
                case 142: return new StringAggFunction();
                case 146: return new FirstOrLastValueFunction();
                case 147: return new LagOrLeadFunction();
                case 148: case 149: return new CaseFunction();
                case 154: return new CaseElse();
                case 152: return new CaseWhenSearched();
                case 153: return new CaseWhenSimple();
                case 101: return new Subquery();
                case 1132: return new ColCol();
                case 131: return new Identity();
                case 788: return new ODBCFunction();
                case 167: case 168: case 169: case 170: case 521: return new Name();
                case 61: case 62: case 63: case 64: case 65: case 66: return new FromTable();
                case 58: return new TableObject();
                case 67: return new TableValues();
                case 59: return new TableFunction();
                case 60: return new TableObjectOrFunction();
                case 68: case 69: case 70: case 71: case 72: case 73: case 74: return new TableJoin();
                case 23: return new RealTableAlias();
                case 24: return new ValuesTableAlias();
                case 75: return new Pivot();
                case 76: return new Unpivot();
                case 263: return new ExecuteProcedureStatement();
                case 269: return new ExecuteProcedureParameter();
                case 185: return new CreateOrAlter.ProcedureParameterList();
                case 191: return new CreateOrAlter.ProcedureParameter();
                case 206: return new CreateOrAlter.Table();
                case 207: return new CreateOrAlter.AlterTable();
                case 195: case 196: return new CreateOrAlter.Function();
                case 181: case 182: return new CreateOrAlter.Procedure();
                case 318: case 319: return new CreateOrAlter.Trigger();
                case 337: return new CreateOrAlter.Default();
                case 328: case 329: return new CreateOrAlter.View();
                case 340: return new CreateOrAlter.User();
                case 357: return new CreateOrAlter.Role();
                case 363: return new CreateOrAlter.Schema();
                case 303: return new CreateOrAlter.Sequence();
                case 508: return new CreateOrAlter.CreateSearchPropertyList();
                case 509: return new CreateOrAlter.AlterSearchPropertyList();
                case 218: case 376: return new CreateOrAlter.Index();
                case 377: return new CreateOrAlter.AlterIndex();
                case 368: return new CreateOrAlter.Assembly();
                case 369: return new CreateOrAlter.AlterAssembly();
                case 385: return new CreateOrAlter.CreateType();
                case 391: case 392: return new CreateOrAlter.XmlSchemaCollection();
                case 334: return new CreateOrAlter.Rule();
                case 397: return new CreateOrAlter.Statistics();
                case 402: return new CreateOrAlter.PartitionFunction();
                case 403: return new CreateOrAlter.AlterPartitionFunction();
                case 413: return new CreateOrAlter.PartitionScheme();
                case 414: return new CreateOrAlter.AlterPartitionScheme();
                case 420: return new CreateOrAlter.EventNotification();
                case 429: return new CreateOrAlter.MessageType();
                case 434: return new CreateOrAlter.Contract();
                case 439: return new CreateOrAlter.Queue();
                case 443: return new CreateOrAlter.Route();
                case 531: return new CreateOrAlter.Certificate();
                case 446: return new CreateOrAlter.RemoteServiceBinding();
                case 450: return new CreateOrAlter.Login();
                case 454: case 455: return new CreateOrAlter.XmlIndex();
                case 456: return new CreateOrAlter.SelectiveXmlIndex.SelectiveXmlIndex();
                case 383: return new CreateOrAlter.SpatialIndex();
                case 478: return new CreateOrAlter.ApplicationRole();
                case 471: case 472: return new CreateOrAlter.Key();
                case 479: return new CreateOrAlter.Aggregate();
                case 483: return new CreateOrAlter.FulltextCatalog();
                case 489: return new CreateOrAlter.FulltextIndex();
                case 490: return new CreateOrAlter.AlterFulltextIndex();
                case 503: return new CreateOrAlter.FulltextStoplist();
                case 504: return new CreateOrAlter.AlterFulltextStoplist();
                case 417: return new CreateOrAlter.Synonym();
                case 510: return new CreateOrAlter.Service();
                case 390: return new CreateOrAlter.ExternalDataSource();
                case 350: return new CreateOrAlter.AlterAuthorization();
                case 375: return new CreateOrAlter.AssemblyFile();
                case 395: return new CreateOrAlter.ExternalFileFormat();
                case 301: return new CreateOrAlter.ExternalTable();
                case 201: case 209: return new TablePropertyList();
                case 214: case 215: return new Constraint();
                case 210: return new ColumnDefinition();
                case 438: return new CreateOrAlter.ContractSentBy();
                case 496: return new CreateOrAlter.FulltextColumn();
                case 274: return new CreateOrAlter.AlterTableAdd();
                case 275: return new CreateOrAlter.AlterTableDrop();
                case 277: return new CreateOrAlter.AlterTableConstraint();
                case 276: return new CreateOrAlter.AlterTableAlterColumn();
                case 279: return new CreateOrAlter.AlterTableTrigger();
                case 280: return new CreateOrAlter.AlterTableFiletable();
                case 288: return new CreateOrAlter.AlterTableRemoteDataArchive();
                case 278: return new CreateOrAlter.AlterTableSwitch();
                case 281: return new CreateOrAlter.AlterTableSet();
                case 597: return new CreateOrAlter.AlterTableChangeTracking();
                case 292: return new CreateOrAlter.AlterTableDropColumn();
                case 291: return new CreateOrAlter.AlterTableDropConstraint();
                case 282: return new CreateOrAlter.AlterTableOrIndexRebuild();
                case 295: return new CreateOrAlter.AlterIndexDisable();
                case 296: return new CreateOrAlter.AlterIndexReorganize();
                case 299: return new CreateOrAlter.AlterIndexPause();
                case 298: return new CreateOrAlter.AlterIndexAbort();
                case 300: return new CreateOrAlter.AlterIndexResume();
                case 297: return new CreateOrAlter.AlterIndexSet();
                case 359: return new CreateOrAlter.AlterRoleAddMember();
                case 615: return new GrantStatement();
                case 616: return new RevokeStatement();
                case 617: return new DenyStatement();
                case 624: return new PermissionGroup();
                case 175: return new Syntax.DataType.DataTypeName();
                case 174: return new Syntax.DataType.DataType();
                case 176: return new Syntax.DataType.DataTypeParam();
                case 229: return new Syntax.General.OrderedColumnList();
                case 228: return new Syntax.General.OrderedColumn();
                case 1059: case 1060: return new EnableDisableStatement();
                case 526: return new CreateOrAlter.SecurityPolicy();
                case 746: return new AddSensitivityClassificationStatement();
                case 216: return new EdgeConstraint();
                case 117: return new Match();
                case 747: return new JsonObjectFunction();
            }
        }

        public override AST create(IToken tok)
		{
		    // A null token yields a plain Element; initialize is still called with the null token.
		    Element element = tok == null ? new Element() : ElementForTokenType(tok.Type);
		    element.initialize(tok);
			return element;
		}

		public override AST create()
		{
			return new Element();
		}

		public override AST create(int type)
		{
			// Node created from a type alone gets empty text.
			return create(type, "");
		}

		public override AST create(int type, string txt)
		{
		    var element = ElementForTokenType(type);
		    element.initialize(type, txt);
			return element;
		}
	}
}
