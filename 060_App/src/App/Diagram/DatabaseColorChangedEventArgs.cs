using System;

namespace App.Diagram
{
	/// <summary>
	/// Raised when a database's colour in the diagram's colour map changes; its handlers only redraw.
	/// </summary>
	internal class DatabaseColorChangedEventArgs : EventArgs
	{
	}
}
