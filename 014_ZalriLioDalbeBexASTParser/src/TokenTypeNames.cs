// Token-type names that some syntax-node files use for the codes of StructureParserTokenTypes;
// each name is set to the code of the node or token it stands for in this grammar. Names with
// no such node here are 0 (an invalid type), so tests against them never match.
namespace ZalriLio.DalbeBex.ASTParser
{
	internal static class ASTParserConstants
	{
		public const int Alias = StructureParserTokenTypes.AliasTable;
		public const int All = StructureParserTokenTypes.ALL;
		public const int ApplicationRole = StructureParserTokenTypes.ApplicationRole;
		public const int AsymmetricKey = StructureParserTokenTypes.AsymmetricKey;
		public const int AvailabilityGroup = StructureParserTokenTypes.AvailabilityGroup;
		public const int Cascade = StructureParserTokenTypes.CASCADE;
		public const int ComputePart = StructureParserTokenTypes.ComputePart;
		public const int CreateAggregate = StructureParserTokenTypes.CreateAggregateStatement;
		public const int Database = StructureParserTokenTypes.DATABASE;
		public const int DatabaseScopedCredential = StructureParserTokenTypes.PermissionDatabaseScopedCredential;
		public const int DenyKeyword = StructureParserTokenTypes.DenyStatement;
		public const int DerivedTable = 0;
		public const int External = StructureParserTokenTypes.EXTERNAL;
		public const int FileAddSpec = 0;
		public const int FileDropSpec = 0;
		public const int ForPart = StructureParserTokenTypes.ForPart;
		public const int From = StructureParserTokenTypes.FROM;
		public const int FullTextCatalog = StructureParserTokenTypes.FulltextCatalog;
		public const int GrantAsPart = StructureParserTokenTypes.GrantAs;
		public const int GrantKeyword = StructureParserTokenTypes.GrantStatement;
		public const int GrantOptionFor = StructureParserTokenTypes.GrantOptionFor;
		public const int ListPermissions = StructureParserTokenTypes.PermissionList;
		public const int MergeAction = StructureParserTokenTypes.MergeAction;
		public const int MergeSource = StructureParserTokenTypes.MergeSource;
		public const int MergeTargetTable = StructureParserTokenTypes.MergeTarget;
		public const int MessageType = StructureParserTokenTypes.MessageType;
		public const int Names = StructureParserTokenTypes.IdentifierList;
		public const int OnPart = StructureParserTokenTypes.GrantOnWhat;
		public const int Options = StructureParserTokenTypes.Options;
		public const int OrderPart = StructureParserTokenTypes.OrderPart;
		public const int OutputPart = StructureParserTokenTypes.OutputClause;
		public const int Period = StructureParserTokenTypes.PERIOD;
		public const int PermissionsList = StructureParserTokenTypes.GrantPermissions;
		public const int RemoteServiceBinding = StructureParserTokenTypes.RemoteServiceBinding;
		public const int Returns = StructureParserTokenTypes.RETURNS;
		public const int RevokeKeyword = StructureParserTokenTypes.RevokeStatement;
		public const int Schema = StructureParserTokenTypes.SCHEMA;
		public const int SearchCondition = StructureParserTokenTypes.SearchCondition;
		public const int SearchPropertyList = StructureParserTokenTypes.SearchPropertyList;
		public const int SecurablePart = StructureParserTokenTypes.GrantOnWhat;
		public const int SymmetricKey = StructureParserTokenTypes.SymmetricKey;
		public const int TableNameWithHints = StructureParserTokenTypes.TableHints;
		public const int ToPart = StructureParserTokenTypes.GrantTo;
		public const int TopPart = StructureParserTokenTypes.TopPart;
		public const int UpdateList = StructureParserTokenTypes.UpdateSetList;
		public const int User = StructureParserTokenTypes.USER;
		public const int WithGrant = StructureParserTokenTypes.WithGrantOption;
		public const int XMLSchemaCollection = StructureParserTokenTypes.XmlSchemaCollection;
	}

	internal static class ElementTypes
	{
		public const int BLOB_STORAGE = StructureParserTokenTypes.BLOB_STORAGE;
		public const int CREATE_EVENT_NOTIFICATION = StructureParserTokenTypes.CreateEventNotificationStatement;
		public const int DATA_COMPRESSION = StructureParserTokenTypes.DATA_COMPRESSION;
		public const int DATA_IS = 0;
		public const int DATA_IS_FOR_DATABASE = StructureParserTokenTypes.DATABASE;
		public const int DATA_IS_FOR_FANIN = StructureParserTokenTypes.FAN_IN;
		public const int DATA_IS_FOR_QUEUE = StructureParserTokenTypes.QUEUE;
		public const int DATA_IS_FOR_SERVER = StructureParserTokenTypes.SERVER;
		public const int DATE_FORMAT = StructureParserTokenTypes.DATE_FORMAT;
		public const int DEFINE_EVENT_NOTIFICATION = 0;
		public const int DISTRIBUTION = StructureParserTokenTypes.DISTRIBUTION;
		public const int ENCODING = StructureParserTokenTypes.ENCODING;
		public const int EVENT_NOTIFICATION_ON = StructureParserTokenTypes.EventNotification;
		public const int FALSE = StructureParserTokenTypes.FALSE;
		public const int FIELD_TERMINATOR = StructureParserTokenTypes.FIELD_TERMINATOR;
		public const int FIRST_ROW = StructureParserTokenTypes.FIRST_ROW;
		public const int FORMAT_OPTIONS = StructureParserTokenTypes.FORMAT_OPTIONS;
		public const int FORMAT_TYPE = StructureParserTokenTypes.FORMAT_TYPE;
		public const int HADOOP = StructureParserTokenTypes.HADOOP;
		public const int ID = StructureParserTokenTypes.Identifier;
		public const int LIST = StructureParserTokenTypes.LIST;
		public const int NAMED = StructureParserTokenTypes.DataTypeNamedParameter;
		public const int NEW_TABLE = 0;
		public const int OFF = StructureParserTokenTypes.OFF;
		public const int ON = StructureParserTokenTypes.ON;
		public const int RDBMS = StructureParserTokenTypes.RDBMS;
		public const int REPLICATED = StructureParserTokenTypes.REPLICATED;
		public const int ROUND_ROBIN = StructureParserTokenTypes.ROUND_ROBIN;
		public const int SERDE_METHOD = StructureParserTokenTypes.SERDE_METHOD;
		public const int SHARDED = StructureParserTokenTypes.SHARDED;
		public const int SHARD_MAP_MANAGER = StructureParserTokenTypes.SHARD_MAP_MANAGER;
		public const int STRING_DELIMITER = StructureParserTokenTypes.STRING_DELIMITER;
		public const int TRUE = StructureParserTokenTypes.TRUE;
		public const int USE_TYPE_DEFAULT = StructureParserTokenTypes.USE_TYPE_DEFAULT;
		public const int WITH = StructureParserTokenTypes.WITH;
	}

	internal static class SqlTokenTypes
	{
		public const int CACHE_SEQUENCE = StructureParserTokenTypes.Cache;
		public const int CYCLE_SEQUENCE = StructureParserTokenTypes.Cycle;
		public const int INCREMENTBY_SEQUENCE = StructureParserTokenTypes.IncrementBy;
		public const int MAXVALUE_SEQUENCE = StructureParserTokenTypes.MaxValue;
		public const int MINVALUE_SEQUENCE = StructureParserTokenTypes.MinValue;
		public const int NOCACHE_SEQUENCE = StructureParserTokenTypes.NoCache;
		public const int NOCYCLE_SEQUENCE = StructureParserTokenTypes.NoCycle;
		public const int STARTWITH_SEQUENCE = StructureParserTokenTypes.StartWith;
	}

	internal static class TSQLTokenTypes
	{
		public const int ALL = StructureParserTokenTypes.ALL;
		public const int Cursor = StructureParserTokenTypes.CURSOR;
		public const int DISTINCT = StructureParserTokenTypes.DISTINCT;
		public const int DataType = StructureParserTokenTypes.DataType;
		public const int EXCEPT = StructureParserTokenTypes.EXCEPT;
		public const int FIRST = StructureParserTokenTypes.FIRST;
		public const int FROM = StructureParserTokenTypes.FROM;
		public const int GROUP = StructureParserTokenTypes.GROUP;
		public const int HAVING = StructureParserTokenTypes.HAVING;
		public const int INTERSECT = StructureParserTokenTypes.INTERSECT;
		public const int INTO = StructureParserTokenTypes.INTO;
		public const int NEXT = StructureParserTokenTypes.NEXT;
		public const int OFFSET = StructureParserTokenTypes.OFFSET;
		public const int ORDER = StructureParserTokenTypes.ORDER;
		public const int PERCENT = StructureParserTokenTypes.PERCENT;
		public const int ROW = StructureParserTokenTypes.ROW;
		public const int SELECT = StructureParserTokenTypes.SELECT;
		public const int SelectList = StructureParserTokenTypes.ListPart;
		public const int TOP = StructureParserTokenTypes.TOP;
		public const int Table = StructureParserTokenTypes.TABLE;
		public const int UNION = StructureParserTokenTypes.UNION;
		public const int UNION_ALL = StructureParserTokenTypes.UnionAll;
		public const int WHERE = StructureParserTokenTypes.WHERE;
		public const int WINDOW = StructureParserTokenTypes.WINDOW;
	}

	internal static class TsqlParser
	{
		public const int BUILTIN_FUNCTION = StructureParserTokenTypes.Function;
		public const int COLUMN = StructureParserTokenTypes.Column;
		public const int COLUMN_NAME = StructureParserTokenTypes.ColumnName;
		public const int CREATE_OR_ALTER_FUNCTION = StructureParserTokenTypes.CreateFunctionStatement;
		public const int CREATE_OR_ALTER_PROCEDURE = StructureParserTokenTypes.CreateProcedureStatement;
		public const int CREATE_OR_ALTER_RULE = StructureParserTokenTypes.CreateRuleStatement;
		public const int CREATE_OR_ALTER_TABLE = StructureParserTokenTypes.CreateTableStatement;
		public const int CREATE_OR_ALTER_TRIGGER = StructureParserTokenTypes.CreateTriggerStatement;
		public const int CREATE_OR_ALTER_VIEW = StructureParserTokenTypes.CreateViewStatement;
		public const int CTE = StructureParserTokenTypes.WithCte;
		public const int DATA_TYPE_NAME = StructureParserTokenTypes.DataTypeName;
		public const int DEFAULT_CREATE = StructureParserTokenTypes.CreateDefaultStatement;
		public const int FUNCTION = StructureParserTokenTypes.Function;
		public const int FUNCTION_ARGS = StructureParserTokenTypes.Parameters;
		public const int PROCEDURE_CALL = StructureParserTokenTypes.ExecuteProcedureStatement;
		public const int SELECT = StructureParserTokenTypes.SelectStatement;
		public const int TABLE = StructureParserTokenTypes.TableObject;
		public const int TABLE_FUNCTION = StructureParserTokenTypes.TableFunction;
		public const int TABLE_TYPE_WILDCARD = StructureParserTokenTypes.Everything;
	}

	internal static class ZalriLioTSqlParser
	{
		public const int K_ALIAS = StructureParserTokenTypes.AliasTable;
		public const int K_ALL = StructureParserTokenTypes.ALL;
		public const int K_ANSI_NULLS_OFF = StructureParserTokenTypes.LexNoAnsiNulls;
		public const int K_ANSI_NULLS_ON = StructureParserTokenTypes.LexAnsiNulls;
		public const int K_AS = StructureParserTokenTypes.AS;
		public const int K_CASCADE_OPT = StructureParserTokenTypes.CASCADE;
		public const int K_COLUMN = StructureParserTokenTypes.Column;
		public const int K_COLUMN_DEF = StructureParserTokenTypes.ColumnDefinition;
		public const int K_COLUMN_PERIOD = StructureParserTokenTypes.PERIOD;
		public const int K_CONSTRAINT = StructureParserTokenTypes.TableConstraint;
		public const int K_CROSS = StructureParserTokenTypes.CROSS;
		public const int K_CROSS_APPLY = StructureParserTokenTypes.CrossApply;
		public const int K_DELETE = StructureParserTokenTypes.DELETE;
		public const int K_DISABLE = StructureParserTokenTypes.DISABLE;
		public const int K_EDGE_CONSTRAINT = StructureParserTokenTypes.EdgeConstraint;
		public const int K_EXECUTE_PROCEDURE = StructureParserTokenTypes.ExecuteProcedureStatement;
		public const int K_EXECUTE_SET = StructureParserTokenTypes.ExecuteProcedureParameterList;
		public const int K_EXEC_OPTION = StructureParserTokenTypes.Options;
		public const int K_EXEC_TYPESET = StructureParserTokenTypes.ExecuteProcedureGroup;
		public const int K_EXPLIST = StructureParserTokenTypes.ExpressionList;
		public const int K_EXPRESSION = StructureParserTokenTypes.Expression;
		public const int K_FULL = StructureParserTokenTypes.FULL;
		public const int K_FUNCTION = StructureParserTokenTypes.FUNCTION;
		public const int K_INDEX = StructureParserTokenTypes.INDEX;
		public const int K_INFORMATION_TYPE = StructureParserTokenTypes.INFORMATION_TYPE;
		public const int K_INFORMATION_TYPE_ID = StructureParserTokenTypes.INFORMATION_TYPE_ID;
		public const int K_INNER = StructureParserTokenTypes.INNER;
		public const int K_KEYWORD_DEFAULT = StructureParserTokenTypes.DEFAULT;
		public const int K_LABEL = StructureParserTokenTypes.LABEL;
		public const int K_LABEL_ID = StructureParserTokenTypes.LABEL_ID;
		public const int K_LEFT = StructureParserTokenTypes.LEFT;
		public const int K_NUMBER = StructureParserTokenTypes.Integer;
		public const int K_OUT = StructureParserTokenTypes.OUT;
		public const int K_OUTER_APPLY = StructureParserTokenTypes.OuterApply;
		public const int K_OUTPUT = StructureParserTokenTypes.OUTPUT;
		public const int K_QUOTED_IDENTIFIER_OFF = StructureParserTokenTypes.LexNoQuotedIdentifiers;
		public const int K_QUOTED_IDENTIFIER_ON = StructureParserTokenTypes.LexQuotedIdentifiers;
		public const int K_RIGHT = StructureParserTokenTypes.RIGHT;
		public const int K_STRING = StructureParserTokenTypes.ASCIIStringLiteral;
		public const int K_VARIABLE = StructureParserTokenTypes.Variable;
		public const int TK_ASSIGNMENT = StructureParserTokenTypes.Assignment;
		public const int TK_DTDOT = StructureParserTokenTypes.DOT;
		public const int TK_ID = StructureParserTokenTypes.ObjectName;
		public const int TK_IDENTIFIER = StructureParserTokenTypes.Identifier;
		public const int TK_SETOPTS = StructureParserTokenTypes.LexerOptions;
		public const int TK_TABLE_HINT = StructureParserTokenTypes.TableHint;
	}

	internal static class ANTLRASTTokenTypes
	{
		public const int ALL = StructureParserTokenTypes.ALL;
		public const int CHECK = StructureParserTokenTypes.CHECK;
		public const int NOCHECK = StructureParserTokenTypes.NOCHECK;
		public const int OFF = StructureParserTokenTypes.OFF;
		public const int ON = StructureParserTokenTypes.ON;
		public const int RULE_alter_assembly = StructureParserTokenTypes.AlterAssemblyStatement;
		public const int RULE_alter_partition_option = StructureParserTokenTypes.AlterPartitionFunctionStatement;
		public const int RULE_change_tracking_action = StructureParserTokenTypes.ChangeTracking;
		public const int RULE_check_constraint = StructureParserTokenTypes.CheckConstraint;
		public const int RULE_check_option = StructureParserTokenTypes.WithCheckOption;
		public const int RULE_data_compression = StructureParserTokenTypes.DataCompression;
		public const int RULE_option_object = 0;
		public const int RULE_optional_alter_option_on = 0;
		public const int RULE_options_clause = StructureParserTokenTypes.Options;
		public const int WITH_CHECK = StructureParserTokenTypes.WithCheck;
		public const int WITH_NOCHECK = StructureParserTokenTypes.WithNoCheck;
	}

	internal static class SQLTokenTypes
	{
		public const int ArgList = StructureParserTokenTypes.Parameters;
		public const int CaseWhen_Else = StructureParserTokenTypes.CaseElsePart;
		public const int Contains_Property = 0;
		public const int Expression = StructureParserTokenTypes.Expression;
		public const int Function_AllArg = StructureParserTokenTypes.ALL;
		public const int Function_DistinctArg = StructureParserTokenTypes.DISTINCT;
		public const int Identity = StructureParserTokenTypes.IdentityFunction;
		public const int Ignore = StructureParserTokenTypes.IGNORE;
		public const int Is_Not_Distinct = StructureParserTokenTypes.IsNotDistinctFrom;
		public const int Name = StructureParserTokenTypes.ObjectName;
		public const int Not_In = StructureParserTokenTypes.NotIn;
		public const int Nulls = StructureParserTokenTypes.NULLS;
		public const int Query = StructureParserTokenTypes.Subquery;
		public const int Respect = StructureParserTokenTypes.RESPECT;
		public const int SpecialDot = StructureParserTokenTypes.DOT;
		public const int Star = StructureParserTokenTypes.STAR;
		public const int Variable = StructureParserTokenTypes.Variable;
	}

}
