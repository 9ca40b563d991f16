using System.Windows;

namespace Reflector.Application.UserInterface.ComponentModel
{
	/// <summary>
	/// Represents an event that can be vetoed by any event handler.
	/// </summary>
	class VetoableRoutedEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Once set, this flag is never cleared, so a single veto from any handler sticks for the
		/// rest of the route.
		/// </summary>
		private bool isVetoed;

		public VetoableRoutedEventArgs()
		{
		}

		public VetoableRoutedEventArgs(RoutedEvent routedEvent)
			: base(routedEvent)
		{
		}

		public VetoableRoutedEventArgs(RoutedEvent routedEvent, object source)
			: base(routedEvent, source)
		{
		}

		/// <summary>
		/// Gets a value indicating whether the event has been marked cancellable.	
		/// </summary>
		public bool IsVetoed
		{
			get { return isVetoed; }
			private set { isVetoed = value; }
		}

		/// <summary>
		/// Marks that the event should be cancelled.
		/// </summary>
		public void Veto()
		{
			// Calling this more than once has the same effect as calling it once.
			IsVetoed = true;
		}
	}
}
