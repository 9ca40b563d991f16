/*
 * Exposes a fixed list of ScriptFolderItem rows, one per script object type, as an IBindingList so
 * a grid can edit each type's output directory. The constructor builds the rows from a fresh
 * ScriptDatabaseInformation's prefixes, subscribes to each row's Updated event and seeds
 * m_DBInfo's ObjectPrefixes with every row's directory plus a trailing backslash. When a row's
 * Directory changes, updatedHandler raises ListChanged for that row's index and writes the new
 * prefix into m_DBInfo, so m_DBInfo follows the grid's edits. Sorting, searching, indexing and
 * AddNew throw NotImplementedException, and the capability flags report them as unsupported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	/// <summary>
	/// This class makes it possible to bind a grid on a form to
	/// a ScriptFolderItem array.
	/// </summary>
	public sealed class ScriptFolderBinding : Component, IBindingList 
	{
		/// <summary>
		/// Forwards subscriptions to m_listChanged, which updatedHandler raises once for each
		/// edited row.
		/// </summary>
		public event ListChangedEventHandler ListChanged
		{
			add { m_listChanged += value; }
			remove { m_listChanged -= value; }
		}
		event ListChangedEventHandler m_listChanged;

		/// <summary>
		/// Builds one row per object type, each taking its starting directory from the same new
		/// ScriptDatabaseInformation; the first argument is the key into ObjectPrefixes, and array
		/// order sets the order of the grid rows after the static-data row.
		/// </summary>
		private static ScriptFolderItem[] GetTableAndExtendedPropertyScriptFolderTypes()
		{
			ScriptDatabaseInformation sdi = new ScriptDatabaseInformation();

			return new ScriptFolderItem[] 
				{
					new ScriptFolderItem(1, "Table", sdi ),
					new ScriptFolderItem(3, "View", sdi ),
					new ScriptFolderItem(2, "Stored Procedure", sdi ),
					new ScriptFolderItem(6, "Function", sdi ),
					new ScriptFolderItem(9, "User", sdi ),
					new ScriptFolderItem(7, "Role", sdi ),
					new ScriptFolderItem(8, "Rule", sdi ),
					new ScriptFolderItem(4, "Default", sdi ),
					new ScriptFolderItem(10, "User Defined Type", sdi ),
					new ScriptFolderItem(5, "Full Text Catalog", sdi ),
					new ScriptFolderItem(13, "Assembly", sdi ),
					new ScriptFolderItem(30, "Asymmetric Key", sdi ),
					new ScriptFolderItem(28, "Certificate", sdi ),
					new ScriptFolderItem(17, "Contract", sdi ),
					new ScriptFolderItem(12, "DDL Trigger", sdi ),
					new ScriptFolderItem(21, "Event Notification", sdi ),
					new ScriptFolderItem(16, "Message Type", sdi ),
					new ScriptFolderItem(23, "Partition Function", sdi ),
					new ScriptFolderItem(22, "Partition Scheme", sdi ),
					new ScriptFolderItem(18, "Queue", sdi ),
					new ScriptFolderItem(20, "Route", sdi ),
					new ScriptFolderItem(26, "Schema", sdi ),
					new ScriptFolderItem(19, "Service", sdi ),
					new ScriptFolderItem(27, "Service Binding", sdi ),
					new ScriptFolderItem(29, "Symmetric Key", sdi ),
					new ScriptFolderItem(14, "Synonym", sdi ),
					new ScriptFolderItem(15, "XML Schema Collection", sdi ),
					new ScriptFolderItem(32, "Full Text Stoplist", sdi )
			};
		}

		/// <summary>
		/// Returns the single static-data row; the constructor adds it before the others, so it is
		/// always row 0.
		/// </summary>
		private static ScriptFolderItem[] GetStaticDataScriptFolderTypes()
		{
			ScriptDatabaseInformation sdi = new ScriptDatabaseInformation();

			return new ScriptFolderItem[] 
				{
					new ScriptFolderItem(33, "Static Data", sdi )
				};
		}

		/// <summary>
		/// Kept in step with the rows by the constructor and updatedHandler; being readonly, DBInfo
		/// returns this same instance for the binding's whole lifetime.
		/// </summary>
		private readonly ScriptDatabaseInformation m_DBInfo = new ScriptDatabaseInformation();
		private readonly object m_syncRoot = new object();
		/// <summary>
		/// Each item added through Add, Insert or the indexer has updatedHandler attached; Remove,
		/// RemoveAt and the indexer setter detach it.
		/// </summary>
		private readonly List<ScriptFolderItem> m_folderItems = new List<ScriptFolderItem>();
		
		public ScriptFolderBinding()
		{
			// Add only subscribes and appends, and Directory is not changed here, so no
			// ListChanged is raised during construction.
			foreach(ScriptFolderItem sfi in GetStaticDataScriptFolderTypes())
				Add(sfi);

			foreach(ScriptFolderItem sfi in GetTableAndExtendedPropertyScriptFolderTypes())
				Add(sfi);

			//The user may never set some of the object directories thus we must set the defaults manually
			foreach(ScriptFolderItem sfi in m_folderItems)
				m_DBInfo.DBWriteToFileOptions.ObjectPrefixes[sfi.ObjectType] = sfi.Directory + "\\";
		}

		/// <summary>
		/// Chains to the default constructor first so all 29 rows exist, then the DBInfo setter
		/// copies each row's directory from options; a prefix of "Tables\" becomes the row value
		/// "Tables" and returns to m_DBInfo as "Tables\" through updatedHandler.
		/// </summary>
		public ScriptFolderBinding(ScriptDatabaseInformation options) : this()
		{
			this.DBInfo = options;
		}
	
		#region IBindingList Members

		public object AddNew()
		{
			// Shouldn't need this.
			throw new NotImplementedException();
		}

		public void AddIndex(PropertyDescriptor property)
		{
			throw new NotImplementedException();
		}

		public void ApplySort(
			PropertyDescriptor property, 
			ListSortDirection direction
			)
		{
			throw new NotImplementedException();
		}

		public int Find(PropertyDescriptor property, object key)
		{
			throw new NotImplementedException();
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
			throw new NotImplementedException();
		}

		public void RemoveSort()
		{
			throw new NotImplementedException();
		}

		public bool AllowNew
		{
			get { return false; }
		}

		public bool AllowEdit
		{
			get { return true; }
		}

		public bool SupportsChangeNotification
		{
			get { return true; }
		}

		public bool SupportsSearching
		{
			get { return false; }
		}

		public bool SupportsSorting
		{
			get { return false; }
		}

		public bool IsSorted
		{
			get { return false; }
		}

		public PropertyDescriptor SortProperty
		{
			get { throw new NotImplementedException(); }
		}

		public ListSortDirection SortDirection
		{
			get { throw new NotImplementedException(); }
		}

		public bool AllowRemove
		{
			get { return false; }
		}

		/// <summary>
		/// Casts without a check, so a value that is not a ScriptFolderItem throws
		/// InvalidCastException; returns the new index, so the constructor's last Add returns 28.
		/// </summary>
		public int Add(object value)
		{
			ScriptFolderItem sfi = (ScriptFolderItem) value;
			sfi.Updated += updatedHandler;
			m_folderItems.Add(sfi);
			return m_folderItems.Count - 1;
		}

		public bool Contains(object value)
		{
			// Because of the as-cast, an argument of another type becomes null, so Contains
			// returns false and IndexOf returns -1 instead of throwing.
			return m_folderItems.Contains( value as ScriptFolderItem );
		}

		public void Clear()
		{
			m_folderItems.Clear();
		}

		public int IndexOf(object value)
		{
			return m_folderItems.IndexOf( value as ScriptFolderItem );
		}

		public void Insert(int index, object value)
		{
			ScriptFolderItem sfi = (ScriptFolderItem) value;
			sfi.Updated += updatedHandler;
			m_folderItems.Insert(index, sfi);
		}

		public void Remove(object value)
		{
			ScriptFolderItem sfi = (ScriptFolderItem) value;
			sfi.Updated -= updatedHandler;
			m_folderItems.Remove(sfi);
		}

		public void RemoveAt(int index)
		{
			m_folderItems[index].Updated -= updatedHandler;
			m_folderItems.RemoveAt( index );
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public bool IsFixedSize
		{
			get { return true; }
		}

		public object this[int index]
		{
			get { return m_folderItems[index]; }
			// Moves the Updated subscription from the old row to the new one before replacing it,
			// so the old row no longer raises ListChanged here.
			set 
			{
				m_folderItems[index].Updated -= updatedHandler;
				ScriptFolderItem sfi = (ScriptFolderItem) value;
				sfi.Updated += updatedHandler;
				m_folderItems[index] = sfi;
			}
		}

		public void CopyTo(Array array, int index)
		{
			// Only a ScriptFolderItem[] destination is accepted; any other Array type fails the
			// cast.
			m_folderItems.CopyTo( (ScriptFolderItem[]) array, index );
		}

		public int Count
		{
			get { return m_folderItems.Count; }
		}

		public object SyncRoot
		{
			get { return m_syncRoot; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_folderItems.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// The getter returns the live m_DBInfo; the setter does not keep value but copies value's
		/// prefix for each row's ObjectType into that row's Directory, and each change reaches
		/// m_DBInfo through updatedHandler.
		/// </summary>
		[ReadOnly(true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ScriptDatabaseInformation DBInfo
		{
			get
			{
				return m_DBInfo;
			}
			set
			{
				//Assumes there is only one entry in m_folderItems for each ObjectType
				foreach(ScriptFolderItem sfi in m_folderItems)
					sfi.Directory = value.DBWriteToFileOptions.ObjectPrefixes[ sfi.ObjectType ];
			}
		}

		/// <summary>
		/// Reloads every row's Directory from sdi's prefixes; each row whose value is set raises
		/// ListChanged and updates m_DBInfo.
		/// </summary>
		public void RestoreTo(ScriptDatabaseInformation sdi)
		{
			foreach(ScriptFolderItem sfi in m_folderItems)
				sfi.RestoreTo( sdi );
		}

		/// <summary>
		/// Write-only: true puts each empty row back to the directory it had when constructed,
		/// false sets every row to an empty string.
		/// </summary>
		public bool SetAllDirectory
		{
			set
			{
				foreach(ScriptFolderItem sfi in m_folderItems)
					sfi.DirectorySet = value;
			}
		}

		/// <summary>
		/// Stops at the first row with a null or empty directory; an empty list gives true.
		/// </summary>
		internal bool AreAllDirectoriesSet
		{	//Returns true when a directory is set on all the folders
			get
			{
				bool allDirectorySet = true;
				foreach(ScriptFolderItem item in m_folderItems)
				{
					if(!item.DirectorySet)
					{
						allDirectorySet = false;
						break;
					}
				}
				return allDirectorySet;
			}
		}

		/// <summary>
		/// Called after a row's Directory changes: looks up the row's index for the ItemChanged
		/// notice, then stores the directory with one trailing backslash as that type's prefix, so
		/// a grid entry "Views\\" is trimmed by the row to "Views" and saved as "Views\".
		/// </summary>
		private void updatedHandler(object sender, EventArgs e)
		{
			ScriptFolderItem sfi = (ScriptFolderItem) sender;
			int updatedItem = m_folderItems.IndexOf( sfi );
			if(m_listChanged != null)
				m_listChanged(this, new ListChangedEventArgs(ListChangedType.ItemChanged, updatedItem, updatedItem));

			m_DBInfo.DBWriteToFileOptions.ObjectPrefixes[sfi.ObjectType] = sfi.Directory + "\\";
		}
	}
}
