/*
 * Rewrites an existing script file in place. It clears the read-only flag, moves the file to a
 * random temporary name in the same folder, and streams it through the rewrite and a reader that
 * strips empty blocks back to the original path. It then deletes the temporary copy, or moves it
 * back if the rewrite did not finish.
 */
using System.IO;
using ZalriLio.DalbeBex.Rewriter.Analysis;
using ZalriLio.DalbeBex.Rewriter.Rewriting;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public sealed class ScriptSynchronizationActionRewrite : SynchronizationActionRewriteBase
	{
		internal ScriptSynchronizationActionRewrite(ScriptDatabaseInformation dbInfo, Options options, string scriptFolder,
			string fileName, Rewrite rewrite)
			: base(dbInfo, options, scriptFolder, fileName)
		{
			Rewrite = rewrite;
		}

		public override ObjectType DatabaseObjectType
		{
			get { return ObjectType.None; }
		}

		internal Rewrite Rewrite { get; private set; }

		public override void Execute()
		{
			var file = new FileInfo(this.FileName);

			//unset read only
			if((file.Attributes & FileAttributes.ReadOnly) != 0)
			{
				file.Attributes &= ~FileAttributes.ReadOnly;
			}

			string fileDir = Path.GetDirectoryName(FileName);
			FileInfo tempFile = null;
			// Up to 100 random names are tried; if all of them exist, an error is raised before
			// the original file is touched.
			for (var i = 0; i < 100; i++)
			{
				var possibleFile = new FileInfo(fileDir + Path.DirectorySeparatorChar + Path.GetRandomFileName());
				if (!possibleFile.Exists)
				{
					tempFile = possibleFile;
					break;
				}
			}

			if (tempFile == null)
			{
				throw new DalbeBexException("Failed to create temporary file during syncing to scripts.");
			}

			TextReader sourceFileReader = null;
			TextReader rewrittenReader = null;
			TextReader stripEmptyBlockReader = null;
			StreamWriter writeBackToFileStream = null;
			bool moved = false;
			bool completed = false;
			try
			{
				// Moving rather than copying frees the original path for the new writer, and the
				// moved flag records that a restore is possible.
				File.Move(FileName, tempFile.FullName);
				moved = true;

				var scriptEncoding = ScriptEncoder.GetEncoding(this.ScriptDatabaseInfo.ScriptEncodingType);
				sourceFileReader = new StreamReader(tempFile.FullName, scriptEncoding);
				//get translated file (get a StreamReader of the rewritten file to put back to the file)
				rewrittenReader = Rewrite.GetRewriteReader(sourceFileReader);
				stripEmptyBlockReader = new EmptyBlockStrippingTextReader(rewrittenReader, true);
				// Reading and writing use the same encoding, so the file keeps its encoding.
				writeBackToFileStream = new StreamWriter(FileName, false, scriptEncoding);

				var buf = new char[4096];
				var read = stripEmptyBlockReader.ReadBlock(buf, 0, buf.Length);
				while (read > 0)
				{
					writeBackToFileStream.Write(buf, 0, read);
					read = stripEmptyBlockReader.ReadBlock(buf, 0, buf.Length);
				}
				completed = true;
			}
			finally
			{
				if (writeBackToFileStream != null)
				{
					writeBackToFileStream.Close();
				}

				if (sourceFileReader != null)
				{
					sourceFileReader.Close();
				}

				if (rewrittenReader != null)
				{
					rewrittenReader.Close();
				}

				if (stripEmptyBlockReader != null)
				{
					stripEmptyBlockReader.Close();
				}

				//restore the original if the rewrite did not finish, otherwise delete the temp file
				if (moved && !completed)
				{
					// Partial output is deleted first so the temporary copy can move back onto the
					// original name. If the move itself failed, the else branch runs instead, and
					// FileInfo.Delete does nothing for a missing file.
					File.Delete(FileName);
					File.Move(tempFile.FullName, FileName);
				}
				else
				{
					tempFile.Delete();
				}
			}
		}
	}
}
