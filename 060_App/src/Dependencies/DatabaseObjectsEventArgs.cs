/*
 * Event data holding a list of database objects; the constructor rejects null and stores the
 * reference it was given.
 */
using System;
using System.Collections;

namespace Dependencies
{
	public class DatabaseObjectsEventArgs : EventArgs
	{
		private readonly IList databaseObjects;
		internal DatabaseObjectsEventArgs(IList databaseObjects)
		{
			if (databaseObjects == null)
			{
				throw new ArgumentNullException("databaseObjects");
			}
			this.databaseObjects = databaseObjects;
		}

		public IList DatabaseObjects
		{
			get
			{
				return this.databaseObjects;
			}
		}
	}
}
