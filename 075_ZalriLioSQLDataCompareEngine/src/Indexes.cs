using System;
using System.Collections;


namespace ZalriLio.SQLDataCompare.Engine

{
	public class Index
	{
		string m_name;
		bool m_isPrimaryKey;
		bool m_isComparable;
		

		/// <summary>
		/// The field list is created with the index and never replaced, so callers fill it through
		/// Fields.
		/// </summary>
		Fields m_fields=new Fields();

		internal Index(string name)	// Constructor
		{
			m_name=name;
		}

		public bool IsComparable	 // Is the index SELECTable for the entire table, and is it supported by the DBMS?
		{
			get
			{
				return m_isComparable;
			}
		}

		internal void SetComparable(bool comparable)
		{
			m_isComparable=comparable;
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		internal void SetPrimary(bool primary) {m_isPrimaryKey=primary;}
		public bool IsPrimary
		{
			get						
			{
				return m_isPrimaryKey;
			}
		}
		public Fields Fields
		{
			get
			{
				return m_fields;
			}
		}
	}
	public class Indexes : InternalCollectionBase  //  The indexes on a table.
	{
		Hashtable m_htIndexNames = new Hashtable();
		internal Indexes()
		{

		}

		public Index this[int index]
		{
			get
			{
				return(Index)InnerList[index];
			}
		}

		public Index this[string name]
		{
			get
			{
				// Returns null for an unknown name.
				return (Index) m_htIndexNames[name];
			}
		}

		internal int AddIndex(Index index)
		{
 
			// Hashtable.Add throws on a duplicate or null name before the list is touched, so both
			// lookups stay in step.
			m_htIndexNames.Add(index.Name,index);	// used to search by name in 'this[a string']
 
			// Returns the new item's position, which matches this[int].
			return InnerList.Add(index);	// put it in the array used by 'this[anint']
		}

	}
}
