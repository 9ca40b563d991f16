/*
 * Represents one column of a table, view or function: its name, type details, nullability,
 * identity, computed, full-text, graph, temporal and masking settings, and its default constraint.
 * Values most columns never set live in a side object that is created only when a setter gets a
 * non-default value. CompareWith walks two columns lazily and yields one difference per mismatched
 * setting, honouring comparison options and what each database supports. GetSQL turns a column
 * back into the T-SQL text of a column definition. Clone and ProcessColumnDependencies prepare
 * copies and the list of columns a computed expression refers to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine
{
	public sealed class Field : IField, IDatabaseObject, ITSqlObject, ICanExistenceCheck, ISqlComparable
	{
		/// <summary>
		/// Holds the settings most columns leave at their defaults. The setters on Field allocate
		/// it only when given a non-default value, so a plain column carries just a null reference
		/// and the getters fall back to defaults.
		/// </summary>
		private sealed class RareFieldItems
		{
			public string[] DependentFields { get; set; }

			public SqlDecimal IdentitySeed { get; set; }

			public long IdentityIncrement { get; set; }

			public SqlDecimal IdentityCurrent { get; set; }

			public Rule Rule { get; set; }

			public RelationalIndex FilestreamUniqueIndex { get; set; }

			public string ComputedText { get; set; } = string.Empty;

			public ScriptSource ScriptSourceForRule { get; set; }

			public ScriptSource ScriptSourceForFullTextColumn { get; set; }

			public bool FullTextFromInlineCreate { get; set; }

			public string DataMaskingFunction { get; set; } = string.Empty;

			public RareFieldItems()
			{
				// Seed and current are set to zero explicitly because default(SqlDecimal) is
				// SqlDecimal.Null. This keeps the values read through Field the same whether or
				// not this object exists.
				DependentFields = null;
				IdentitySeed = new SqlDecimal(0);
				IdentityCurrent = new SqlDecimal(0);
			}
		}

		/// <summary>
		/// Holds the text after AddRedundantParentheses has rewritten it, not the raw text given to
		/// the DefaultText setter.
		/// </summary>
		private string m_DefaultText = string.Empty;

		/// <summary>
		/// Interned by the Collation setter, so columns with the same collation name share one
		/// string instance.
		/// </summary>
		private string m_Collation = string.Empty;

		private RareFieldItems m_RareFieldItems;

		/// <summary>
		/// Holds type name, schema, precision, scale and size; Scale, Precision, DefinedSize,
		/// SqlType and the type-name properties all read and write through it. Clone gives the copy
		/// its own instance.
		/// </summary>
		public SqlTypeInfo SqlTypeInfo { get; private set; } = new SqlTypeInfo();


		/// <summary>
		/// Ordinal and DRIDefaultID start at -1 rather than 0. DRIDefault starts empty rather than
		/// null, so the IsNullOrEmpty check in GetSQL skips it until a name is set.
		/// </summary>
		public Field()
		{
			DRIDefaultID = -1;
			DRIDefault = string.Empty;
			TableOrView = null;
			Ordinal = -1;
		}

		internal Field(string name)
			: this()
		{
			Name = name;
		}

		/// <summary>
		/// References such as Database, Default, Rule, Function and TableOrView are shared with the
		/// copy; SqlTypeInfo is rebuilt through its copy constructor. m_DefaultText is copied
		/// straight into the field, which bypasses the DefaultText setter, so the already rewritten
		/// text is not run through the parser a second time. ColumnID, the script-source
		/// properties, FilestreamUniqueIndex and IsFullTextFromInlineCreate keep their defaults in
		/// the copy.
		/// </summary>
		public Field Clone()
		{
			Field field = new Field(Name)
			{
				Database = Database,
				m_Collation = m_Collation,
				ComputedText = ComputedText,
				Default = Default,
				m_DefaultText = m_DefaultText,
				DRIDefault = DRIDefault,
				FullTextLanguage = FullTextLanguage,
				IdentityIncrement = IdentityIncrement,
				IdentitySeed = IdentitySeed,
				IdentityCurrent = IdentityCurrent,
				Ordinal = Ordinal,
				Rule = Rule,
				TableOrView = TableOrView,
				Function = Function,
				FullTextTypeColumn = FullTextTypeColumn,
				Identity = Identity,
				Computed = Computed,
				NotForReplication = NotForReplication,
				AllowNulls = AllowNulls,
				RowGUIDCol = RowGUIDCol,
				IsIncludedInFullTextIndex = IsIncludedInFullTextIndex,
				Persisted = Persisted,
				NullabilityExplicitlySet = NullabilityExplicitlySet,
				Sparse = Sparse,
				Filestream = Filestream,
				ColumnSet = ColumnSet,
				GeneratedAlwaysType = GeneratedAlwaysType,
				Hidden = Hidden,
				DataMaskingFunction = DataMaskingFunction,
				GraphType = GraphType,
				DRIDefaultIsSystemNamed = DRIDefaultIsSystemNamed,
				SqlTypeInfo = new SqlTypeInfo(SqlTypeInfo)
			};
			// The array is cloned so that replacing entries in the copy's list does not change
			// this column's list. The strings themselves are immutable, so sharing them is
			// harmless.
			if (DependentFields != null)
			{
				field.DependentFields = (string[])DependentFields.Clone();
			}
			return field;
		}

		/// <summary>
		/// Parses the computed expression and stores the distinct names it refers to in
		/// DependentFields. With empty ComputedText, or when the parser returns no entries,
		/// DependentFields is left as it was. Deduplication follows the database's case
		/// sensitivity: in a case-insensitive database, references to [a] and [A] yield a single
		/// entry. The array order comes from HashSet enumeration.
		/// </summary>
		internal static void ProcessColumnDependencies(IField field)
		{
			if (field.ComputedText.Length <= 0)
			{
				return;
			}
			Stack<string[]> dependenciesFromComputedColumnExpression = DependenciesHelper.GetDependenciesFromComputedColumnExpression(field.ComputedText);
			if (dependenciesFromComputedColumnExpression.Count > 0)
			{
				HashSet<string> hashSet = new HashSet<string>(Utils.GetStringComparer(((IDatabaseObject)field).Database.CaseSensitive));
				// Keeps only entries whose second element is null or empty; the first element of
				// each kept entry is the name that is recorded.
				foreach (string[] item in dependenciesFromComputedColumnExpression.Where((string[] s) => string.IsNullOrEmpty(s[1])))
				{
					hashSet.Add(item[0]);
				}
				string[] dependentFields = new string[hashSet.Count];
				hashSet.CopyTo(dependentFields, 0);
				field.DependentFields = dependentFields;
			}
		}

		/// <summary>
		/// Setting null never allocates the side object, so the getter keeps returning null. The
		/// same pattern guards ScriptSourceForRule, Rule, FilestreamUniqueIndex and
		/// DependentFields.
		/// </summary>
		public ScriptSource ScriptSourceForFullTextColumn
		{
			get
			{
				return m_RareFieldItems?.ScriptSourceForFullTextColumn;
			}
			set
			{
				if (m_RareFieldItems == null && value != null)
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.ScriptSourceForFullTextColumn = value;
				}
			}
		}

		/// <summary>
		/// Setting false never allocates the side object; reading when the side object is absent
		/// returns false.
		/// </summary>
		public bool IsFullTextFromInlineCreate
		{
			get
			{
				return m_RareFieldItems != null && m_RareFieldItems.FullTextFromInlineCreate;
			}
			set
			{
				if (m_RareFieldItems == null && value)
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.FullTextFromInlineCreate = value;
				}
			}
		}

		public ScriptSource ScriptSourceForDefault { get; set; }

		public ScriptSource ScriptSourceForRule
		{
			get
			{
				return m_RareFieldItems?.ScriptSourceForRule;
			}
			set
			{
				if (m_RareFieldItems == null && value != null)
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.ScriptSourceForRule = value;
				}
			}
		}

		public int Ordinal { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int ColumnID { get; internal set; }

		/// <summary>
		/// Always null: a column has no owner of its own.
		/// </summary>
		public string Owner => null;

		public bool IsIncludedInFullTextIndex { get; set; }

		public string FullTextTypeColumn { get; set; }

		public int FullTextLanguage { get; set; }

		/// <summary>
		/// Table and View share the TableOrView slot. Each getter returns null when the stored
		/// object is the other kind, and setting either one replaces whatever was stored.
		/// </summary>
		public Table Table
		{
			get
			{
				return TableOrView as Table;
			}
			set
			{
				TableOrView = value;
			}
		}

		public View View
		{
			get
			{
				return TableOrView as View;
			}
			set
			{
				TableOrView = value;
			}
		}

		public ViewTableSuperClass TableOrView { get; set; }

		public Function Function { get; set; }

		public GeneratedAlwaysType GeneratedAlwaysType { get; set; }

		public bool Hidden { get; set; }

		public int Scale
		{
			get
			{
				return SqlTypeInfo.Scale;
			}
			internal set
			{
				SqlTypeInfo.Scale = value;
			}
		}

		/// <summary>
		/// The stored value is rewritten through the expression parser, which uses this column's
		/// Database for the version and case sensitivity. Setting DefaultText before Database is
		/// assigned therefore parses with the latest version and a case-insensitive collation.
		/// </summary>
		public string DefaultText
		{
			get
			{
				return m_DefaultText;
			}
			set
			{
				m_DefaultText = AddRedundantParentheses(value);
			}
		}

		private string AddRedundantParentheses(string input)
		{
			// With no Database assigned, the rewrite assumes the latest known version and a
			// case-insensitive collation.
			SqlVersion sqlVersion = ((Database != null) ? Database.SqlServerVersionInfo : WellKnownSqlVersions.Latest);
			bool caseSensitiveCollation = Database != null && Database.CaseSensitive;
			return ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.TableExpressionParser.RewriteConstraintText(input, caseSensitiveCollation, new CompatibilityChecker(sqlVersion, false));
		}

		public int Precision
		{
			get
			{
				return SqlTypeInfo.Precision;
			}
			internal set
			{
				SqlTypeInfo.Precision = value;
			}
		}

		public bool AllowNulls { get; set; }

		/// <summary>
		/// Zero does not allocate the side object, and the getter returns zero when the side object
		/// is absent. A SqlDecimal.Null value compares as unequal to zero, so it does allocate.
		/// IdentityCurrent follows the same rule.
		/// </summary>
		public SqlDecimal IdentitySeed
		{
			get
			{
				return m_RareFieldItems?.IdentitySeed ?? new SqlDecimal(0);
			}
			internal set
			{
				if (m_RareFieldItems == null && value.CompareTo(0L) != 0)
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.IdentitySeed = value;
				}
			}
		}

		public SqlDecimal IdentityCurrent
		{
			get
			{
				return m_RareFieldItems?.IdentityCurrent ?? new SqlDecimal(0);
			}
			internal set
			{
				if (m_RareFieldItems == null && value.CompareTo(0L) != 0)
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.IdentityCurrent = value;
				}
			}
		}

		/// <summary>
		/// Reads as 0 when the side object is absent; setting 0 never allocates it.
		/// </summary>
		public long IdentityIncrement
		{
			get
			{
				return m_RareFieldItems?.IdentityIncrement ?? 0;
			}
			internal set
			{
				if (m_RareFieldItems == null && value != 0)
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.IdentityIncrement = value;
				}
			}
		}

		public Default Default { get; set; }

		public string DRIDefault { get; set; }

		public int DRIDefaultID { get; set; }

		public RelationalIndex FilestreamUniqueIndex
		{
			get
			{
				return m_RareFieldItems?.FilestreamUniqueIndex;
			}
			set
			{
				if (m_RareFieldItems == null && value != null)
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.FilestreamUniqueIndex = value;
				}
			}
		}

		public bool Sparse { get; set; }

		/// <summary>
		/// Returns string.Empty rather than null when the side object is absent, which lets
		/// ProcessColumnDependencies read Length without a null check.
		/// </summary>
		public string ComputedText
		{
			get
			{
				if (m_RareFieldItems != null)
				{
					return m_RareFieldItems.ComputedText;
				}
				return string.Empty;
			}
			set
			{
				if (m_RareFieldItems == null && !string.IsNullOrEmpty(value))
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.ComputedText = value;
				}
			}
		}

		public bool RowGUIDCol { get; set; }

		/// <summary>
		/// Interning lets the many columns that use the same collation name share one string; null
		/// is stored as null.
		/// </summary>
		public string Collation
		{
			get
			{
				return m_Collation;
			}
			set
			{
				m_Collation = ((value == null) ? null : string.Intern(value));
			}
		}

		public Rule Rule
		{
			get
			{
				return m_RareFieldItems?.Rule;
			}
			set
			{
				if (m_RareFieldItems == null && value != null)
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.Rule = value;
				}
			}
		}

		public bool Filestream { get; set; }

		public SqlType SqlType
		{
			get
			{
				return SqlTypeInfo.SqlType;
			}
			set
			{
				SqlTypeInfo.SqlType = value;
			}
		}

		public bool Identity { get; set; }

		public bool Computed { get; set; }

		public string[] DependentFields
		{
			get
			{
				return m_RareFieldItems?.DependentFields;
			}
			set
			{
				if (m_RareFieldItems == null && value != null)
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.DependentFields = value;
				}
			}
		}

		public bool NotForReplication { get; set; }

		public int DefinedSize
		{
			get
			{
				return SqlTypeInfo.DefinedSize;
			}
			set
			{
				SqlTypeInfo.DefinedSize = value;
			}
		}

		public bool Persisted { get; set; }

		/// <summary>
		/// Name enclosed in square brackets by Utils.EncloseInSquareBrackets; used as the column
		/// name in GetSQL.
		/// </summary>
		public string QualifiedName => Utils.EncloseInSquareBrackets(Name);

		/// <summary>
		/// Returns a graph pseudo-column name for graph tables and the bracketed name otherwise.
		/// For example, a column of an edge table with GraphType GraphFromIdComputed yields
		/// "$from_id", while any column of a view (Table is null) yields its bracketed name.
		/// </summary>
		public string PseudoNameOrQualifiedName
		{
			get
			{
				if (Table == null)
				{
					return QualifiedName;
				}
				if (Table.IsNode && (GraphType == GraphType.GraphId || GraphType == GraphType.GraphIdComputed))
				{
					return "$node_id";
				}
				if (Table.IsEdge && (GraphType == GraphType.GraphId || GraphType == GraphType.GraphIdComputed))
				{
					return "$edge_id";
				}
				if (Table.IsEdge && GraphType == GraphType.GraphFromIdComputed)
				{
					return "$from_id";
				}
				if (Table.IsEdge && GraphType == GraphType.GraphToIdComputed)
				{
					return "$to_id";
				}
				return QualifiedName;
			}
		}

		public string Name { get; set; }

		public string TypeSchemaName
		{
			get
			{
				return SqlTypeInfo.TypeSchemaName;
			}
			set
			{
				SqlTypeInfo.TypeSchemaName = value;
			}
		}

		public string TypeName
		{
			get
			{
				return SqlTypeInfo.TypeName;
			}
			set
			{
				SqlTypeInfo.TypeName = value;
			}
		}

		/// <summary>
		/// Builds "[schema].[type]", for example "[dbo].[MyType]", from TypeSchemaName and
		/// TypeName. Neither part is passed through EncloseInSquareBrackets.
		/// </summary>
		public string FullyQualifiedTypeName
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("[");
				stringBuilder.Append(TypeSchemaName);
				stringBuilder.Append("].[");
				stringBuilder.Append(TypeName);
				stringBuilder.Append("]");
				return stringBuilder.ToString();
			}
		}

		public bool XmlDocument
		{
			get
			{
				return SqlTypeInfo.XmlDocument;
			}
			set
			{
				SqlTypeInfo.XmlDocument = value;
			}
		}

		public bool ColumnSet { get; set; }

		public XmlSchemaCollection XmlSchemaCollection
		{
			get
			{
				return SqlTypeInfo.XmlSchemaCollection;
			}
			set
			{
				SqlTypeInfo.XmlSchemaCollection = value;
			}
		}

		public string DataMaskingFunction
		{
			get
			{
				return m_RareFieldItems?.DataMaskingFunction ?? string.Empty;
			}
			set
			{
				if (m_RareFieldItems == null && !string.IsNullOrEmpty(value))
				{
					m_RareFieldItems = new RareFieldItems();
				}
				if (m_RareFieldItems != null)
				{
					m_RareFieldItems.DataMaskingFunction = value;
				}
			}
		}

		/// <summary>
		/// If either side is computed or of type timestamp, the result is Explicit without further
		/// checks. Otherwise Datatype.CanCast decides, using each side's user-defined types; the
		/// target field is passed before the source field.
		/// </summary>
		internal static CastType CanMigrateTo(IField field, IField targetField)
		{
			if (field.Computed || targetField.Computed)
			{
				return CastType.Explicit;
			}
			if (field.SqlType == SqlType.Timestamp || targetField.SqlType == SqlType.Timestamp)
			{
				return CastType.Explicit;
			}
			return Datatype.CanCast(((IDatabaseObject)field).Database.UserDefinedTypes, ((IDatabaseObject)targetField).Database.UserDefinedTypes, targetField, field);
		}

		/// <summary>
		/// True when CompareWith yields nothing. Because CompareWith is a lazy iterator, Any stops
		/// at the first difference it yields.
		/// </summary>
		public bool Equals(IField targetField, ComparisonContext context, bool ignoreDriDefault = false)
		{
			return !CompareWith(targetField, context, ignoreDriDefault).Any();
		}

		/// <summary>
		/// obj must be a Field; any other type makes the cast throw InvalidCastException.
		/// </summary>
		IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
		{
			return CompareWith((Field)obj, context, false);
		}

		public IEnumerable<EqualityDifference> CompareWith(IField targetField, ComparisonContext context, bool ignoreDriDefault = false)
		{
			return CompareWith(this, targetField, context, ignoreDriDefault);
		}

		/// <summary>
		/// A lazy iterator, so nothing runs until it is enumerated; both fields must then have a
		/// Database for GetSupportedFeatures. Differences come out in the order the checks appear,
		/// each tagged with both column names.
		/// </summary>
		internal static IEnumerable<EqualityDifference> CompareWith(IField field, IField targetField, ComparisonContext context, bool ignoreDriDefault = false)
		{
			IFeatureChecker thisFeatures = ((IDatabaseObject)field).Database.GetSupportedFeatures();
			IFeatureChecker targetFeatures = ((IDatabaseObject)targetField).Database.GetSupportedFeatures();
			Options options = context.Options;
			// Nullability is checked for ordinary columns and persisted computed columns only; a
			// non-persisted computed column never reports it.
			if (!options.AreAllEnabled(Options.IgnoreNullability) && ((!field.Computed || field.Persisted) && targetField.AllowNulls != field.AllowNulls))
			{
				yield return Difference("Allow NULLs", (IField x) => x.AllowNulls, field, targetField);
			}
			if (targetField.Computed != field.Computed)
			{
				yield return Difference((IField x) => x.Computed, field, targetField);
			}
			if (targetField.Persisted != field.Persisted)
			{
				yield return Difference((IField x) => x.Persisted, field, targetField);
			}
			if (targetField.GeneratedAlwaysType != field.GeneratedAlwaysType)
			{
				yield return Difference("GENERATED ALWAYS type", (IField x) => x.GeneratedAlwaysType, field, targetField);
			}
			if (targetField.Hidden != field.Hidden)
			{
				yield return Difference((IField x) => x.Hidden, field, targetField);
			}
			// Default constraint names are skipped when all constraint names are ignored, or when
			// system-named ones are ignored and either side's name is system-generated.
			bool ignoreNames = options.AreAnyEnabled(Options.IgnoreConstraintNames) || (options.AreAnyEnabled(Options.IgnoreSystemNamedConstraintNames) && (field.DRIDefaultIsSystemNamed || targetField.DRIDefaultIsSystemNamed));
			if (!ignoreNames && !ParserHelper.TextEqualWithExtraParantheses(targetField.DRIDefault, field.DRIDefault, options))
			{
				yield return EqualityDifferenceFactory.Difference("Default name", (IField x) => x.DRIDefault, field, targetField).AddContext("Default constraint", field.DRIDefault, targetField.DRIDefault).AddContext("Column", field.Name, targetField.Name);
			}
			// ignoreDriDefault skips only the default value check; the constraint name check above
			// still runs.
			if (!ignoreDriDefault && !Default.DefaultTextEquals(targetField.DefaultText, field.DefaultText, options))
			{
				yield return EqualityDifferenceFactory.Difference("Default value", (IField x) => x.DefaultText, field, targetField).AddContext("Default constraint", field.DRIDefault, targetField.DRIDefault).AddContext("Column", field.Name, targetField.Name);
			}
			if (!options.AreAllEnabled(Options.IgnoreNotForReplication) && targetField.NotForReplication != field.NotForReplication)
			{
				yield return Difference("Not for replication", (IField x) => x.NotForReplication, field, targetField);
			}
			if (!options.AreAllEnabled(Options.IgnoreIdentityProperties) && targetField.Identity != field.Identity)
			{
				yield return Difference("Identity", (IField x) => x.Identity, field, targetField);
			}
			// Runs only when this field is computed. A mismatch in the Computed flag itself has
			// already been reported above.
			if (field.Computed && !ParserHelper.TextEqualWithExtraParantheses(targetField.ComputedText, field.ComputedText, options))
			{
				yield return Difference("Computed column definition", (IField x) => x.ComputedText, field, targetField);
			}
			// Seed and increment are checked only when this field is an identity and neither
			// identity option is enabled. The seed is compared with SqlDecimal.Equals.
			if (!options.AreAllEnabled(Options.IgnoreIdentitySeedAndIncrement) && !options.AreAllEnabled(Options.IgnoreIdentityProperties) && field.Identity)
			{
				if (targetField.IdentityIncrement != field.IdentityIncrement)
				{
					yield return Difference("Identity increment", (IField x) => x.IdentityIncrement, field, targetField);
				}
				if (!targetField.IdentitySeed.Equals(field.IdentitySeed))
				{
					yield return Difference("Identity seed", (IField x) => x.IdentitySeed, field, targetField);
				}
			}
			if (targetField.RowGUIDCol != field.RowGUIDCol)
			{
				yield return Difference((IField x) => x.RowGUIDCol, field, targetField);
			}
			// Collation is skipped for computed columns, for types Empty and Other, and when
			// IgnoreCollations says so. IgnoreCollations never returns true for memory-optimized
			// tables.
			if (!field.Computed && !IgnoreCollations(field, options) && field.SqlType != SqlType.Empty && field.SqlType != SqlType.Other && !Utils.IdenticalStrings(targetField.Collation, field.Collation, options))
			{
				yield return Difference((IField x) => x.Collation, field, targetField);
			}
			// A bound default or rule missing on exactly one side is reported once; when both are
			// present they are compared by fully qualified name.
			if (!options.AreAllEnabled(Options.IgnoreBindings))
			{
				if (targetField.Default == null)
				{
					if (field.Default != null)
					{
						yield return Difference("Bound default", (IField x) => x.Default, field, targetField);
					}
				}
				else if (field.Default == null)
				{
					yield return Difference("Bound default", (IField x) => x.Default, field, targetField);
				}
				else if (!Utils.IdenticalStrings(field.Default.FullyQualifiedName, targetField.Default.FullyQualifiedName, options))
				{
					yield return Difference("Bound default", (IField x) => x.Default.FullyQualifiedName, field, targetField);
				}
				if (targetField.Rule == null)
				{
					if (field.Rule != null)
					{
						yield return Difference("Bound rule", (IField x) => x.Rule, field, targetField);
					}
				}
				else if (field.Rule == null)
				{
					yield return Difference("Bound rule", (IField x) => x.Rule, field, targetField);
				}
				else if (!Utils.IdenticalStrings(field.Rule.FullyQualifiedName, targetField.Rule.FullyQualifiedName, options))
				{
					yield return Difference("Bound rule", (IField x) => x.Rule.FullyQualifiedName, field, targetField);
				}
			}
			if (!options.AreAllEnabled(Options.IgnoreFullTextIndexing))
			{
				if (field.IsIncludedInFullTextIndex != targetField.IsIncludedInFullTextIndex)
				{
					yield return Difference("Is included in fulltext index", (IField x) => x.IsIncludedInFullTextIndex, field, targetField);
				}
				// Language and type column matter only when both columns are in the full-text
				// index; a change in membership is reported by the check just above.
				if (field.IsIncludedInFullTextIndex && targetField.IsIncludedInFullTextIndex)
				{
					if (field.FullTextLanguage != targetField.FullTextLanguage)
					{
						yield return Difference("Fulltext language", (IField x) => x.FullTextLanguage, field, targetField);
					}
					if (field.FullTextTypeColumn != targetField.FullTextTypeColumn)
					{
						yield return Difference("Fulltext type column", (IField x) => x.FullTextTypeColumn, field, targetField);
					}
				}
			}
			// Sparse, column set and filestream are compared only when the target supports both
			// column sets and filestream columns; support on this side is not checked here.
			if (targetFeatures.SupportsColumnSetSparse && targetFeatures.SupportsFilestreamColumns)
			{
				if (field.Sparse != targetField.Sparse)
				{
					yield return Difference((IField x) => x.Sparse, field, targetField);
				}
				if (field.ColumnSet != targetField.ColumnSet)
				{
					yield return Difference("Column set", (IField x) => x.ColumnSet, field, targetField);
				}
				if (field.Filestream != targetField.Filestream)
				{
					yield return Difference((IField x) => x.Filestream, field, targetField);
				}
			}
			// Compared case-insensitively and only when both databases support masking. The getter
			// never returns null, so Equals can be called directly.
			if (thisFeatures.SupportsDynamicDataMasking && targetFeatures.SupportsDynamicDataMasking && !field.DataMaskingFunction.Equals(targetField.DataMaskingFunction, StringComparison.OrdinalIgnoreCase))
			{
				yield return Difference("Data masking function", (IField x) => x.DataMaskingFunction, field, targetField);
			}
			// Computed columns skip this check because their type comes from the expression rather
			// than being declared.
			if (!field.Computed && !field.SqlTypeInfo.Equals(targetField.SqlTypeInfo, options))
			{
				yield return Difference("Data type", (IField x) => x.SqlTypeInfo, field, targetField);
			}
		}

		/// <summary>
		/// Wraps EqualityDifferenceFactory and adds a "Column" context holding both names. The
		/// overload below also supplies a display name for the property.
		/// </summary>
		private static EqualityDifference Difference<T>(Expression<Func<IField, T>> propertyAccessorExpression, IField thisField, IField other)
		{
			return EqualityDifferenceFactory.Difference(propertyAccessorExpression, thisField, other).AddContext("Column", thisField.Name, other.Name);
		}

		private static EqualityDifference Difference<T>(string propertyName, Expression<Func<IField, T>> propertyAccessorExpression, IField thisField, IField other)
		{
			return EqualityDifferenceFactory.Difference(propertyName, propertyAccessorExpression, thisField, other).AddContext("Column", thisField.Name, other.Name);
		}

		/// <summary>
		/// The IgnoreCollations option has no effect on columns of memory-optimized tables; their
		/// collations are always compared and always scripted.
		/// </summary>
		internal static bool IgnoreCollations(IField field, Options options)
		{
			return options.AreAllEnabled(Options.IgnoreCollations) && !IsOnMemoryOptimizedTable(field);
		}

		/// <summary>
		/// False for columns of views and functions, because Table is null for them.
		/// </summary>
		internal static bool IsOnMemoryOptimizedTable(IField field)
		{
			if (field.Table != null)
			{
				return field.Table.IsMemoryOptimized;
			}
			return false;
		}

		/// <summary>
		/// Builds one column definition. A computed column becomes "name AS expression" with
		/// optional PERSISTED and NOT NULL, and the method returns at once. Otherwise the name and
		/// type are followed by optional clauses in a fixed order. includeFullDefinition adds
		/// identity, NOT FOR REPLICATION, ROWGUIDCOL and the default constraint; targetAllowsNulls
		/// can override nullability when nullability is ignored.
		/// </summary>
		public string GetSQL(Options options, bool includeFullDefinition, IFeatureChecker targetFeatures, bool? targetAllowsNulls = null)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (Computed)
			{
				stringBuilder.Append(QualifiedName);
				stringBuilder.Append(" AS ");
				stringBuilder.Append(ComputedText);
				if (Persisted)
				{
					stringBuilder.Append(" PERSISTED");
					if (PersistedColumnIsNotNull(targetAllowsNulls, options))
					{
						stringBuilder.Append(" NOT NULL");
					}
				}
				return stringBuilder.ToString();
			}
			stringBuilder.AppendFormat("{0} {1}", QualifiedName, GetDataTypeSql(options));
			// A column set returns right after its type, with no collation, nullability or other
			// clauses. Without includeFullDefinition even the COLUMN_SET clause is left out.
			if (targetFeatures.SupportsColumnSetSparse)
			{
				if (ColumnSet)
				{
					if (includeFullDefinition)
					{
						stringBuilder.Append(" COLUMN_SET FOR ALL_SPARSE_COLUMNS");
					}
					return stringBuilder.ToString();
				}
				if (Filestream)
				{
					stringBuilder.Append(" FILESTREAM");
				}
			}
			// Collation is written only when it is non-empty, the type is not Other and collations
			// are not being ignored for this column.
			if (m_Collation != null && SqlType != SqlType.Other && m_Collation.Length > 0 && !IgnoreCollations(this, options))
			{
				stringBuilder.Append(" COLLATE ");
				stringBuilder.Append(m_Collation);
			}
			if (targetFeatures.SupportsColumnSetSparse && Sparse)
			{
				stringBuilder.Append(" SPARSE");
			}
			if (targetFeatures.SupportsDynamicDataMasking && !string.IsNullOrEmpty(DataMaskingFunction))
			{
				stringBuilder.Append($" MASKED WITH (FUNCTION = '{DataMaskingFunction}')");
			}
			// Any non-zero GeneratedAlwaysType other than AsRowStart is written as ROW END.
			if (targetFeatures.SupportsTemporalTables && GeneratedAlwaysType != 0)
			{
				stringBuilder.Append(" GENERATED ALWAYS AS ROW " + ((GeneratedAlwaysType == GeneratedAlwaysType.AsRowStart) ? "START" : "END"));
			}
			if (targetFeatures.SupportsTemporalTables && Hidden)
			{
				stringBuilder.Append(" HIDDEN");
			}
			// The column's own AllowNulls is used unless nullability is ignored and a target value
			// was supplied; in that case the target decides. For example, with the option on,
			// targetAllowsNulls true and AllowNulls false, the text is " NULL".
			if (!options.AreAllEnabled(Options.IgnoreNullability) || !targetAllowsNulls.HasValue)
			{
				stringBuilder.Append(AllowNulls ? " NULL" : " NOT NULL");
			}
			else
			{
				stringBuilder.Append(targetAllowsNulls.Value ? " NULL" : " NOT NULL");
			}
			if (includeFullDefinition)
			{
				if (Identity)
				{
					stringBuilder.Append(" IDENTITY(");
					// SqlDecimal is appended through its string form, so a seed of 1 with an
					// increment of 1 gives " IDENTITY(1, 1)".
					stringBuilder.Append(IdentitySeed);
					stringBuilder.Append(", ");
					stringBuilder.Append(IdentityIncrement);
					stringBuilder.Append(")");
				}
				if (NotForReplication && !options.AreAllEnabled(Options.IgnoreNotForReplication))
				{
					stringBuilder.Append(" NOT FOR REPLICATION");
				}
				if (RowGUIDCol)
				{
					stringBuilder.Append(" ROWGUIDCOL");
				}
				// A system-named default is written without a name when system-named constraint
				// names are ignored; otherwise it is written as "CONSTRAINT [name] DEFAULT text".
				if (!string.IsNullOrEmpty(DRIDefault))
				{
					if (DRIDefaultIsSystemNamed && options.AreAllEnabled(Options.IgnoreSystemNamedConstraintNames))
					{
						stringBuilder.Append(" DEFAULT ");
						stringBuilder.Append(DefaultText);
					}
					else
					{
						stringBuilder.AppendFormat(" CONSTRAINT {0} DEFAULT {1}", Utils.EncloseInSquareBrackets(DRIDefault), DefaultText);
					}
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// With nullability not ignored, the result is simply !AllowNulls. With it ignored, a
		/// supplied target value decides, and without one AllowNulls decides. For example, option
		/// on, targetAllowsNulls false and AllowNulls true gives true, so NOT NULL is written.
		/// </summary>
		private bool PersistedColumnIsNotNull(bool? targetAllowsNulls, Options options)
		{
			if ((!options.AreAllEnabled(Options.IgnoreNullability) && !AllowNulls) || (options.AreAllEnabled(Options.IgnoreNullability) && ((targetAllowsNulls.HasValue && !targetAllowsNulls.Value) || (!targetAllowsNulls.HasValue && !AllowNulls))))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Types Other, ClrType, Empty and Table get a "[schema]." prefix ahead of whatever
		/// GetSqlForType produces; other types are written without a schema.
		/// </summary>
		public string GetDataTypeSql(Options options)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (SqlType == SqlType.Other || SqlType == SqlType.ClrType || SqlType == SqlType.Empty || SqlType == SqlType.Table)
			{
				stringBuilder.Append("[");
				stringBuilder.Append(TypeSchemaName);
				stringBuilder.Append("].");
			}
			stringBuilder.Append(SqlType.GetSqlForType(TypeName, XmlSchemaCollection, XmlDocument, Precision, Scale, DefinedSize, true));
			return stringBuilder.ToString();
		}

		bool IDatabaseObject.Equals(IDatabaseObject target, ComparisonContext context)
		{
			// A target that is not a Field reaches Equals as null.
			return Equals(target as Field, context);
		}

		bool IDatabaseObject.Equals(IDatabaseObject target, Options options)
		{
			// Wraps the options in a ComparisonContext whose second argument is null.
			return Equals(target as Field, new ComparisonContext(options, null));
		}

		/// <summary>
		/// The bare Name, unlike QualifiedName, which adds square brackets.
		/// </summary>
		public string FullyQualifiedName => Name;

		public Database Database { get; internal set; }

		public ObjectType ObjectType => ObjectType.Column;

		public bool NullabilityExplicitlySet { get; set; }

		public bool DRIDefaultIsSystemNamed { get; set; }

		public GraphType GraphType { get; set; }
	}
}
