/*
 * Graph data source: node and edge iterators, an edge's source and target as objects, and typed
 * accessors looked up by key, along with the array of keys.
 */
namespace GraphAlgorithms
{
	using Collections;
	
	internal interface IDataProvider
	{
		IObjectIterator GetNodes
			();
		
		IObjectIterator GetEdges
			();
		
		object GetSource
			(object edge);
		
		object GetTarget
			(object edge);
		
		ITypedAccessor GetDataProvider
			(object key);
		
		object[] DataProviderKeys
		{
			get;
		}
	}
}
