using System.IO;
using System.Windows.Forms;

/// <summary>
/// Remembers, for each requested source path, where that file was found. An empty entry means the
/// user cancelled the search for it.
/// </summary>
internal sealed class GuidCacheEntry
{
	System.Collections.Specialized.StringDictionary filesFound = new System.Collections.Specialized.StringDictionary();
	string lastUserSelectedDirectory = string.Empty;

	/// <summary>
	/// Tries to find the sourceFile, via filesFound, a direct path, or user interaction, if there's any discrepency between
	/// the checksum of the file and the member byte[].  Any file that's located this way will be set into the dictionary to stop
	/// it from asking for the same file twice.
	/// </summary>
	/// <param name="sourceFile">SourceFile to find or request location of.</param>
	/// <returns>Path to source file (never null).</returns>
	public string ResolveSourcePath(string sourceFile, byte[] fileChecksum)
	{
		if (sourceFile == null)
		{
			return string.Empty;
		}

		if (sourceFile.Length == 0)
		{
			return string.Empty;
		}

		// An empty entry returns at once, so the user is not asked again about a path they
		// cancelled.
		if (filesFound[sourceFile] != null)
		{
			if (filesFound[sourceFile].Length == 0)
			{
				return string.Empty;
			}

			// have we found this file before?
			if (File.Exists(filesFound[sourceFile]))
			{
				return filesFound[sourceFile];
			}
		}

		// if not, do the original file exist?
		if (File.Exists(sourceFile))
		{
			byte[] tempFileChecksum = ProfilerUtilities.ComputeFileHash(sourceFile);

			// When the checksum differs, the file is used only if the user answers Yes. Only Yes
			// is remembered, so No asks again next time.
			if (CheckFileIdentity(fileChecksum, tempFileChecksum))
			{
				filesFound[sourceFile] = sourceFile;
				return sourceFile;
			}
			else
			{
				string message = string.Format("The file {0} has been modified since the results were created. Would you like to view it anyway?", sourceFile);
				DialogResult result = MessageBox.Show(message, "File modified", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				if (result == DialogResult.Yes)
				{
					filesFound[sourceFile] = sourceFile;
					return sourceFile;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		// try to locate the file
		string filename = FindFileInDirectory(sourceFile);

		if (filename.Length == 0)
		{
			return string.Empty;
		}

		byte[] fileCheckSum = ProfilerUtilities.ComputeFileHash(filename);
		
		if (CheckFileIdentity(fileChecksum, fileCheckSum))
		{
			filesFound[sourceFile] = filename;
			return filename;
		}
		else
		{
			string message = string.Format("The file {0} may be different from the original file. Would you like to view it anyway?", filename);
			DialogResult result = MessageBox.Show(message, "File modified", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			if (result == DialogResult.Yes)
			{
				filesFound[sourceFile] = filename;
				return filename;
			}
			else
			{
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// A missing checksum on either side counts as a match. Only expectedChecksum.Length bytes are
	/// compared, so actualChecksum must be at least that long.
	/// </summary>
	bool CheckFileIdentity(byte[] expectedChecksum, byte[] actualChecksum)
	{
		if (expectedChecksum == null)
		{
			return true;
		}

		if (actualChecksum == null)
		{
			return true;
		}

		for (int i = 0; i < expectedChecksum.Length; i++)
		{
			if (expectedChecksum[i] != actualChecksum[i])
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// FindFileInDirectory looks for the file by searching the user specified directory. If it does find
	/// the file, it returns its filepath, otherwise it returns an empty string.
	/// </summary>
	string FindFileInDirectory(string filePath)
	{
		// first try just looking for the file in your current directory
		string fileName = Path.GetFileName(filePath);
		// Tries the folder of the last file the user picked before opening a dialog, so files
		// moved together need only one pick.
		if (lastUserSelectedDirectory.Length > 0)
		{
			string fullFilePath = Path.Combine(lastUserSelectedDirectory,fileName);
			if (File.Exists(fullFilePath))
			{
				return fullFilePath;
			}
		}

		OpenFileDialog findSourceFileDialog = new OpenFileDialog();
		findSourceFileDialog.RestoreDirectory = true;
		// Path methods throw on invalid path characters; the dialog then opens without a preset
		// name or folder.
		try
		{
			findSourceFileDialog.FileName = Path.GetFileName(filePath);
			findSourceFileDialog.InitialDirectory = Path.GetDirectoryName(filePath);
		}
		catch{}
		findSourceFileDialog.Title = "Original source code not found at " + filePath;
		findSourceFileDialog.CheckFileExists = true;
		findSourceFileDialog.CheckPathExists = true;
		findSourceFileDialog.Filter = @"Source files (*.vb; *.cs; *.cpp; *.il; *.aspx; *.asmx; *.jsl; etc.)|*.vb;*.cs;*.il;*.cpp;*.jsl;*.aspx;*.asmx|All files (*.*)|*.*";

		DialogResult result = findSourceFileDialog.ShowDialog();
		findSourceFileDialog.Dispose();

		if (result == DialogResult.OK)
		{
			string foundFile = findSourceFileDialog.FileName;
			lastUserSelectedDirectory = Path.GetDirectoryName(foundFile);
			return foundFile;
		}
		else
		{
			// Recording an empty path here stops ResolveSourcePath from asking for this file
			// again.
			filesFound[filePath] = string.Empty;
			return string.Empty;
		}
	}
}
