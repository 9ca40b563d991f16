/*
 * Holds one row of function metadata read from a database result set: schema and owner names,
 * object id, the SET and binding flags, assembly entry point details, execution context, kind
 * flags, system and encryption flags, and last change time. The static CreateFrom hands
 * QueryResult.CreateFrom a lambda that copies named columns of a row into a new instance, so the
 * result sequence itself is produced by that shared helper. Every property is a plain get/set over
 * its own field with no checks.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System;
	using System.Collections.Generic;

	public class FunctionQueryResult
	{
		private string _schemaName;
		private string _functionOwner;
		private string _functionName;
		private int _id;
		/// <summary>
		/// _schemaBound, _quotedIdentifier and _ansiNulls are separate flags, each filled from its
		/// own column by CreateFrom.
		/// </summary>
		private bool _schemaBound;
		private bool _quotedIdentifier;
		private bool _ansiNulls;
		private string _assembly;
		private string _assemblyClass;
		private string _assemblyMethod;
		private bool _nullOnNullInput;
		private string _executeAs;
		private bool _executeAsOwner;
		private string _functionType;
		/// <summary>
		/// _tableFunction, _scalarFunction and _inlineFunction are three independent flags from
		/// three columns; nothing in this class keeps them exclusive of each other or in line with
		/// the _functionType string.
		/// </summary>
		private bool _tableFunction;
		private bool _scalarFunction;
		private bool _inlineFunction;
		private bool _systemObject;
		private bool _encrypted;
		/// <summary>
		/// _lastModified is a non-nullable DateTime, so it always holds a value; an instance that
		/// was never filled keeps DateTime.MinValue.
		/// </summary>
		private DateTime _lastModified;
		private bool _isNativelyCompiled;

		public string SchemaName
		{
			get { return _schemaName; }
			set { _schemaName = value; }
		}

		public string FunctionOwner
		{
			get { return _functionOwner; }
			set { _functionOwner = value; }
		}

		public string FunctionName
		{
			get { return _functionName; }
			set { _functionName = value; }
		}

		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public bool SchemaBound
		{
			get { return _schemaBound; }
			set { _schemaBound = value; }
		}

		public bool QuotedIdentifier
		{
			get { return _quotedIdentifier; }
			set { _quotedIdentifier = value; }
		}

		public bool AnsiNulls
		{
			get { return _ansiNulls; }
			set { _ansiNulls = value; }
		}

		public string Assembly
		{
			get { return _assembly; }
			set { _assembly = value; }
		}

		public string AssemblyClass
		{
			get { return _assemblyClass; }
			set { _assemblyClass = value; }
		}

		public string AssemblyMethod
		{
			get { return _assemblyMethod; }
			set { _assemblyMethod = value; }
		}

		public bool NullOnNullInput
		{
			get { return _nullOnNullInput; }
			set { _nullOnNullInput = value; }
		}

		public string ExecuteAs
		{
			get { return _executeAs; }
			set { _executeAs = value; }
		}

		public bool ExecuteAsOwner
		{
			get { return _executeAsOwner; }
			set { _executeAsOwner = value; }
		}

		public string FunctionType
		{
			get { return _functionType; }
			set { _functionType = value; }
		}

		public bool TableFunction
		{
			get { return _tableFunction; }
			set { _tableFunction = value; }
		}

		public bool ScalarFunction
		{
			get { return _scalarFunction; }
			set { _scalarFunction = value; }
		}

		public bool InlineFunction
		{
			get { return _inlineFunction; }
			set { _inlineFunction = value; }
		}

		public bool SystemObject
		{
			get { return _systemObject; }
			set { _systemObject = value; }
		}

		public bool Encrypted
		{
			get { return _encrypted; }
			set { _encrypted = value; }
		}

		public DateTime LastModified
		{
			get { return _lastModified; }
			set { _lastModified = value; }
		}

		public bool IsNativelyCompiled
		{
			get { return _isNativelyCompiled; }
			set { _isNativelyCompiled = value; }
		}

		/// <summary>
		/// Column names are matched as written, in mixed forms such as SchemaName, assembly_class
		/// and systemObject, so renaming a column in the query means changing the string here as
		/// well. The status and result set are passed on to QueryResult.CreateFrom unchanged.
		/// </summary>
		internal static IEnumerable<FunctionQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// FunctionOwner and FunctionName read the row indexer with as string, which gives null
			// for any value that is not a string, such as DBNull. ID uses an unboxing cast, which
			// throws InvalidCastException unless the id column holds a boxed int. Every other
			// property goes through GetSafeValue with the property's type as the type argument;
			// IsNativelyCompiled, for example, reads the IsNativelyCompiled column as bool.
			return QueryResult.CreateFrom<FunctionQueryResult>(
				status,
				resultSet,
				r => new FunctionQueryResult
				     {
				                         TableFunction = r.GetSafeValue<bool>("TableFunction"),
				                         ScalarFunction = r.GetSafeValue<bool>("ScalarFunction"),
				                         InlineFunction = r.GetSafeValue<bool>("InlineFunction"),
				                         SchemaName = r.GetSafeValue<string>("SchemaName"),
				                         Assembly = r.GetSafeValue<string>("assembly"),
				                         AssemblyClass = r.GetSafeValue<string>("assembly_class"),
				                         AssemblyMethod = r.GetSafeValue<string>("assembly_method"),
				                         NullOnNullInput = r.GetSafeValue<bool>("null_on_null_input"),
				                         ExecuteAs = r.GetSafeValue<string>("execute_as"),
				                         ExecuteAsOwner = r.GetSafeValue<bool>("execute_as_owner"),
				                         FunctionType = r.GetSafeValue<string>("FunctionType"),
				                         FunctionOwner = r["FunctionOwner"] as string,
				                         FunctionName = r["FunctionName"] as string,
				                         ID = (int) r["id"],
				                         SchemaBound = r.GetSafeValue<bool>("SchemaBound"),
				                         QuotedIdentifier = r.GetSafeValue<bool>("QuotedIdentifier"),
				                         IsNativelyCompiled = r.GetSafeValue<bool>("IsNativelyCompiled"),
				                         AnsiNulls = r.GetSafeValue<bool>("AnsiNulls"),
				                         SystemObject = r.GetSafeValue<bool>("systemObject"),
				                         Encrypted = r.GetSafeValue<bool>("encrypted"),
				                         LastModified = r.GetSafeValue<DateTime>("LastModified")
				     });
		}
	}
}
