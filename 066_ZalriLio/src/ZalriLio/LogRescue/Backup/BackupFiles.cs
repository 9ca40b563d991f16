using System.Collections;
using System.ComponentModel;
using System.Xml;
using ZalriLio.LogRescue.Project;

namespace ZalriLio.LogRescue.Backup
{
	/// <summary>
	/// Contains a list of BackupFiles and utilities for querying the state of the list as a whole.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BackupFiles : System.ICloneable, IEnumerable
	{
		IList m_Files;

		/// <summary>
		/// Constructor
		/// </summary>
		public BackupFiles()
		{
			m_Files = new ArrayList();
		}

		/// <summary>
		/// Copying constructor
		/// </summary>
		public BackupFiles(BackupFiles source) : this()
		{
			foreach (BackupFile parentFile in source.m_Files)
			{
				m_Files.Add(new BackupFile(parentFile));
			}
		}

		/// <summary>
		/// Returns the total number of backup files, including those marked as excluded
		/// from the backup set.
		/// </summary>
		public int Count
		{
			get
			{
				return m_Files.Count;
			}
		}

		/// <summary>
		/// Returns the number of backup files in the list that have not been excluded
		/// from the set by the user.
		/// </summary>
		public int SelectedCount
		{
			get
			{
				int selectedCount = 0;
				
				for (int fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount; ++fileIndex)
				{
          if ((m_Files[fileIndex] as BackupFile).IsSelected) selectedCount++;
				}

				return selectedCount;
			}
		}

		/// <summary>
		/// Adds an element with the specified value to the end of the BackupFiles list.
		/// </summary>
		/// <param name="file">The object to be added to the end of the BackupFiles list. The value can be null. </param>
		public void Add(BackupFile file)
		{
			m_Files.Add(file);
		}

		/// <summary>
		/// Removes all the elements from the BackupFiles.
		/// </summary>
		public void Clear()
		{
			m_Files.Clear();
		}

		/// <summary>
		/// Determines whether a given element is in the BackupFiles.
		/// </summary>
		/// <param name="file">The value to locate in the BackupFiles. The value can be null.</param>
		/// <returns>true if value is found in the BackupFiles; otherwise, false.</returns>
		public bool Contains(BackupFile file)
		{
			return m_Files.Contains(file);
		}
		
		/// <summary>
		/// Searches for the specified element and returns the zero-based index of the
		/// first occurrence within the entire BackupFiles.
		/// </summary>
		/// <param name="file">The value to locate in the BackupFiles. The value can be null.</param>
		/// <returns>The zero-based index of the first occurrence of value within the entire BackupFiles, if found; otherwise, -1.</returns>
		public int IndexOf(BackupFile file)
		{
			return m_Files.IndexOf(file);
		}

		/// <summary>
		/// Inserts an element into the BackupFiles at the specified index.
		/// </summary>
		/// <param name="index">The index at which the value should be inserted.</param>
		/// <param name="file">The object to insert. The value can be null.</param>
		/// <exception cref="System.InvalidOperationException">BackupFiles is read-only. -or- BackupFiles has a fixed size.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">index is less than zero.-or- index is greater than Count.</exception>
		public void Insert(int index, BackupFile file)
		{
			m_Files.Insert(index, file);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the BackupFiles.
		/// </summary>
		/// <param name="file">The value to remove from the BackupFiles. The value can be null.</param>
		public void Remove(BackupFile file)
		{
			m_Files.Remove(file);
		}

		/// <summary>
		/// Removes the element at the specified index of the BackupFiles.
		/// </summary>
		/// <param name="index">The index of the element to remove.</param>
		public void RemoveAt(int index)
		{
			m_Files.RemoveAt(index);
		}

		/// <summary>
		/// Returns the BackupFile object stored at a given index in the BackupFiles list
		/// </summary>
		public BackupFile this[int index]
		{
			get
			{
        return m_Files[index] as BackupFile;
			}
			set
			{
				RemoveAt(index);
				Insert(index, value);
			}
		}

		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_Files.GetEnumerator();
		}

		/// <summary>
		/// Returns the number of times that a specific BackupFile object appears in the collection
		/// </summary>
		/// <param name="file">The file to search for.</param>
		public int GetOccurrenceCount(BackupFile file)
		{
			int count = 0;

			for (int fileIndex = 0, fileCount = Count; fileIndex < fileCount; ++fileIndex)
			{
				if (file == this[fileIndex])
					count++;
			}

			return count;
		}

		/// <summary>
		/// Returns true if all the files have been examined, regardless of whether they were successfully examined.
		/// </summary>
		public bool AreAllExamined
		{
			get
			{
				BackupFile file;
	
				for (int fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount; ++fileIndex)
				{
          file = m_Files[fileIndex] as BackupFile;
					if (file.IsSelected && (!file.IsExamined))
					{
						return false;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Returns true if all the files have been examined, and have been successfully examined.
		/// </summary>
		public bool AreAllSuccessfullyExamined
		{
			get
			{
				BackupFile file;
	
				for (int fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount; ++fileIndex)
				{
          file = m_Files[fileIndex] as BackupFile;
					if (file.IsSelected && (!file.IsSuccessfullyExamined))
					{
						return false;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Returns true if any of the files were retreived from the database *and* are not yet successfully examined.
		/// It's a bit odd, but this distinction allows the upper layers to assume that if there are matters outstanding then
		/// they relate to databases.
		/// </summary>
		public bool HasUnresolvedDatabaseRetrieved
		{
			get
			{
				BackupFile file;
	
				for (int fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount; ++fileIndex)
				{
					file = m_Files[fileIndex] as BackupFile;
					if (file.IsRetrievedFromDatabase && file.IsExamined && (!file.IsSuccessfullyExamined))
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Returns true if all of the files are valid backups.
		/// </summary>
		public bool AreAllValid
		{
			get
			{
				BackupFile file;
	
				for (int fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount; ++fileIndex)
				{
          file = m_Files[fileIndex] as BackupFile;
					if (file.IsSelected && (!file.IsValidBackup))
					{
						return false;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Returns true if all the encrypted SQB files have had their passwords set.
		/// </summary>
		public bool AreAllPasswordsSet
		{
			get
			{
				BackupFile file;
	
				for (int fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount; ++fileIndex)
				{
          file = m_Files[fileIndex] as BackupFile;
					if (file.IsSelected && file.IsExamined && file.IsSuccessfullyExamined && file.IsSQB && file.IsEncrypted && (!file.IsPasswordSet))
					{
						return false;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Checks whether all of the files are examined, successfully examined and valid, and so ready to begin an examination of the transaction log.
		/// </summary>
		public bool IsReadyToRock
		{
			get
			{
				if (!AreAllExamined)
				{
					return false;
				}

				if (!AreAllSuccessfullyExamined)
				{
					return false;
				}

				if (!AreAllValid)
				{
					return false;
				}	
	
				return true;
			}
		}

	  /// <summary>
	  /// Returns a new BackupFiles containing those files that are SQB, examined, valid, and not password protected.
	  /// </summary>
	  public BackupFiles GetNonPasswordProtectedSQBFiles()
	  {
	    BackupFiles nonPasswordProtectedSQBFiles = new BackupFiles();

	    BackupFile file;
	    for (int fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount; ++fileIndex)
	    {
        file = m_Files[fileIndex] as BackupFile;
	      if (file.IsSelected && file.IsExamined && file.IsSuccessfullyExamined && file.IsSQB && (!file.IsEncrypted))
	      {
	        nonPasswordProtectedSQBFiles.Add(file);
	      }
	    }

	    return nonPasswordProtectedSQBFiles;
	  }

    /// <summary>
    /// Returns a new BackupFiles containing all those examined SQB files that are encrypted. 
    /// </summary>
    public BackupFiles GetPasswordProtectedFiles()
    {
      BackupFiles result = new BackupFiles();

      BackupFile file;
      for (int fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount; ++fileIndex)
      {
        file = m_Files[fileIndex] as BackupFile;
        if (file.IsSelected && file.IsExamined && file.IsSuccessfullyExamined && file.IsSQB && file.IsEncrypted)
        {
          result.Add(file);
        }
      }

      return result;
    }

	  /// <summary>
	  /// Returns a new BackupFiles containing all the examined but not successfully examined files whose paths start with the substring given
	  /// </summary>
	  public BackupFiles GetAllFilesStartingWith(string pathSubstring)
	  {
	    BackupFiles result = new BackupFiles();

	    BackupFile file;
	    for (int fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount; ++fileIndex)
	    {
        file = m_Files[fileIndex] as BackupFile;
	      if (file.IsExamined && (!file.IsSuccessfullyExamined) && file.MatchesStartOfFilename(pathSubstring))
	      {
	        result.Add(file);
	      }
	    }

	    return result;
	  }

		// Deserialise from reader
		internal static BackupFiles FromXml(XmlReader input)
		{
			BackupFiles deserialisedObject = new BackupFiles();
			bool isEmptyElement = input.IsEmptyElement;
			input.ReadStartElement("BackupFiles");
			if (!isEmptyElement)
			{
				while (input.NodeType != XmlNodeType.EndElement)
				{
					if (input.NodeType == XmlNodeType.Element)
					{
						switch (input.Name)
						{
							case "BackupFile":
								deserialisedObject.Add(BackupFile.ReadFromXml(input));
								break;
						}
					}
					else
					{
						input.Read();
					}
				}
				input.ReadEndElement();
			}
			return deserialisedObject;
		}

		// Serialise to XML document
		internal void WriteXml(RecoveryProject msRecoveryProject, XmlWriter output)
		{
			output.WriteStartElement("BackupFiles");	
			foreach (BackupFile backupFile in this)
			{
				backupFile.WriteToXml(msRecoveryProject, output);
			}
			output.WriteEndElement();
		}
		#region ICloneable Members
		/// <summary>
		/// Creates a copy of the object
		/// </summary>
		public object Clone()
		{
			return new BackupFiles(this);
		}
		#endregion
	}
}
