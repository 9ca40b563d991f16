/*
 * Exposes a wrapped view or table object as a completion candidate, with column candidates built
 * on demand and a by-name column lookup. The Columns getter builds a read-only list of
 * ColumnCandidate objects from the wrapped object's Fields on first access. The string indexer
 * then builds a name map from that list on its own first access. NukeColumnMap drops only the map,
 * so the next indexer call rebuilds it from the cached Columns list.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	public abstract class AbstractViewTableCandidate : DatabaseObjectCandidate, ITableInfo
	{
		#region Fields
		private IList<ICandidate> m_Columns;
		private IDictionary<string, ICandidate> m_ColumnMap;
		#endregion Fields

		#region Constructors
		protected AbstractViewTableCandidate(ViewTableSuperClass wrapped)
			: base(wrapped)
		{
		}
		#endregion Constructors

		#region Initializer Methods
		/// <summary>
		/// A null wrapped object and a null Fields collection both yield an empty read-only list
		/// rather than null, so ColumnCount is 0.
		/// </summary>
		void InitializeColumns()
		{
			var vt = this.ViewTable;
			var fields = vt == null ? null : vt.Fields;
			var columns = new List<ICandidate>(fields == null ? 0 : fields.Count);
			if (fields != null)
			{
				ColumnCandidate column;
				foreach (Field field in fields)
				{
					column = new ColumnCandidate(vt, field);
					columns.Add(column);
				}
			}
			m_Columns = columns.AsReadOnly();
		}
		#endregion Initializer Methods
		#region IViewTable Members
		public ViewTableSuperClass ViewTable { get { return Wrapped as ViewTableSuperClass; } }
		public bool IsDerived { get { return false; } }
		#endregion IViewTable Members

		#region ITableInfo Members
		public int ColumnCount { get { return Columns.Count; } }
		public IList<ICandidate> Columns
		{
			get
			{
				if (m_Columns == null)
				{
					InitializeColumns();
				}
				return m_Columns;
			}
		}
		public virtual bool HasDalbeBexTable { get { return (null != DalbeBexTable); } }
		public virtual ViewTableSuperClass DalbeBexTable { get { return Wrapped as ViewTableSuperClass; } }
		public bool IsTemporary { get { return TempTableUtils.IsTemporary(this); } }
		public bool IsGlobalTemporary { get { return TempTableUtils.IsGlobalTemporary(this); } }
		#endregion ITableInfo Members

		#region Private Methods
		private void InitializeFieldsMap()
		{
			m_ColumnMap = new Dictionary<string, ICandidate>(Math.Min(4, ColumnCount * 4 / 3));
			string name;
			foreach (ICandidate column in Columns)
			{
				name = column.Name;
				// With duplicate names the first column in Fields order wins, and later ones
				// cannot be reached through the indexer. Keys use the default case-sensitive
				// string comparer.
				if (!m_ColumnMap.ContainsKey(name))
				{
					m_ColumnMap.Add(name, column);
				}
			}
		}
		#endregion Private Methods

		#region ReadOnly Table Members
		public ICandidate this[string name]
		{
			get
			{
				if (m_ColumnMap == null)
				{
					InitializeFieldsMap();
				}
				ModelManager.GetInstance().LookUp(this);
				ICandidate candidate;
				// An unknown name leaves candidate at its default, so the indexer returns null
				// instead of throwing.
				m_ColumnMap.TryGetValue(name, out candidate);
				return candidate;
			}
		}
		public void NukeColumnMap() { m_ColumnMap = null; }
		#endregion ReadOnly Table Members
	}
}
