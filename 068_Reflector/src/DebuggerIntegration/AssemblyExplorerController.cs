/*
 * Opens the assembly explorer tool window inside the IDE, creating it on first use and re-showing
 * it on later calls. The constructor subscribes to the engine's assemblies-refreshed event. That
 * event is forwarded to the explorer control only after the window exists. Run goes through
 * EnsureToolWindow, which sets m_Window and m_ExplorerWindow together and hands the engine and
 * definition jumper to the hosted control.
 */
using System;
using System.Drawing;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using ZalriLio.Reflector.Addin.Engine;
using ZalriLio.Reflector.Addin.Gui;
using UsageReporting;
using LoggingSupport;
using App.Resources;
using log4net;

namespace DebuggerIntegration
{
    internal class AssemblyExplorerController : IIntegrationCommand
    {
        private static readonly ILog s_Logger = LogService2.GetLogger((string)StringTable2.TextAt149008Len104());

        private readonly IEngine m_Engine;
        private readonly IDefinitionJumper m_DefinitionJumper;
        private readonly DTE2 m_Dte;
        private readonly AddIn m_AddIn;
        private Window2 m_Window;
        private IAssemblyExplorerWindow m_ExplorerWindow;

        public AssemblyExplorerController(DTE2 dte, IEngine engine, AddIn addIn, IDefinitionJumper definitionJumper)
        {
            m_Dte = dte;
            m_DefinitionJumper = definitionJumper;
            m_AddIn = addIn;
            m_Engine = engine;
            // The subscription lasts for the life of this object and is registered before any
            // window exists.
            m_Engine.AddAssembliesRefreshedHandler(new EventHandler(OnAssembliesRefreshed));
        }

        private void OnAssembliesRefreshed(object sender, EventArgs e)
        {
            // m_ExplorerWindow is null until the first Run, so refreshes that arrive before then
            // are dropped rather than queued.
            if (m_ExplorerWindow != null)
            {
                m_ExplorerWindow.RefreshAssemblies();
            }
        }

        public CommandState Status
        {
            // The command does not depend on a selection or service, so it is always offered.
            get { return CommandState.Enabled; }
        }

        public void Run()
        {
            EnsureToolWindow();
            // Hiding and then showing again makes the window visible even if the user had closed
            // it, before Activate gives it focus.
            m_Window.Visible = false;
            m_Window.Visible = true;
            m_Window.Activate();
        }

        private void EnsureToolWindow()
        {
            // m_Window doubles as the created flag, so the window and its control are built only
            // once.
            if (m_Window != null)
            {
                return;
            }
            Type windowType = typeof(AssemblyExplorerWindow);
            Windows2 windows = (Windows2)m_Dte.Windows;
            object control = null;
            // CreateToolWindow2 loads the control type from this assembly's path and full name,
            // and returns the hosted instance through the ref argument used below.
            m_Window = (Window2)windows.CreateToolWindow2(m_AddIn, windowType.Assembly.Location, windowType.FullName, Messages.AssemblyExplorerCaption(), (string)StringTable2.TextAt152106Len76(), ref control);
            using (Bitmap tabPicture = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream((string)StringTable2.TextAt151004Len108())))
            {
                IntPtr tabPictureHandle = tabPicture.GetHbitmap();
                try
                {
                    // The int form of the bitmap handle is tried first, and on ArgumentException
                    // the IntPtr form is passed instead.
                    m_Window.SetTabPicture(tabPictureHandle.ToInt32());
                }
                catch (ArgumentException)
                {
                    m_Window.SetTabPicture(tabPictureHandle);
                }
            }
            m_ExplorerWindow = (IAssemblyExplorerWindow)control;
            m_ExplorerWindow.InjectStuff(m_Engine, m_DefinitionJumper);
        }
    }
}
