using System;
using System.Threading;
using System.Windows.Forms;
using Ninject.Activation.Strategies;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Licensing;
using ZalriLio.SQLSourceControl.CommonUI.Menus;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Logging;

namespace Backend.Tests
{
    public class SourceControlDisabledStartTests
    {
        [Fact]
        public void The_disabled_start_shows_the_multiple_instance_pane_reports_no_licence_and_offers_no_object_explorer_command()
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var studio = new Form())
                    {
                        // As DependencyInjectionSetup composes a second studio instance: the thread
                        // module, then the disabled module with the multiple-instance pane. The
                        // background error reporter (SqlSourceControlModule's, out) and the studio's
                        // main window (the host's module) are bound here.
                        CompositionRoot.Reset();
                        CompositionRoot.AddComponent<IActivationStrategy, InitializationActivationStrategy>();
                        CompositionRoot.LoadModules(new ThreadManagementModule(), new InlineModule("host", m =>
                        {
                            m.Bind<IBackgroundErrorReporter>().ToConstant(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlDisabledStartTests>()));
                            m.Bind<IWin32Window>().ToConstant(studio);
                        }));
                        CompositionRoot.LoadModules(new SscDisabledModule<MultipleInstanceMainPaneControl>());

                        using (var pane = ServiceLocator.Get<PaneControlBase>())
                            Assert.IsType<MultipleInstanceMainPaneControl>(pane);
                        Assert.False(ServiceLocator.Get<ILicenseStateTracker>().IsCurrentlyLicensed);
                        Assert.Empty(ServiceLocator.Get<IObjectExplorerMenuCommandProvider>().GetCommands());
                    }
                }
                catch (Exception ex) { error = ex; }
                finally { CompositionRoot.Reset(); }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the test thread did not finish");
            if (error != null)
                throw new Exception("on the UI thread: " + error, error);
        }
    }
}
