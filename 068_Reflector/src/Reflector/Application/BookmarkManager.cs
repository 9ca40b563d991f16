/*
 * Keeps an ordered list of bookmark strings and mirrors it into an IConfiguration under the keys
 * "0", "1", "2" and so on. Assigning Configuration loads the list from those keys. After that,
 * every change made through the nested collection calls back into the manager, which rewrites the
 * configuration and then raises ItemAdded or ItemRemoved. The configuration field decides whether
 * changes are persisted: while it is null, nothing is written out.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using Reflector.CodeModel;

namespace Reflector.Application
{
	internal class BookmarkManager : IBookmarkManager
	{
		#region Fields

		private EventHandler itemAdded;
		private EventHandler itemRemoved;

		private IConfiguration configuration;
		private BookmarkCollection bookmarks;

		#endregion

		#region Constructors

		public BookmarkManager()
		{
			this.bookmarks = new BookmarkCollection(this);
		}

		#endregion

		#region IBookmarkManager Members

		public event EventHandler ItemAdded
		{
			add { this.itemAdded += value; }
			remove { this.itemAdded -= value; }
		}

		public event EventHandler ItemRemoved
		{
			add { this.itemRemoved += value; }
			remove { this.itemRemoved -= value; }
		}

		public IConfiguration Configuration
		{
			get { return this.configuration; }
			set
			{
				// Nulling the field first keeps the Clear and Add calls below from rewriting the
				// configuration while it is still being read, because UpdateConfiguration does
				// nothing while the field is null.
				this.configuration = null;
				this.bookmarks.Clear();

				// Reads consecutive keys until the first missing one, so with keys "0", "1" and
				// "3" only two bookmarks load and "3" is ignored.
				for(int i = 0;; i++)
				{
					string key = i.ToString(CultureInfo.InvariantCulture);
					if (!value.HasProperty(key))
					{
						this.configuration = value;
						break;
					}

					this.bookmarks.Add(value.GetProperty(key));
				}
			}
		}

		#endregion

		#region IBookmarkManager Members

		public IBookmarkCollection Bookmarks
		{
			get { return this.bookmarks; }
		}

		#endregion

		#region Internal Methods

		internal virtual void OnItemAdded(EventArgs e)
		{
			// The configuration is rewritten before subscribers are told about the change.
			this.UpdateConfiguration();
			if (itemAdded != null)
			{
				this.itemAdded(this, e);
			}
		}

		internal virtual void OnItemRemoved(EventArgs e)
		{
			this.UpdateConfiguration();
			if (itemRemoved != null)
			{
				this.itemRemoved(this, e);
			}
		}

		internal void UpdateConfiguration()
		{
			if (this.configuration != null)
			{
				// Clearing and then numbering from zero keeps the keys contiguous: removing b from
				// [a, b, c] leaves "0"=a and "1"=c, which is the form the Configuration setter
				// reads back.
				this.configuration.Clear();

				for(int i = 0; i < this.bookmarks.Count; i++)
				{
					string key = i.ToString(CultureInfo.InvariantCulture);
					this.configuration.SetProperty(key, this.bookmarks[i]);
				}
			}
		}

		#endregion

		#region Inner Types

		private class BookmarkCollection : IBookmarkCollection
		{
			#region Fields
			
			private BookmarkManager bookmarkManager;
			private ArrayList list = new ArrayList(0);

			#endregion

			#region Constructors

			public BookmarkCollection(BookmarkManager bookmarkManager)
			{
				this.bookmarkManager = bookmarkManager;
			}

			#endregion

			#region ICollection Members

			public IEnumerator GetEnumerator()
			{
				return this.list.GetEnumerator();
			}

			#endregion

			#region IBookmarkCollection Members

			/// <summary>
			/// Each mutating member notifies the manager even when nothing changed, such as Clear
			/// on an empty list or Remove of a key that ArrayList does not find.
			/// </summary>
			public void Clear()
			{
				this.list.Clear();
				this.bookmarkManager.OnItemRemoved(EventArgs.Empty);
			}

			public void Add(string documentationKey)
			{
				this.list.Add(documentationKey);
				this.bookmarkManager.OnItemAdded(EventArgs.Empty);
			}

			public void Remove(string documentationKey)
			{
				this.list.Remove(documentationKey);
				this.bookmarkManager.OnItemRemoved(EventArgs.Empty);
			}

			public void RemoveAt(int index)
			{
				this.list.RemoveAt(index);
				this.bookmarkManager.OnItemRemoved(EventArgs.Empty);
			}

			public bool Contains(string documentationKey)
			{
				return this.list.Contains(documentationKey);
			}

			public string this[int index]
			{
				get { return (string)this.list[index]; }
			}

			#endregion

			#region ICollection Members

			public void CopyTo(Array array, int index)
			{
				this.list.CopyTo(array, index);
			}

			public int Count
			{
				get { return this.list.Count; }
			}

			public bool IsSynchronized
			{
				get { return this.list.IsSynchronized; }
			}

			public object SyncRoot
			{
				get { return this.list.SyncRoot; }
			}

			#endregion
		}

		#endregion
	}
}
