/*
 * Opens help for a control. A compiled help file beside the executable is used when it exists;
 * otherwise a help web page is opened in the default browser, falling back to starting Internet
 * Explorer directly. Both the file path and the page path are derived once from the executing
 * assembly's title and major version and cached in static fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal sealed class HelpLauncher
{
    private static string s_HelpUrl = null;
    private static string s_HelpFile = null;

    [DllImport("hhctrl.ocx")]
    private static extern int HtmlHelp(int hwndCaller, string pszFile, int uCommand, int dwData);

    private static string GetHelpUrl()
    {
        // The result is cached even when it is empty, because string.Empty is not null, and any
        // reflection failure leaves it empty. Example: title "My Tool" and version 3.1 give
        // help/MyTool/help_3.aspx.
        if (HelpLauncher.s_HelpUrl == null)
        {
            string topicAliasFormat = string.Empty;
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string helpFileName = GetHelpOwner(assembly);
                string majorVersion = GetMajorVersion(assembly);

                topicAliasFormat = string.Format("help/{0}/help_{1}.aspx", helpFileName, majorVersion);
            }
            catch
            {
            }
            HelpLauncher.s_HelpUrl = topicAliasFormat;
        }
        return HelpLauncher.s_HelpUrl;
    }

    private static string GetHelpFile()
    {
        if (HelpLauncher.s_HelpFile == null)
        {
            string file = string.Empty;
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                file = GetHelpOwner(assembly) + ".CHM";
            }
            catch
            {
            }
            // If the title lookup failed, file is empty and the combined path is the startup
            // folder itself. File.Exists in ShowHelp reports that as absent, so web help is used.
            HelpLauncher.s_HelpFile = Path.Combine(Application.StartupPath, file);
        }
        return HelpLauncher.s_HelpFile;
    }

    private static string GetHelpOwner(Assembly assembly)
    {
        string title = string.Empty;
        object[] customAttributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
        if (customAttributes.Length > 0)
        {
            AssemblyTitleAttribute attribute = customAttributes[0] as AssemblyTitleAttribute;
            if (attribute != null)
            {
                title = attribute.Title;
                if (title != null)
                {
                    title = title.Replace(" ", "");
                }
            }
        }
        return title;
    }
    private static string GetMajorVersion(Assembly assembly)
    {
        string version = string.Empty;
        version = assembly.GetName().Version.Major.ToString();
        return version;
    }

    private static void ShowHelpHtml(long helpTopicId)
    {
        string url = String.Format("http://help.northwind.example/{0}?lang=en", GetHelpUrl());
        long topicIdStart = helpTopicId;
        // A topic id of -1 means no topic, and the page is opened without a topic parameter;
        // otherwise the id is cast to int and appended.
        if (topicIdStart != -1)
        {
            url = String.Format("{0}&topic={1}", url, ((int)helpTopicId).ToString());
        }

        try
        {

            Process.Start(url);
        }
        catch (Win32Exception )
        {
            // Process.Start on a URL relies on the shell's default browser. When that fails with
            // Win32Exception, the browser executable is started directly with its own folder as
            // working directory.
            try
            {
                Process.Start(new ProcessStartInfo(GetInternetExplorerPath(), url) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(GetInternetExplorerPath()) });
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Unable to display Help: {0}\n{1}", url, ex));
            }
        }
    }

    private static string GetInternetExplorerPath()
    {
        try
        {
            // If ProgramFiles is unset, Path.Combine throws on the null and the fixed default path
            // is returned instead.
            return Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles"), "Internet Explorer\\iexplore.exe");
        }
        catch
        {
            return "C:\\Program Files\\Internet Explorer\\iexplore.exe";
        }
    }

    private static void ShowChm(Control parent, long helpTopicId)
    {
        string chmFile = GetHelpFile();
        // The help file path is resolved before the null check, so a call with no parent still
        // fills the cache first.
        if (parent == null)
        {
            throw new ApplicationException("No parent defined for CHM");
        }
        else
        {
            if (helpTopicId == -1)
            {
                Help.ShowHelp(parent, chmFile);
            }
            else
            {
                HtmlHelp(parent.Handle.ToInt32(), chmFile, 15, (int)helpTopicId);
            }
        }
    }

    public static void ShowHelp(Control parent, long helpTopicId)
    {
        if (File.Exists(GetHelpFile()))
        {
            ShowChm(parent, helpTopicId);
        }
        else
        {
            ShowHelpHtml(helpTopicId);
        }
    }
}
