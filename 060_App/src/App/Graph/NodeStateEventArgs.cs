using System;

namespace App.Graph
{
	/// <summary>
	/// EventArgs class for state changes on graph items.  Can 
	/// describe multiple changes on an entity.
	/// </summary>
	public class NodeStateEventArgs : EntityEventArgs
	{
		/// <summary>
		/// Several changes can be reported together as combined SelectionFlags bits.
		/// </summary>
		private readonly SelectionFlags flags;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Graph.NodeStateEventArgs"></see> class.<br></br>
		/// The change is reported as a general change.
		/// </summary>
		/// <param name="entity">The changed entity.</param>
		public NodeStateEventArgs(IGraphItem entity) : base(entity)
		{
			// The public constructor reports only SelectionFlags.Changed. Specific flags are
			// available only through the internal constructor.
			flags = SelectionFlags.Changed;
		}

		internal NodeStateEventArgs(IGraphItem entity, SelectionFlags flags): base(entity)
		{
			this.flags = flags;
		}

		/// <summary>
		/// Gets a value indicating if the selection state of the entity changed.
		/// </summary>
		/// 
		/// <value>
		/// 	<b>true</b> if the selection state changed, otherwise <b>false</b>.
		/// </value>
		public bool SelectedChanged {
			// True only when every bit of SelectionFlags.Selected is present in the flags.
			get {return (flags & SelectionFlags.Selected) == SelectionFlags.Selected;}
		}
	}
}
