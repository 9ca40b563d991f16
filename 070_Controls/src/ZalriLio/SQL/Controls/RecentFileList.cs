using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

using Microsoft.Win32;

namespace ZalriLio.SQL.Controls
{
	/// <summary>
	/// List of recently-used filenames
	/// 
	/// This implementation allows entries to be added (at most MaxEntries),
	/// retrieved by index and the list persisted to and from the registry.
	/// </summary>
	public class RecentFileList : CollectionBase
	{
		/// <summary>
		/// This is static, so it is shared by every list. Only AddToStart trims to it; loading
		/// through FastAdd does not.
		/// </summary>
		public static int MaxEntries = 9;
		/// <summary>
		/// Invariant: every InnerList item is also in fileTable, keyed by its lowercased name.
		/// Lookups are therefore case-insensitive, and a file appears once whatever its case.
		/// Change both structures together.
		/// </summary>
		private Hashtable fileTable; // Stores all file names in lowercase

		
		public RecentFileList()
		{
			fileTable = new Hashtable();
		}

		/// <summary>
		/// Loads a list of file names from the registry
		/// </summary>
		/// <param name="subkey">Registry path to store the list under</param>
		public static RecentFileList LoadFromRegistry(string subkey)
		{
			RecentFileList list = new RecentFileList();

			// CreateSubKey opens the key under HKEY_CURRENT_USER, or creates it if absent.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(subkey);
		
			try
			{
				// Values are read as File0, File1, and so on, stopping at the first missing one. A
				// non-string value throws on the cast. The catch then keeps the entries read so
				// far.
				int count = 0;
				while (true)
				{
					object value = key.GetValue("File" + count);
					if (value == null)
					{
						break;
					}

					string s = (string)value; // this cast can fail if someone's been fiddling with the registry

					list.FastAdd(s);
					count++;
				}
			}
			catch(Exception)
			{
			}
			key.Close();

			return list;
		}

		/// <summary>
		/// Persists the list of file names to the registry
		/// </summary>
		/// <param name="subkey">Registry path to store the list under</param>
		public void PersistToRegistry(string subkey)
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(subkey);
			
			// Index order follows InnerList, so the most recent file is File0 and loading restores
			// the same order.
			for (int i = 0; i < this.Count; i++)
			{
				string fileName = ((Item)this.InnerList[i]).Name;
				key.SetValue("File" + i, fileName);
			}
			for (int i = this.Count; key.GetValue("File" + i) != null; i++)
			{
				key.DeleteValue("File" + i, false);
			}
			key.Close();
		}

		/// <summary>
		/// Removes the specified file from the list
		/// </summary>
		/// <param name="fileName"></param>
		public void Remove(string fileName)
		{
			// Get Item and remove it if we've actually stored it
			object o = fileTable[fileName.ToLower()];

			if (o == null)
			{
				return;
			}

			Item item = (Item)o;

			// Remove from both structures to keep them in step.
			fileTable.Remove(item.SearchName); 
			this.InnerList.Remove(item);
		}

     	/// <summary>
		/// Adds the file to the start of the list if it is not already in the list
		/// </summary>
		/// <param name="fileName"></param>
		public void Add(string fileName)
		{
			// An entry already present, in any letter case, keeps its position. Use AddToStart to
			// move it to the front.
			Item item = new Item(fileName);

			// You can't use Contains on a a hashtable with the keys as strings and an instance of 
			// Contains as the argument, so we have to use [].
			if (fileTable[item.SearchName] == null)
			{
				AddToStart(fileName);
			}
		}

		/// <summary>
		/// Adds the file to the end of the list. Used when loading the list from disk in the regsitry.
		/// </summary>
		/// <param name="fileName"></param>
		private void FastAdd(string fileName)
		{
			Item item = new Item(fileName);

			// You can't use Contains on a a hashtable with the keys as strings and an instance of 
			// Contains as the argument, so we have to use [].
			if (fileTable[item.SearchName] == null)
			{
				this.InnerList.Add(item);
				fileTable.Add(item.SearchName, item);
			}
		}

		/// <summary>
		/// Adds the file to the start of the list, which will become the most-recently-user file
		/// </summary>
		/// <param name="fileName"></param>
		public void AddToStart(string fileName)
		{
			// A match in any case is moved to the front but keeps its originally stored spelling.
			object o = fileTable[fileName.ToLower()];
			if (o == null)
			{
				Item item = new Item(fileName);

				this.InnerList.Insert(0, item);
				fileTable.Add(item.SearchName, item);
			}
			else
			{
				// If we already have it, move it to the top of the file list.
				Item item = (Item)o;

				this.InnerList.Remove(item);
				this.InnerList.Insert(0, item);
			}

			// Limit the list to the specified number of entries
			if (this.InnerList.Count > MaxEntries)
			{
				// Each call adds at most one entry, so dropping one restores the limit. With 9
				// entries, adding a tenth drops the one at index 9.
				Item last = (Item)this.InnerList[this.InnerList.Count - 1];
				this.InnerList.RemoveAt(this.InnerList.Count - 1);
				fileTable.Remove(last.SearchName);
			}
		}

		/// <summary>
		/// Gets the filename stored at a specified position in the list
		/// </summary>
		/// <param name="index">Zero-based index of required filename</param>
		/// <returns>The required filename</returns>
		[System.Runtime.CompilerServices.IndexerName("FileName")]
		public string this[int index]
		{
			get
			{
				Item item = (Item)this.InnerList[index];
				return item.Name;
			}
		}

		/// <summary>
		/// Gets the ampersand-escaped filename stored at a specified position in the list
		/// </summary>
		/// <param name="index">Zero-based index of required filename</param>
		/// <returns>The required filename</returns>
		public string GetDisplayName(int index)
		{
			Item item = (Item)this.InnerList[index];
			return item.DisplayName;
		}

		/// <summary>
		/// Gets the collection of ampersand-escaped filenames suitable for putting into a menu
		/// </summary>
		/// <returns>A collection of filenames, ready to put in a menu</returns>
		public string[] DisplayNames
		{
			get
			{
				string[] nameList = new string[this.InnerList.Count];
				for (int i = 0; i < this.InnerList.Count; i++)
				{
					nameList[i] = this.GetDisplayName(i);
				}
				return nameList;
			}
		}

		// Item class:
		// Stores a list of MRU items, with an ampersand-escaped version derived from the passed filename
		// storing the original and the escaped version and the original content for fast access.
		private class Item
		{
			#region Fields
			private string path;
			private string displayName;
			#endregion

			#region Constructor
			/// <summary>
			/// Creates an item from a file name
			/// </summary>
			public Item(string fileName)
			{
				path = fileName;	
				MakeEscapedString();
			}

			private void MakeEscapedString() {
				StringBuilder altered = new StringBuilder(260, 260);
				// Ampersands are doubled so a menu shows them literally rather than as mnemonic
				// prefixes. If CompactPath fails, displayName is the escaped but uncompacted path.
				string preEscaped = path.Replace("&", "&&");

				bool worked = NativeMethods.CompactPath(altered, preEscaped, 40, 0);

				if (worked) {
					displayName = altered.ToString();
				} else {
					displayName = preEscaped;
				}
			}
			#endregion

			#region Properties

			/// <summary>
			/// Gets the MRU filename
			/// </summary>
			public string Name 
			{
				get { return path; }
			}

			/// <summary>
			/// Gets an ampersand-escaped version of the filename, suitable for putting in a menu
			/// </summary>
			public string DisplayName 
			{
				get { return displayName; }
			}

			/// <summary>
			/// Gets the search key for the item (lowercase form of the filename)
			/// </summary>
			public string SearchName 
			{
				// This lowercases with the current culture. It is the key for fileTable.
				get { return path.ToLower(); }
			}

			#endregion
		}
	}
}
