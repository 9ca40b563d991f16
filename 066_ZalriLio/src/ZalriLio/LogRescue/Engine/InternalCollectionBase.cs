using System.Collections;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// A base class for implementing IEnumerable.
	/// </summary> 
	[EditorBrowsable (EditorBrowsableState.Never)]
	public class InternalCollectionBase : IEnumerable
	{
		private ArrayList m_List = new ArrayList();

		/// <summary>
		/// Default constructor.
		/// </summary>
		public InternalCollectionBase() {}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_List.GetEnumerator();
		}

    /// <summary>
    /// Add a given object to the collection
    /// </summary>
    internal int AddItem(object value)
    {
      return m_List.Add(value);
    }

    /// <summary>
    /// Forms an ArrayList backing store for the collection, which may be accessed from a derived class 
    /// (otherwise it is inaccessible).
    /// </summary>
    protected internal ArrayList InnerList
		{
			get
			{
				return m_List;
			}
		}

    /// <summary>
    /// Returns the number of elements held by the collection
    /// </summary>
    public int Count
    {
      get
      {
        return m_List.Count;
      }
    }
  }
}
