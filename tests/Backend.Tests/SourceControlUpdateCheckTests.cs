using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.Update.Client;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Client.WinForms;

namespace Backend.Tests
{
    public class SourceControlUpdateCheckTests
    {
        // Answers every call of an interface through one function (name, arguments).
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

        static T Quiet<T>() => new Fake<T>((name, args) => null).Object;

        [Fact]
        public void Automatic_update_check_runs_once_in_two_days_with_the_licence_serial_and_a_check_the_user_asks_for_always_runs()
        {
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new InlineModule("options", m =>
                m.Bind<IUIOptions>().ToConstant(new Fake<IUIOptions>((name, args) => name == "get_UpdateChannel" ? "Default" : null).Object)));
            var checks = new List<string>();
            var service = new Fake<IUpdateService>((name, args) =>
            {
                if (name == "BeginCheckForUpdates")
                {
                    checks.Add(args[0] + ((bool)args[1] ? " automatic" : " asked"));
                    ((AsyncCallback)args[3])(null);
                }
                return name == "EndCheckForUpdates" ? new IUpdate[0] : null;
            }).Object;
            var facade = new UpdateFacade(new Version(1, 0), service, Quiet<IUpdateInstaller>(), Quiet<IChannelSetting>(), Quiet<IUpdateVisibilitySetting>(), Quiet<IUpdateLogger>());
            var licences = new Fake<ICachingLicenseProvider>((name, args) => new LicenseInfo(true, false, false, "Not licensed", "S-100")).Object;

            using (var control = new UpdatesControl())
            {
                control.Initialize(facade);
                var checker = new UpdatesChecker(control, licences);
                checker.CheckForUpdates();
                checker.CheckForUpdates();
                checker.CheckForUpdates(userInitiatedCheck: true);
            }

            Assert.Equal(new[] { "S-100 automatic", "S-100 asked" }, checks);
        }
    }
}
