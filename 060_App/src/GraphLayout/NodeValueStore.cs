/*
 * Keeps one value per vertex in a hash map, read back through GetValue. Every Vertex item is
 * reported as excluded and all other items are not.
 */
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout;

internal class NodeValueStore : DataProviderBase2
{
	private HashMap values;

	public NodeValueStore()
	{
		values = new HashMap();
	}

	public override bool IsExcluded(object item)
	{
		if (item is Vertex)
		{
			return true;
		}
		return false;
	}

	public override object GetValue(object key)
	{
		return values.Get(key);
	}

	public virtual void Store(Vertex node, object value)
	{
		values.Put(node, value);
	}
}
