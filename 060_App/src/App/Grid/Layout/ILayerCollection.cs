/*
 * Indexed layers: get one by index, count them, insert by Level and index, remove by index, and
 * Clone, which returns another ILayerCollection.
 */
namespace App.Grid.Layout
{
	internal interface ILayerCollection
	{
		int GetLayerCount();
		ILayerList GetLayer(int index);
		
		ILayerList Insert
			(Level  type,
			 int    index);
		
		void Remove(int index);
		ILayerCollection Clone();
	}
}
