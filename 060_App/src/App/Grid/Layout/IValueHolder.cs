/*
 * Holds a settable int Value, with HasProvider returning a bool.
 */
namespace App.Grid.Layout
{
	internal interface IValueHolder
	{
		int Value
		{
			get; set;
		}
		bool HasProvider();
	}
}
