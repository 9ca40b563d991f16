/*
 * Checks, before a write, that the target file's folder and any existing file lack the ReadOnly
 * attribute, and raises DalbeBexException otherwise. A SecurityException hit while reading
 * attributes is turned into the same exception. Nothing on disk is changed.
 */
using System.IO;
using System.Security;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	internal class ValidateWrite
	{
		private string FileName { get; set; }

		internal ValidateWrite(string fileName)
		{
			this.FileName = fileName;
		}

		public void Check()
		{
			DirectoryInfo folderInfo = new DirectoryInfo(Path.GetDirectoryName(this.FileName));
			// A missing folder is not an error: Check returns without examining the file.
			if (folderInfo.Exists)
			{
				FileInfo fileInfo;
				try
				{
					if ((folderInfo.Attributes & FileAttributes.ReadOnly) != 0)
					{
						throw new DalbeBexException(string.Format("Do not have permissions to create or to modify the folder {0}. Note that no files have been altered.", folderInfo.FullName));
					}
				}

				catch (SecurityException e)
				{
					// The SecurityException is kept as the inner exception.
					throw new DalbeBexException(string.Format("Do not have permissions to create or to modify the folder {0}. Note that no files have been altered.", folderInfo.FullName), e);
				}

				fileInfo = new FileInfo(this.FileName);
				// A file that does not exist yet passes.
				if (fileInfo.Exists)
				{
					try
					{
						if ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0)
						{
							throw new DalbeBexException(string.Format("Do not have permissions to modify the file {0}. Note that no files have been altered.", fileInfo.FullName));
						}
					}

					catch (SecurityException e)
					{
						throw new DalbeBexException(string.Format("Do not have permissions to modify the file {0}. Note that no files have been altered.", fileInfo.FullName), e);
					}
				}
			}
		}
	}
}
