/*
 * Classifies each kind of object a completion candidate can represent, from database objects and
 * synonyms to variables, join conditions, reserved words, snippets and CLR members. Apart from All
 * at minus one, values are implicit and follow declaration order from Table at zero, so inserting
 * a member shifts the number of every member after it.
 */
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata
{
	[DoNotObfuscateType]
	public enum SqlPromptObjectType
	{
		All = -1,
		Table,
		StoredProcedure, // Note that extended stored procedures are of this type too
		View,
		Default,
		FullTextCatalog,
		ScalarFunction,
		TableValuedFunction,
		BuiltInScalarFunction,
		BuiltInTableValuedFunction,
		Role,
		Rule,
		User,
		UserDefinedType,
		Trigger,
		DdlTrigger,
		Assembly,

		TableSynonym,
		ViewSynonym,
		ProcedureSynonym,
		ScalarFunctionSynonym,
		TableValuedFunctionSynonym,

		DanglingSynonym,
		XmlSchemaCollection,
		MessageType,
		Contract,
		Queue,
		Service,
		Route,
		EventNotification,
		PartitionScheme,
		PartitionFunction,

		Column,

		Schema,
		ServiceBinding,
		Certificate,
		SymmetricKey,
		AsymmetricKey,
		Filegroup,

		ScalarVariable,
		TableValuedVariable,
		Cursor,
		CursorVariable,
		ScalarParameter,
		TableValuedParameter,

		JoinCondition,
		FkRelatedJoinCondition,
		MultiColumnJoinCondition,

		ReservedWord,
		/// <summary>
		/// CandidateCollectionMultiType builds DataType and ClrDataType sub-collections with false
		/// and the Transaction one with true, instead of passing its own IsCaseSensitive setting.
		/// </summary>
		DataType,

		SetOption,

		Server,
		LinkedServer,
		Database,

		Snippet,

		ForeignKey,
		Index,
		CheckConstraint,
		ColumnBoundDefault,
		Cte,
		Permission,
		SecurableClass,
		Alias,
		Collation,
		Statistic,
		Wildcard,
		Unknown,

		ColColTableDefinedFunction,
		MasterScalarFunction,
		NewObject,
		StringLiteral,

		ClrInstanceMethod,
		ClrStaticMethod,
		ClrProperty,
		Sequence,
		SqlCmdVariable,
		SqlCmdLine,
		AggregateFunction,
		AllNonAggregatedColumns,
		ClrDataType,
		UniqueConstraint,
		DefaultConstraint,
		PrimaryKey,
		Transaction,
		Login
	}
}
