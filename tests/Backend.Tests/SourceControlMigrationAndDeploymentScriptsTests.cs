using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Controls.PrePostScripts;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.Resources.ScriptTemplates;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;
using ZalriLio.Vcs.Definitions.Utils.IO;

namespace Backend.Tests
{
    public class SourceControlMigrationAndDeploymentScriptsTests
    {
        // Answers every call of an interface through one function (method name, arguments).
        class Fake<T> : RealProxy, IRemotingTypeInfo
        {
            public bool CanCastTo(Type fromType, object o) => fromType.IsInterface;
            public string TypeName { get => typeof(T).FullName; set { } }
            readonly Func<string, object[], object> m_Answer;
            public readonly List<string> Calls = new List<string>();
            public Fake(Func<string, object[], object> answer = null) : base(typeof(T)) { m_Answer = answer ?? ((name, args) => null); }
            public T Object => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args.ToArray();
                Calls.Add(call.MethodName + string.Concat(args.Select(a => " " + a)));
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                var result = m_Answer(call.MethodName, args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void Pre_deployment_script_saved_for_a_linked_database_lands_in_its_working_folder_and_reads_back()
        {
            var root = Path.Combine(Path.GetTempPath(), "ssc11-" + Guid.NewGuid().ToString("N"));
            var preFolder = Path.Combine(root, "Custom Scripts", "Pre-Deployment");
            var link = new Fake<ILinkedDatabase>((name, args) =>
                name == "GetLivePreScriptsLocation" ? new DirectoryInfo(preFolder) : name == "get_ScriptFolderWorkspaceRootPath" ? root : null);
            var database = new Fake<IBoundDatabase>((name, args) => name == "get_LinkedDatabase" ? link.Object : null);
            var getter = new Fake<IBoundDatabaseGetter>((name, args) => { args[0] = database.Object; return true; });
            var locations = new Fake<IPrePostScriptLocations>((name, args) =>
                name == "get_PreScriptFilename" ? "PreDeployment.sql" : name == "get_CustomScriptPreScriptFolderPath" ? Path.Combine("Custom Scripts", "Pre-Deployment") : null);
            var opened = new List<object[]>();
            var queryWindows = new Fake<IQueryWindowManager>((name, args) =>
            {
                if (name == "CreateDecoratedQueryWindow") opened.Add(args);
                return name == "GetActiveQueryWindowText" ? "INSERT INTO dbo.Lookup VALUES (1);\r\n\r\n  " : null;
            });
            var activator = new Fake<IMainWindowActivator>();
            var controller = new PrePostScriptsViewController(queryWindows.Object, new PrePostScriptFileInteraction(),
                new Fake<ZalriLio.SQLSourceControl.CommonUI.Events.IEventAggregator>().Object, new Fake<IWinformsAuxiliaryDialogLauncher>().Object,
                new Fake<IUsageReporter>().Object, activator.Object, getter.Object, locations.Object);
            try
            {
                Assert.False(controller.HasHistoryForPreScript());
                controller.OpenQueryWindowForPreScript();
                Assert.Equal(PrePostScriptTemplates.PreScriptTemplate, opened[0][1]);

                // The user presses "Save and close" on the editor docked above the query text.
                using (var form = new Form())
                {
                    form.Controls.Add((Control)opened[0][0]);
                    form.Show();
                    ((Button)form.Controls.Find("m_SaveButton", true).Single()).PerformClick();
                }

                var scriptPath = Path.Combine(preFolder, "PreDeployment.sql");
                Assert.Equal(scriptPath, controller.GetLivePreScriptFilePath());
                Assert.Equal("INSERT INTO dbo.Lookup VALUES (1);", File.ReadAllText(scriptPath));
                Assert.Contains("ActivateTab " + Tab.Commit, activator.Calls);
                Assert.True(controller.HasHistoryForPreScript());

                controller.OpenQueryWindowForPreScript();
                Assert.Equal("INSERT INTO dbo.Lookup VALUES (1);", opened[1][1]);

                // Deleting it twice is harmless: the second time there is no file.
                controller.DeletePreScript();
                controller.DeletePreScript();
                Assert.False(File.Exists(scriptPath));
            }
            finally
            {
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        [Fact]
        public void Linked_database_with_changes_gets_the_changed_icon_and_an_unlinked_one_keeps_its_own()
        {
            var linked = new DatabaseId("Server=.;Database=Sales", ".", "Sales");
            var unlinked = new DatabaseId("Server=.;Database=Scratch", ".", "Scratch");
            var state = new Fake<IObjectExplorerStateService>((name, args) =>
                name == "GetIsLinked" ? (object)Equals(args[0], linked) : name == "GetDifferenceState" ? new DifferenceState(false, true, false, false) : null);
            var chooser = new IconChooser(new Fake<IQueryFactory>().Object, state.Object, new Fake<IUIOptions>().Object);
            var ownIcon = Icon.FromHandle(new Bitmap(16, 16).GetHicon());
            Func<DatabaseId, ObjectExplorerNodeDetails> node = id => new ObjectExplorerNodeDetails
            {
                Icon = ownIcon, IsDatabaseNode = true, IsDatabaseObject = true, DatabaseStatus = DatabaseStatus.Online,
                DatabaseObjectCollection = new EmptyDatabaseObjectCollection(),
                DatabaseConnection = new Fake<IDatabaseConnection>((name, args) => name == "get_DatabaseId" ? id : null).Object
            };

            var changed = chooser.GetVisualCue(node(linked));
            Assert.Equal(UiStrings.ObjectExplorerLinkedDatabaseBlueBlobToolTip, changed.Text);
            Assert.NotSame(ownIcon, changed.Icon);

            var plain = chooser.GetVisualCue(node(unlinked));
            Assert.Same(ownIcon, plain.Icon);
            Assert.False(plain.HasTooltip);
        }

        [Fact]
        public void Migration_script_for_a_chosen_object_holds_its_change_and_leaves_the_unchosen_one_out()
        {
            var root = Path.Combine(Path.GetTempPath(), "ssc11-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The live database (database 1) has a new column and a new table; source control has neither.
                var live = Register(Path.Combine(root, "live"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\nCREATE TABLE dbo.Notes (id INT)\nGO\n");
                var sourceControl = Register(Path.Combine(root, "sc"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n");
                var differences = live.CompareWith(sourceControl);
                foreach (var difference in differences)
                    difference.Selected = difference.Name == "[dbo].[Orders]";
                var changeSet = new Fake<IChangeSet>((name, args) => name == "get_SchemaDifferences" ? new CompareDifferences(differences) : null);
                var workingBase = new Fake<IWorkspaceId>((name, args) => name == "get_RootPath" ? root : null);
                var details = new Fake<IMigrationsLinkedDatabaseDetails>((name, args) => name == "get_WorkingBaseId" ? workingBase.Object : null);
                var database = new Fake<IBoundDatabase>((name, args) => name == "get_LinkedDatabaseDetails" ? details.Object : null);

                using (var temporaryFiles = new ZalriLio.SQLSourceControl.AtomicIO.TemporaryFileManager())
                {
                    var factory = new SocMigrationScriptFactory(new CompareMigrationScriptGenerator(new CompareWorkFactory(), new CompareOptionsFactory(), temporaryFiles), new MigrationScriptHeaderGenerator());
                    var script = factory.CreateScript(new[] { new DatabaseObjectId("Orders", "dbo", ZalriLio.DalbeBex.Engine.ObjectType.Table) }, changeSet.Object, database.Object);

                    Assert.Contains("ALTER TABLE [dbo].[Orders] ADD [total] [MONEY] NULL", script.Content);
                    Assert.DoesNotContain("[dbo].[Notes]", script.Content);
                }
            }
            finally
            {
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        [Fact]
        public void Left_out_dependency_of_a_migration_script_is_offered_and_a_refusal_keeps_the_selection()
        {
            var root = Path.Combine(Path.GetTempPath(), "ssc11-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The live database has a new table and a new view over it; only the table is chosen.
                var live = Register(Path.Combine(root, "live"), "CREATE TABLE dbo.Customers (id INT)\nGO\nCREATE VIEW dbo.CustomerIds AS SELECT id FROM dbo.Customers\nGO\n");
                var sourceControl = Register(Path.Combine(root, "sc"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n");
                var differences = live.CompareWith(sourceControl);
                foreach (var difference in differences)
                    difference.Selected = difference.Name == "[dbo].[Customers]";
                var listed = new[] { "Customers", "CustomerIds" }.Select(n => new Fake<IDifference>((name, args) => name == "get_OwnerName" ? "dbo" : name == "get_ObjectName" ? n : null).Object).ToArray();
                var changeSet = new Fake<IChangeSet>((name, args) => name == "get_SchemaDifferences" ? new CompareDifferences(differences) : name == "get_RawChanges" ? listed : null);
                var workingBase = new Fake<IWorkspaceId>((name, args) => name == "get_RootPath" ? root : null);
                var details = new Fake<IMigrationsLinkedDatabaseDetails>((name, args) => name == "get_WorkingBaseId" ? workingBase.Object : null);
                var database = new Fake<IBoundDatabase>((name, args) => name == "get_LinkedDatabaseDetails" ? details.Object : null);
                var invoker = new Fake<IDelayedInvoker>((name, args) => name == "Invoke" ? ((Delegate)args[0]).DynamicInvoke() : null);
                CompositionRoot.Reset();
                CompositionRoot.LoadModules(new InlineModule("prompt", m =>
                {
                    m.Bind<WindowStack>().ToMethod(ctx => new WindowStack(null, invoker.Object));
                    m.Bind<IWithErrorsReported>().To<SaErrorReporter>();
                    m.Bind<IExceptionReporter>().To<ExceptionReporterNoOp>();
                }));
                var service = new DependencyVerificationService(new CompareWorkFactory(), new CompareOptionsFactory(),
                    new DependencyVerificationPrompt(new Fake<IDependencyCallBacks>().Object, new Fake<IUsageReporter>().Object), new CompareDifferenceSelector());

                var asked = new List<string>();
                bool confirmed;
                using (var answer = new Timer { Interval = 200 })
                {
                    // The user answers No to the dependencies question.
                    answer.Tick += (sender, e) =>
                    {
                        foreach (var box in Application.OpenForms.Cast<Form>().ToList())
                        {
                            // Mono's message box draws its text itself and keeps it in this field.
                            asked.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box));
                            box.DialogResult = DialogResult.No;
                        }
                    };
                    answer.Start();
                    confirmed = service.ConfirmAllDependenciesIncluded(changeSet.Object, database.Object);
                }

                Assert.False(confirmed);
                Assert.Contains("CustomerIds", Assert.Single(asked));
                Assert.Equal(new[] { "[dbo].[Customers]" }, differences.Where(d => d.Selected).Select(d => d.Name));
            }
            finally
            {
                CompositionRoot.Reset();
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        [Fact]
        public void Migration_script_saved_for_a_change_lands_in_the_working_folder_and_is_listed_back_for_that_object()
        {
            var root = Path.Combine(Path.GetTempPath(), "ssc11-" + Guid.NewGuid().ToString("N"));
            var liveFolder = MigrationBlocksRegistrar.GetMigrationsFolderPath(root);
            var orders = new DatabaseObjectId("Orders", "dbo", ZalriLio.DalbeBex.Engine.ObjectType.Table);
            var generated = SocMigrationScript.CreateNew("Covers changes to: Orders", "/* header */", new[] { orders });
            var model = new MigrationScriptEditorModel(new DirectoryInfoWrapper(liveFolder), generated, MigrationEditorMode.Create);
            const string typed = "ALTER TABLE dbo.Orders ADD total MONEY NULL\nGO\nUPDATE dbo.Orders SET total = 0";
            var queryWindows = new Fake<IQueryWindowManager>((name, args) => name == "GetActiveQueryWindowText" ? typed + "\r\n" : null);
            var activator = new Fake<IMainWindowActivator>();
            var editor = new MigrationBlocksScriptEditor(model, queryWindows.Object, new Fake<ZalriLio.SQLSourceControl.CommonUI.Events.IEventAggregator>().Object, activator.Object,
                new MigrationScriptEditorController(new MigrationBlocksLocalChangesController(), model, new SqlScriptAnalyzer(new Fake<IUsageReporter>().Object)), new Fake<IUsageReporter>().Object);
            try
            {
                // The user names the script and presses "Save and close" on the editor above the query text.
                using (var form = new Form())
                {
                    form.Controls.Add(editor);
                    form.Show();
                    form.Controls.Find("m_NameTextBox", true).Single().Text = "Add order totals";
                    ((Button)form.Controls.Find("m_SaveButton", true).Single()).PerformClick();
                }

                Assert.Equal(typed, File.ReadAllText(Path.Combine(liveFolder, "Add order totals.sql")));
                Assert.Contains("ActivateTab " + Tab.Commit, activator.Calls);
                var listed = Assert.Single(new MigrationBlocksRegistrar().GetMigrationsFromScriptsFolder(new DirectoryInfoWrapper(root)));
                Assert.Equal("Add order totals", listed.Name);
                Assert.Equal(new[] { orders }, listed.ObjectIds);
            }
            finally
            {
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        static ZalriLio.DalbeBex.Engine.Database Register(string folder, string script)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "schema.sql"), script);
            var database = new ZalriLio.DalbeBex.Engine.Database();
            database.Register(folder, new ZalriLio.DalbeBex.Engine.ReadFromFolder.ScriptDatabaseInformation());
            return database;
        }
    }
}
