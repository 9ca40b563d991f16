/*
 * Creates the typed syntax-tree nodes for SQL parsing and links them into trees. The create
 * overloads turn a token or a token type into a dedicated Element subclass through the
 * ElementForTokenType switch, falling back to a plain Element, and then initialize it from the
 * token or from the type and text. make takes an array whose first entry is the root and chains
 * the remaining entries under it as children. It also spreads source positions: each node's
 * TreeEnd is widened from its direct children, entries without a position inherit TreeStart, Line
 * and Column from the next positioned entry, and the root ends up spanning all of them. The
 * private constructor leaves the static CreateParseStream as the only way to obtain an instance.
 */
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
			// The node type goes to the FactoryBase constructor, while the create overloads below
			// choose each node's class themselves.
			StandardFactory factory = new StandardFactory(typeof (Element));
			// Passes the SQL text, the lexer options and this new factory to the three-argument
			// overload, which produces the returned stream.
			return CreateParseStream(sql, options, factory);
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Because this constructor is private and the class is sealed, only CreateParseStream in
		/// this class makes instances.
		/// </summary>
		private StandardFactory(Type nodeType) : base(nodeType)
		{
		}
		#endregion

		/// <summary>
		/// Builds one subtree from nodes. nodes[0] is the root, and each later non-null entry, with
		/// any siblings it already carries, is appended in order as the root's children. If
		/// nodes[0] is null, the first non-null later entry becomes the returned root and the rest
		/// are chained after it as siblings. At least one entry is required, since nodes[0] is read
		/// without a length check.
		/// </summary>
		public override AST make(params AST[] nodes)
		{
			// Index where the current run of entries without a source position begins; every entry
			// from here up to the next positioned one receives that entry's TreeStart.
			int prevTreeStart = 0;
			// Smallest non-negative TreeStart seen so far. While it is still -1 any value is
			// accepted, so a -1 start taken from the root is replaced by the first real start that
			// follows.
			int treeStart = -1;
			// Largest TreeEnd among all visited Elements, -1 until the first one; it becomes the
			// root's TreeEnd at the end.
			int treeEnd = -1;
			AST root = nodes[0];
			// Last node of the sibling chain built so far; the next entry is attached after it so
			// that order is kept.
			AST lastChild = null;
			// link all nodes al first child of root
			if (root != null)
			{
				// Dropping the old children means the root's child list holds only the entries
				// passed in this call.
				root.setFirstChild(null);
			}
			for (int i = 0; i < nodes.Length; i++)
			{
				// From the third entry on, once a chain exists, the entry is hung after the last
				// sibling of everything linked so far.
				if (lastChild != null && i > 1)
				{
					lastChild.setNextSibling(nodes[i]);
				}
				else
				{
					// The chain walked at i == 0 is the root's own sibling chain, which must not
					// get the children appended, so it is forgotten before the first child is
					// linked.
					if (i == 1)
					{
						// set lastChild to null for new start
						lastChild = null;
					}
					// A null root is replaced by the entry at hand. Because lastChild then points
					// into that entry's chain, the following entries become its siblings instead
					// of children.
					if (root == null)
					{
						root = nodes[i];
					}
					else if (i >= 1)
					{
						// Starts the child list. A null entry here leaves lastChild null, so the
						// next entry takes this branch again and replaces it.
						root.setFirstChild(nodes[i]);
					}
				}
				// Walks the entry and its existing next siblings, so lastChild ends on the final
				// node of that chain and every node in the chain counts toward the span.
				for (AST child = nodes[i]; child != null; child = child.getNextSibling())
				{
					lastChild = child;
					// Nodes that are not Elements are still linked but play no part in position
					// tracking.
					Element childElement = child as Element;
					if (childElement != null)
					{
						// correct TreeEnd by looking at childrens
						int treeEndOfChildren = childElement.TreeEnd;
						// Only direct children are inspected, not deeper descendants. For the root
						// at i == 0 this finds nothing, because its children were just cleared.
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
						// The result is negative only when the node and all its direct children
						// lack an end, and in that case nothing is written.
						if (treeEndOfChildren >= 0)
						{
							childElement.TreeEnd = treeEndOfChildren;
						}
						// Keeps the smallest start. A start below zero never lowers a value that
						// is already set.
						if (treeStart == -1 || childElement.TreeStart >= 0 && childElement.TreeStart < treeStart)
						{
							treeStart = childElement.TreeStart;
						}
						// Keeps the largest end, using the value just widened from the node's
						// children.
						if (treeEnd == -1 || childElement.TreeEnd > treeEnd)
						{
							treeEnd = childElement.TreeEnd;
						}
						// A positioned node closes the current run of entries that had no
						// position.
						if (childElement.TreeStart >= 0)
						{
							// Entries prevTreeStart up to i-1 had no positioned node, so they get
							// this node's start. Later siblings of the same entry skip this step,
							// because prevTreeStart has already moved past i.
							if (prevTreeStart < i)
							{
								int lastTreeStart = childElement.TreeStart;
								int line = childElement.Line;
								int column = childElement.Column;
								// Descends along first children only (the leftmost path) and
								// lowers the start to any smaller non-negative TreeStart found
								// there.
								for (AST grandChild = childElement.getFirstChild(); grandChild != null; grandChild = grandChild.getFirstChild())
								{
									Element grandChildElement = grandChild as Element;
									if (grandChildElement != null && grandChildElement.TreeStart >= 0 && grandChildElement.TreeStart <= lastTreeStart)
									{
										lastTreeStart = grandChildElement.TreeStart;
									}
								}
								// Example: nodes = [root, A, B] with TreeStart -1, 5 and 9. At i
								// == 1 the run is [0,1), so the root gets TreeStart 5, plus A's
								// line and column if it had none, and prevTreeStart becomes 2. At
								// i == 2 the run is empty.
								for (int j = prevTreeStart; j < i; j++)
								{
									Element element = nodes[j] as Element;
									if (element != null)
									{
										// TreeStart is always overwritten here. Line and Column
										// are filled only when unset, and they come from the
										// positioned node itself, not from the leftmost
										// descendant.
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
							// Moves the run start past entry i, so the next run of unpositioned
							// entries starts with the following entry.
							prevTreeStart = i + 1;
						}
					}
				}
			}
			// The span goes to nodes[0], not to root, so when nodes[0] is null and a later entry
			// became the root, no span is written. Example: children spanning 5..8 and 9..12 give
			// the root 5..12, which also replaces the 5 that was backfilled into it.
			Element element2 = nodes[0] as Element;
			if (element2 != null)
			{
				// Only non-negative bounds overwrite, so when no positioned node was found the
				// root keeps its own values.
				if (treeStart >= 0)
				{
					element2.TreeStart = treeStart;
				}
				if (treeEnd >= 0)
				{
					element2.TreeEnd = treeEnd;
				}
			}
			// Either nodes[0] with its new children or, when that was null, the first non-null
			// later entry heading a sibling chain.
			return root;
		}

        /// <summary>
        /// Maps a token type to a new instance of its node class; any type not listed yields a
        /// plain Element. Several types share one class, for example NotLike and LIKE both give
        /// Like, and the arithmetic and bitwise operator tokens all give Operator. Code that needs
        /// the exact form must read the node's token type, which the create overloads set through
        /// initialize.
        /// </summary>
        public static Element ElementForTokenType(int type)
        {
            switch (type)
            {
                // default is written first, but C# uses it only when no case label matches, so its
                // position has no effect.
                default: return new Element();
                case StructureParserTokenTypes.UpdateTextStatement: return new UpdateText();
                case StructureParserTokenTypes.InsertStatement: return new Insert();
                case StructureParserTokenTypes.DeleteStatement: return new Delete();
                case StructureParserTokenTypes.UpdateStatement: return new Syntax.Statements.Update();
                case StructureParserTokenTypes.MergeStatement: return new Merge();
                // The union, except and intersect forms share the Select class with the plain
                // SELECT variants.
                case StructureParserTokenTypes.SelectUnion: case StructureParserTokenTypes.UnionAll: case StructureParserTokenTypes.SelectAll: case StructureParserTokenTypes.SelectDistinct: case StructureParserTokenTypes.SELECT: case StructureParserTokenTypes.EXCEPT: case StructureParserTokenTypes.INTERSECT: return new Select();
                case StructureParserTokenTypes.SelectStatement: return new SelectStatement();
                case StructureParserTokenTypes.WithCteStatement: return new WithCteStatement();
                case StructureParserTokenTypes.WithCte: return new WithCte();
                case StructureParserTokenTypes.DeclareStatement: return new Declare();
                case StructureParserTokenTypes.DeclareVariable: return new DeclareVariable();
                case StructureParserTokenTypes.FunctionReturnsTable: return new FunctionReturnsTable();
                case StructureParserTokenTypes.AliasExpression: return new AliasExpression();
                case StructureParserTokenTypes.TopPart: return new TopPart();
                case StructureParserTokenTypes.ListPart: return new ListPart();
                case StructureParserTokenTypes.FromPart: return new FromPart();
                case StructureParserTokenTypes.GroupPart: return new GroupPart();
                case StructureParserTokenTypes.WindowPart: return new WindowPart();
                case StructureParserTokenTypes.OrderPart: return new OrderPart();
                case StructureParserTokenTypes.Expression: return new Expression();
                case StructureParserTokenTypes.ExpressionList: return new ExpressionList();
                case StructureParserTokenTypes.SearchCondition: return new SearchCondition();
                // The arithmetic and bitwise operator tokens all map to Operator; the comparison
                // tokens on the next line map to Comparison.
                case StructureParserTokenTypes.Modulo: case StructureParserTokenTypes.MINUS: case StructureParserTokenTypes.STAR: case StructureParserTokenTypes.PLUS: case StructureParserTokenTypes.DIVIDE: case StructureParserTokenTypes.AMPERSAND: case StructureParserTokenTypes.VERTICALLINE: case StructureParserTokenTypes.CIRCUMFLEX: return new Operator();
                case StructureParserTokenTypes.LessThanOrEqual: case StructureParserTokenTypes.GreaterThanOrEqual: case StructureParserTokenTypes.NotEquals: case StructureParserTokenTypes.EqualsPercentPercent: case StructureParserTokenTypes.EQUALS: case StructureParserTokenTypes.LESSTHAN: case StructureParserTokenTypes.GREATERTHAN: return new Comparison();
                case StructureParserTokenTypes.LOJ: case StructureParserTokenTypes.ROJ: return new Join();
                case StructureParserTokenTypes.OR: case StructureParserTokenTypes.AND: return new LogicalOperator();
                case StructureParserTokenTypes.NOT: return new LogicalNot();
                case StructureParserTokenTypes.UnaryPlus: case StructureParserTokenTypes.UnaryMinus: case StructureParserTokenTypes.TILDE: return new Unary();
                case StructureParserTokenTypes.DOT: return new Dot();
                case StructureParserTokenTypes.OVER: return new Over();
                case StructureParserTokenTypes.COLLATE: return new Collate();
                case StructureParserTokenTypes.GrandTotal: return new GrandTotal();
                case StructureParserTokenTypes.AtTimeZone: return new AtTimeZone();
                case StructureParserTokenTypes.UNKNOWN: return new Unknown();
                case StructureParserTokenTypes.ChangeTableChanges: case StructureParserTokenTypes.ChangeTableVersion: case StructureParserTokenTypes.ChangeTableColumnList: case StructureParserTokenTypes.ChangeTableValueList: return new ChangeTableParameter();
                case StructureParserTokenTypes.IsNull: case StructureParserTokenTypes.IsNotNull: return new IsNull();
                case StructureParserTokenTypes.IsDistinctFrom: case StructureParserTokenTypes.IsNotDistinctFrom: return new IsDistinctFrom();
                case StructureParserTokenTypes.Column: return new Column();
                case StructureParserTokenTypes.NotLike: case StructureParserTokenTypes.LIKE: return new Like();
                case StructureParserTokenTypes.NotIn: case StructureParserTokenTypes.IN: return new In();
                case StructureParserTokenTypes.NotBetween: case StructureParserTokenTypes.BETWEEN: return new Between();
                case StructureParserTokenTypes.BetweenValues: return new BetweenValues();
                case StructureParserTokenTypes.CONTAINS: return new Contains();
                case StructureParserTokenTypes.FREETEXT: return new Freetext();
                case StructureParserTokenTypes.EXISTS: return new Exists();
                case StructureParserTokenTypes.SomeSet: case StructureParserTokenTypes.AllSet: case StructureParserTokenTypes.AnySet: return new SomeAllAny();
                case StructureParserTokenTypes.LessThanSet: case StructureParserTokenTypes.LessThanOrEqualSet: case StructureParserTokenTypes.GreaterThanOrEqualSet: case StructureParserTokenTypes.GreaterThanSet: case StructureParserTokenTypes.NotEqualsSet: case StructureParserTokenTypes.EqualsSet: return new SetComparison();
                // Every literal kind, NULL included, becomes a Constant.
                case StructureParserTokenTypes.Constant: case StructureParserTokenTypes.Integer: case StructureParserTokenTypes.NULL: case StructureParserTokenTypes.HexLiteral: case StructureParserTokenTypes.Real: case StructureParserTokenTypes.Money: case StructureParserTokenTypes.ASCIIStringLiteral: case StructureParserTokenTypes.UnicodeStringLiteral: return new Constant();
                case StructureParserTokenTypes.Variable: return new Variable();
                case StructureParserTokenTypes.Function: return new Function();
                case StructureParserTokenTypes.ConvertFunction: return new ConvertFunction();
                case StructureParserTokenTypes.CastFunction: return new CastFunction();
                case StructureParserTokenTypes.ParseFunction: return new ParseFunction();
                case StructureParserTokenTypes.TrimFunctionSimple: case StructureParserTokenTypes.TrimFunctionExtended: case StructureParserTokenTypes.TrimFunctionWithDirection: return new TrimFunction();
                case StructureParserTokenTypes.NextValueForFunction: return new NextValueForFunction();
                case StructureParserTokenTypes.IifFunction: return new IifFunction();
                case StructureParserTokenTypes.PercentileFunction: return new PercentileFunction();
                case StructureParserTokenTypes.ApproxPercentileFunction: return new ApproxPercentileFunction();
                case StructureParserTokenTypes.StringAggFunction: return new StringAggFunction();
                case StructureParserTokenTypes.FirstOrLastValueFunction: return new FirstOrLastValueFunction();
                case StructureParserTokenTypes.LagOrLeadFunction: return new LagOrLeadFunction();
                case StructureParserTokenTypes.CaseFunctionSimple: case StructureParserTokenTypes.CaseFunctionSearched: return new CaseFunction();
                case StructureParserTokenTypes.CaseElsePart: return new CaseElse();
                case StructureParserTokenTypes.CaseWhenPartSearch: return new CaseWhenSearched();
                case StructureParserTokenTypes.CaseWhenPartSimple: return new CaseWhenSimple();
                case StructureParserTokenTypes.Subquery: return new Subquery();
                case StructureParserTokenTypes.COLCOL: return new ColCol();
                case StructureParserTokenTypes.IdentityFunction: return new Identity();
                case StructureParserTokenTypes.ODBCFunction: return new ODBCFunction();
                // Object, column and event names, in both their stored and NoStore forms, all
                // become Name.
                case StructureParserTokenTypes.NoStoreObjectName: case StructureParserTokenTypes.ObjectName: case StructureParserTokenTypes.ColumnName: case StructureParserTokenTypes.NoStoreColumnName: case StructureParserTokenTypes.EventSpecifier: return new Name();
                case StructureParserTokenTypes.TableVariable: case StructureParserTokenTypes.TableVarDot: case StructureParserTokenTypes.TableContainsOrFree: case StructureParserTokenTypes.TableOpenXML: case StructureParserTokenTypes.TableOpenJSON: case StructureParserTokenTypes.TableSubquery: return new FromTable();
                case StructureParserTokenTypes.TableObject: return new TableObject();
                case StructureParserTokenTypes.TableValues: return new TableValues();
                case StructureParserTokenTypes.TableFunction: return new TableFunction();
                case StructureParserTokenTypes.TableObjectOrFunction: return new TableObjectOrFunction();
                // All join and apply kinds share TableJoin, while LOJ and ROJ above map to Join
                // instead.
                case StructureParserTokenTypes.CrossJoin: case StructureParserTokenTypes.CrossApply: case StructureParserTokenTypes.OuterApply: case StructureParserTokenTypes.InnerJoin: case StructureParserTokenTypes.LeftOuterJoin: case StructureParserTokenTypes.RightOuterJoin: case StructureParserTokenTypes.FullOuterJoin: return new TableJoin();
                case StructureParserTokenTypes.AliasTable: return new RealTableAlias();
                case StructureParserTokenTypes.AliasValues: return new ValuesTableAlias();
                case StructureParserTokenTypes.PivotJoin: return new Pivot();
                case StructureParserTokenTypes.UnpivotJoin: return new Unpivot();
                case StructureParserTokenTypes.ExecuteProcedureStatement: return new ExecuteProcedureStatement();
                case StructureParserTokenTypes.ExecuteProcedureParameter: return new ExecuteProcedureParameter();
                case StructureParserTokenTypes.ProcedureParameterList: return new CreateOrAlter.ProcedureParameterList();
                case StructureParserTokenTypes.ProcedureParameter: return new CreateOrAlter.ProcedureParameter();
                case StructureParserTokenTypes.CreateTableStatement: return new CreateOrAlter.Table();
                case StructureParserTokenTypes.AlterTableStatement: return new CreateOrAlter.AlterTable();
                case StructureParserTokenTypes.CreateFunctionStatement: case StructureParserTokenTypes.AlterFunctionStatement: return new CreateOrAlter.Function();
                case StructureParserTokenTypes.AlterProcedureStatement: case StructureParserTokenTypes.CreateProcedureStatement: return new CreateOrAlter.Procedure();
                case StructureParserTokenTypes.CreateTriggerStatement: case StructureParserTokenTypes.AlterTriggerStatement: return new CreateOrAlter.Trigger();
                case StructureParserTokenTypes.CreateDefaultStatement: return new CreateOrAlter.Default();
                case StructureParserTokenTypes.CreateViewStatement: case StructureParserTokenTypes.AlterViewStatement: return new CreateOrAlter.View();
                case StructureParserTokenTypes.CreateUserStatement: return new CreateOrAlter.User();
                case StructureParserTokenTypes.CreateRoleStatement: return new CreateOrAlter.Role();
                case StructureParserTokenTypes.CreateSchemaStatement: return new CreateOrAlter.Schema();
                case StructureParserTokenTypes.CreateSequenceStatement: return new CreateOrAlter.Sequence();
                case StructureParserTokenTypes.CreateSearchPropertyListStatement: return new CreateOrAlter.CreateSearchPropertyList();
                case StructureParserTokenTypes.AlterSearchPropertyListStatement: return new CreateOrAlter.AlterSearchPropertyList();
                // An inline index and a CREATE INDEX statement produce the same Index class.
                case StructureParserTokenTypes.InlineIndex: case StructureParserTokenTypes.CreateIndexStatement: return new CreateOrAlter.Index();
                case StructureParserTokenTypes.AlterIndexStatement: return new CreateOrAlter.AlterIndex();
                case StructureParserTokenTypes.CreateAssemblyStatement: return new CreateOrAlter.Assembly();
                case StructureParserTokenTypes.AlterAssemblyStatement: return new CreateOrAlter.AlterAssembly();
                case StructureParserTokenTypes.CreateTypeStatement: return new CreateOrAlter.CreateType();
                case StructureParserTokenTypes.CreateXmlSchemaCollectionStatement: case StructureParserTokenTypes.AlterXmlSchemaCollectionStatement: return new CreateOrAlter.XmlSchemaCollection();
                case StructureParserTokenTypes.CreateRuleStatement: return new CreateOrAlter.Rule();
                case StructureParserTokenTypes.CreateStatisticsStatement: return new CreateOrAlter.Statistics();
                case StructureParserTokenTypes.CreatePartitionFunctionStatement: return new CreateOrAlter.PartitionFunction();
                case StructureParserTokenTypes.AlterPartitionFunctionStatement: return new CreateOrAlter.AlterPartitionFunction();
                case StructureParserTokenTypes.CreatePartitionSchemeStatement: return new CreateOrAlter.PartitionScheme();
                case StructureParserTokenTypes.AlterPartitionSchemeStatement: return new CreateOrAlter.AlterPartitionScheme();
                case StructureParserTokenTypes.CreateEventNotificationStatement: return new CreateOrAlter.EventNotification();
                case StructureParserTokenTypes.CreateMessageTypeStatement: return new CreateOrAlter.MessageType();
                case StructureParserTokenTypes.CreateContractStatement: return new CreateOrAlter.Contract();
                case StructureParserTokenTypes.CreateQueueStatement: return new CreateOrAlter.Queue();
                case StructureParserTokenTypes.CreateRouteStatement: return new CreateOrAlter.Route();
                case StructureParserTokenTypes.CreateCertificateStatement: return new CreateOrAlter.Certificate();
                case StructureParserTokenTypes.CreateRemoteServiceBindingStatement: return new CreateOrAlter.RemoteServiceBinding();
                case StructureParserTokenTypes.CreateLoginStatement: return new CreateOrAlter.Login();
                case StructureParserTokenTypes.CreateXmlIndexStatement: case StructureParserTokenTypes.CreatePrimaryXmlIndexStatement: return new CreateOrAlter.XmlIndex();
                case StructureParserTokenTypes.CreateSelectiveXmlIndexStatement: return new CreateOrAlter.SelectiveXmlIndex.SelectiveXmlIndex();
                case StructureParserTokenTypes.CreateSpatialIndexStatement: return new CreateOrAlter.SpatialIndex();
                case StructureParserTokenTypes.CreateApplicationRoleStatement: return new CreateOrAlter.ApplicationRole();
                case StructureParserTokenTypes.CreateSymmetricKeyStatement: case StructureParserTokenTypes.CreateAsymmetricKeyStatement: return new CreateOrAlter.Key();
                case StructureParserTokenTypes.CreateAggregateStatement: return new CreateOrAlter.Aggregate();
                case StructureParserTokenTypes.CreateFulltextCatalogStatement: return new CreateOrAlter.FulltextCatalog();
                case StructureParserTokenTypes.CreateFulltextIndexStatement: return new CreateOrAlter.FulltextIndex();
                case StructureParserTokenTypes.AlterFulltextIndexStatement: return new CreateOrAlter.AlterFulltextIndex();
                case StructureParserTokenTypes.CreateFulltextStoplistStatement: return new CreateOrAlter.FulltextStoplist();
                case StructureParserTokenTypes.AlterFulltextStoplistStatement: return new CreateOrAlter.AlterFulltextStoplist();
                case StructureParserTokenTypes.CreateSynonymStatement: return new CreateOrAlter.Synonym();
                case StructureParserTokenTypes.CreateServiceStatement: return new CreateOrAlter.Service();
                case StructureParserTokenTypes.CreateExternalDataSourceStatement: return new CreateOrAlter.ExternalDataSource();
                case StructureParserTokenTypes.AlterAuthorizationStatement: return new CreateOrAlter.AlterAuthorization();
                case StructureParserTokenTypes.AssemblyFile: return new CreateOrAlter.AssemblyFile();
                case StructureParserTokenTypes.CreateExternalFileFormatStatement: return new CreateOrAlter.ExternalFileFormat();
                case StructureParserTokenTypes.CreateExternalTableStatement: return new CreateOrAlter.ExternalTable();
                case StructureParserTokenTypes.FunctionTableProperties: case StructureParserTokenTypes.TablePropertyList: return new TablePropertyList();
                case StructureParserTokenTypes.TableConstraint: case StructureParserTokenTypes.ColumnConstraint: return new Constraint();
                case StructureParserTokenTypes.ColumnDefinition: return new ColumnDefinition();
                case StructureParserTokenTypes.ContractSentBy: return new CreateOrAlter.ContractSentBy();
                case StructureParserTokenTypes.FulltextIndexColumn: return new CreateOrAlter.FulltextColumn();
                case StructureParserTokenTypes.AlterTableAdd: return new CreateOrAlter.AlterTableAdd();
                case StructureParserTokenTypes.AlterTableDrop: return new CreateOrAlter.AlterTableDrop();
                case StructureParserTokenTypes.AlterTableConstraint: return new CreateOrAlter.AlterTableConstraint();
                case StructureParserTokenTypes.AlterTableAlterColumn: return new CreateOrAlter.AlterTableAlterColumn();
                case StructureParserTokenTypes.AlterTableTrigger: return new CreateOrAlter.AlterTableTrigger();
                case StructureParserTokenTypes.AlterTableFiletableNamespace: return new CreateOrAlter.AlterTableFiletable();
                case StructureParserTokenTypes.AlterTableRemoteDataArchive: return new CreateOrAlter.AlterTableRemoteDataArchive();
                case StructureParserTokenTypes.AlterTableSwitch: return new CreateOrAlter.AlterTableSwitch();
                case StructureParserTokenTypes.AlterTableSet: return new CreateOrAlter.AlterTableSet();
                case StructureParserTokenTypes.AlterTableChangeTracking: return new CreateOrAlter.AlterTableChangeTracking();
                case StructureParserTokenTypes.AlterTableDropColumn: return new CreateOrAlter.AlterTableDropColumn();
                case StructureParserTokenTypes.AlterTableDropConstraint: return new CreateOrAlter.AlterTableDropConstraint();
                case StructureParserTokenTypes.AlterTableOrIndexRebuild: return new CreateOrAlter.AlterTableOrIndexRebuild();
                case StructureParserTokenTypes.AlterIndexDisable: return new CreateOrAlter.AlterIndexDisable();
                case StructureParserTokenTypes.AlterIndexReorganize: return new CreateOrAlter.AlterIndexReorganize();
                case StructureParserTokenTypes.AlterIndexPause: return new CreateOrAlter.AlterIndexPause();
                case StructureParserTokenTypes.AlterIndexAbort: return new CreateOrAlter.AlterIndexAbort();
                case StructureParserTokenTypes.AlterIndexResume: return new CreateOrAlter.AlterIndexResume();
                case StructureParserTokenTypes.AlterIndexSet: return new CreateOrAlter.AlterIndexSet();
                case StructureParserTokenTypes.AlterRoleAddMemberStatement: return new CreateOrAlter.AlterRoleAddMember();
                case StructureParserTokenTypes.GrantStatement: return new GrantStatement();
                case StructureParserTokenTypes.RevokeStatement: return new RevokeStatement();
                case StructureParserTokenTypes.DenyStatement: return new DenyStatement();
                case StructureParserTokenTypes.PermissionGroup: return new PermissionGroup();
                case StructureParserTokenTypes.DataTypeName: return new Syntax.DataType.DataTypeName();
                case StructureParserTokenTypes.DataType: return new Syntax.DataType.DataType();
                case StructureParserTokenTypes.DataTypeParameters: return new Syntax.DataType.DataTypeParam();
                case StructureParserTokenTypes.OrderedColumnList: return new Syntax.General.OrderedColumnList();
                case StructureParserTokenTypes.OrderedColumn: return new Syntax.General.OrderedColumn();
                // The ENABLE and DISABLE tokens both give an EnableDisableStatement.
                case StructureParserTokenTypes.ENABLE: case StructureParserTokenTypes.DISABLE: return new EnableDisableStatement();
                case StructureParserTokenTypes.CreateSecurityPolicyStatement: return new CreateOrAlter.SecurityPolicy();
                case StructureParserTokenTypes.AddSensitivityClassification: return new AddSensitivityClassificationStatement();
                case StructureParserTokenTypes.EdgeConstraint: return new EdgeConstraint();
                case StructureParserTokenTypes.Match: return new Match();
                case StructureParserTokenTypes.JsonObjectFunction: return new JsonObjectFunction();
            }
        }

        public override AST create(IToken tok)
		{
		    // A null token skips the lookup and gives a plain Element, which is still passed to
		    // initialize with the null token.
		    Element element = tok == null ? new Element() : ElementForTokenType(tok.Type);
		    element.initialize(tok);
			return element;
		}

		/// <summary>
		/// Unlike the other overloads, this node is neither chosen by token type nor initialized.
		/// </summary>
		public override AST create()
		{
			return new Element();
		}

		public override AST create(int type)
		{
			// Uses empty text; the node class still follows the token type.
			return create(type, "");
		}

		public override AST create(int type, string txt)
		{
		    // There is no null case here: the integer type always goes through the lookup, and
		    // both type and text are then applied by initialize.
		    var element = ElementForTokenType(type);
		    element.initialize(type, txt);
			return element;
		}
	}
}
