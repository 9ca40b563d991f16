using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Licensing;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace Backend.Tests
{
    public class SourceControl16Tests
    {
        // Answers every call of an interface through one function (name, arguments).
        class Fake<T> : RealProxy
        {
            readonly Func<string, object[], object> m_Answer;
            public readonly List<object[]> Args = new List<object[]>();
            public Fake(Func<string, object[], object> answer = null) : base(typeof(T)) { m_Answer = answer ?? ((n, a) => null); }
            public T Object => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args.ToArray();
                Args.Add(args);
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                var result = m_Answer(call.MethodName, args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        class Licensing : ILicensingClientProxy
        {
            public LicenseInfo GetLicense() => new LicenseInfo(false, false, false, "Not licensed");
            public void ShowManagementUi() { }
        }

        [Fact]
        public void Main_pane_header_and_tabbed_content_take_the_start_on_no_tab_and_an_unlicensed_click_to_the_licence_tab()
        {
            var tabs = new TabSelector();
            var events = new Fake<IEventAggregator>();
            var checker = new LicenseChecker(new CachingLicenseProvider(new LicenseProvider(new Licensing()), new TimeBasedInterval()), new LicenseInfoEqualityComparer());
            checker.LicenseUpdated += new LicenseChangedHandler(tabs, events.Object).HandleLicenseChanged;

            // The pane itself can't be made under Mono (its hint bubbles call user32): its header and
            // tabbed content are started here in its order.
            using (var form = new Form())
            {
                var header = new HeaderBarControl();
                var content = new TabbedContentControl();
                header.Initialize(null, null, null, checker, tabs, new TabButtonStyler(), null, null);
                content.Initialize(events.Object, new Fake<IUpdatesChecker>().Object, new Fake<IWinFormsTabFactory>((name, args) => new Panel()).Object, tabs, false);
                form.Controls.Add(content);
                form.Controls.Add(header);
                form.Show();

                tabs.HideTab(Tab.ObjectLocks);
                tabs.SelectTab(Tab.Nothing);
                checker.CheckLicense(canChangeState: false);

                header.Controls[0].Controls[0].Controls.OfType<Button>().Single(b => b.Name == "m_CommitButton").PerformClick();
                Assert.Equal(Tab.LicenseMessage, tabs.GetCurrentlySelectedTab());
                Assert.Contains(events.Args, a => Equals(a[0], Tab.Commit));
                Assert.False(((LicenseChangedEvent)events.Args.Last()[0]).LicenseInfo.IsCurrentlyLicensed);
            }
        }
    }
}
