/*
 * Records item moves: before or after a reference item, or to the first or last place, with a
 * Memento object and Dispose.
 */
namespace App.Grid.Layout
{
	internal interface IRouteMemento
	{
		object Memento
		{
			get;
		}
		
		void Dispose
			();
		
		void Before
			(object item,
			 object reference);
		
		void After
			(object item,
			 object reference);
		
		void MoveFirst(object item);
		
		void MoveLast(object item);
	}
}
