/*
 * Writes the folder's database information file. Check fails early if an existing file is
 * read-only, or if reading its attributes raises a security error. Execute marks set statements as
 * defined when that option is on, then writes the file.
 */
using System.IO;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public sealed class UpdateDBInfoAction : IUpdateProject
	{
		private readonly ScriptDatabaseInformation m_DBInfo;
		private readonly Options m_Options;
		private readonly string m_ScriptFolder;

		internal UpdateDBInfoAction(ScriptDatabaseInformation dbInfo, Options options, string scriptFolder)
		{
			m_DBInfo = dbInfo;
			m_Options = options;
			m_ScriptFolder = scriptFolder;
		}

		public void Check()
		{
			var fileName = FolderUtils.GetDatabaseInfoFileNameToWrite(m_ScriptFolder);
			// Only an existing file is inspected; a missing one passes the check.
			if (File.Exists(fileName))
			{
				try
				{
					var fileAttributes = FolderUtils.GetDatabaseInfoFileAtributes(m_ScriptFolder);
					if ((fileAttributes & FileAttributes.ReadOnly) != 0)
						throw new DalbeBexException(string.Format("Do not have permissions to modify the file {0}. Note that no files have been altered.",
							fileName));
				}
				catch (System.Security.SecurityException e)
				{
					throw new DalbeBexException(string.Format("Do not have permissions to modify the file {0}. Note that no files have been altered.",
						fileName),
						e);
				}
			}
			
		}

		public void Execute()
		{
			if (m_Options.AreAllEnabled(Options.UseSetStatementsInScriptDatabaseInfo))
			{
				// This code only ever sets the flag to true; when the option is off, the existing
				// value is written unchanged.
				m_DBInfo.DefinesSetStatements = true;
			}

			FolderUtils.WriteDatabaseInformationFile(m_DBInfo, m_ScriptFolder);
		}
	}
}
