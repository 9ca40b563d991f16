/*
 * A growable list of SQLFileInfo entries that starts with room for one and grows by five: the
 * second Add makes the capacity 6, and the seventh makes it 11. The indexer reads the array
 * directly, so slots past Count hold null.
 */
using System;
using ZalriLio.LogRescue.Engine.MTF;

namespace ZalriLio.LogRescue.Engine.DBInternals
{
	internal sealed class BackupConstituentFiles
	{
		private SQLFileInfo[] m_Files;

		private int m_Count;

		public BackupConstituentFiles()
		{
			m_Files = new SQLFileInfo[1];
		}

		public void Add(SQLFileInfo fileInfo)
		{
			if (m_Count == m_Files.Length)
			{
				SQLFileInfo[] array = new SQLFileInfo[m_Count + 5];
				Array.Copy(m_Files, array, m_Files.Length);
				m_Files = array;
			}
			m_Files[m_Count] = fileInfo;
			m_Count++;
		}

        public int Count => m_Count;

        public SQLFileInfo this[int index] => m_Files[index];
    }
}
