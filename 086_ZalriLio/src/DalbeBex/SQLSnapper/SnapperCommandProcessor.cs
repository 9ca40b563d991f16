/*
 * Creates a database snapshot from command-line parameters. Run checks the parameters, builds
 * connection properties, and then hands a console progress runner three tasks: register the
 * database, save it to the destination path, and mark completion. The register and save tasks
 * share m_Database, m_cp and m_DestinationOfSnapShot, so those fields must be set before the
 * runner starts. Each failure path shown sets an error exit code and throws
 * FatalExecutionException.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

namespace ZalriLio.DalbeBex.SQLSnapper
{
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
			m_Database.Register( m_cp, Engine.Options.Default );	
		}

		private void SaveDatabase()
		{
			m_Database.SaveToDisk( m_DestinationOfSnapShot );
		}

		public void Run()
		{
			string databaseName, serverName;

			if((databaseName = m_Parms["database"] as string)==null || databaseName== "") 
			{
				ExitCode.Value = ExitCodes.ERR_INVALIDCOMMANDLINE;

				throw new FatalExecutionException("No Database parameter supplied.");
			}

			if((serverName = m_Parms["server"] as string )==null || serverName =="") 
			{
                Logger.Log("Use default server (local)");
				m_Parms["server"] = "(local)";
			}

			// Credentials are passed only when both username and password are non-empty. If either
			// one is missing or empty, the two-argument constructor is used instead.
			if(((m_Parms["username"] as string) == null || (m_Parms["username"] as string)=="") || ((m_Parms["password"] as string) == null) || (m_Parms["password"] as string)=="")  
			{
				m_cp = new ConnectionProperties(serverName, databaseName);
			}
			else 
			{
				m_cp = new ConnectionProperties(serverName, databaseName, m_Parms["username"] as string, m_Parms["password"] as string);
			}

			// The destination path is checked before the Database is created, so a missing path
			// fails before any registration work starts.
			if((m_DestinationOfSnapShot = m_Parms["makesnapshot"] as string) == null  || m_DestinationOfSnapShot == "") 
			{
				ExitCode.Value = ExitCodes.ERR_INVALIDCOMMANDLINE;

				throw new FatalExecutionException("No SnapShot destination path supplied.");
			}
		
			m_Database = new Database();

			using(ConsoleProgressTaskExecutor consoleRunner = new ConsoleProgressTaskExecutor())
			{
				// Tasks are added in the order they run: register, save, then a "Complete" task
				// that is built without a delegate.
				IList<ProgressTask> tasks = new List<ProgressTask>();
				
				// The task calls RegisterDatabase on m_Database using the m_cp built above.
				ProgressTask generateSchemaMapTask = new ZalriLio.Legacy.ProgressTasks.ProgressTask(RegisterDatabase, m_Database );

				string taskName = string.Format("Registering {0}.{1}", m_cp.ServerName, m_cp.DatabaseName );

				generateSchemaMapTask.TaskName = taskName;
				generateSchemaMapTask.ProgressText = @"Registering Database {0}%";
				
				tasks.Add(generateSchemaMapTask);

				ProgressTask saveSchemaMapTask = new ZalriLio.Legacy.ProgressTasks.ProgressTask(SaveDatabase, m_Database);
				saveSchemaMapTask.TaskName = "Saving Database To Snapshot";
				saveSchemaMapTask.ProgressText = @"Saving Database to Snapshot {0}%";
				tasks.Add(saveSchemaMapTask);

				ProgressTask complete = new ProgressTask();
				complete.TaskName = "Complete";
				complete.ProgressText = @"Complete";
				tasks.Add(complete);

				consoleRunner.SetTasks( tasks );
			
				Exception workerException = null;
            
				// The handler keeps the worker thread's exception so that the failure branch can
				// report its message. Without it, only the generic text below is available.
				consoleRunner.WorkerThreadExceptionEvent += new WorkerThreadExceptionEvent((sender, eventArgs) => workerException = eventArgs.WorkerException);

				ProgressExecResult status = consoleRunner.Run();

				switch (status)
				{
					case ProgressExecResult.Completed:
						Logger.Log("Finished OK");
						ExitCode.Value = ExitCodes.ERR_SUCCEEDED;
						break;
					// Any result other than Completed counts as a failure.
					default:
						Logger.Log("Finished FAILED");
						ExitCode.Value = ExitCodes.ERR_INTERNALERROR;
						throw new FatalExecutionException(workerException != null ? workerException.Message : "Failed to generate snapshot");
				}
				

			
			}

		}

	}
}
