/*
 * Presents a Table, View or Cte candidate under an alias, taking its object type, system flag and
 * underlying table from the wrapped candidate. Columns are built on first access by wrapping each
 * column of the wrapped ITableInfo in an AliasedViewTableColumnCandidate that names this alias as
 * its table. The result is cached as a read-only list. Name lookup and NukeColumnMap go through a
 * ColumnMap built over this instance.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	public class AliasedViewTableCandidate : AliasedCandidate, ITableInfo
	{
		#region Fields
		private ICandidate m_Candidate;
		private IList<ICandidate> m_Columns;
		private readonly ColumnMap m_ColumnMap;
		#endregion Fields

		#region Constructors
		internal AliasedViewTableCandidate(ICandidate candidate, string alias)
			: base(alias)
		{
			if (candidate == null) throw new ArgumentNullException("candidate", "Cannot create AliasedViewTableCandidate wrapping null candidate.");
			// Only Table, View and Cte object types are accepted, and the exception carries the
			// rejected type.
			if (candidate.ObjectType != SqlPromptObjectType.Table
				&& candidate.ObjectType != SqlPromptObjectType.View
				&& candidate.ObjectType != SqlPromptObjectType.Cte) throw new ArgumentOutOfRangeException("candidate", candidate.ObjectType, "Cannot create AliasedViewTableCandidate with invalid object type for aliased object: " + candidate.ObjectType);
			if (alias == null) throw new ArgumentNullException("alias", "Cannot create AliasedViewTableCandidate with null alias.");

			m_Candidate = candidate;
			m_ColumnMap = new ColumnMap(this);
		}
		#endregion Constructors

		#region Properties
		public ICandidate WrappedViewTable { get { return m_Candidate; } }
		#endregion Properties

		#region AbstractCandidate Members
		/// <summary>
		/// Mirrors the wrapped candidate, so an aliased view still reports View rather than a
		/// separate alias type.
		/// </summary>
		public override SqlPromptObjectType ObjectType { get { return m_Candidate.ObjectType; } }
		public override bool IsSystemObject { get { return m_Candidate.IsSystemObject; } }
		#endregion AbstractCandidate Members

		#region Initializer Methods
		void InitializeColumns()
		{
			var info = m_Candidate as ITableInfo;
			// A wrapped candidate without ITableInfo yields an empty read-only list, so
			// ColumnCount is 0.
			if (info == null)
			{
				m_Columns = new List<ICandidate>(0).AsReadOnly();
				return;
			}

			var columns = info.Columns;
			var list = new List<ICandidate>(columns.Count);
			foreach (var column in columns)
			{
				list.Add(new AliasedViewTableColumnCandidate(this, column));
			}
			m_Columns = list.AsReadOnly();
		}
		#endregion Initializer Methods

		#region IViewTableInfo Members
		public bool IsDerived { get { return false; } }
		#endregion IViewTableInfo Members

		#region ITableInfo Members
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
		/// Forwarded through ITableInfo; the result is false or null when the wrapped candidate
		/// does not implement that interface.
		/// </summary>
		public bool HasDalbeBexTable { get { var info = m_Candidate as ITableInfo; return (info != null && info.HasDalbeBexTable); } }
		public ViewTableSuperClass DalbeBexTable { get { var info = m_Candidate as ITableInfo; if (info != null) { return info.DalbeBexTable; } return null; } }

		public bool IsTemporary { get { return TempTableUtils.IsTemporary(this); } }
		public bool IsGlobalTemporary { get { return TempTableUtils.IsGlobalTemporary(this); } }
		#endregion ITableInfo Members
	}
}
