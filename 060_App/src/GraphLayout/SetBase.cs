using Collections;

namespace GraphLayout
{
	/// <summary>
	/// Base of the sets: two sets are equal when they hold the same elements, whatever their order.
	/// </summary>
	internal abstract class SetBase : CollectionHelper, IObjectSet
	{
		public override bool Equals(object obj)
		{
			IObjectSet other = obj as IObjectSet;
			return other != null && (other == this || (other.Count == Count && ContainsAll(other)));
		}

		public override int GetHashCode()
		{
			int hash = 0;
			for (IObjectIterator it = GetIterator(); it.HasNext; )
			{
				object item = it.Next();
				hash += item == null ? 0 : item.GetHashCode();
			}
			return hash;
		}
	}
}
