using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace ZalriLio.SQLBackup.Engine.Install
{
	internal class FileInstaller
	{
		private static readonly int m_BufferSize = 4096;

		/// <summary>
		/// Read a local file and copy it to the server specified connecting via the passed connection object
		/// First attempt is to write the file out using standard IO calls, this requires that UNC file paths are available
		/// from both the server and the local client. If that fails then an attempt is made to use the SQL component ADODB.Stream
		/// to copy the file 
		/// </summary>
		/// <param name="localSourcePath">Path to local file to be copied</param>
		/// <param name="remoteDestinationPath">Path on destination server where file should be copied to</param>
		/// <param name="server">(Sql) server to install the file to</param>
		/// <param name="connection">Connection to use for installation</param>
		public static void Install(string localSourcePath, string remoteDestinationPath, string server,
			SqlConnection connection)
		{
			// Stays false when the direct copy is skipped or fails, which sends the file through
			// the server instead.
			var installed = false;
			var local = false;

			//
			// Determine whether this is a local server or not
			//
			if (ServerLocal(server))
			{
				local = true;
				// 
				// We should try and copy the file using standard IO - do this locally!
				//
				try
				{
					// 
					// Delete the file, avoids any security issues when copying
					//
					try
					{
						// File.Copy without overwrite fails if the target exists; a failed delete
						// is ignored, so the copy then fails and the streaming path runs.
						if (File.Exists(remoteDestinationPath))
							File.Delete(remoteDestinationPath);
					}
					catch
					{
					}

					File.Copy(localSourcePath, remoteDestinationPath);
					installed = true;
				}
				catch (OutOfMemoryException)
				{
					// Fatal runtime errors are rethrown; any other failure falls back to
					// streaming.
					throw;
				}
				catch (ExecutionEngineException)
				{
					throw;
				}
				catch (Exception)
				{
				}
			}

			if (!installed)
			{
				//
				// SQLServer or SQLIO are not locally installed, thus doesn't have access to the local file or a NT UNC file path. 
				// Instead, we will read it ourselves and try to send it over the network, and pass it to SQL Server, which needs
				// then to be able to write it somewhere in text or binary.
				//
				using (var command = new SqlCommand("", connection))
				{
					try
					{
						// Buffering the data instead of embedding it all at once into the SQL statement, causing Too Large objects error messages
						var installerScript = new StringBuilder(102400);

						//
						// We'll create a ADODB.Stream, read stream in binary mode and buffer it, after a specific time allocated it to a local variable
						// then we save the local variable content to a file on disk  usin SaveToFile method.
						//
						installerScript.Append(@"
DECLARE @stream int
DECLARE @hr int

exec @hr = sp_OACreate 'ADODB.Stream', @stream out
if @hr = 0
 exec @hr = sp_OAMethod @stream, 'Open'-- adModeWrite
if @hr = 0
 exec @hr = sp_OASetProperty @stream, 'Type', 1 -- adTypeBinary
");
						//
						// Open the file and read it.
						//
						var fs = File.OpenRead(localSourcePath);
						var br = new BinaryReader(fs);
						byte[] buffer;
						// Zero bytes held back from the end of the previous block; they are
						// emitted as leading 00 octets of the next Write.
						var nullsPrepend = 0;

						// Stops after the first short read; a file whose length is an exact
						// multiple of 4096 ends with one empty read, and an empty file produces no
						// Write calls.
						do
						{
							buffer = br.ReadBytes(m_BufferSize);

							// Check for trailing nulls
							var bytesToWrite = buffer.Length;
							// A block of only zeros writes nothing and adds its count to the
							// carried nulls, so zero runs spanning several blocks accumulate.
							var trailingNulls = 0;

							if (buffer.Length != 0)
							{
								// Example: a block ending in ten zero bytes writes its first 4086
								// bytes and carries 10 to the next block.
								while (bytesToWrite > 0 && buffer[bytesToWrite - 1] == 0)
								{
									bytesToWrite--;
									trailingNulls++;
								}
							}

							//Check that we're actually writing something!
							if (bytesToWrite > 0)
							{
								installerScript.Append(@"
if @hr = 0
      exec @hr = sp_OAMethod @stream, 'Write', null, "
									       + ByteArrayToSqlBinary(buffer, bytesToWrite, nullsPrepend));
							}
							else
							{
								// No bytes to write - carry forward the trailing nulls
								trailingNulls += nullsPrepend;
							}

							//Carry forward the trailing nulls
							nullsPrepend = trailingNulls;
						}
						while (buffer.Length == m_BufferSize);

						//Write out stuff outstanding from the previous iteration
						if (nullsPrepend != 0)
						{
							//As this is the last block, write the trailer after the outstanding nulls
							var trailer = new byte[] {72, 65, 67, 75}; // ('HACK')

							// Nulls still held at end of file are written ahead of the trailer
							// bytes, which then end the saved file.
							installerScript.Append(@"
if @hr = 0
      exec @hr = sp_OAMethod @stream, 'Write', null, "
								       + ByteArrayToSqlBinary(trailer, trailer.Length, nullsPrepend));
						}

						try
						{
							//CLose stream so GC can release it's memory commitment
							br.ReadBytes(m_BufferSize);
							br.Close();
							fs.Close();
						}
						catch (Exception)
						{
						}

						// Each step runs only while @hr is 0, so the first failing call stops the
						// rest; sp_OADestroy always runs, and @hr is the single result.
						installerScript.Append(@"
if @hr = 0
 exec @hr = sp_OAMethod @stream, 'SaveToFile', null, @destinationPath, 2 -- adSaveCreateOverWrite

exec sp_OADestroy @stream
select @hr");

						//
						// Execute SQL and get result of installer execution
						//
						command.CommandText = installerScript.ToString();
						// Null becomes an empty string so the parameter always carries a value.
						command.Parameters.AddWithValue("@destinationPath", remoteDestinationPath ?? string.Empty);

						// "0" means every step succeeded; any other value is the result code of
						// the first failing step.
						var result = command.ExecuteScalar().ToString();

						//
						// Check for an error
						//
						if (result != "0")
						{
							var errorCode = Convert.ToInt32(result);

							// This one code raises the access exception; any other nonzero result
							// raises the creation exception.
							if (errorCode == -2146825284)
								throw new FileInstallFileAccessException(InstallResources.FileInstallAccessException,
									string.Format(InstallResources.FileInstallAccessExceptionDesc, remoteDestinationPath));
							throw new FileInstallFileCreationException(InstallResources.FileInstallFileCreationException,
								string.Format(InstallResources.FileInstallFileCreationExceptionDesc, remoteDestinationPath));
						}

						return;
					}
					catch (SqlException ex)
					{
						//
						// Raise a custom error if this fails with Sql 8149 due to network packet faults - the SqlBackupAgent or the FibreAutoLoader
						// services need to be started.
						//
						if (ex.Number == 8149 && !local)
							throw new FileInstallFibreModeException(InstallResources.FileInstallFibreModeException,
							InstallResources.FileInstallFibreModeExceptionDesc, ex);
						// Error 8149 raises the fibre-mode exception whether or not the server is
						// local; other SQL errors are wrapped with their message and inner
						// exception.
						if (ex.Number == 8149 & local)
							throw new FileInstallFibreModeException(InstallResources.FileInstallFibreModeException,
							InstallResources.FileInstallFibreModeExceptionDesc, ex);
						throw new FileInstallException(InstallResources.FileInstallException, ex.Message, ex);
					}
				}
			}
		}

		/// <summary>
		/// server must not be null. Only a backslash after the first character starts an instance
		/// name, so a leading backslash is kept.
		/// </summary>
		private static bool ServerLocal(string server)
		{
			var name = server;

			//Strip off named instance
			if (name.IndexOf('\\') > 0)
				name = name.Substring(0, name.IndexOf('\\'));

			// Example: "MYBOX\SQL2" is local when the machine name is MYBOX, compared
			// case-insensitively; an empty name also counts as local.
			return name == "."
			       || string.Compare(name, "localhost", true) == 0
			       || name.Length == 0
			       || string.Compare(name, "(local)", true) == 0
			       || string.Compare(name, Environment.MachineName, true) == 0;
		}

		/// <summary>
		/// Example: bytes 0A FF with two nulls to prepend give "0x00000aff"; hex digits are lower
		/// case.
		/// </summary>
		private static string ByteArrayToSqlBinary(byte[] buffer, int bytesToWrite, int nullsToPrepend)
		{
			// Clamps the count so reading never goes past the buffer.
			bytesToWrite = Math.Min(bytesToWrite, buffer.Length);
			var sqlBinaryStringBuilder = new StringBuilder(buffer.Length * 2 + 2);
			sqlBinaryStringBuilder.Append("0x");

			//Write out any initial NULL octets
			for (var i = 0; i < nullsToPrepend; i++)
			{
				sqlBinaryStringBuilder.Append("00");
			}
			//Write the actual contents out in hex format
			for (var i = 0; i < bytesToWrite; i++)
			{
				sqlBinaryStringBuilder.Append(string.Format("{0:x2}", buffer[i]));
			}

			return sqlBinaryStringBuilder.ToString();
		}
	}
}
