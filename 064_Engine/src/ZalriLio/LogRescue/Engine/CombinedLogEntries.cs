using System;
using System.Collections;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// The log entries of every log source of an analysis (each attached log backup and the live
	/// log), each source's entries in the order read; an <see cref="EntryIndex"/> names one entry.
	/// </summary>
	internal class CombinedLogEntries : IEnumerable
	{
		internal struct EntryIndex
		{
			internal readonly int Source;
			internal readonly int Entry;

			internal EntryIndex(int source, int entry)
			{
				Source = source;
				Entry = entry;
			}
		}

		private readonly ArrayList m_Sources = new ArrayList();
		private int m_Count;

		/// <summary>
		/// Adds the entries of one log source.
		/// </summary>
		internal void AddSource(LogEntryExtract[] entries)
		{
			m_Sources.Add(entries);
			m_Count += entries.Length;
		}

		internal LogEntryExtract this[EntryIndex index]
		{
			get { return ((LogEntryExtract[])m_Sources[index.Source])[index.Entry]; }
		}

		internal int Count
		{
			get { return m_Count; }
		}

		/// <summary>
		/// The indexes of the entries the filter allows, in source order.
		/// </summary>
		internal EntryIndex[] Select(Filter filter)
		{
			ArrayList selected = new ArrayList();
			for (int source = 0; source < m_Sources.Count; source++)
			{
				LogEntryExtract[] entries = (LogEntryExtract[])m_Sources[source];
				for (int entry = 0; entry < entries.Length; entry++)
				{
					if (Allows(filter, entries[entry]))
					{
						selected.Add(new EntryIndex(source, entry));
					}
				}
			}
			return (EntryIndex[])selected.ToArray(typeof(EntryIndex));
		}

		private static bool Allows(Filter filter, LogEntryExtract lex)
		{
			if (filter.Operations.Count > 0 && !filter.Operations.Contains(lex.Operation))
			{
				return false;
			}
			if (lex.Time < filter.MinimumDateTime || lex.Time > filter.MaximumDateTime)
			{
				return false;
			}
			if (filter.Tables.Count > 0 && !Contains(filter.Tables, lex.TableID, -1))
			{
				return false;
			}
			return filter.Users.Count == 0 || Contains(filter.Users, -1, lex.UserID);
		}

		private static bool Contains(IList constraints, int tableID, short userID)
		{
			foreach (object constraint in constraints)
			{
				TableConstraint table = constraint as TableConstraint;
				UserConstraint user = constraint as UserConstraint;
				if ((table != null && table.TableID == tableID) || (user != null && user.UserID == userID))
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			foreach (LogEntryExtract[] entries in m_Sources)
			{
				foreach (LogEntryExtract lex in entries)
				{
					yield return lex;
				}
			}
		}
	}
}
