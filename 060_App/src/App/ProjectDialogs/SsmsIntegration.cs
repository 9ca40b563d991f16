/*
 * Opens the project options dialog and, once the main form first becomes visible, starts a new
 * project and seeds its diagram from whichever host context is present. WatchFormVisibility hooks
 * VisibleChanged. The first time a watched form turns visible, the static formShown flag is set
 * and a thread-pool item is queued, and that item marshals OnFormFirstShown back onto the form's
 * thread with BeginInvoke. OnFormFirstShown raises FormFirstVisible, creates the project,
 * configures the diagram from the object-explorer context and then from the live-database context,
 * each failure shown in a message box, and finally checks the licence. Both configure paths
 * register a live database source, merge one enabled login into the project's credentials and pass
 * the network, that login set and a list of object ids to TakeOverEngine.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using App.Core;
using App.Dependencies;
using Dependencies;
using ZalriLio.DependencyViewer.UI.Forms;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DependencyViewer.UI.Projects;
using ZalriLio.Honeycomb.Switcher.Interface.Contexts;
using ZalriLio.SIPFrameworkShared;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;
using Settings;

namespace App.ProjectDialogs
{
    internal class SsmsIntegration
    {
        private static readonly ResourceStrings resourceStrings = AppHost.CreateResourceStrings("Projects.ProjectConfiguration");

        /// <summary>
        /// Static and never reset, so the first-shown work runs once per process no matter how many
        /// forms are watched.
        /// </summary>
        private static bool formShown;

        public static event EventHandler FormFirstVisible;

        /// <summary>
        /// Copies the project's options into the dialog, shows it modally, and writes the values
        /// back only when the user accepts with OK.
        /// </summary>
        public static void OpenOptions(Project2 project, IWin32Window owner)
        {
            OptionsForm dependencyOptionsForm = new OptionsForm();
            dependencyOptionsForm.SavePasswords = project.Options.SavePasswords;
            dependencyOptionsForm.HideProgress = project.Options.HideProgressDialogs;
            dependencyOptionsForm.DependencyOptions.Settings = new DependencyOptions(project.Options);
            // ShowDialog blocks until the dialog closes; any result other than OK, such as Cancel,
            // leaves the project options untouched.
            bool accepted = dependencyOptionsForm.ShowDialog(owner) == 
                DialogResult.OK;
            if (accepted)
            {
                project.Options.SavePasswords = dependencyOptionsForm.SavePasswords;
                project.Options.HideProgressDialogs = dependencyOptionsForm.HideProgress;
                // ApplySettings runs before Merge, so the settings object already holds the
                // dialog's values when it is merged into the project options.
                dependencyOptionsForm.DependencyOptions.ApplySettings();
                project.Options.Merge(dependencyOptionsForm.DependencyOptions.Settings);
            }
            // Runs on both the accept and cancel paths.
            dependencyOptionsForm.Dispose();
        }

        public static void WatchFormVisibility(Form form)
        {
            form.VisibleChanged += OnVisibleChanged;
        }

        /// <summary>
        /// Ignores hide events; on the first show it defers the startup work instead of doing it
        /// inside the event handler.
        /// </summary>
        private static void OnVisibleChanged(object sender, EventArgs e)
        {
            Form form = (Form) sender;
            bool flag = !form.Visible;
            if (!flag)
            {
                if (!formShown)
                {
                    formShown = true;
                    // Queuing to the thread pool and then calling BeginInvoke from there means
                    // OnFormFirstShown runs later on the form's own thread, after this handler has
                    // returned.
                    ThreadPool.QueueUserWorkItem(SsmsIntegration.OnFormCreated,
                        form);
                }
            }
        }

        private static void OnFormCreated(object state)
        {
            Form form = (Form) state;
            // The object array holds the arguments for the delegate, so OnFormFirstShown gets the
            // form as its state parameter.
            form.BeginInvoke(new WaitCallback(OnFormFirstShown), new object[]
            {
                form,
            });
        }

        /// <summary>
        /// Order matters: the project must exist before either configure step touches
        /// AppHost.Project. Each context is handled in its own try block, so a failure in the first
        /// still lets the second run.
        /// </summary>
        internal static void OnFormFirstShown(object state)
        {
            // Raised with a null sender, since the class is static.
            FormFirstVisible?.Invoke(null, EventArgs.Empty);

            Form form = (Form) state;
            AppHost.NewProject(form);

            // SSMS Plugin Integration
            if (
                AppHost.SSMSContext != null
                )
            {
                // Any exception from the object-explorer setup, including a folder name missing
                // from the folder map, ends up here and only shows a message box.
                try
                {
                    ConfigureDiagramForSSMS(AppHost.SSMSContext);
                }
                catch (Exception)
                {
                    MessageBox.Show(
                        SsmsIntegration.resourceStrings["FailedToLoadSSMSContext"],
                        SsmsIntegration.resourceStrings["FailedToLoadSSMSContextTitle"],
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Hand
                    );
                }
            }

            // Failures here show the same resource strings as the object-explorer path.
            if (AppHost.LiveDatabaseProductContext != null) {
              try {
                ConfigureDiagramForLiveDatabase(AppHost.LiveDatabaseProductContext);
              }
              catch (Exception) {
                MessageBox.Show(
                  SsmsIntegration.resourceStrings["FailedToLoadSSMSContext"],
                  SsmsIntegration.resourceStrings["FailedToLoadSSMSContextTitle"],
                  MessageBoxButtons.OK, 
                  MessageBoxIcon.Hand
                );
              }
            }

            
            // The licence is checked after the diagram setup. Verify runs only when the product is
            // not already licensed, and the form closes only if ProductMayRun is still false
            // afterwards.
            bool flag = !AppHost.DependencyViewerProductLicence.IsLicensed;
            if (flag)
            {
                AppHost.DependencyViewerProductLicence.Verify();
                bool flag2 = !AppHost.DependencyViewerProductLicence.ProductMayRun;
                if (flag2)
                {
                    form.Close();
                }
            }
        }

        /// <summary>
        /// Maps the dependencies of the database provided by the live database product context
        /// </summary>
        /// <param name="context">Context describing the live database</param>
        private static void ConfigureDiagramForLiveDatabase(LiveDatabaseProductContext context)
        {
            // A null context does nothing, so the diagram stays in whatever state NewProject left
            // it.
            if (context == null)
            {
                return;
            }

            // The authentication type follows the context's integrated-security flag: Windows when
            // it is set, Sql otherwise.
            var liveDatabaseSource = new LiveDatabaseSource {
                    ServerName = context.Server,
                    DatabaseName = context.Database,
                    UserName = context.Username,
                    Password = context.Password,
                    AuthenticationType =
                    context.IntegratedSecurity ? AuthenticationType.Windows : AuthenticationType.Sql
                };
            // The collection initializer calls the six-argument Add on ProjectLogins, so this set
            // holds exactly one ProjectDatabase, always enabled.
            var loginCredentials = new ProjectLogins
            {
                { context.Server, context.Database, context.IntegratedSecurity, context.Username, context.Password, true }
            };
            // Left empty, so the engine gets no specific objects to map and runs with the Default
            // map mode.
            var databaseObjectIds = new DatabaseObjectIdList();

            // The database is registered with its server in the network before the engine takes
            // over, so the network passed below already contains it.
            AppHost.Project.Diagram.Network.GetServerForSource(liveDatabaseSource)
                .AddLiveDatabase(liveDatabaseSource);
            // Merging updates a login with the same instance and database if one exists, keeping
            // it enabled if it already was, or appends a new one.
            AppHost.Project.LoginCredentials.MergeLogins(loginCredentials);
            AppHost.Project.Diagram.TakeOverEngine(AppHost.Project.Diagram.Network,
                                              loginCredentials,
                                              databaseObjectIds,
                                              ProjectDiagram.MapMode.Default,
                                              new SilentProgressReporter());
        }

        /// <summary>
        /// Maps the dependencies of the object or folder selected in SQL Server Management Studio
        /// </summary>
        /// <param name="nodeDescriptor">Node selected in the SSMS object explorer</param>
        [DoNotCaptureVariables]
        private static void ConfigureDiagramForSSMS(ObjectExplorerNodeDescriptorBase nodeDescriptor)
        {
            // Only database node descriptors are handled; any other kind of node returns without
            // changing the diagram.
            var databaseNodeDescriptor = nodeDescriptor as ObjectExplorerDatabaseNodeDescriptor;
            if (databaseNodeDescriptor == null)
            {
                return;
            }
            
            // Define a mapping of folder name to the DependencyViewerObjectTypes that are displayed within that folder,
            // we'll use this later when the user has the need to view a whole folder of objects.
            var folderTypeDistinctions = new Dictionary<string, DependencyViewerObjectType[]>
            {
                {
                    "Tables", new[] {DependencyViewerObjectType.Table}
                },
                {
                    "Views", new[] {DependencyViewerObjectType.View}
                },
                {
                    "Synonyms",
                    new[] {DependencyViewerObjectType.Synonym}
                },
                {
                    "Programmability",
                    new[]
                    {DependencyViewerObjectType.StoredProcedure, DependencyViewerObjectType.Function,
                        DependencyViewerObjectType.Trigger, DependencyViewerObjectType.DdlTrigger,
                        DependencyViewerObjectType.Assembly, DependencyViewerObjectType.UserDefinedType,
                        DependencyViewerObjectType.XmlSchemaCollection, DependencyViewerObjectType.Rule,
                        DependencyViewerObjectType.Default, DependencyViewerObjectType.Sequence}
                },
                {
                    "StoredProcedures",
                    new[] {DependencyViewerObjectType.StoredProcedure}
                },
                {
                    "Functions",
                    new[] {DependencyViewerObjectType.Function}
                },
                {
                    "DatabaseTriggers",
                    new[] {DependencyViewerObjectType.DdlTrigger}
                },
                {
                    "Types",
                    new[]
                    {DependencyViewerObjectType.UserDefinedType, DependencyViewerObjectType.XmlSchemaCollection}
                },
                {
                    "Rules",
                    new[] {DependencyViewerObjectType.Rule}
                },
                {
                    "Defaults",
                    new[] {DependencyViewerObjectType.Default}
                },
                {
                    "ServiceBroker",
                    new[]
                    {DependencyViewerObjectType.MessageType, DependencyViewerObjectType.Contract,
                        DependencyViewerObjectType.Queue, DependencyViewerObjectType.Service,
                        DependencyViewerObjectType.Route, DependencyViewerObjectType.ServiceBinding}
                },
                {
                    "Contracts",
                    new[] {DependencyViewerObjectType.Contract}
                },
                {
                    "MessageTypes",
                    new[] {DependencyViewerObjectType.MessageType}
                },
                {
                    "Queues",
                    new[] {DependencyViewerObjectType.Queue}
                },
                {
                    "Services",
                    new[] {DependencyViewerObjectType.Service}
                },
                {
                    "Routes",
                    new[] {DependencyViewerObjectType.Route}
                },
                {
                    "Storage",
                    new[]
                    {DependencyViewerObjectType.FullTextCatalog, DependencyViewerObjectType.PartitionScheme,
                        DependencyViewerObjectType.PartitionFunction, DependencyViewerObjectType.FullTextStoplist,
                        DependencyViewerObjectType.SearchPropertyList}
                },
                {
                    "Security",
                    new[]
                    {DependencyViewerObjectType.User, DependencyViewerObjectType.Role,
                        DependencyViewerObjectType.Schema, DependencyViewerObjectType.AsymmetricKey,
                        DependencyViewerObjectType.Certificate, DependencyViewerObjectType.SymmetricKey}
                },
                {
                    "Users",
                    new[] {DependencyViewerObjectType.User}
                },
                {
                    "Roles",
                    new[] {DependencyViewerObjectType.Role}
                },
                {
                    "Schemas",
                    new[] {DependencyViewerObjectType.Schema}
                }
            };
            // Same construction as in the live-database path, but built from the descriptor's
            // connection and database name.
            var ssmsContextServerSource = new LiveDatabaseSource {
                    ServerName = databaseNodeDescriptor.Connection.ServerName,
                    DatabaseName = databaseNodeDescriptor.DatabaseName,
                    UserName = databaseNodeDescriptor.Connection.UserName,
                    Password = databaseNodeDescriptor.Connection.Password,
                    AuthenticationType =
                    databaseNodeDescriptor.Connection.IntegratedSecurity ? AuthenticationType.Windows : AuthenticationType.Sql
                };
            // A single enabled ProjectDatabase login built from the object-explorer connection,
            // used both for the merge and for the engine.
            var loginCredentialsSsmsContext = new ProjectLogins
            {
                {
                    databaseNodeDescriptor.Connection.ServerName, databaseNodeDescriptor.DatabaseName,
                    databaseNodeDescriptor.Connection.IntegratedSecurity, databaseNodeDescriptor.Connection.UserName,
                    databaseNodeDescriptor.Connection.Password, true
                }
            };

            // Stays empty for a plain database node, so that case maps with the Default mode, like
            // the live-database path.
            var projectDependencySpecifications = new DatabaseObjectIdList();
            
            // Registered before any Diagram.Load in the branches below, so the loads run with this
            // database already in the network.
            AppHost.Project.Diagram.Network.GetServerForSource(ssmsContextServerSource)
                .AddLiveDatabase(ssmsContextServerSource);
            
            // Both casts are tried on the same node; the object case is checked first, and a node
            // that is neither keeps the Default mode and the empty id list.
            var objectExplorerObjectNodeDescriptor =
                nodeDescriptor as ObjectExplorerObjectNodeDescriptor;
            var objectExplorerFolderNodeDescriptor =
                nodeDescriptor as ObjectExplorerFolderNodeDescriptor;
            var diagramMode = ProjectDiagram.MapMode.Default;

            if (objectExplorerObjectNodeDescriptor != null)
            {
                // Configure the diagram so it shows a single object
                AppHost.Project.Diagram.Load(
                    AppHost.Project.Options.ShowConstraintsAsDependencies, new SilentProgressReporter());

                // If a schema hasn't been provided, default it to one from the database
                var defaultSchema = GetDefaultSchemaForObject(objectExplorerObjectNodeDescriptor);
                // The selector is the five parts joined with "!". For example, server "S1",
                // database "D", type "Role_Role", a null schema with default schema "dbo", and
                // name "R" give "S1!D!Role!dbo!R", because only the text before the first
                // underscore of the type is kept.
                var objectSelector = string.Format("{0}!{1}!{2}!{3}!{4}",
                    objectExplorerObjectNodeDescriptor.Connection.ServerName ?? string.Empty,
                    objectExplorerObjectNodeDescriptor.DatabaseName ?? string.Empty,
                    objectExplorerObjectNodeDescriptor.DatabaseObject.Type.Split('_')[0],
                    objectExplorerObjectNodeDescriptor.DatabaseObject.Schema ?? defaultSchema ?? string.Empty,
                    objectExplorerObjectNodeDescriptor.DatabaseObject.Name);
                // This one id is the only object handed to the engine in the single-object case.
                projectDependencySpecifications.Add(new DatabaseObjectId(objectSelector));

                // Show the specific object record 
                diagramMode = ProjectDiagram.MapMode.MappedNodesWithChains;
            }
            else if (objectExplorerFolderNodeDescriptor != null)
            {
                // Configure the diagram so it shows all the objects within the current folder
                AppHost.Project.Diagram.Load(
                    AppHost.Project.Options.ShowConstraintsAsDependencies, new SilentProgressReporter());

                // Suppose to show all objects within that folder
                IList<DependencyViewerObjectType> objectsOfTypeFromFolder = folderTypeDistinctions[objectExplorerFolderNodeDescriptor.Folder];

                // Walks every object proxy in the just-loaded diagram and keeps those whose type
                // is one of the folder's listed types. The inner loop has no break, but a match
                // only sets the flag, so each proxy is added at most once.
                foreach (IDependencyObject databaseObjectProxy in AppHost.Project.Diagram.AllDatabaseObjectProxies)
                {
                    var flagObjectInFolderDistinction = false;

                    foreach (var databaseObjectFromFolder in objectsOfTypeFromFolder)
                    {
                        if (databaseObjectProxy.ObjectType == databaseObjectFromFolder)
                        {
                            flagObjectInFolderDistinction = true;
                        }
                    }

                    if (flagObjectInFolderDistinction)
                    {
                        projectDependencySpecifications.Add(
                            DatabaseObjectId.FromDatabaseObject(databaseObjectProxy));
                    }
                }

                // Show the specific object record 
                diagramMode = ProjectDiagram.MapMode.MappedNodesWithChains;
            }

            // Merging into the project's credentials happens after the object ids are gathered and
            // before the engine takes over with the same one-login set.
            AppHost.Project.LoginCredentials.MergeLogins(loginCredentialsSsmsContext);
            AppHost.Project.Diagram.TakeOverEngine(AppHost.Project.Diagram.Network,
                                              loginCredentialsSsmsContext,
                                              projectDependencySpecifications,
                                              diagramMode,
                                              new SilentProgressReporter());
        }

        /// <summary>
        /// Method to find the default schema for any given ObjectExplorerObjectNodeDescriptor when it's not
        /// included within the OED's data when the user chooses to only view an individual object
        /// </summary>
        [DoNotCaptureVariables]
        private static string GetDefaultSchemaForObject(
            ObjectExplorerObjectNodeDescriptor objectExplorerObjectNodeDescriptor)
        {
            // Placeholders {0} and {1} are the tables aliased a and b, and {2} and {3} are their
            // join columns. Column 0 of each row is therefore the name from table b, and column 1
            // is the name from table a.
            var sql = "SELECT b.name, a.name FROM {0} a JOIN {1} b ON a.{2} = b.{3}";

            // Format SQL according to the type of owner the object has, based on the type
            switch (objectExplorerObjectNodeDescriptor.DatabaseObject.Type)
            {
                // For the service broker and schema cases, b is the object catalog view and a is
                // sys.database_principals, so each row pairs an object name with its owning
                // principal's name.
                case "Contract":
                    sql = string.Format(sql, "sys.database_principals", "sys.service_contracts", "principal_id",
                        "principal_id");
                    break;
                case "MessageType":
                    sql = string.Format(sql, "sys.database_principals", "sys.service_message_types", "principal_id",
                        "principal_id");
                    break;
                case "Service":
                    sql = string.Format(sql, "sys.database_principals", "sys.services", "principal_id",
                        "principal_id");
                    break;
                case "Route":
                    sql = string.Format(sql, "sys.database_principals", "sys.routes", "principal_id", "principal_id");
                    break;
                case "Schema":
                    sql = string.Format(sql, "sys.database_principals", "sys.schemas", "principal_id",
                        "principal_id");
                    break;
                // Matches the raw type with its underscore suffix, unlike the selector, which
                // keeps only the part before the underscore.
                case "Role_Role":
                    sql = string.Format(sql, "sysusers", "sys.database_principals", "uid", "owning_principal_id");
                    break;
                // Every other type returns null without opening a connection, so the selector
                // falls back to an empty schema when the object has none.
                default:
                    return null;
            }

            // Both stay null unless a matching row is read, so no matching row, or a SqlException,
            // gives a null result.
            string defaultSchema = null;
            string builtInDefaultSchema = null;

            try
            {
                var connectionString = objectExplorerObjectNodeDescriptor.Connection.ConnectionString;

                // Parsing through SqlConnectionStringBuilder and reading back its ConnectionString
                // turns the object explorer's string into the form SqlConnection is given.
                var properConnectionString =
                    new SqlConnectionStringBuilder(connectionString);

                using (SqlConnection connection = new SqlConnection(properConnectionString
                                                                     .ConnectionString))
                {
                    connection.Open();

                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = connection;
                        cmd.CommandText = sql;

                        // Every row is scanned; if several rows match, each later one overwrites
                        // the value found earlier.
                        SqlDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            var result = new object[reader.FieldCount];
                            reader.GetValues(result);

                            // A row whose first column equals the object's name gives its own
                            // schema; a row named "DEFAULT" supplies the fallback below.
                            if (result[0] as string == objectExplorerObjectNodeDescriptor.DatabaseObject.Name)
                            {
                                defaultSchema = result[1] as string;
                            }

                            // If the default schema for this DatabaseObject was not found, we will use the built in
                            // default
                            if (result[0] as string == "DEFAULT")
                            {
                                builtInDefaultSchema = result[1] as string;
                            }
                        }
                    }
                }
            }
            catch (SqlException)
            {
                // Catch any SQL exceptions, which are not expected during this query since all
                // connection details should be known both to our database source and SQL Server as 
                // they are also already in use by SSMS
            }

            // A schema found by name wins over the "DEFAULT" row's value; with neither, the result
            // is null.
            return defaultSchema ?? builtInDefaultSchema;
        }
    }
}
