using System;
using System.Security.Permissions;
using System.Data.SqlClient;
using System.IO;
using System.Resources;
using System.Xml;
using System.Runtime.Serialization;
using System.Text;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;
using ZalriLio.SQLDataCompare.Common;
using ZalriLio.DalbeBex.Engine;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;
using Project = ZalriLio.DalbeBex.Engine.Project;
namespace ZalriLio.SQLDataCompare.CommandLine
{
    /// <summary>
    /// Summary description for Runner.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public partial class Runner : IDisposable
    {
        //localized strings for this class
        private static readonly ResourceManager s_resources = new ResourceManager(typeof(Runner));

        //supplied parameters
        readonly Parameters m_params;

        //local project state
        ExecutionBlockWrapper m_wrapper;

        private Exception  m_currentException;
        private bool m_forceExecutionBlock = false;

        /// <summary>
        /// Gets a localized string by its resource name.
        /// </summary>
        /// <param name="name">The resource name</param>
        internal static string GetString(string name)
        {
            return s_resources.GetString(name);
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parms">CommandLine.Parameters object</param>
        public Runner(Parameters parms)
        {
            m_params = parms;
        }

        /// <summary>
        /// Return the parameters that this exe was run with.
        /// </summary>
        /// <remarks>
        /// Can be used to implement automated testing.
        /// </remarks>
        public Parameters Parameters
        {
            get
            {
                return m_params;
            }
        }


        /// <summary>
        /// Creates a project, either a new one or one loaded from the supplied project file.
        /// </summary>
        /// <param name="projectfile">Serialized project file</param>
        /// <remarks>
        /// Project file can be null
        /// </remarks>
        private void Initialize(string projectfile)
        {
            //there's only one executionblock at a time, so dispose of the current one
            if(m_wrapper != null)
            {
                // Only one execution block may exist at a time, so the old wrapper is disposed and
                // cleared before a new one is built. If loading then throws, m_wrapper stays null.
                m_wrapper.Dispose();
                m_wrapper = null;
            }

            Engine.Project comparisonsession;
            // A null project file means a fresh project. That project always gets ExecuteToSource
            // added, so a script is generated against the source.
            if (null==projectfile)
            {
                comparisonsession = new Engine.Project();

                //always add "executetosource" to generate a script in source
                comparisonsession.Options.SqlOptions |= SqlOptions.ExecuteToSource;
            }
            else
            {
                comparisonsession = ProjectSerializer.LoadFromDisk(projectfile);
            }

            m_wrapper = new ExecutionBlockWrapper(comparisonsession);
            m_wrapper.SetParameters(m_params);
            // The wrapper gets the current force flag here because the ForceExecutionBlock setter
            // can pass the flag on only while a wrapper exists.
            m_wrapper.SetForceExecutionBlock(ForceExecutionBlock);

            //magic ourselves into a new ExecutionBlock
            var context = new ExecutionBlockContextManager(m_wrapper);
            // InComparison is true only when a project file was loaded. A new project instead runs
            // its own schema comparison after parsing.
            context.InComparison = (null!=projectfile); //another magic property!
            
            context.StartParsing();

            if (projectfile == null)
            {
                //if we're creating a comparison manually then create a new block
                m_wrapper.RunSchemaComparison(false);
                context.StartSchemaComparison();
            }
        }

        private void LoadFile()
        {
            //get the input file
            if (m_params["project"] == null)
            {
                Initialize(null); //with no paras
                return;
            }

            //get the input file
            string inputfile = m_params["project"] as String;
            // The parameter was given but is not a string, for example a switch with no value, so
            // the run fails with InvalidArguments.
            if (inputfile == null)
            {
                //return some status notifying that the parameter was specified incorrectly
                ExitCode.Value = ExitCodes.InvalidArguments; 
                throw new FatalExecutionException(String.Format(GetString("ERR_NOPROJECTFILE"), 
                    "project"));
            }


            try
            {
                //log what we're doing
                Logger.Verbose(String.Format(GetString("LOG_LOADFROMPROJECT"), inputfile));

                //creates a new project from the file
                Initialize(inputfile);
                //everything was ok
                Logger.Verbose(GetString("LOG_OK"));
            }

            catch (SerializationException serex)
            {
                //return some status notifying that the parameter was specified incorrectly
                ExitCode.Value = ExitCodes.BadInputFormat; 
                throw new FatalExecutionException(String.Format(GetString("ERR_INVALIDPROJECT"), 
                    inputfile, serex.Message), serex);
            }
            catch(XmlException xmlex)
            {
                //return some status notifying that the parameter was specified incorrectly
                ExitCode.Value = ExitCodes.BadInputFormat; 
                throw new FatalExecutionException(String.Format(GetString("ERR_INVALIDPROJECT"), 
                    inputfile, xmlex.Message), xmlex);
            }
            catch(UnauthorizedAccessException uaeex)
            {
                //return some status notifying that the parameter was specified incorrectly
                ExitCode.Value = ExitCodes.NoPermission; 
                throw new FatalExecutionException(String.Format(GetString("ERR_ACCESSDENIED"), 
                    inputfile, uaeex.Message), uaeex);
            }
            catch(FileNotFoundException fnfex)
            {
                //return some status notifying that the parameter was specified incorrectly
                ExitCode.Value = ExitCodes.IOError; 
                throw new FatalExecutionException(String.Format(GetString("ERR_CANNOTFINDPROJECT"), 
                    inputfile), fnfex);
            }
            catch(IOException ioe)
            {
                //return some status notifying that the parameter was specified incorrectly
                ExitCode.Value = ExitCodes.IOError; 
                throw new FatalExecutionException(String.Format(GetString("ERR_CANNOTREADPROJECT"), 
                    inputfile, ioe.Message), ioe);
            }
        }

        private void ProgressTasks_WorkerThreadException(object sender, WorkerThreadExceptionEventArgs ea)
        {
            // The handler only stores the worker exception, and a later exception overwrites an
            // earlier one. It is raised again by HandleRuntimeException.
            m_currentException = ea.WorkerException;
        }
        
        //handle any delayed exceptions
        private void HandleRuntimeException()
        {
            //find out what the exception was
            var argex = m_currentException as ArgumentException;
            var iex = m_currentException as InvalidOperationException;
            var sqlex = m_currentException as SqlException;
            var dclex = m_currentException as DisconnectedException;
            var spex = m_currentException as SqlProviderException;
            var fatalec = m_currentException as FatalExecutionException;

            //no which one?
            if (fatalec != null)
            {
                // A fatal exception that arrives from the worker thread is unwrapped so that the
                // message shown is the inner cause's. The exit code is not touched here, so
                // whatever the thrower set is kept.
                if (m_currentException.InnerException != null)
                    throw new FatalExecutionException(
                        m_currentException.InnerException.Message, m_currentException.InnerException);

                // This rethrow resets the stack trace of the captured exception to this method.
                throw m_currentException;
            }

            
            // The checks run in a fixed order. Each branch sets the exit code before it throws, so
            // Run's handlers log the error while the code is already in place.
            if (argex != null)
            {
                ExitCode.Value = ExitCodes.InvalidValue; 
                throw new FatalExecutionException(String.Format(
                    GetString("ERR_INVALIDCONNECTIONPARAMETER"), argex.Message), argex);                    
            }
            if (iex != null)
            {
                ExitCode.Value = ExitCodes.CouldNotConnect; 
                throw new FatalExecutionException(String.Format(
                    GetString("ERR_UNABLETOCONNECT"), iex.Message), iex);
            }
            if (sqlex != null)
            {
                ExitCode.Value = ExitCodes.CouldNotConnect; 
                if(m_wrapper.Project.SynchronizationRunning)
                {
                    throw new FatalExecutionException(String.Format(GetString("ERR_SYNC"),
                        m_wrapper.Project.DataSource1.ServerName,
                        m_wrapper.Project.DataSource1.DatabaseName,
                        m_wrapper.Project.DataSource2 == null ? "<<none>>" : m_wrapper.Project.DataSource2.ServerName,
                        m_wrapper.Project.DataSource2 == null ? "<<none>>" : m_wrapper.Project.DataSource2.DatabaseName,
                        sqlex.Message), sqlex);
                }

                throw new FatalExecutionException(String.Format(GetString("ERR_COMPARISON"),
                    m_wrapper.Project.DataSource1.ServerName,
                    m_wrapper.Project.DataSource1.DatabaseName,
                    m_wrapper.Project.DataSource2 == null ? "<<none>>" : m_wrapper.Project.DataSource2.ServerName,
                    m_wrapper.Project.DataSource2 == null ? "<<none>>" : m_wrapper.Project.DataSource2.DatabaseName,
                    sqlex.Message), sqlex);
            }

            if (spex != null)
            {
                ExitCode.Value = ExitCodes.BadInputFormat; 
                throw new FatalExecutionException(spex.Message, spex);
            }
            if ( dclex != null )
            {
                // The custom code 62 is cast into ExitCodes for the case where there is nothing to
                // compare.
                ExitCode.Value = (ExitCodes)CustomExitCodes.NothingToCompare; 
                throw new FatalExecutionException(dclex.Message, dclex);
            }

            //exception we haven't planned for
            ExitCode.Value = ExitCodes.CouldNotConnect;
            throw new FatalExecutionException(m_currentException.Message, m_currentException);
        }

        /// <summary>
        /// Gets a string that identifies the database, used for logging.
        /// </summary>
        /// <param name="db">The database</param>
        public static string GetDatabaseIdentifier(ZalriLio.DalbeBex.Engine.Database db)
        {
            // A null database gives an empty identifier rather than an exception.
            return (null!=db) ? db.ConnectionProperties.ServerName + "." + db.ConnectionProperties.DatabaseName : "";
        }

        /// <summary>
        /// Gets a string that identifies the data source, used for logging.
        /// </summary>
        /// <param name="db">The data source</param>
        private static string GetDatabaseIdentifier(DataSource db)
        {
            // A null data source gives an empty string, matching the Database overload.
            return (null!=db) ? db.ServerName + "." + db.DatabaseName : "";
        }


        private int TableStatistics(TableDifference table)
        {
            var count = 0;
            {
                // Each enabled session setting adds one kind of row to the count: CreateScript
                // adds rows only in the destination, UpdateData adds rows that differ and
                // DeleteData adds rows only in the source. For example, 3 destination-only rows, 5
                // differing rows and 2 source-only rows give 10 with all three flags set and 5
                // with only UpdateData set. With no flag set the count is always 0.
                if((SessionSettings.CreateScript & this.m_wrapper.Project.SessionSettings)>0)
                {
                    count += table.DifferencesSummary.DifferenceCount(Row.RowType.Destination);
                }

                if((SessionSettings.UpdateData & this.m_wrapper.Project.SessionSettings)>0)
                {
                    count += table.DifferencesSummary.DifferenceCount(Row.RowType.Different);
                }

                if((SessionSettings.DeleteData & this.m_wrapper.Project.SessionSettings)>0)
                {
                    count += table.DifferencesSummary.DifferenceCount(Row.RowType.Source);
                }
            }
            return count;
        }

        private void HandleExportFile()
        {
            //is the output project option set?
            if (m_params["outputproject"] != null)
            {
                string outputfile = m_params["outputproject"] as String;
                if (outputfile == null)
                {
                    //return some status notifying that the parameter was specified incorrectly
                    ExitCode.Value = ExitCodes.IOError; 
                    throw new FatalExecutionException(GetString("ERR_NOOUTPUTPROJECT"));
                }

                // Path.GetExtension includes the leading dot and is lowercased, so ".XYZ" is
                // compared as ".xyz". A name with no extension compares as the empty string and is
                // rejected.
                string outputExtn = String.Empty;
                if (Path.HasExtension(outputfile))
                    outputExtn = Path.GetExtension(outputfile).ToLower();

                //check that it has the project extension
                if (outputExtn != ProjectSerializer.Extension)
                {
                    ExitCode.Value = ExitCodes.IOError; 
                    throw new FatalExecutionException(
                        String.Format(GetString("ERR_OUTPUTPROJECTINVALIDEXTN"), outputfile, ProjectSerializer.Extension));
                }

                //check if exists and the force flag is set
                if (File.Exists(outputfile) && (m_params["force"] == null))
                {
                    //return some status notifying that the parameter was specified incorrectly
                    ExitCode.Value = ExitCodes.IOError; 
                    throw new FatalExecutionException(string.Format(GetString("ERR_OUTPUTPROJECTEXISTS"),outputfile));
                }

                try
                {
                    //log what we're doing
                    Logger.Verbose(String.Format(GetString("LOG_WRITEPROJECT"),outputfile));
                    
                    m_wrapper.Project.SaveToDisk( outputfile );

                    //everything was ok
                    Logger.Verbose(GetString("LOG_OK"));
                }
                catch(UnauthorizedAccessException uaeex)
                {
                    //return some status notifying that the parameter was specified incorrectly
                    ExitCode.Value = ExitCodes.NoPermission; 
                    throw new FatalExecutionException(String.Format(GetString("ERR_ACCESSDENIED")
                        , outputfile, uaeex.Message) );
                }
                catch(IOException ioe)
                {
                    //return some status notifying that the parameter was specified incorrectly
                    ExitCode.Value = ExitCodes.IOError; 
                    throw new FatalExecutionException(
                        String.Format(GetString("ERR_WRITINGOUTPUTPROJECT"), outputfile, ioe.Message ));
                }
            }
        }

        private void PerformComparison()
        {
            //provide information to the user
            Logger.Log(Strings.LOG_COMPARISON);

            var rowcount = 0;
            foreach(TableDifference table in m_wrapper.Project.TableDifferences)
            {
                var tableType = this.m_wrapper.IsView(table.Name) ? "View" : "Table";
                

                // Three rule checks run in order: by object type, by type and name, then by name
                // with the table's RefreshSelected flag. The first one that rejects the table
                // switches its synchronization off and skips it, so an excluded table never adds
                // to the row count.
                if (!this.m_wrapper.Rules.ShouldInclude("type", "type", tableType))
                {
                    table.SqlSynchronization = SqlSynchronization.Off;
                    continue;
                }

                if (!this.m_wrapper.Rules.ShouldInclude("object", tableType, table.Name))
                {
                    table.SqlSynchronization = SqlSynchronization.Off;
                    continue;
                }
                
                if (!this.m_wrapper.Rules.ShouldInclude(table.RefreshSelected, "object", tableType, table.Name))
                {
                    table.SqlSynchronization = SqlSynchronization.Off;
                    continue;                    
                }

                // Only tables that passed every rule are set to Import and counted. Every table in
                // the project ends the loop either Off or Import, so a setting loaded from a
                // project file is always overwritten.
                table.SqlSynchronization = SqlSynchronization.Import;
                rowcount += this.TableStatistics(table);

            }
            
            {                
                //report which rows are different
                var reporter = new DifferenceReporter(this);
                // The report is given every table difference, including the ones just switched
                // off, so it runs after the loop has marked them.
                reporter.Report(m_wrapper.SourceDatabase, m_wrapper.DestinationDatabase, m_wrapper.Project.TableDifferences);

                //if identical databases, throw a warning
                if (rowcount == 0 && this.m_wrapper.Rules["allowIdenticalDatabases"] == null)
                {
                    Logger.Warn(GetString("LOG_DBIDENTICAL"));
                    // The custom code is cast into ExitCodes so it shares the same exit code
                    // value; 63 sits in the range reserved for application use.
                    ExitCode.Value = (ExitCodes)CustomExitCodes.IdenticalDatabases;
                }

                //everything was ok
                Logger.Verbose(GetString("LOG_OK"));
            }

        }


        /// <summary>
        /// This returns false when no project has been initialized yet.
        /// </summary>
        internal bool UpdateSubsetting(string tablename)
        {
            var isupdated = false;
            if(m_wrapper != null)
            {
                isupdated = m_wrapper.UpdateSubsetting(tablename);
            }
            return isupdated;
        }

        /// <summary>
        /// Implementation of IDisposable.
        /// </summary>
        /// <remarks>
        /// Ensures UI Binding etc. is removed
        /// </remarks>
        public void Dispose()
        {
            if (m_wrapper != null)
            {
                m_wrapper.Dispose();
                m_wrapper = null;
            }
        }
        
        /// <summary>
        /// Gets/sets whether to force comparison and synchronization operations
        /// </summary>
        public bool ForceExecutionBlock 
        { 
            get
            {
                return m_forceExecutionBlock;
            }
            set
            {
                m_forceExecutionBlock = value;
                // With no wrapper yet, the value is only stored; Initialize passes it on later.
                if(m_wrapper != null)
                {
                    m_wrapper.SetForceExecutionBlock(value);
                }
            }
        }
        
        /// <summary>
        /// Fetches the execution block object. 
        /// </summary>
        /// <remarks>
        /// Dispose must still be called after the use of the execution block
        /// </remarks>
        /// <seealso cref="ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock"/>
        public ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock GetExecutionBlock()
        {
            // GetExecutionBlock always loads or builds a fresh project, which replaces any current
            // wrapper.
            LoadFile();            
            return GetExecutionBlockInternal();
        }

        /// <summary>
        /// Gets the captured messages from the project not including the warnings on the project
        /// </summary>
        /// <remarks>
        /// Returns null if this is called before Initialize
        /// </remarks>
        /// <seealso cref="ZalriLio.DalbeBex.Engine.Messages"/>
        /// <returns>Messages object</returns>
        public ZalriLio.DalbeBex.Engine.Messages Messages
        {
            get
            {
                return ( m_wrapper != null) ? m_wrapper.Messages : null;
            }
        }

        /// <summary>
        /// Gets any warnings on the project
        /// </summary>
        /// <remarks>
        /// Returns null if this is called before Initialize
        /// </remarks>
        /// <seealso cref="ZalriLio.DalbeBex.Engine.Messages"/>
        /// <returns>Messages object</returns>
        public ZalriLio.DalbeBex.Engine.Messages Warnings
        {
            get
            {
                return ( m_wrapper != null) ? m_wrapper.Warnings : null;
            }
        }

        /// <summary>
        ///  Runs the command line operation.
        /// </summary>
        /// <remarks>
        /// Any exceptions will need to be caught.
        /// ZalriLio.SQLDataCompare.CommandLine.ExecutionException if the error is handled gracefully
        /// and there is no need to display a stack trace
        /// ZalriLio.SQLDataCompare.CommandLine.FatalExecutionException if exit has been requested due to an unrecoverable error
        /// </remarks>
        public void Run()
        {
            try
            {
                //prompt the user if -agreeterms isn't supplied
                using (var prompter = new LicencePrompt())
                {
                    // Licence checking comes first. Any result other than OK sets NoLicence and
                    // ends the run before any project is loaded.
                    prompter.PromptIfNeeded();

                    Logger.Log(String.Format("Serial Number:{0}\n", prompter.SerialNumber));
                    if (prompter.DialogResult != System.Windows.Forms.DialogResult.OK)
                    {
                        ExitCode.Value = ExitCodes.NoLicence; 
                        return; //get out
                    }
                }

                //get the executing block
                var block = GetExecutionBlock();
                
                if (null!=block)
                {
                    //dispose of the block
                    try
                    {
                        // A failure while disposing the block is ignored, so it cannot replace the
                        // result of the run.
                        block.Dispose();
                    }
                    catch
                    {
                    }

                }

                //dispose of all the BDM's etc
                Dispose();
            }
            catch(FatalExecutionException fex)
            {
                Logger.FatalError(fex.Message, fex );
            }
            catch(ExecutionException ex)
            {
                //just write out the message
                Logger.Error(ex.Message, ex);
            }
            catch(LicensingException lex)
            {
                //duplicate licencing messages to console.
                Logger.Error(lex.Message, lex);

                //need to also return a status
                ExitCode.Value = ExitCodes.NoLicence;
            }
        }
    }
}
