/*
 * Stands in for a table or view the parser could not resolve, keeping its parsed declared name and
 * an optional alias. When an alias is set, it replaces the name and hides the owner. Internal
 * accessors expose the declared name and the alias separately to other engine code. It has no
 * columns: the column list is empty, the indexer returns null for any name, and NukeColumnMap does
 * nothing.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	/// <summary>
	/// Represents a table or view that couldn't be resolved by the parser.
	/// </summary>
	public class UnresolvedTableCandidate : AbstractCandidate, ITableInfo
	{
		private ObjectNameParser _declaredName;
		private string _alias;

        internal UnresolvedTableCandidate(ObjectNameParser declaredName, string alias)
		{
			// A null declared name is rejected up front, because Name and Owner read it whenever
			// no alias is set.
			if (declaredName == null) throw new ArgumentNullException("declaredName");

			_declaredName = declaredName;
			_alias = alias;
		}

        internal ObjectNameParser DeclaredName { get { return _declaredName; } }
        /// <summary>
        /// HasAlias and IsAlias both test the same field, so they always agree.
        /// </summary>
        internal bool             HasAlias { get { return (null != _alias); } }
        internal string           Alias { get { return _alias; } }

		public override bool      IsAlias { get { return (null != _alias); } }
		
		#region Implementation of ICandidate

		public override string Name { get { return (null != _alias) ? (_alias) : (_declaredName.TableName); } }
        /// <summary>
        /// With an alias set, Name is the alias, HasOwner is false and Owner is null, whatever
        /// owner the declared name carries.
        /// </summary>
        public override bool   HasOwner { get { return null == _alias && null != _declaredName.OwnerName; } }
		public override string Owner { get { return (null == _alias) ? (_declaredName.OwnerName) : (null); } }
		public override string CompletionName { get { return Name; } }
		public override string CompletionText { get { return Name; } }
        public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Table; } }
		public override bool   IsSystemObject { get { return false; } }
		public override bool   IsUnresolved { get { return true; } }
		#endregion

		public bool        IsDerived { get { return false; } }
		public int         ColumnCount { get { return 0; } }
		public System.Collections.Generic.IList<ICandidate> Columns { get { return s_Empty; } }
		public ICandidate  this[string name] { get { return null; } }
		public void        NukeColumnMap() { }

		public bool        HasDalbeBexTable { get { return false; } }
        public ViewTableSuperClass DalbeBexTable { get { return null; } }
        /// <summary>
        /// As in TableVariableCandidate, both temporary checks pass this candidate itself to
        /// TempTableUtils.
        /// </summary>
        public Boolean     IsTemporary { get { return TempTableUtils.IsTemporary(this); } }
        public Boolean     IsGlobalTemporary { get { return TempTableUtils.IsGlobalTemporary(this); } }
	}
}
