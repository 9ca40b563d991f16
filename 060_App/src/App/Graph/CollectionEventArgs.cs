/*
 * Event data that carries a collection of entities, set once when it is constructed.
 */
using System;
using System.Collections;

namespace App.Graph
{
	public class CollectionEventArgs : EventArgs
	{
		private readonly ICollection entities;

		public ICollection Entities => entities;

		internal CollectionEventArgs(ICollection entities)
		{
			this.entities = entities;
		}
	}
}
