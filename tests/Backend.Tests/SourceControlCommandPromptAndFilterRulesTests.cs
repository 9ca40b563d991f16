using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Ninject;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.ObjectExplorerState;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters;
using ZalriLio.SQLSourceControl.Engine.Ninject;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.Common.Generic.Hooks;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

namespace Backend.Tests
{
    // A database linked to a working folder: the command prompt on its folder, and its filter rules.
    public class SourceControlCommandPromptAndFilterRulesTests : IDisposable
    {
        // Answers every call of an interface through one function (name, arguments: out slots filled in place).
        class Fake<T> : RealProxy
        {
            readonly Func<string, object[], object> m_Answer;
            public Fake(Func<string, object[], object> answer) : base(typeof(T)) { m_Answer = answer; }
            public T Object => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args.ToArray();
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                var result = m_Answer(call.MethodName, args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        static T Any<T>() => new Fake<T>((n, a) => null).Object;

        class AppData : IAppDataSettings
        {
            public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ssc22-" + Guid.NewGuid().ToString("N"));
        }

        readonly AppData m_AppData = new AppData();
        readonly DatabaseId m_Sales = new DatabaseId("Server=.;Database=Sales", ".", "Sales");
        readonly IDatabaseConnection m_Connection;

        public SourceControlCommandPromptAndFilterRulesTests()
        {
            m_Connection = new Fake<IDatabaseConnection>((n, a) => n == "get_DatabaseId" ? m_Sales : null).Object;
        }

        public void Dispose()
        {
            if (Directory.Exists(m_AppData.Folder)) Directory.Delete(m_AppData.Folder, true);
        }

        // The engine module as the composition loads it, over the store in the app-data folder.
        StandardKernel Engine(IObjectExplorerStateService state = null) =>
            new StandardKernel(new ThreadManagementModule(), new EngineModule(), new InlineModule("host", m =>
            {
                m.Bind<ILinkedDatabaseStore>().ToConstant(new LinkedDatabaseStore(new PersistentStoreFactory(m_AppData), "LinkedDatabases.xml"));
                m.Bind<IAppDataSettings>().ToConstant(m_AppData);
                m.Bind<ZalriLio.Vcs.Common.ICommitMessagesStore>().To<ZalriLio.Vcs.Common.CommitMessagesStore>();
                m.Bind<IBackgroundErrorReporter>().ToConstant(new ZalriLio.SQLSourceControl.CommonUI.ErrorHandling.BackgroundErrorReporter(ZalriLio.SQLSourceControl.Logging.LogManager.GetLogger<SourceControlCommandPromptAndFilterRulesTests>()));
                m.Bind<IEngineOptions>().ToConstant(Any<IEngineOptions>());
                if (state != null) m.Bind<IObjectExplorerStateService>().ToConstant(state);
            }));

        // Linked as the link dialog links it: the working folder becomes a scripts folder.
        string LinkSales(IKernel kernel)
        {
            var folder = Path.Combine(m_AppData.Folder, "Sales scripts");
            var details = new DatabaseLinkingDetails(m_Connection, new Locations(new WorkingFolderGenericLocation(folder, GenericHooksConfigFiles.Blank)),
                DevelopmentModel.Dedicated, "");
            new CancellableOperation("Link", s => kernel.Get<IController>().LinkDatabase(details, c => { }, s), kernel.Get<IStatusHandlerFactory>()).Invoke();
            return folder;
        }

        [Fact]
        public void The_command_prompt_opens_in_the_selected_tables_folder_and_a_folder_that_is_gone_is_reported_instead()
        {
            var kernel = Engine();
            var folder = LinkSales(kernel);
            Directory.CreateDirectory(Path.Combine(folder, "Tables"));
            File.WriteAllText(Path.Combine(folder, "Tables", "dbo.Orders.sql"), "CREATE TABLE [dbo].[Orders] ([id] [int] NOT NULL)\nGO\n");
            Directory.CreateDirectory(Path.Combine(folder, "Views"));
            File.WriteAllText(Path.Combine(folder, "Views", "dbo.BigOrders.sql"), "CREATE VIEW [dbo].[BigOrders] AS SELECT [id] FROM [dbo].[Orders]\nGO\n");
            // The user's command prompt setting: a script that notes where it was started.
            var started = Path.Combine(m_AppData.Folder, "started-in.txt");
            var prompt = Path.Combine(m_AppData.Folder, "prompt.sh");
            File.WriteAllText(prompt, "#!/bin/sh\npwd > '" + started + "'\n");
            Process.Start("chmod", "+x '" + prompt + "'").WaitForExit();
            var options = new Fake<IUIOptions>((n, a) => n == "get_CommandPromptExecutable" ? prompt : null).Object;
            var view = new Fake<IView>((n, a) => { if (n != "TryGetCurrentDatabaseConnection") return null; a[0] = m_Connection; return true; }).Object;
            var controller = kernel.Get<IController>();
            var viewController = new ViewController(view, controller, options, Any<IEventAggregator>(), Any<IObjectExplorerStateService>(),
                Any<IObjectExplorerSelectionService>(), Any<IUIFactory>(), Any<IDelayedInvoker>(), new StoreWatcher(kernel.Get<IEditableLinkedDatabaseStore>()),
                Any<IDependencyCallBacks>(), kernel.Get<IEngineOptions>(), new DatabaseViewController(controller, view), Any<IConnectionDialogWatcher>(),
                Any<IUiTaskRunner>(), Any<IWinformsRevertController>(), Any<ITabSelector>(), null);
            var orders = new DatabaseObjectId("Orders", "dbo", ObjectType.Table);
            var selection = new Fake<IDatabaseObjectCollection>((n, a) =>
                n == "get_ObjectIds" ? new[] { orders } : n == "get_ContainedObjectTypes" ? (object)new[] { ObjectType.Table } : null).Object;

            viewController.OpenCommandPrompt(selection);

            var until = DateTime.Now.AddSeconds(20);
            while (!File.Exists(started) && DateTime.Now < until)
                System.Threading.Thread.Sleep(100);
            Assert.Equal(Path.Combine(folder, "Tables"), File.ReadAllText(started).Trim());
            // The explorer item selects the file the scripts folder holds the table in.
            Assert.True(viewController.TryGetCurrentBoundDatabase(out var bound));
            Assert.Equal(new[] { Path.Combine("Tables", "dbo.Orders.sql") }, bound.GetCancellableSchemaPath(new[] { orders }, new[] { ObjectType.Table })());

            // The folder is deleted behind the add-in's back: the user is told, and nothing starts.
            File.Delete(started);
            Directory.Delete(folder, true);
            var told = new List<string>();
            using (var close = new Timer { Interval = 200 })
            {
                close.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().ToList())
                    {
                        told.Add(box.Text);
                        box.Close();
                    }
                };
                close.Start();
                viewController.OpenCommandPrompt(selection);
            }
            Assert.Equal(new[] { UiStrings.GenericLocationWorkingFolderNotFoundTitle }, told);
            System.Threading.Thread.Sleep(500);
            Assert.False(File.Exists(started));
        }

        [Fact]
        public void Filter_rules_applied_to_the_linked_database_are_read_back_after_a_restart_and_the_object_explorer_is_redrawn()
        {
            var state = new ObjectExplorerStateService(Any<ILinkedDatabaseStore>());
            var redrawn = 0;
            state.DatabaseObjectsStateChanged += (s, e) => redrawn++;
            var kernel = Engine(state);
            LinkSales(kernel);
            Assert.True(kernel.Get<IController>().TryGetBoundDatabase(m_Connection, out var bound));
            var filters = bound.DifferenceFilterSet;
            var tables = filters.FilterTypes.Single(t => t.Name == "Table");
            var views = filters.FilterTypes.Single(t => t.Name == "View");
            var rule = new OrFilterSet(false);
            var condition = new AndFilterSet();
            condition.SubFilters.Add(new Filter(ObjectPropertyType.ObjectName, PropertyOperatorType.BeginsWith, "tmp"));
            rule.SubFilters.Add(condition);
            filters.SetRule(tables, rule);
            filters.SetIncluded(views, false);

            bound.ApplyNewDifferenceFilter(filters);

            Assert.Equal(1, redrawn);
            // The add-in starts again: a new store reads the links from their file.
            Assert.True(Engine().Get<IController>().TryGetBoundDatabase(m_Connection, out var restarted));
            var kept = restarted.DifferenceFilterSet;
            Assert.False(kept.IsIncluded(kept.FilterTypes.Single(t => t.Name == "View")));
            Assert.True(kept.IsIncluded(kept.FilterTypes.Single(t => t.Name == "Table")));
            var keptRule = kept.GetRule(kept.FilterTypes.Single(t => t.Name == "Table"));
            Assert.False(keptRule.IsInclusionFilter);
            var keptCondition = (Filter)Assert.Single(((AndFilterSet)Assert.Single(keptRule.SubFilters)).SubFilters);
            Assert.Same(ObjectPropertyType.ObjectName, keptCondition.ObjectProperty);
            Assert.Same(PropertyOperatorType.BeginsWith, keptCondition.OperatorType);
            Assert.Equal("tmp", keptCondition.OperatorExpression);
            Assert.Null(kept.GetRule(kept.FilterTypes.Single(t => t.Name == "View")));
        }
    }
}
