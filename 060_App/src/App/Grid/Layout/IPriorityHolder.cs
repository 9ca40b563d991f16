/*
 * Holds a settable int Priority; IPriorityMemento's Record methods return objects of this type.
 */
namespace App.Grid.Layout
{
	internal interface IPriorityHolder
	{
		int Priority
		{
			get; set;
		}
	}
}
