using System;
using System.Collections;
using ZalriLio.DependencyViewer.Engine;
using App.Graph;
using Dependencies;

namespace App.Dependencies
{
	internal class ObjectTypeSelection : object, IObjectTypeFilter, IDependencyViewState
	{
		private global::System.EventHandler changed;

		/// <summary>
		/// Used as a set: a key that is present means selected. The stored value is always true.
		/// </summary>
		private readonly Hashtable selectedTypes = new Hashtable();

		public event EventHandler Changed
		{
			add
			{
				global::System.EventHandler eventHandler = changed;
				global::System.EventHandler previous;
				do
				{
					previous = eventHandler;
					global::System.EventHandler updated = (global::System.EventHandler)global::System.Delegate.Combine(previous, value);
					eventHandler = global::System.Threading.Interlocked.CompareExchange(ref changed, updated, previous);
				}
				while (eventHandler != previous);
			}
			remove
			{
				global::System.EventHandler eventHandler = changed;
				global::System.EventHandler previous;
				do
				{
					previous = eventHandler;
					global::System.EventHandler updated = (global::System.EventHandler)global::System.Delegate.Remove(previous, value);
					eventHandler = global::System.Threading.Interlocked.CompareExchange(ref changed, updated, previous);
				}
				while (eventHandler != previous);
			}
		}

		public ObjectTypeSelection()
		{
			// Starts with only None selected; HasSelection ignores None, so a fresh selection
			// reports no selection.
			Reset();
		}

		public void Reset()
		{
			selectedTypes.Clear();
			SetObjectType(DependencyViewerObjectType.None, selected: true);
		}

		public bool IsSelected(DependencyViewerObjectType objectType)
		{
			if (selectedTypes[objectType] != null)
			{
				return true;
			}
			return false;
		}

		public void SetObjectType(DependencyViewerObjectType objectType, bool selected)
		{
			if (selected)
			{
				// Selecting again is harmless, but Changed still fires on every call, even when
				// nothing changed.
				selectedTypes[objectType] = true;
			}
			else
			{
				selectedTypes.Remove(objectType);
			}
			if (changed != null)
			{
				changed(this, EventArgs.Empty);
			}
		}

		public bool HasSelection()
		{
			IDictionaryEnumerator enumerator = selectedTypes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					// None is always skipped, so it alone never counts as a selection.
					if (DependencyViewerObjectType.None.Equals(enumerator.Key))
					{
						continue;
					}
					return true;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return false;
		}

		public void AddServers(IServerCollection servers)
		{
			foreach (IServer item in servers)
			{
				AddServer(item);
			}
		}

		public void AddServer(IServer server)
		{
			foreach (IDatabase database in server.Databases)
			{
				AddDatabase(database);
			}
		}

		public void AddDatabase(IDatabase database)
		{
			foreach (IDependencyObject databaseObject in database.DatabaseObjects)
			{
				SetObjectType(databaseObject.ObjectType, selected: true);
			}
		}

		public void AddNodes(INodeCollection nodes)
		{
			foreach (INode treeNode in nodes)
			{
				AddNode(treeNode);
			}
		}

		public void AddNode(INode node)
		{
			IDependencyObject tag = node.Tag as IDependencyObject;
			// Nodes whose Tag is not an IDependencyObject pass null to GetObjectType.
			SetObjectType(global::App.Core.AppHost.GetObjectType(tag), selected: true);
		}
	}
}
