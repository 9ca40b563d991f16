/*
 * Event data carrying an entity together with its bounds before and after a change, so handlers
 * can compare the two rectangles.
 */
using System.Drawing;

namespace App.Graph
{
	public class EntityBoundsChangedEventArgs : EntityEventArgs
	{
		/// <summary>
		/// Neither rectangle is validated; empty rectangles are stored as given.
		/// </summary>
		public EntityBoundsChangedEventArgs(IGraphItem entity, Rectangle oldBounds, Rectangle newBounds) : base(entity)
		{
			this.oldBounds = oldBounds;
			this.newBounds = newBounds;
		}

		public Rectangle OldBounds
		{
			get
			{
				return oldBounds;
			}
		}

		public Rectangle NewBounds
		{
			get
			{
				return newBounds;
			}
		}

		private readonly Rectangle oldBounds;

		private readonly Rectangle newBounds;
	}
}
