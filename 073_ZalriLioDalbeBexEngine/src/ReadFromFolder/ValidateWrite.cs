using System.IO;
using System.Security;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	/// <summary>
	/// Pre-flight check run before any script is written, so a failure can report that nothing has
	/// been altered; it inspects attributes only and does not test actual write access.
	/// </summary>
	internal class ValidateWrite
	{
		private string FileName { get; set; }

		internal ValidateWrite(string fileName)
		{
			this.FileName = fileName;
		}

		public void Check()
		{
			// If the folder does not exist nothing is checked here and the call returns quietly.
			DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(this.FileName));
			if (info.Exists)
			{
				FileInfo info2;
				try
				{
					// On a directory the ReadOnly attribute is taken as meaning the folder cannot
					// be written.
					if ((info.Attributes & FileAttributes.ReadOnly) != 0)
					{
						throw new DalbeBexException(string.Format("Do not have permissions to create or to modify the folder {0}. Note that no files have been altered.", info.FullName));
					}
				}

				catch (SecurityException e)
				{
					throw new DalbeBexException(string.Format("Do not have permissions to create or to modify the folder {0}. Note that no files have been altered.", info.FullName), e);
				}

				info2 = new FileInfo(this.FileName);
				// A file that does not exist yet passes.
				if (info2.Exists)
				{
					try
					{
						if ((info2.Attributes & FileAttributes.ReadOnly) != 0)
						{
							throw new DalbeBexException(string.Format("Do not have permissions to modify the file {0}. Note that no files have been altered.", info2.FullName));
						}
					}

					catch (SecurityException e)
					{
						throw new DalbeBexException(string.Format("Do not have permissions to modify the file {0}. Note that no files have been altered.", info2.FullName), e);
					}
				}
			}
		}
	}
}
