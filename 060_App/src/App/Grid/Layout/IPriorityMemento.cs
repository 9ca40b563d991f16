/*
 * Records changes to items, each keyed by an owner and an item. Add and remove each come in three
 * forms: plain, with a priority (Range), and with start and end ints (Region). Set, Reset, Restore
 * and ClearRecord complete the set of changes. Every Record method returns an IPriorityHolder
 * whose Priority can be read and set, and the contract also has Memento and Dispose.
 */
namespace App.Grid.Layout
{
	internal interface IPriorityMemento
	{
		object Memento
		{
			get;
		}
		
		void Dispose
			();
		
		IPriorityHolder RecordAdd
			(object owner,
			 object item);
		
		IPriorityHolder RecordAddRange
			(object owner,
			 object item,
			 int    priority);
		
		IPriorityHolder RecordAddRegion
			(object owner,
			 object item,
			 int    start,
			 int    end);

		IPriorityHolder RecordRemove
			(object owner,
			 object item);

		IPriorityHolder RecordRemoveRange
			(object owner,
			 object item,
			 int    priority);

		IPriorityHolder RecordRemoveRegion
			(object owner,
			 object item,
			 int    start,
			 int    end);

		IPriorityHolder RecordSet
			(object owner,
			 object item);
		
		IPriorityHolder RecordReset(object item);

		IPriorityHolder RecordRestore(object item);
		
		void ClearRecord(object item);
	}
}
