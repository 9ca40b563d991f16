/*
 * Converts a parsed syntax tree of Element nodes to a binary stream and back. The static
 * constructor builds two tables once: a one-byte number for each known node class, and a small
 * index for each common text. Both the writer and the reader must see these tables in the same
 * order. Serialize walks the tree depth first and writes each node as a type byte, two flag bytes,
 * its Type, its text and six integer fields, each integer coded against the value the previous
 * node wrote for the same field. DeSerialize reads nodes in that same order, counts the pending
 * children and siblings to find where the tree ends, and then relinks the nodes through
 * ProtoElement wrappers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
// The parser's node names are imported inside the namespace, so they come before the engine's classes of the same names.
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.General;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.SelectiveXmlIndex;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Syntax.Variables;
using Contract = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Contract;
using ExecuteProcedureParameter =
    ZalriLio.DalbeBex.ASTParser.Syntax.Statements.ExecuteProcedureParameter;
using ExecuteProcedureStatement =
    ZalriLio.DalbeBex.ASTParser.Syntax.Statements.ExecuteProcedureStatement;
using ProcedureParameter = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.ProcedureParameter;

    /// <summary>
    /// Holds no instance state; every member is static, and the static constructor fills the tables
    /// before any member is first used.
    /// </summary>
    class SyntaxSerialization
    {
        #region Static tables describing the values that can be encoded

        /// <summary>
        /// Index-to-string table for reading. A cached text is stored as its position here, so the
        /// order of AddCachedString calls is part of the format. Moving or inserting an entry
        /// shifts every later index, and streams written before the change then decode to different
        /// text.
        /// </summary>
        static readonly List<string> s_KnownStrings = new List<string>();
        /// <summary>
        /// Reverse lookup used when writing. When a string is added more than once, this holds the
        /// last index added, while the earlier index still reads back as the same string.
        /// </summary>
        static readonly IDictionary<string, int> s_StringToIndex = new Dictionary<string, int>();

        /// <summary>
        /// Maps the exact runtime class of a node to its one-byte number. Lookup is by GetType(),
        /// so a subclass that is not registered itself is not found, even if its base class is.
        /// </summary>
        static readonly IDictionary<Type, byte> s_TypeToNumber = new Dictionary<Type, byte>();

        /// <summary>
        /// Number-to-factory table for reading. A factory's position is the number written from
        /// s_TypeToNumber, and the capacity of 256 matches the range of that byte.
        /// </summary>
        static readonly List<CreateNewElement> s_TypeNumberToElement =
            new List<CreateNewElement>(256);

        /// <summary>
        /// Factory that makes an empty node of one class, so reading can rebuild the right subclass
        /// before filling in its fields.
        /// </summary>
        delegate Element CreateNewElement();

        /// <summary>
        /// The string table is filled first, then the type table, and the order of both defines
        /// what the indexes and numbers in a stream mean.
        /// </summary>
        static SyntaxSerialization()
        {
            // Add every string that we can think of that might be used to encode the SQL
            foreach (var literal in StructureParserLists.Literals)
            {
                // Parser literals take the lowest indexes, starting at 0. Their order comes from
                // StructureParserLists, so any change to that list also shifts every index added
                // after it.
                AddCachedString(literal);
            }
            AddCachedString("*=");
            AddCachedString("*");
            AddCachedString("::");
            AddCachedString(":");
            AddCachedString("-");
            AddCachedString("/");
            AddCachedString("!");
            AddCachedString("%");
            AddCachedString("&");
            AddCachedString("(");
            AddCachedString(")");
            AddCachedString(".");
            AddCachedString("+");
            AddCachedString(",");
            AddCachedString(";");
            AddCachedString("<");
            AddCachedString(">");
            AddCachedString("^");
            AddCachedString("|");
            AddCachedString("~");
            AddCachedString("=");
            AddCachedString("<>");
            // Function and data type names from the parser's lists come next, so their indexes
            // depend on the lengths of the lists added before them.
            foreach (var functionName in StructureParserLists.FunctionNames)
            {
                AddCachedString(functionName);
            }
            foreach (var builtInDataType in StructureParserLists.BuiltInDataTypes)
            {
                AddCachedString(builtInDataType);
            }
            // Names that appear as node text in the tree. A text is cached only on an exact,
            // case-sensitive match, because the dictionary uses the default string comparer.
            AddCachedString("AggregateName");
            AddCachedString("Alias");
            AddCachedString("AliasTable");
            AddCachedString("As");
            AddCachedString("AssemblyName");
            AddCachedString("Assignment");
            AddCachedString("AssignTo");
            AddCachedString("CaseElsePart");
            AddCachedString("CertificateName");
            AddCachedString("ColumnArguments");
            AddCachedString("ColumnDefinition");
            AddCachedString("ColumnList");
            AddCachedString("ColumnName (ODS)");
            AddCachedString("ColumnName");
            AddCachedString("ComputeFuctions");
            AddCachedString("ComputePart");
            AddCachedString("ContractName");
            AddCachedString("CreateUserName");
            AddCachedString("DataType");
            AddCachedString("DataTypeName");
            AddCachedString("DataTypeParameters");
            AddCachedString("DeclareVariable");
            AddCachedString("DeclareVariableName");
            AddCachedString("DefaultName");
            AddCachedString("ErrorExpression");
            AddCachedString("ErrorJoin");
            AddCachedString("ErrorSearchCondition");
            AddCachedString("ErrorStatement");
            AddCachedString("EventNotName");
            AddCachedString("ExecuteParamName");
            AddCachedString("ExecuteParamValue");
            AddCachedString("ExecuteProcedureGroup");
            AddCachedString("ExecuteProcedureName");
            AddCachedString("ExecuteProcedureParameter");
            AddCachedString("ExecuteProcedureParameterList");
            AddCachedString("ExecuteProcedureStatement");
            AddCachedString("ExecuteProcedureVariable");
            AddCachedString("ExecuteString");
            AddCachedString("Expression");
            AddCachedString("ExpressionList");
            AddCachedString("ForOptionParameter");
            AddCachedString("ForOptions");
            AddCachedString("ForWhat");
            AddCachedString("FromPart");
            AddCachedString("FulltextCatalogName");
            AddCachedString("FulltextIndexColumn");
            AddCachedString("Function (Other)");
            AddCachedString("Function");
            AddCachedString("FunctionName");
            AddCachedString("FunctionParameterList");
            AddCachedString("FunctionTableProperties");
            AddCachedString("FunctionTableVariable");
            AddCachedString("GoBlock");
            AddCachedString("GrantIdentifierList");
            AddCachedString("GrantPermissions");
            AddCachedString("GroupBy");
            AddCachedString("GroupPart");
            AddCachedString("HavingPart");
            AddCachedString("Hint/Param list");
            AddCachedString("IdentifierList");
            AddCachedString("IfSucceedsPart");
            AddCachedString("INDEX");
            AddCachedString("Indextype");
            AddCachedString("InputExpression");
            AddCachedString("InsertExec");
            AddCachedString("InsertSelect");
            AddCachedString("KeyName");
            // A repeated string takes a second slot; the writer uses the later one, and both slots
            // decode to the same text.
            AddCachedString("KeyName");
            AddCachedString("List");
            AddCachedString("LoginName");
            AddCachedString("MergeActionList");
            AddCachedString("MergeStatement");
            AddCachedString("MergeTables");
            AddCachedString("MessageTypeName");
            AddCachedString("NoParamFunction");
            AddCachedString("NoStoreColumnName");
            AddCachedString("ObjectName (ODS)");
            AddCachedString("ObjectName");
            AddCachedString("OpenDataSourceParameters");
            AddCachedString("Options");
            AddCachedString("OrderBy");
            AddCachedString("OrderedColumn");
            AddCachedString("OrderPart");
            AddCachedString("OutputClauseList");
            AddCachedString("OverClause");
            AddCachedString("Parameters");
            AddCachedString("Partial");
            AddCachedString("PartitionAlterType");
            AddCachedString("PartitionName");
            AddCachedString("PartitionScheme");
            AddCachedString("PartitionSchemeName");
            AddCachedString("PermissionGroup");
            AddCachedString("PermissionList");
            AddCachedString("PivotFunction");
            AddCachedString("ProcedureGroup");
            AddCachedString("ProcedureName");
            AddCachedString("ProcedureParameter");
            AddCachedString("ProcedureParameterList");
            AddCachedString("ProcParamDefaultValue");
            AddCachedString("ProcParamName");
            AddCachedString("QueueName");
            AddCachedString("RemoteObjectName");
            AddCachedString("RoleName");
            AddCachedString("RouteName");
            AddCachedString("RowsetOption");
            AddCachedString("RowsetProvider");
            AddCachedString("RuleName");
            AddCachedString("Sampling");
            AddCachedString("SchemaName");
            AddCachedString("SchemaStatements");
            AddCachedString("SearchCondition");
            AddCachedString("SelectStatement");
            AddCachedString("ServiceBindingName");
            AddCachedString("ServiceName");
            AddCachedString("SetClrFunction");
            AddCachedString("Skipped");
            AddCachedString("Something");
            AddCachedString("SpatialIndexUsing");
            AddCachedString("Statement");
            AddCachedString("StatisticsColumns");
            AddCachedString("StatisticsName");
            AddCachedString("Subquery");
            AddCachedString("SubqueryTable");
            AddCachedString("SynonymName");
            AddCachedString("TableConstraint");
            AddCachedString("TableContainsOrFree");
            AddCachedString("TableFunction");
            AddCachedString("TableHintOrParameterList");
            AddCachedString("TableName");
            AddCachedString("TableObject");
            AddCachedString("TableObjectOrFunction");
            AddCachedString("TableOpenXML");
            AddCachedString("TableSample");
            AddCachedString("TableSubquery");
            AddCachedString("TableSystem");
            AddCachedString("TableValues");
            AddCachedString("TableVarDot");
            AddCachedString("TableVariable");
            AddCachedString("TopPart");
            AddCachedString("TriggerEvents");
            AddCachedString("TriggerExternalName");
            AddCachedString("TriggerName");
            AddCachedString("TriggerWhen");
            AddCachedString("TryCatchStatement");
            AddCachedString("TypeName");
            AddCachedString("UpdateOption");
            AddCachedString("UpdateSet");
            AddCachedString("UpdateStatList");
            AddCachedString("UpdateTable");
            AddCachedString("UPDATETEXT (dest) (args)");
            AddCachedString("UPDATETEXTTABLESOURCE (col) (destVar)");
            AddCachedString("ValueList");
            AddCachedString("ViewColumns");
            AddCachedString("ViewName");
            AddCachedString("Whens");
            AddCachedString("WherePart");
            AddCachedString("WithAlias");
            AddCachedString("WithCte");
            AddCachedString("WithCteList");
            AddCachedString("WithXmlNamespaces");
            AddCachedString("XmlIndexName");
            AddCachedString("XmlSchemaName");
            // Schema names are added both bare and bracketed, because matching is exact and one
            // form would not find the other.
            AddCachedString("dbo");
            AddCachedString("[dbo]");
            AddCachedString("");
            AddCachedString(" ");
            // Single digits, so one-digit constants are written as a table index instead of a
            // length-prefixed string.
            AddCachedString("0");
            AddCachedString("1");
            AddCachedString("2");
            AddCachedString("3");
            AddCachedString("4");
            AddCachedString("5");
            AddCachedString("6");
            AddCachedString("7");
            AddCachedString("8");
            AddCachedString("9");
            AddCachedString("''''");
            AddCachedString("'NULL'");
            AddCachedString("IS NULL");
            AddCachedString("INNER JOIN");
            AddCachedString("QUOTED_IDENTIFIER");
            AddCachedString("ANSI_NULLS");
            AddCachedString("@@ERROR");
            AddCachedString("@@IDENTITY");
            AddCachedString("@@ROWCOUNT");
            AddCachedString("@@PROCID");


            // Create the list of element types which we can instantiate
            AddElementType(typeof (Element), () => new Element());
            // Element was registered first and has number 0, so Aggregate is 1, and each following
            // line is one more; this list order is the wire format.
            AddElementType(typeof (Aggregate), () => new Aggregate());
            AddElementType(typeof (AliasExpression), () => new AliasExpression());
            AddElementType(typeof (AlterAssembly), () => new AlterAssembly());
            AddElementType(typeof (AlterAuthorization), () => new AlterAuthorization());
            AddElementType(typeof (AlterFulltextIndex), () => new AlterFulltextIndex());
            AddElementType(typeof (AlterFulltextStoplist), () => new AlterFulltextStoplist());
            AddElementType(typeof (AlterPartitionFunction), () => new AlterPartitionFunction());
            AddElementType(typeof (AlterPartitionScheme), () => new AlterPartitionScheme());
            AddElementType(typeof (AlterIndex), () => new AlterIndex());
            AddElementType(typeof (AlterIndexDisable), () => new AlterIndexDisable());
            AddElementType(typeof (AlterIndexReorganize), () => new AlterIndexReorganize());
            AddElementType(typeof (AlterIndexSet), () => new AlterIndexSet());
            AddElementType(typeof (AlterIndexAbort), () => new AlterIndexAbort());
            AddElementType(typeof (AlterIndexPause), () => new AlterIndexPause());
            AddElementType(typeof (AlterIndexResume), () => new AlterIndexResume());
            AddElementType(typeof (AlterRoleAddMember), () => new AlterRoleAddMember());
            AddElementType(typeof (AlterTable), () => new AlterTable());
            AddElementType(typeof (AlterTableAdd), () => new AlterTableAdd());
            AddElementType(typeof (AlterTableAlterColumn), () => new AlterTableAlterColumn());
            AddElementType(typeof (AlterTableChangeTracking), () => new AlterTableChangeTracking());
            AddElementType(typeof (AlterTableRemoteDataArchive), () => new AlterTableRemoteDataArchive());
            AddElementType(typeof (AlterTableConstraint), () => new AlterTableConstraint());
            AddElementType(typeof (AlterTableDrop), () => new AlterTableDrop());
            AddElementType(typeof (AlterTableDropColumn), () => new AlterTableDropColumn());
            AddElementType(typeof (AlterTableDropConstraint), () => new AlterTableDropConstraint());
            AddElementType(typeof (AlterTableOrIndexRebuild), () => new AlterTableOrIndexRebuild());
            AddElementType(typeof (AlterTableSet), () => new AlterTableSet());
            AddElementType(typeof (AlterTableSwitch), () => new AlterTableSwitch());
            AddElementType(typeof (AlterTableTrigger), () => new AlterTableTrigger());
            AddElementType(typeof (ApplicationRole), () => new ApplicationRole());
            AddElementType(typeof (Assembly), () => new Assembly());
            AddElementType(typeof (AssemblyFile), () => new AssemblyFile());
            AddElementType(typeof (AtTimeZone), () => new AtTimeZone());
            AddElementType(typeof (Between), () => new Between());
            AddElementType(typeof (BetweenValues), () => new BetweenValues());
            AddElementType(typeof (Binary), () => new Binary());
            AddElementType(typeof (CaseElse), () => new CaseElse());
            AddElementType(typeof (CaseFunction), () => new CaseFunction());
            AddElementType(typeof (CaseWhenSearched), () => new CaseWhenSearched());
            AddElementType(typeof (CaseWhenSimple), () => new CaseWhenSimple());
            AddElementType(typeof (CastFunction), () => new CastFunction());
            AddElementType(typeof (Certificate), () => new Certificate());
            AddElementType(typeof (ChangeTableParameter), () => new ChangeTableParameter());
            AddElementType(typeof (ColCol), () => new ColCol());
            AddElementType(typeof (Collate), () => new Collate());
            AddElementType(typeof (Column), () => new Column());
            AddElementType(typeof (ColumnDefinition), () => new ColumnDefinition());
            AddElementType(typeof (Comparison), () => new Comparison());
            AddElementType(typeof (Constant), () => new Constant());
            AddElementType(typeof (Constraint), () => new Constraint());
            AddElementType(typeof (Contains), () => new Contains());
            AddElementType(typeof (Contract), () => new Contract());
            AddElementType(typeof (ContractSentBy), () => new ContractSentBy());
            AddElementType(typeof (ConvertFunction), () => new ConvertFunction());
            AddElementType(typeof (CreateType), () => new CreateType());
            AddElementType(typeof (DataType), () => new DataType());
            AddElementType(typeof (DataTypeName), () => new DataTypeName());
            AddElementType(typeof (DataTypeParam), () => new DataTypeParam());
            AddElementType(typeof (Declare), () => new Declare());
            AddElementType(typeof (DeclareVariable), () => new DeclareVariable());
            AddElementType(typeof (Default), () => new Default());
            AddElementType(typeof (Delete), () => new Delete());
            AddElementType(typeof (DenyStatement), () => new DenyStatement());
            AddElementType(typeof (Dot), () => new Dot());
            AddElementType(typeof (EnableDisableStatement), () => new EnableDisableStatement());
            AddElementType(typeof (EventNotification), () => new EventNotification());
            AddElementType(typeof (ExecuteProcedureParameter), () => new ExecuteProcedureParameter());
            AddElementType(typeof (ExecuteProcedureStatement), () => new ExecuteProcedureStatement());
            AddElementType(typeof (Exists), () => new Exists());
            AddElementType(typeof (Expression), () => new Expression());
            AddElementType(typeof (ExpressionList), () => new ExpressionList());
            AddElementType(typeof (Freetext), () => new Freetext());
            AddElementType(typeof (FromPart), () => new FromPart());
            AddElementType(typeof (FromTable), () => new FromTable());
            AddElementType(typeof (FulltextCatalog), () => new FulltextCatalog());
            AddElementType(typeof (FulltextColumn), () => new FulltextColumn());
            AddElementType(typeof (FulltextIndex), () => new FulltextIndex());
            AddElementType(typeof (FulltextStoplist), () => new FulltextStoplist());
            // Two classes named Function live in different namespaces, so both are spelled out in
            // full. Each gets its own number and comes back as its own class.
            AddElementType(typeof (ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Function), () => new ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Function());
            AddElementType(typeof (ZalriLio.DalbeBex.ASTParser.Syntax.Expressions.Function), () => new ZalriLio.DalbeBex.ASTParser.Syntax.Expressions.Function());
            AddElementType(typeof (FunctionReturnsTable), () => new FunctionReturnsTable());
            AddElementType(typeof (GrandTotal), () => new GrandTotal());
            AddElementType(typeof (GrantStatement), () => new GrantStatement());
            AddElementType(typeof (GroupPart), () => new GroupPart());
            AddElementType(typeof (Identity), () => new Identity());
            AddElementType(typeof (IifFunction), () => new IifFunction());
            AddElementType(typeof (AlterTableFiletable), () => new AlterTableFiletable());
            AddElementType(typeof (PercentileFunction), () => new PercentileFunction());
            AddElementType(typeof (In), () => new In());
            AddElementType(typeof (Index), () => new Index());
            AddElementType(typeof (Insert), () => new Insert());
            AddElementType(typeof (IsNull), () => new IsNull());
            AddElementType(typeof (Join), () => new Join());
            AddElementType(typeof (Key), () => new Key());
            AddElementType(typeof (Like), () => new Like());
            AddElementType(typeof (ListPart), () => new ListPart());
            AddElementType(typeof (LogicalNot), () => new LogicalNot());
            AddElementType(typeof (LogicalOperator), () => new LogicalOperator());
            AddElementType(typeof (Login), () => new Login());
            AddElementType(typeof (Merge), () => new Merge());
            AddElementType(typeof (MessageType), () => new MessageType());
            AddElementType(typeof (Name), () => new Name());
            AddElementType(typeof (NextValueForFunction), () => new NextValueForFunction());
            AddElementType(typeof (Node), () => new Node());
            AddElementType(typeof (ODBCFunction), () => new ODBCFunction());
            AddElementType(typeof (Operator), () => new Operator());
            AddElementType(typeof (OrderedColumn), () => new OrderedColumn());
            AddElementType(typeof (OrderedColumnList), () => new OrderedColumnList());
            AddElementType(typeof (OrderPart), () => new OrderPart());
            AddElementType(typeof (Over), () => new Over());
            AddElementType(typeof (ParseFunction), () => new ParseFunction());
            AddElementType(typeof (PartitionFunction), () => new PartitionFunction());
            AddElementType(typeof (PartitionScheme), () => new PartitionScheme());
            AddElementType(typeof (PermissionGroup), () => new PermissionGroup());
            AddElementType(typeof (Pivot), () => new Pivot());
            AddElementType(typeof (Procedure), () => new Procedure());
            AddElementType(typeof (ProcedureParameter), () => new ProcedureParameter());
            AddElementType(typeof (ProcedureParameterList), () => new ProcedureParameterList());
            AddElementType(typeof (Queue), () => new Queue());
            AddElementType(typeof (RealTableAlias), () => new RealTableAlias());
            AddElementType(typeof (RemoteServiceBinding), () => new RemoteServiceBinding());
            AddElementType(typeof (RevokeStatement), () => new RevokeStatement());
            AddElementType(typeof (Role), () => new Role());
            AddElementType(typeof (Route), () => new Route());
            AddElementType(typeof (Rule), () => new Rule());
            AddElementType(typeof (Schema), () => new Schema());
            AddElementType(typeof (CreateSearchPropertyList), () => new CreateSearchPropertyList());
            AddElementType(typeof (AlterSearchPropertyList), () => new AlterSearchPropertyList());
            AddElementType(typeof (SearchCondition), () => new SearchCondition());
            AddElementType(typeof (SecurityPolicy), () => new SecurityPolicy());
            AddElementType(typeof (Select), () => new Select());
            AddElementType(typeof (SelectStatement), () => new SelectStatement());
            // The number for this type creates the object named on the next line. A round trip
            // therefore yields an instance of the registered type.
            AddElementType(
                typeof (SelectiveXmlIndex),
                () => new SelectiveXmlIndex());
            AddElementType(typeof (Sequence), () => new Sequence());
            AddElementType(typeof (Service), () => new Service());
            AddElementType(typeof (SetComparison), () => new SetComparison());
            AddElementType(typeof (SomeAllAny), () => new SomeAllAny());
            AddElementType(typeof (SpatialIndex), () => new SpatialIndex());
            AddElementType(typeof (Statistics), () => new Statistics());
            AddElementType(typeof (StringAggFunction), () => new StringAggFunction());
            AddElementType(typeof (Subquery), () => new Subquery());
            AddElementType(typeof (Synonym), () => new Synonym());
            // Spelled out with its namespace to name the CreateOrAlter Table class.
            AddElementType(typeof (ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Table), () => new ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Table());
            AddElementType(typeof (TableFunction), () => new TableFunction());
            AddElementType(typeof (TableJoin), () => new TableJoin());
            AddElementType(typeof (TableObject), () => new TableObject());
            AddElementType(typeof (TableObjectOrFunction), () => new TableObjectOrFunction());
            AddElementType(typeof (TablePropertyList), () => new TablePropertyList());
            AddElementType(typeof (TableValues), () => new TableValues());
            AddElementType(typeof (TopPart), () => new TopPart());
            AddElementType(typeof (Trigger), () => new Trigger());
            AddElementType(typeof (Unary), () => new Unary());
            AddElementType(typeof (Unknown), () => new Unknown());
            AddElementType(typeof (Unpivot), () => new Unpivot());
            AddElementType(typeof (Update), () => new Update());
            AddElementType(typeof (UpdateText), () => new UpdateText());
            AddElementType(typeof (User), () => new User());
            AddElementType(
                typeof (ValuesTableAlias),
                () => new ValuesTableAlias());
            AddElementType(typeof (Variable), () => new Variable());
            AddElementType(typeof (View), () => new View());
            AddElementType(typeof (WithCte), () => new WithCte());
            AddElementType(typeof (WithCteStatement), () => new WithCteStatement());
            AddElementType(typeof (XmlIndex), () => new XmlIndex());
            AddElementType(typeof (XmlSchemaCollection), () => new XmlSchemaCollection());
            // The parser's node classes the list above lacks, appended so the numbers above keep their meaning.
            AddElementType(typeof (AddSensitivityClassificationStatement), () => new AddSensitivityClassificationStatement());
            AddElementType(typeof (ApproxPercentileFunction), () => new ApproxPercentileFunction());
            AddElementType(typeof (EdgeConstraint), () => new EdgeConstraint());
            AddElementType(typeof (ExternalDataSource), () => new ExternalDataSource());
            AddElementType(typeof (ExternalFileFormat), () => new ExternalFileFormat());
            AddElementType(typeof (ExternalTable), () => new ExternalTable());
            AddElementType(typeof (FirstOrLastValueFunction), () => new FirstOrLastValueFunction());
            AddElementType(typeof (IsDistinctFrom), () => new IsDistinctFrom());
            AddElementType(typeof (JsonObjectFunction), () => new JsonObjectFunction());
            AddElementType(typeof (LagOrLeadFunction), () => new LagOrLeadFunction());
            AddElementType(typeof (Match), () => new Match());
            AddElementType(typeof (TrimFunction), () => new TrimFunction());
            // The last entry has the highest number. It must stay below 256, because
            // AddElementType casts the count to a byte.
            AddElementType(typeof (WindowPart), () => new WindowPart());
        }

        /// <summary>
        /// Gives each type the next free number: the count before its factory is added, so numbers
        /// run 0, 1, 2 in call order. A 257th registration would wrap to 0 in the byte cast.
        /// Registering the same type twice leaves it written with the later number, while both
        /// numbers still read.
        /// </summary>
        static void AddElementType(Type elementType, CreateNewElement createNewElement)
        {
            s_TypeToNumber[elementType] = (byte) s_TypeNumberToElement.Count;
            s_TypeNumberToElement.Add(createNewElement);
        }

        /// <summary>
        /// Appends the string and points its lookup at the new slot. After the add the index is
        /// Count - 1, so the first string gets 0.
        /// </summary>
        static void AddCachedString(string str)
        {
            s_KnownStrings.Add(str);
            s_StringToIndex[str] = s_KnownStrings.Count - 1;
        }

        #endregion

        /// <summary>
        /// Writes element and every sibling after it, with their subtrees, in one pass. The delta
        /// state starts at zero here, and DeSerialize starts from the same zeros, so the output of
        /// one Serialize call must be read by one DeSerialize call from its first byte.
        /// </summary>
        public static void Serialize(Element element, BinaryWriter binaryWriter)
        {
            LastElementValues lastElementValues = new LastElementValues();
            SerializeElement(element, binaryWriter, lastElementValues);
        }

        /// <summary>
        /// Two-bit code for how one integer field is stored. Default and SameAsBefore write
        /// nothing, Difference writes one byte, and Number writes a 7-bit encoded value.
        /// </summary>
        enum EncodingType : byte
        {
            Default = 0,
            Difference = 1,
            SameAsBefore = 2,
            Number = 3
        }

        /// <summary>
        /// Picks the cheapest form, checked in this order: equal to the field's default, equal to
        /// the previous value, within 127 of it, otherwise the full number. Example with default -1
        /// and old value 40: value 40 gives SameAsBefore, value 300 gives Number because the gap is
        /// 260, and value -1 gives Default even though the old value is 40.
        /// </summary>
        static EncodingType GetEncodingType(int value, int oldValue, int defaultValue)
        {
            if (value == defaultValue)
                return EncodingType.Default;

            if (value == oldValue)
                return EncodingType.SameAsBefore;

            // The gap must fit in seven bits, because WriteDifference uses the eighth bit for the
            // sign.
            if (Math.Abs(value - oldValue) < 128)
                return EncodingType.Difference;

            return EncodingType.Number;
        }

        /// <summary>
        /// Writes nodes in preorder: a node, then its whole first-child subtree, then its next
        /// child. The top-level siblings follow after the first one's subtree. DeSerializeElement
        /// and ConvertProtoElementsToElements depend on this exact order.
        /// </summary>
        static void SerializeElement(Element element, BinaryWriter binaryWriter,
                                     LastElementValues lastElementValues)
        {
            // An explicit stack gives depth-first order without recursion, so a deep tree does not
            // grow the call stack.
            var toWriteOut = new Stack<Element>();
            var topLevel = new LinkedList<Element>();
            // Collects the starting node and its following siblings. AddFirst stores them in
            // reverse, so for A, B, C the list is C, B, A.
            for (var sibling = element; sibling != null; sibling = (Element) sibling.NextSibling)
                topLevel.AddFirst(sibling);
            // Pushing C, B, A leaves A on top, so the first sibling is written first.
            foreach (var topElement in topLevel)
            {
                toWriteOut.Push(topElement);
            }

            while (toWriteOut.Count > 0)
            {
                // Each pop writes one node and then pushes its children in reverse, so its first
                // child is popped next, before the node's own later siblings already on the stack.
                var current = toWriteOut.Pop();
                // Each write updates lastElementValues, so every node's deltas are taken against
                // the node written just before it in this order.
                SerializeIndividualElement(current, binaryWriter, ref lastElementValues);

                foreach (var child in GetChildren(current))
                {
                    toWriteOut.Push(child);
                }
            }
        }

        /// <summary>
        /// Returns the children of element from last to first, so pushing them in that order puts
        /// the first child on top of the stack. With no FirstChild it returns an empty list.
        /// </summary>
        static IEnumerable<Element> GetChildren(Element element)
        {
            var children = new LinkedList<Element>();
            if (element.FirstChild == null)
                return children;

            // These casts assume every node in the tree is an Element.
            var child = (Element) element.FirstChild;
            children.AddFirst(child);
            while (child.NextSibling != null)
            {
                child = (Element) child.NextSibling;
                children.AddFirst(child);
            }

            return children;
        }

        /// <summary>
        /// Writes one node: type byte, flag byte, encoding byte, Type, text, then each of the six
        /// integers whose encoding is neither Default nor SameAsBefore. The fields carry no tags,
        /// so the read side must take them in exactly this order.
        /// </summary>
        static void SerializeIndividualElement(Element element,
                                               BinaryWriter binaryWriter,
                                               ref LastElementValues lastElementValues)
        {
            // Looks up the exact class; a class missing from the table makes the dictionary throw
            // KeyNotFoundException.
            binaryWriter.Write(s_TypeToNumber[element.GetType()]);
            var cachedStringIndex = 0;
            var text = element.getText();
            bool hasChild = element.FirstChild != null;
            bool hasSibling = element.NextSibling != null;
            bool isTextNull = text == null;
            // A text is cached only if it exactly matches a table entry. When it is neither null
            // nor cached, it is written as a full string.
            bool isTextCached = !isTextNull &&
                                s_StringToIndex.TryGetValue(text, out cachedStringIndex);

            // How to encode the values of Start, End, TreeStart, TreeEnd, Line, Column
            const int defaultStartEnd = -1;
            // DeSerializeIndividualElement repeats these defaults as the literals -1 and 0, and
            // both places must agree. Example flag byte: a node with a child, no sibling, cached
            // text, Start coded as Difference and End as Number writes 1 | 8 | 1 << 4 | 3 << 6 =
            // 217.
            const int defaultLineColumn = 0;
            // Each field is compared with the last value written for that same field, not with the
            // other fields of this node.
            var startEncoding = GetEncodingType(element.Start, lastElementValues.Start,
                                                defaultStartEnd);
            var endEncoding = GetEncodingType(element.End, lastElementValues.End,
                                              defaultStartEnd);
            var treeStartEncoding = GetEncodingType(element.TreeStart, lastElementValues.TreeStart,
                                                    defaultStartEnd);
            var treeEndEncoding = GetEncodingType(element.TreeEnd, lastElementValues.TreeEnd,
                                                  defaultStartEnd);
            var lineEncoding = GetEncodingType(element.Line, lastElementValues.Line,
                                               defaultLineColumn);
            var columnEncoding = GetEncodingType(element.Column, lastElementValues.Column,
                                                 defaultLineColumn);

            //1) Write bitmap of boolean encodings
            binaryWriter.Write((byte)((hasChild ? 1 : 0) |
                                      (hasSibling ? 2 : 0) |
                                      (isTextNull ? 4 : 0) |
                                      (isTextCached ? 8 : 0) |
                                      ((byte)startEncoding << 4) |
                                      ((byte)endEncoding << 6)));
            //2) Write bitmap of value encodings
            binaryWriter.Write((byte)
                               ((byte)treeStartEncoding |
                                ((byte)treeEndEncoding << 2) |
                                ((byte)lineEncoding << 4) |
                                ((byte)columnEncoding << 6)));
            //3) Write 7-bit encoded Type
            Write7BitEncodedInt(binaryWriter, element.Type);
            //4) Write text
            if (isTextCached)
                Write7BitEncodedInt(binaryWriter, cachedStringIndex);
            else if (!isTextNull)
                binaryWriter.Write(text);
            //5) Write integers
            WriteNumber(binaryWriter, startEncoding, element.Start, ref lastElementValues.Start);
            // WriteNumber writes nothing for Default and SameAsBefore. Only Difference and Number
            // update the stored last value. ReadNumber follows the same rule, which keeps the last
            // values on both sides equal.
            WriteNumber(binaryWriter, endEncoding, element.End, ref lastElementValues.End);
            WriteNumber(binaryWriter, treeStartEncoding, element.TreeStart,
                        ref lastElementValues.TreeStart);
            WriteNumber(binaryWriter, treeEndEncoding, element.TreeEnd,
                        ref lastElementValues.TreeEnd);
            WriteNumber(binaryWriter, lineEncoding, element.Line, ref lastElementValues.Line);
            WriteNumber(binaryWriter, columnEncoding, element.Column, ref lastElementValues.Column);
        }

        /// <summary>
        /// Last value written or read for each field, shared by all nodes of one stream. Its public
        /// fields let WriteNumber and ReadNumber update one field through ref. All fields start at
        /// 0.
        /// </summary>
        class LastElementValues
        {
            public int Start, End, TreeStart, TreeEnd;
            public int Line, Column;
        }

        /// <summary>
        /// Reads one tree written by Serialize and returns its root, with the root's following
        /// siblings linked after it.
        /// </summary>
        internal static Element DeSerialize(BinaryReader binaryReader)
        {
            // Starts from zeros, matching the fresh state Serialize created, so the deltas decode
            // to the same values.
            var lastElementValues = new LastElementValues();
            return DeSerializeElement(binaryReader, lastElementValues);
        }

        static Element DeSerializeElement(BinaryReader binaryReader,
                                          LastElementValues lastElementValues)
        {
            // Counts the nodes the stream still owes: one for the root, plus one for each child or
            // sibling flag read, minus one for each node read. Example: a root with child A, A
            // with sibling B, B with neither gives 1+1-1=1, then 1+1-1=1, then 1-1=0, so reading
            // stops after three nodes.
            int childDepth = 1;
            var deSerializedElements = new List<ProtoElement>();
            while (childDepth > 0)
            {
                // Nodes are read in the writer's preorder and kept in that order for linking.
                var protoElement = DeSerializeIndividualElement(binaryReader, ref lastElementValues);
                // A child flag and a sibling flag each add one more node to read.
                if (protoElement.HasChild)
                    childDepth++;
                if (protoElement.HasSibling)
                    childDepth++;
                deSerializedElements.Add(protoElement);
                childDepth--;
            }

            // The first node read is the root, and First() takes it from the linked result of the
            // conversion.
            return ConvertProtoElementsToElements(deSerializedElements).First();
        }

        /// <summary>
        /// Wraps a read node with its child and sibling flags until its links are set. Aver checks
        /// that each flagged link is set only once and that no node is attached to two
        /// predecessors.
        /// </summary>
        class ProtoElement
        {
            public bool SiblingAssigned { get; private set; }
            public bool ChildAssigned { get; private set; }
            /// <summary>
            /// Set when this node becomes another node's child or sibling. The setter is public so
            /// AssignChild and AssignSibling can mark the other wrapper.
            /// </summary>
            public bool AntecedentAssigned { get; set; }
            /// <summary>
            /// Private, so code outside this class gets the node only through ToElement.
            /// </summary>
            private Element Element { get; set; }
            public bool HasChild { get; set; }
            public bool HasSibling { get; set; }

            public ProtoElement(Element element, bool hasChild, bool hasSibling)
            {
                ChildAssigned = false;
                SiblingAssigned = false;
                AntecedentAssigned = false;
                Element = element;
                HasChild = hasChild;
                HasSibling = hasSibling;
            }

            /// <summary>
            /// Links child as this node's FirstChild; valid only on a node whose flag says it has a
            /// child.
            /// </summary>
            public void AssignChild(ProtoElement child)
            {
                Aver.True(HasChild, "Must have a child to assign a child");
                Aver.False(ChildAssigned, "Can only assign a child once");
                Aver.False(child.AntecedentAssigned, "The child can only have one antecedent");

                // setFirstChild takes the antlr AST interface, hence the cast.
                Element.setFirstChild((antlr.collections.AST)child.Element);
                ChildAssigned = true;
                child.AntecedentAssigned = true;
            }

            /// <summary>
            /// Links sibling as this node's NextSibling, under the same set-once rules as
            /// AssignChild.
            /// </summary>
            public void AssignSibling(ProtoElement sibling)
            {
                Aver.True(HasSibling, "Must have a sibling to assign a sibling");
                Aver.False(SiblingAssigned, "Can only assign a sibling once");
                Aver.False(sibling.AntecedentAssigned,
                                 "The sibling can only have one antecedent");

                Element.setNextSibling((antlr.collections.AST)sibling.Element);
                SiblingAssigned = true;
                sibling.AntecedentAssigned = true;
            }

            /// <summary>
            /// Returns the node after Aver checks that every link its flags promised has been set.
            /// </summary>
            public Element ToElement()
            {
                Aver.True(!HasChild || ChildAssigned, "Must set child before converting");
                Aver.True(!HasSibling || SiblingAssigned, "Must set sibling before converting");
                return Element;
            }
        }

        /// <summary>
        /// Rebuilds the links from the preorder list. The node after one with a child becomes its
        /// first child. Otherwise it becomes the next sibling of the nearest node, either the
        /// current one or an open parent, that has a sibling flag. Example: P has child C1, C1 has
        /// sibling C2, C2 has neither, and Q follows. C1 becomes P's child and P is pushed, C2
        /// becomes C1's sibling, and for Q the loop pops P and makes Q P's sibling.
        /// </summary>
        static IEnumerable<Element> ConvertProtoElementsToElements(
            IList<ProtoElement> deSerializedElements)
        {
            // Holds nodes whose child was assigned but whose own sibling, if flagged, is still
            // open. Sibling steps do not push, so popping goes straight to the parent.
            var parentElements = new Stack<ProtoElement>();
            var currentElement = deSerializedElements.First();
            foreach (var next in deSerializedElements.Skip(1))
            {
                // In the writer's preorder the first child directly follows its parent, so next is
                // taken as the child, and the parent is kept for a later sibling link.
                if (currentElement.HasChild)
                {
                    currentElement.AssignChild(next);
                    parentElements.Push(currentElement);
                    currentElement = next;
                    continue;
                }

                // Climbs out of finished child lists until it reaches a node flagged with a
                // sibling. In a stream written by Serialize, such a node is found before the stack
                // empties.
                while (!currentElement.HasSibling)
                {
                    currentElement = parentElements.Pop();
                }

                // After linking, the new node becomes current, so a chain of siblings is linked
                // one after another without touching the stack.
                currentElement.AssignSibling(next);
                currentElement = next;
            }
            // The query is lazy, so ToElement and its checks run only for the nodes a caller
            // enumerates.
            return
                from x in deSerializedElements
                select x.ToElement();
        }

        /// <summary>
        /// Reads one node in the layout written by SerializeIndividualElement and returns it
        /// wrapped with its child and sibling flags.
        /// </summary>
        static ProtoElement DeSerializeIndividualElement(BinaryReader binaryReader,
                                                         ref LastElementValues lastElementValues)
        {
            // byte0 is the element type number.
            // byte1 bits 0-3: has child, has sibling, text is null, text is cached;
            //   bits 4-5: Start encoding, bits 6-7: End encoding.
            // byte2 holds the TreeStart, TreeEnd, Line and Column encodings, two bits each.
            Stream stream = binaryReader.BaseStream;
            // The three header bytes are read straight from the base stream. The rest of the node
            // mixes such byte reads with BinaryReader.ReadString.
            byte byte0 = (byte) stream.ReadByte();
            byte byte1 = (byte) stream.ReadByte();
            byte byte2 = (byte) stream.ReadByte();

            bool hasChild = ((byte1 & (1 << 0)) != 0);
            bool hasSibling = ((byte1 & (1 << 1)) != 0);
            bool isTextNull = ((byte1 & (1 << 2)) != 0);
            bool isTextCached = ((byte1 & (1 << 3)) != 0);
            // Example: byte1 = 0x5B sets has child, has sibling and cached text, and bits 4-5 and
            // bits 6-7 are both 01, so Start and End are both Difference.
            EncodingType startEncoding = (EncodingType) ((byte) (byte1 & (3 << 4)) >> 4);
            EncodingType endEncoding = (EncodingType) ((byte) (byte1 & (3 << 6)) >> 6);
            EncodingType treeStartEncoding = (EncodingType) ((byte) (byte2 & (3 << 0)));
            EncodingType treeEndEncoding = (EncodingType) ((byte) ((byte2 & (3 << 2)) >> 2));
            EncodingType lineEncoding = (EncodingType) ((byte) ((byte2 & (3 << 4)) >> 4));
            EncodingType columnEncoding = (EncodingType) ((byte) ((byte2 & (3 << 6)) >> 6));

            // The number picks the factory, so the node comes back as the same class that was
            // written.
            Element element = s_TypeNumberToElement[byte0]();
            // Type is read before the text because it was written before it.
            element.Type = Read7BitEncodedInt(stream);
            if (isTextNull)
                element.setText(null);
            else if (isTextCached)
            {
                // Index into s_KnownStrings; it decodes correctly only while the table is built in
                // the same order as when the stream was written.
                int cachedStringIndex = Read7BitEncodedInt(stream);
                element.setText(s_KnownStrings[cachedStringIndex]);
            }
            else
            {
                // Uncached text was written by BinaryWriter.Write(string) with its length prefix,
                // which ReadString reads back.
                element.setText(binaryReader.ReadString());
            }

            // Same field order and defaults as the write side: -1 for Start, End, TreeStart and
            // TreeEnd, and 0 for Line and Column.
            element.Start = ReadNumber(stream, startEncoding, -1, ref lastElementValues.Start);
            element.End = ReadNumber(stream, endEncoding, -1, ref lastElementValues.End);
            element.TreeStart = ReadNumber(stream, treeStartEncoding, -1,
                                           ref lastElementValues.TreeStart);
            element.TreeEnd = ReadNumber(stream, treeEndEncoding, -1, ref lastElementValues.TreeEnd);
            element.Line = ReadNumber(stream, lineEncoding, 0, ref lastElementValues.Line);
            element.Column = ReadNumber(stream, columnEncoding, 0, ref lastElementValues.Column);

            return new ProtoElement(element, hasChild, hasSibling);
        }

        /// <summary>
        /// Writes one integer in the chosen form and records it as the last value for that field.
        /// Default and SameAsBefore return early and leave oldValue alone; for SameAsBefore it
        /// already equals value.
        /// </summary>
        static void WriteNumber(BinaryWriter binaryWriter, EncodingType valueEncoding,
                                int value, ref int oldValue)
        {
            if (valueEncoding == EncodingType.Default ||
                valueEncoding == EncodingType.SameAsBefore)
                return;
            if (valueEncoding == EncodingType.Difference)
                WriteDifference(binaryWriter, value, oldValue);
            else
                Write7BitEncodedInt(binaryWriter, value);
            // Updated only after a Difference or Number write, matching ReadNumber.
            oldValue = value;
        }

        /// <summary>
        /// Inverse of WriteNumber: Default gives defaultValue and SameAsBefore gives oldValue, and
        /// neither reads a byte or changes oldValue.
        /// </summary>
        static int ReadNumber(Stream stream, EncodingType valueEncoding,
                              int defaultValue, ref int oldValue)
        {
            if (valueEncoding == EncodingType.Default)
                return defaultValue;
            if (valueEncoding == EncodingType.SameAsBefore)
                return oldValue;
            // Difference reads one byte and applies it to oldValue; Number reads a full 7-bit
            // encoded value.
            int result = (valueEncoding == EncodingType.Difference)
                             ? ReadDifference(stream, oldValue)
                             : Read7BitEncodedInt(stream);
            // Keeps this field's last value in step with the writer for the next node.
            oldValue = result;
            return result;
        }

        /// <summary>
        /// Stores the gap as one byte: the magnitude in the low seven bits, with 0x80 set when the
        /// gap is negative. Example: old 130 and value 100 give diff -30 and the byte 0x80 | 30 =
        /// 158. GetEncodingType keeps the magnitude under 128, so it fits.
        /// </summary>
        static void WriteDifference(BinaryWriter binaryWriter, int value, int oldValue)
        {
            var diff = value - oldValue;
            var signByte = (diff < 0) ? (byte) 0x80 : (byte) 0;
            binaryWriter.Write((byte) (Math.Abs(diff) | signByte));
        }

        /// <summary>
        /// Undoes WriteDifference: 158 has bit 0x80 set and low bits 30, so with old value 130 the
        /// result is 100.
        /// </summary>
        static int ReadDifference(Stream stream, int oldValue)
        {
            var diffByte = (byte) stream.ReadByte();
            bool isNegative = ((diffByte & 0x80) != 0);
            if (isNegative)
                return oldValue - (diffByte & 0x7F);
            return oldValue + (diffByte & 0x7F);
        }

        /// <summary>
        /// Reads seven-bit groups, lowest first, while the high bit is set, then subtracts the
        /// offset. Example: the bytes 0xC9, 0x01 give 73 + (1 &lt;&lt; 7) = 201, which is returned
        /// as 200.
        /// </summary>
        static int Read7BitEncodedInt(Stream stream)
        {
            // Like BinaryReader's 7-bit integer format, but the stored value is offset by one
            const int ShiftOfByte = 7;
            byte currentByte;
            int result = 0;
            int shift = 0;
            do
            {
                // Five bytes hold 35 bits, enough for 32, so needing a sixth byte throws.
                if (shift == 35)
                {
                    throw new Exception(
                        "Bad 7Bit integer format");
                }
                currentByte = (byte) stream.ReadByte();
                // Masks off the continuation bit and shifts the group into its position.
                result |= (currentByte & 0x7f) << shift;
                shift += ShiftOfByte;
            } while ((currentByte & 0x80) != 0);
            return result - 1; // values are stored shifted by one so that -1 takes a single byte
        }

        /// <summary>
        /// Writes value + 1 as an unsigned number in seven-bit groups, lowest first, with 0x80 set
        /// on every byte but the last. Example: -1 becomes 0, one byte 0x00; 200 becomes 201, the
        /// bytes 0xC9, 0x01. Any other negative value wraps to a large unsigned number and takes
        /// five bytes.
        /// </summary>
        static void Write7BitEncodedInt(BinaryWriter binaryWriter, int value)
        {
            // Like BinaryWriter's 7-bit integer format, but the value is offset by one
            uint remaining = (uint)(value + 1); // shifted by one so that -1 takes a single byte
            while (remaining >= 128)
            {
                // The byte cast keeps the low eight bits, and OR-ing 0x80 marks that more groups
                // follow.
                binaryWriter.Write((byte) (remaining | 0x80));
                remaining = remaining >> 7;
            }
            // Now below 128, so the high bit is clear and this byte ends the number.
            binaryWriter.Write((byte) remaining);
        }
    }
}
