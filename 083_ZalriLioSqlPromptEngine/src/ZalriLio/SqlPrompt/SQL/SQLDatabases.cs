/*
 * Non-generic collection of databases, filled internally through Add, with lookup by name and a
 * list of names. Its ICollection and enumeration members forward to the underlying ArrayList.
 */
using System;
using System.Collections;

namespace ZalriLio.SqlPrompt.SQL
{
	public class SQLDatabases : ICollection
	{
		ArrayList databases = new ArrayList();
		/// <summary>
		/// Duplicates are not checked, so the same name can be added twice.
		/// </summary>
		internal void Add(SQLDatabase database) 
		{
			databases.Add(database);
		}

		/// <summary>
		/// Names come back in insertion order, one per entry, including duplicates.
		/// </summary>
		public string[] GetDatabases()
		{
			string[] result = new string[databases.Count];
			int i=0;
			foreach(SQLDatabase database in databases) 
			{
				result[i++] = database.DatabaseName;
			}
			return result;
		}

		/// <summary>
		/// Linear, case-sensitive scan that returns the first database with an equal name, or null
		/// when none matches.
		/// </summary>
		public SQLDatabase this [string databaseName] 
		{
			get 
			{
				foreach(SQLDatabase database in databases) 
				{
					if(database.DatabaseName == databaseName) 
					{
						return database;
					}
				}
				return null;
			}
		}
		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return databases.IsSynchronized;
			}
		}

		public int Count
		{
			get
			{
				return databases.Count;
			}
		}

		public void CopyTo(Array array, int index)
		{
			databases.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get
			{
				return databases.SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return databases.GetEnumerator();
		}

		#endregion
	}
}
