/*
 * Holds one object type's script directory for editing, starting from the prefix that a
 * ScriptDatabaseInformation gives for that type. The Directory setter normalises the input and
 * raises Updated, which ScriptFolderBinding uses to refresh the grid and its prefixes.
 * DirectorySet switches between the directory read at construction and an empty string.
 */
using System;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	/// <summary>
	/// This class represents a single row in the ScriptFolderBinding array.
	/// </summary>
	public sealed class ScriptFolderItem
	{
		private readonly int m_objectType;
		public int ObjectType
		{
			get {return m_objectType;}
		}

		private readonly string m_objectDescription;
		public string ObjectDescription
		{
			get {return m_objectDescription;}
		}

		private string m_Directory;
		public string Directory
		{
			get 
			{
				return m_Directory;
			}
			set
			{
				// The equality test runs before normalising, so assigning "A\" when Directory is
				// "A" trims back to "A" and still raises Updated.
				if( value == m_Directory ) 
					return;
				
				// Null becomes an empty string, so DirectorySet then reads false; the loop strips
				// every trailing backslash, so "Tables\\" becomes "Tables".
				if( null == value )
					value = "";
				// trim tail off, additional '\' introduced by binding tag
				while( ( null != value) && (value.Length>0) && (value[value.Length-1] == '\\'))
					value = value.Substring(0, value.Length-1);
				m_Directory = value;
				if(updatedHandler != null) 
					updatedHandler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The prefix as read at construction, untrimmed; setting DirectorySet to true brings it
		/// back.
		/// </summary>
		private readonly string orginalDirectory;
		public bool DirectorySet
		{
			get 
			{
				return (!String.IsNullOrEmpty(m_Directory));
			}
			set
			{
				if(value == DirectorySet)
					return;
				this.Directory = (value ? orginalDirectory : "");
			}
		}

		private event System.EventHandler updatedHandler;
		public event System.EventHandler Updated
		{
			add { updatedHandler += value; }
			remove { updatedHandler -= value; }
		}

		public ScriptFolderItem(int obj, string objectDescription, ScriptDatabaseInformation sdi)
		{
			m_objectType = obj;			
			m_objectDescription = objectDescription;
			// The prefix is kept as given, trailing backslash included, until Directory is next
			// set and trims it.
			m_Directory = sdi.DBWriteToFileOptions.ObjectPrefixes[obj];
			orginalDirectory = m_Directory;
		}

		public void RestoreTo(ScriptDatabaseInformation sdi)
		{
			this.Directory = sdi.DBWriteToFileOptions.ObjectPrefixes[this.ObjectType];
		}
	}
}
