using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Licensing;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace Backend.Tests
{
    public class SourceControlSetupTabAndUnlicensedPaneTests
    {
        // Answers every call of an interface through one function (name, arguments: out slots filled in place).
        class Fake<T> : RealProxy
        {
            readonly Func<string, object[], object> m_Answer;
            public readonly List<string> Calls = new List<string>();
            public readonly List<object[]> Args = new List<object[]>();
            public Fake(Func<string, object[], object> answer) : base(typeof(T)) { m_Answer = answer; }
            public T Object => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args.ToArray();
                Calls.Add(call.MethodName);
                Args.Add(args);
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                var result = m_Answer(call.MethodName, args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void Setup_tab_gets_the_link_of_the_database_selected_in_the_object_explorer_and_none_when_nothing_is_selected()
        {
            var salesId = new DatabaseId("Server=.;Database=Sales", ".", "Sales");
            var connection = new Fake<IDatabaseConnection>((name, args) => name == "get_DatabaseId" ? salesId : null).Object;
            var link = new Fake<IMigrationsLinkedDatabaseDetails>((name, args) => null).Object;
            IDatabaseConnection selected = connection;
            var view = new Fake<IView>((name, args) =>
            {
                args[0] = selected;
                return selected != null;
            });
            var controller = new Fake<IController>((name, args) =>
            {
                var linked = name == "TryGetLinkedDatabase" && Equals(args[0], salesId);
                args[1] = linked ? link : null;
                return linked;
            });
            var getter = new CurrentLinkedDatabaseDetailsGetter(new DatabaseViewController(controller.Object, view.Object));

            Assert.True(getter.TryGetCurrentLinkedDatabase(out var found));
            Assert.Same(link, found);

            selected = null;
            Assert.False(getter.TryGetCurrentLinkedDatabase(out found));
            Assert.Null(found);
            Assert.Single(controller.Calls);
        }

        class Licensing : ILicensingClientProxy
        {
            public int Asked;
            public LicenseInfo GetLicense() { Asked++; return new LicenseInfo(false, false, false, "Not licensed"); }
            public void ShowManagementUi() { }
        }

        [Fact]
        public void Unlicensed_pane_puts_every_tab_button_out_of_use_at_the_first_tab_click_not_at_start_and_only_once()
        {
            var licensing = new Licensing();
            var provider = new CachingLicenseProvider(new LicenseProvider(licensing), new TimeBasedInterval());
            var checker = new LicenseChecker(provider, new LicenseInfoEqualityComparer());
            var tabs = new TabSelector();
            var events = new Fake<IEventAggregator>((name, args) => null);
            checker.LicenseUpdated += new LicenseChangedHandler(tabs, events.Object).HandleLicenseChanged;

            using (var form = new Form())
            {
                var header = new TabHeaderControl();
                header.Initialize(tabs, new TabButtonStyler(), checker);
                form.Controls.Add(header);
                form.Show();
                var buttons = header.Controls[0].Controls.OfType<Button>().ToList();

                // The main pane's start: no tab, and a check that fills the cache and changes nothing.
                tabs.SelectTab(Tab.Nothing);
                checker.CheckLicense(canChangeState: false);
                Assert.Equal(Tab.Nothing, tabs.GetCurrentlySelectedTab());
                Assert.DoesNotContain(buttons, b => Equals(b.Tag, "Selected") || Equals(b.Tag, "Disabled"));

                var commit = buttons.Single(b => b.Name == "m_CommitButton");
                commit.PerformClick();
                Assert.Equal(Tab.LicenseMessage, tabs.GetCurrentlySelectedTab());
                Assert.All(buttons, b => Assert.Equal("Disabled", b.Tag));

                commit.PerformClick();
                Assert.Equal(Tab.LicenseMessage, tabs.GetCurrentlySelectedTab());
                Assert.Equal("Disabled", commit.Tag);
            }

            Assert.Equal(1, licensing.Asked);
            Assert.False(((LicenseChangedEvent)events.Args.Single()[0]).LicenseInfo.IsCurrentlyLicensed);
        }
    }
}
