/*
 * Base event data naming the graph item an event concerns; the item may be null.
 */
using System;

namespace App.Graph
{
	public class EntityEventArgs : EventArgs
	{
		public EntityEventArgs(IGraphItem entity)
		{
			this.entity = entity;
		}

		public IGraphItem Entity
		{
			get
			{
				return entity;
			}
		}

		private readonly IGraphItem entity;
	}
}
