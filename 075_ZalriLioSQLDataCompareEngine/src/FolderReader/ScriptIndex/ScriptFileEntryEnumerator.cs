/*
 * Enumerates index entries in the order set by a list of positions into the ScriptFileIndex rows.
 * Each GetEnumerator call gives a separate cursor that starts before the first item. Current
 * builds a new ScriptFileEntry on every access, whose logical row number is the cursor's place in
 * the list, and it throws IndexOutOfRangeException outside the range, which the data reader treats
 * as the end of data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex
{
	class ScriptFileEntryEnumerator : IEnumerable<ScriptFileEntry>
	{
		private readonly List<Int32> m_Indicies;
		private readonly ScriptFileIndex m_Sfi;

		internal ScriptFileEntryEnumerator(List<Int32> indicies, ScriptFileIndex sfi)
		{
			m_Indicies = indicies;
			m_Sfi = sfi;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new ScriptFileEntryEnumeratorImpl(m_Indicies, m_Sfi);
		}

		public IEnumerator<ScriptFileEntry> GetEnumerator()
		{
			return new ScriptFileEntryEnumeratorImpl(m_Indicies, m_Sfi);
		}

		protected class ScriptFileEntryEnumeratorImpl : IEnumerator<ScriptFileEntry>
		{
			private readonly List<Int32> m_Indicies;
			private readonly IList<ScriptFileIndexRow> m_Lsfe;
			private Int32 m_Position;

			internal ScriptFileEntryEnumeratorImpl(List<Int32> indicies, ScriptFileIndex sfi)
			{
				m_Indicies = indicies;
				m_Lsfe = sfi.IndexRows;
				m_Position = -1;
			}

			#region IEnumerator Members

			public void Dispose() { }

			public void Reset()
			{
				m_Position = -1;
			}

			/// <summary>
			/// The position keeps growing past the end, so Current goes on throwing there.
			/// </summary>
			public bool MoveNext()
			{
				m_Position++;
				return (m_Position < m_Indicies.Count);
			}

			object IEnumerator.Current { get { return Current; } }

			public ScriptFileEntry Current
			{
				get
				{
					if(m_Position >= 0 && m_Position < m_Indicies.Count)
					{
						ScriptFileIndexRow sfir = m_Lsfe[m_Indicies[m_Position]];
						// The row number is the place in the ordered list, not the row's position
						// in IndexRows.
						return new ScriptFileEntry(m_Position, sfir.FileOffset, sfir.FileNumber);
					}
					throw new IndexOutOfRangeException();
				}
			}

			#endregion
		}
	}
}
