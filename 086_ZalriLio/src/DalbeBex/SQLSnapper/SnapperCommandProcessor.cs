using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.DalbeBex.SQLSnapper
{
	/// <summary>
	/// Runs a snapshot from parsed command-line parameters: checks them, then registers the
	/// database schema and saves it to disk as ordered progress tasks, setting the exit code on
	/// every failure.
	/// </summary>
	internal class SnapperCommandProcessor : IDisposable
	{

		private readonly Parameters m_Parms;
		private Database m_Database;
		private ConnectionProperties m_cp;
		private string m_DestinationOfSnapShot;

		public SnapperCommandProcessor( Parameters parms )
		{
			m_Parms = parms;
		}

		public void Dispose()
		{
			Dispose( true );
		}

		private void Dispose( bool disposing )
		{
			if ( disposing )
			{
				GC.SuppressFinalize( this );
			}
		}

		private void RegisterDatabase()
		{
			m_Database.Register( m_cp, (Options.LamesnapperiteScriptCreation | Options.Default) );	
		}

		private void SaveDatabase()
		{
			m_Database.SaveToDisk( m_DestinationOfSnapShot );
		}

		public void Run()
		{
			m_cp = new ConnectionProperties();
			m_cp.IntegratedSecurity = false;

			// Null and empty both count as missing; the exit code is set before throwing so the
			// process reports an invalid command line.
			if((m_cp.DatabaseName = m_Parms["database"] as string)==null || m_cp.DatabaseName== "") 
			{
				ExitCode.Value = ExitCodes.ERR_INVALIDCOMMANDLINE;

				throw new FatalExecutionException("No Database parameter supplied.");
			}

			// The "(local)" default goes into the parameter table only; ServerName on the
			// connection properties stays null or empty.
			if((m_cp.ServerName = m_Parms["server"] as string )==null || m_cp.ServerName =="") 
			{
                Logger.Log("Use default server (local)");
				m_Parms["server"] = "(local)";
			}

			// If either the user name or the password is missing or empty, the given credentials
			// are ignored and the current Windows account is used.
			if(((m_Parms["username"] as string) == null || (m_Parms["username"] as string)=="") || ((m_Parms["password"] as string) == null) || (m_Parms["password"] as string)=="")  
			{
				m_cp.IntegratedSecurity = true;
			}
			else 
			{
				m_cp.UserName = m_Parms["username"] as string;
				m_cp.Password = m_Parms["password"] as string;
			}

			if((m_DestinationOfSnapShot = m_Parms["makesnapshot"] as string) == null  || m_DestinationOfSnapShot == "") 
			{
				ExitCode.Value = ExitCodes.ERR_INVALIDCOMMANDLINE;

				throw new FatalExecutionException("No SnapShot destination path supplied.");
			}
		
			m_Database = new Database();

			using(ConsoleProgressTaskExecutor consoleRunner = new ConsoleProgressTaskExecutor())
			{
				IList<ProgressTask> tasks = new List<ProgressTask>();
				
				// Order matters: the database must be registered before it can be saved.
				ProgressTask generateSchemaMapTask = new ProgressTask(new ProgressTaskMethod(RegisterDatabase), m_Database );

				string taskName = string.Format("Registering {0}.{1}", m_cp.ServerName, m_cp.DatabaseName );

				generateSchemaMapTask.TaskName = taskName;
				generateSchemaMapTask.ProgressText = @"Registering Database {0}%";
				
				tasks.Add(generateSchemaMapTask);

				ProgressTask saveSchemaMapTask = new ProgressTask(new ProgressTaskMethod(SaveDatabase), m_Database);
				saveSchemaMapTask.TaskName = "Saving Database To Snapshot";
				saveSchemaMapTask.ProgressText = @"Saving Database to Snapshot {0}%";
				tasks.Add(saveSchemaMapTask);

				ProgressTask complete = new ProgressTask();
				complete.TaskName = "Complete";
				complete.ProgressText = @"Complete";
				tasks.Add(complete);

				consoleRunner.SetTasks( tasks );
			
				Exception workerException = null;
            
				// The worker exception is captured so its message, not a generic one, becomes the
				// fatal error text.
				consoleRunner.WorkerThreadExceptionEvent += new WorkerThreadExceptionEvent((sender, eventArgs) => workerException = eventArgs.WorkerException);

				ProgressExecResult status = consoleRunner.Run();

				// Any result other than success, including cancellation, maps to an internal-error
				// exit code.
				switch (status)
				{
					case ProgressExecResult.Succeeded:
						Logger.Log("Finished OK");
						ExitCode.Value = ExitCodes.ERR_SUCCEEDED;
						break;
					default:
						Logger.Log("Finished FAILED");
						ExitCode.Value = ExitCodes.ERR_INTERNALERROR;
						throw new FatalExecutionException(workerException != null ? workerException.Message : "Failed to generate snapshot");
				}
				

			
			}

		}

	}
}
