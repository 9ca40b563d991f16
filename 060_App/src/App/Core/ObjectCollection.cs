using System.Collections;

namespace App.Core
{
	/// <summary>
	/// A list of objects whose Contains a subclass may change (DatabaseObjectIdList compares IDs by value).
	/// </summary>
	internal class ObjectCollection : CollectionBase
	{
		public int Add(object value)
		{
			return List.Add(value);
		}

		public void Remove(object value)
		{
			List.Remove(value);
		}

		public virtual bool Contains(object @object)
		{
			return List.Contains(@object);
		}
	}
}
