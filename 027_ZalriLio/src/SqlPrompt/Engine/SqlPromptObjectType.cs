#region

using System;
using ZalriLio.SQLPrompt.CommonUI.Options;

#endregion

namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// Represents the type of objects that SqlPrompt cares about.
	/// </summary>
    /// <remarks>
    /// Users desire to be able to remove types of candidates from code completion and snippets. We
    /// try to limit users to options that make sense; For example, you can't choose to not show the
    /// join suggestions, if you don't show tables they don't make any sense!
    /// <para>
    /// I've listed the specific types that are hidden (as of 21/1/09) next to each value. JoinCondition and 
    /// JoinSuggestion never go to control, so never need to be identified. Relationship and FKRelJoinSuggestion are held 
    /// behind JoinCondition and JoinSuggestion, so don't have types associated. Throughout this document I've assumed that 
    /// categories are also removed.
    /// </para>
	/// </remarks>
	public enum SqlPromptObjectType
	{
		/// <summary>
		/// All is -1, outside the 0 to 59 range of real types, and is the value Filter takes for no
		/// type restriction. Code that indexes by type must handle it apart.
		/// </summary>
		All = -1,

        /// <summary>Hidden with TableValuedVariable and Cursor</summary>
        Table = 0,

        /// <summary>Hidden with Snippet</summary>
        StoredProcedure = 1,

        /// <summary>Hidden with CTE</summary>
        View = 2,
		Default = 3,  // One of the few golden types, might never be hidden, might not qualify for counting totals
		FullTextCatalog = 4, // Full-text, you say! Not supported at this time - never returned to control
        ScalarFunction = 5,
		TableValuedFunction = 6, // Not hideable currently, maybe should be with "Functions"
		BuiltInScalarFunction = 7, // Same again, not hideable currently, maybe should be with "Functions"
		BuiltInTableValuedFunction = 8,
        Role = 9, /* Indeterminable */
		Rule = 10,
		User = 11, /* Indeterminable */
		UserDefinedType = 12,
		Trigger = 13, /* Indeterminable */
		DdlTrigger = 14, /* Indeterminable */
		Assembly = 15, /* Indeterminable */
		Synonym = 16,
		XmlSchemaCollection = 17,
		MessageType = 18, /* Indeterminable */
		Contract = 19, /* Indeterminable */
		Queue = 20, /* Indeterminable */
		Service = 21, /* Indeterminable */
		Route = 22, /* Indeterminable */
		EventNotification = 23, /* Indeterminable */
		PartitionScheme = 24,
		PartitionFunction = 25, /* Indeterminable */
        /// <summary>Hidden with Alias, CheckConstraint, ColumnBoundDefault, Cte, FkRelatedJoinCondition, JoinCondition and Wildcard</summary>
        Column = 26,
        Schema = 27,
		ServiceBinding = 28, /* Indeterminable */
		Certificate = 29, /* Indeterminable */
		SymmetricKey = 30, /* Indeterminable */
		AsymmetricKey = 31, /* Indeterminable */
		FileGroup = 32,
		/// <summary>Hidden with Parameter</summary>
        ScalarVariable = 33,
        TableValuedVariable = 34,
        Cursor = 35,
        Parameter = 36,

        JoinCondition = 37, // Not hideable at present, and probably shouldn't be
        FkRelatedJoinCondition = 38, // Not hideable at present, and probably shouldn't be
        /// <summary>No longer a candidate</summary>
        ReservedWord = 39,
        /// <summary>No longer a candidate</summary>
        DataType = 40,
        /// <summary>No longer a candidate</summary>
        SetOption = 41,
        Server = 42,
        LinkedServer = 43,
        Database = 44,
        /// <summary>Hidden with StoredProcedure</summary>
        Snippet = 45,
        ForeignKey = 46,
        Index = 47,
        CheckConstraint = 48,
        ColumnBoundDefault = 49,
        /// <summary>Hidden with View</summary>
        Cte = 50,

        /* Stuff for security manager. Undocumented... */
        Permission = 51,
        SecurableClass = 52,

        /* Component types that only temporarily support collections of candidates */
        Alias = 53,
        Collation = 54,
        Statistic = 55,
        Wildcard = 56, // All this needs is the table in nearest table to reference

        /// <summary>
        /// Unknown is 57, not 0, so default(SqlPromptObjectType) is Table rather than Unknown.
        /// Every value is set explicitly, so reordering members does not renumber them, but
        /// changing a number changes the meaning of every stored or compared value.
        /// </summary>
        Unknown = 57,
        ColColTableDefinedFunction = 58,
        MasterScalarFunction = 59        
	}
}
