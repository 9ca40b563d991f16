using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using ZalriLio.Profiler.Engine;
using ProfilerType = ZalriLio.Profiler.Engine.ProfilerType;

/// <summary>
/// The wizard's members that its handlers call and that were in no file: the application type
/// code, the pages that follow it, the IIS and port checks, the browse buttons, and the project
/// written back from the pages (the reverse of LoadProject).
/// </summary>
internal sealed partial class ProjectWizardForm
{
    // 0 desktop, 1 IIS, 2 development server, 3 Windows service, 4 COM+.
    private int m_ApplicationType;

    private void OnButtonEditClick(object sender, ButtonPressedEventArgs e)
    {
        string tag = e.Button.Tag as string;
        if (tag == "Refresh")
        {
            RefreshApplicationList();
        }
        else if (tag == "Browse")
        {
            if (sender == m_PathToWebDevWebApplication)
                BrowseWebDevApplication();
            else if (m_DesktopApp.Checked)
                BrowseExecutable();
        }
    }

    /// <summary>
    /// Entering a details page fills its list for the application type chosen.
    /// </summary>
    private void LoadApplicationPage()
    {
        RefreshApplicationList();
    }

    /// <summary>
    /// Only the details page of the chosen application type is enabled.
    /// </summary>
    private void UpdatePages()
    {
        pageApplicationDetails.Enabled = m_ApplicationType == 0 || m_ApplicationType == 3 || m_ApplicationType == 4;
        pageIISDetails.Enabled = m_ApplicationType == 1;
        pageWebDevDetails.Enabled = m_ApplicationType == 2;
    }

    /// <summary>
    /// Checks the port of the type given (1 the IIS profiling port while it is in use, 2 the
    /// development server's); the other types have no port, and Finish is enabled.
    /// </summary>
    private bool ValidatePortForApplicationType(int applicationType)
    {
        if (applicationType == 1 && m_IISProfilePort.Enabled)
            return ValidatePort(m_IISProfilePort.Text);
        if (applicationType == 2)
            return ValidatePort(m_WebDevPort.Text);
        Wizard.FinishButtonEnabled = true;
        return true;
    }

    private bool ValidateIISApplication()
    {
        if (m_PathToIISWebApplication.Text.Length == 0)
        {
            MessageBox.Show("No web application chosen. Please enter the URL of the web application that you want to profile.", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        return ValidatePortForApplicationType(1);
    }

    private void SaveProject()
    {
        switch (m_ApplicationType)
        {
            case 1:
                WebApplicationDefinition iis = new WebApplicationDefinition(WebApplicationHostType.IIS);
                iis.BrowseURL = m_PathToIISWebApplication.Text;
                iis.IISVersion = m_IISVersion;
                iis.ProfileInNewWP = m_ProfileInNewWorkerProcess.Checked;
                int newPort;
                if (int.TryParse(m_IISProfilePort.Text, out newPort))
                    iis.NewPort = newPort;
                iis.FrameworkVersion = GetSelectedFrameworkVersion();
                if (m_ManualCredentials)
                {
                    iis.ASPUsername = m_ASPUsername.Text;
                    iis.ASPPassword = m_ASPPassword.Text;
                }
                m_Project.ApplicationDefinition = iis;
                break;
            case 2:
                WebApplicationDefinition webDev = new WebApplicationDefinition(WebApplicationHostType.WebDev);
                webDev.DiskPath = m_PathToWebDevWebApplication.Text;
                webDev.VirtualDirectory = m_WebDevVPath.Text;
                webDev.BrowseURL = "http://localhost:" + m_WebDevPort.Text + m_WebDevVPath.Text;
                m_Project.ApplicationDefinition = webDev;
                break;
            case 3:
                ServiceApplicationDefinition service = new ServiceApplicationDefinition();
                service.ServiceName = m_Executable.Text;
                service.Arguments = m_ServiceArguments.Text;
                m_Project.ApplicationDefinition = service;
                break;
            case 4:
                m_Project.ApplicationDefinition = new COMPlusApplicationDefinition(m_Executable.Text);
                m_Project.TestHarnessName = m_ComPlusClient.Text;
                m_Project.TestHarnessParameters = m_ComPlusClientArgs.Text;
                m_Project.UseTestHarness = m_ComPlusClient.Text.Length > 0;
                break;
            default:
                m_Project.ApplicationDefinition = new Win32ApplicationDefinition(m_Executable.Text, m_Arguments.Text, m_WorkingDirectory.Text);
                break;
        }

        if (m_ProfileMemory.Checked)
            m_Project.ProfilerType = ProfilerType.Memory;
        else if (m_ProfilerPerformanceFast.Checked)
            m_Project.ProfilerType = ProfilerType.PerformanceFast;
        else
            m_Project.ProfilerType = ProfilerType.Performance;

        if (m_MethodFilter_AllDebug.Checked)
            m_Project.MethodsToProfile = MethodsToProfile.AllDebug;
        else if (m_MethodFilter_Custom.Checked)
            m_Project.MethodsToProfile = m_IncludeNamespaces ? MethodsToProfile.CustomInclude : MethodsToProfile.CustomExclude;
        else
            m_Project.MethodsToProfile = MethodsToProfile.All;
        m_Project.NamespacesToInclude = m_NamespacesToInclude;
        m_Project.NamespacesToExclude = m_NamespacesToExclude;
    }
}

/// <summary>The wizard pages' help topics.</summary>
internal enum HelpTopic
{
    WizardProfilerType,
    WizardApplicationType,
    WizardApplicationDetails,
    WizardWebApplication
}

/// <summary>
/// The IIS version installed on this machine, read from the registry key IIS setup writes;
/// Unknown where there is none.
/// </summary>
internal static class IISVersionChecker
{
    public static IISVersion IISVersion
    {
        get
        {
            object major = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\InetStp", "MajorVersion", null);
            if (!(major is int))
                return IISVersion.Unknown;
            switch ((int)major)
            {
                case 5: return IISVersion.IIS5;
                case 6: return IISVersion.IIS6;
                default: return (int)major > 6 ? IISVersion.IIS7 : IISVersion.Unknown;
            }
        }
    }
}

/// <summary>The development web server that ships with the .NET Framework.</summary>
internal static class WebDevUtilities
{
    /// <summary>Its path; throws FileNotFoundException where it isn't installed.</summary>
    public static string GetPathToWebDev()
    {
        string path = Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "WebDev.WebServer.exe");
        if (!File.Exists(path))
            throw new FileNotFoundException("The development web server is not installed", path);
        return path;
    }
}
