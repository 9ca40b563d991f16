/*
 * Stands in for a column the parser could not resolve, carrying only a name and an optional alias.
 * Name, CompletionName, CompletionText and ColumnName all return the alias when one is set, and
 * the name otherwise. Every other IColumnInfo member reports no owning table, no known type, no
 * key and no DalbeBex field.
 */
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	/// <summary>
	/// Represents a column that couldn't be resolved by the parser.
	/// </summary>
	public class UnresolvedColumnCandidate : AbstractCandidate, IColumnInfo
	{
		private string _name;
		private string _alias;

		internal UnresolvedColumnCandidate(string name, string alias)
		{
			_name = name;
			// Quotes are stripped from the alias only; the name is kept exactly as passed.
			_alias = ObjectNameParser.StripQuotes(alias);
		}

		#region Implementation of ICandidate

		/// <summary>
		/// Any non-null alias takes precedence over the name.
		/// </summary>
		public override string Name { get { return (null != _alias) ? (_alias) : (_name); } }
		public override bool   HasOwner { get { return false; } }
		public override string Owner { get { return null; } }
		public override string CompletionName { get { return Name; } }
		public override string CompletionText { get { return Name; } }
        public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Column; } }
		public override bool   IsSystemObject { get { return false; } }
		#endregion

		#region Implementation of IColumnInfo

		public string      ColumnName { get { return Name; } }

		public bool        HasOwningViewTable { get { return false; } }
		public bool        IsOwningViewTableAliased { get { return false; } }
		public string      ViewTableName { get { return null; } }
		public string      ViewTableOwner { get { return null; } }
		public string      QualifiedViewTableName { get { return null; } }

		public bool        IsTypeKnown { get { return false; } }
		public string      TypeString { get { return null; } }

		public bool        IsComputed { get { return false; } }
		public string      ComputedText { get { return null; } }
		public bool        IsPrimaryKeyColumn() { return false; }
		public bool        IsForeignKeyColumn() { return false; }

		public bool        HasDalbeBexField { get { return false;} }
		public Field       DalbeBexField { get { return null;} }
		#endregion

	}
}
