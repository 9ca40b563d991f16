/*
 * Presents a table variable under an alias, with its own column candidates whose owning table is
 * this alias. Columns are built on first access by wrapping each column of the underlying variable
 * in an AliasedTableVariableColumnCandidate, and the result is cached as a read-only list. Name
 * lookup and its reset go through a ColumnMap built over this instance. Type information is read
 * straight from the wrapped ITableVariableInfo.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	public class AliasedTableVariableCandidate : AliasedCandidate, ITableVariableInfo
	{
		#region Fields
		private readonly ICandidate m_Wrapped;
		private IList<ICandidate> m_Columns;
		private readonly ColumnMap m_ColumnMap;
		#endregion Fields

		#region Constructors
		internal AliasedTableVariableCandidate(ICandidate variable, string alias)
			: base(alias)
		{
			if (variable == null) throw new ArgumentNullException("variable");
			// The wrapped candidate must implement ITableVariableInfo, because IsTypeKnown and
			// TypeString cast to it without checking.
			if (!(variable is ITableVariableInfo)) throw new ArgumentOutOfRangeException("variable");
			m_Wrapped = variable;
			m_ColumnMap = new ColumnMap(this);
		}
		#endregion Constructors

		#region Properties
		public ICandidate WrappedTableVariable { get { return m_Wrapped; } }
		#endregion Properties

		#region AbstractCandidate Members
		public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Variable; } }
		public override bool IsSystemObject { get { return false; } }
		#endregion AbstractCandidate Members

		#region Initializer Methods
		void InitializeColumns()
		{
			var info = m_Wrapped as ITableInfo;
			// A wrapped variable without ITableInfo yields an empty read-only list, so ColumnCount
			// is 0.
			if (info == null)
			{
				m_Columns = new List<ICandidate>(0).AsReadOnly();
				return;
			}

			var columns = info.Columns;
			var list = new List<ICandidate>(columns.Count);
			foreach (var column in columns)
			{
				list.Add(new AliasedTableVariableColumnCandidate(this, column));
			}
			m_Columns = list.AsReadOnly();
		}
		#endregion Initializer Methods

		#region ITableInfo Members
		public bool IsDerived { get { return false; } }

		public int ColumnCount { get { return Columns.Count; } }
		public IList<ICandidate> Columns
		{
			get
			{
				if (m_Columns == null)
				{
					this.InitializeColumns();
				}
				return m_Columns;
			}
		}

		public ICandidate this[string name] { get { return m_ColumnMap.GetColumn(name); } }
		public void NukeColumnMap() { m_ColumnMap.Nuke(); }

		/// <summary>
		/// An aliased variable exposes no underlying table object; both members are constant.
		/// </summary>
		public bool HasDalbeBexTable { get { return false; } }
		public ViewTableSuperClass DalbeBexTable { get { return null; } }

		public bool IsTemporary { get { return TempTableUtils.IsTemporary(this); } }
		public bool IsGlobalTemporary { get { return TempTableUtils.IsGlobalTemporary(this); } }
		#endregion ITableInfo Members

		#region IVariableInfo Members
		public VariableType VariableType { get { return VariableType.Table; } }
		#endregion IVariableInfo Members

		#region ISqlTypedInfo Members
		public bool IsTypeKnown { get { return ((ITableVariableInfo) m_Wrapped).IsTypeKnown; } }
		public string TypeString { get { return ((ITableVariableInfo) m_Wrapped).TypeString; } }
		#endregion ISqlTypedInfo Members
	}
}
