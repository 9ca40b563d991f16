/*
 * Opens a source file at a given line in Visual Studio, either by starting devenv.exe from an
 * install directory or by driving a running instance through its DTE automation object. Each
 * VisualStudioLauncher gets all its data in the constructor. Launch hands off to TryLaunch, which
 * picks a path by whether a DTE instance was supplied and turns process, security and COM failures
 * into VisualStudioLaunchException. Launchers order by version and then by instance, so a
 * collection of them can be sorted and checked for equality.
 */
using _DTE = EnvDTE._DTE;
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization;
using System.Text;
using Microsoft.Win32;
using System.Threading;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.ComponentModel;
using C5;
using ZalriLio.Profiler.VSLaunch;

namespace ZalriLio.Profiler.VSLaunch
{
    /// <summary>
    /// Wraps every launch failure, keeping the underlying exception as the inner exception.
    /// </summary>
    [Serializable]
    public class VisualStudioLaunchException : Exception, ISerializable
    {
        internal VisualStudioLaunchException()
        {
        }

        internal VisualStudioLaunchException(string message)
            : base(message)
        {
        }

        internal VisualStudioLaunchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        internal VisualStudioLaunchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

internal class VisualStudioLauncher : IVisualStudioLauncher, IComparable<IVisualStudioLauncher>, IComparable
{
    private readonly int majorVersion;
    private readonly int minorVersion;
    private readonly string displayName;
    private readonly string installDir;
    private readonly string runningObjectName;
    /// <summary>
    /// When this is null, TryLaunch starts a new devenv.exe from installDir and WindowCaption falls
    /// back to runningObjectName.
    /// </summary>
    private readonly _DTE vsInstance;

    internal VisualStudioLauncher(int majorVersion, int minorVersion, string displayName, string installDir, string runningObjectName, _DTE vsInstance)
    {
        this.majorVersion = majorVersion;
        this.minorVersion = minorVersion;
        this.displayName = displayName;
        this.installDir = installDir;
        this.runningObjectName = runningObjectName;
        this.vsInstance = vsInstance;
    }

    public int MajorVersionNumber
    {
        get { return majorVersion; }
    }

    public int MinorVersionNumber
    {
        get { return minorVersion; }
    }

    public string DisplayName
    {
        get { return displayName; }
    }

    public string InstallDirectory
    {
        get { return installDir; }
    }

    public string RunningObjectName
    {
        get { return runningObjectName; }
    }

    public _DTE VSInstance
    {
        get { return vsInstance; }
    }

    /// <summary>
    /// Reading MainWindow through automation can throw COM or structured exceptions. Both are
    /// swallowed here, and the running object name is used instead.
    /// </summary>
    public string WindowCaption
    {
        get
        {
            if (vsInstance == null)
                return runningObjectName;

            Window mainWindow = null;
            try
            {
                mainWindow = (Window)vsInstance.MainWindow;
            }
            catch (COMException)
            {
            }
            catch (SEHException)
            {
            }

            if (mainWindow != null)
                return mainWindow.Caption;
            return runningObjectName;
        }
    }

    /// <summary>
    /// Always throws. The bool return type only lets the catch blocks in TryLaunch write "return
    /// ThrowSecurityFailure(e)".
    /// </summary>
    private static bool ThrowSecurityFailure(Exception e)
    {
        throw new VisualStudioLaunchException(String.Format("Unable to launch Visual Studio because a security exception occurred: {0}", e.Message), e);
    }

    /// <summary>
    /// The first call passes isRetry as false. On the running-instance path, a COMException or
    /// SEHException causes one recursive retry with isRetry true, and that retry returns false
    /// instead of throwing. This way the first call throws a single VisualStudioLaunchException
    /// that carries the original error.
    /// </summary>
    private bool TryLaunch(string sourceFile, int lineNumber, bool isRetry)
    {
        if (vsInstance == null)
        {
            StringBuilder arguments = new StringBuilder();
            arguments.Append("\"");
            arguments.Append(sourceFile);
            arguments.Append('"');
            if (lineNumber >= 0)
            {
                arguments.Append(" /command \"Edit.Goto ");
                arguments.Append(lineNumber);
                arguments.Append('"');
            }

            try
            {
                Process.Start(Path.Combine(installDir, "devenv.exe"), arguments.ToString());
                return true;
            }
            catch (IOException e)
            {
                throw new VisualStudioLaunchException(String.Format("Unable to launch Visual Studio because an I/O error occurred whilst launching the process: {0}", e.Message), e);
            }
            catch (Win32Exception e)
            {
                throw new VisualStudioLaunchException(String.Format("Unable to launch Visual Studio because an operating system error occurred: {0}", e.Message), e);
            }
            catch (SecurityException e)
            {
                return ThrowSecurityFailure(e);
            }
            catch (CryptographicException e)
            {
                return ThrowSecurityFailure(e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new VisualStudioLaunchException(String.Format("Unable to launch Visual Studio because access was denied: {0}", e.Message), e);
            }
        }
        else
        {
            try
            {
                Window window = (Window)vsInstance.OpenFile("{7651A701-06E5-11D1-8EBD-00A0C90F26EA}", sourceFile);
                if (window != null)
                {
                    window.Visible = true;
                    window.Activate();
                    // Formatting with the invariant culture keeps locale-specific digits out of
                    // the command argument.
                    vsInstance.ExecuteCommand("Edit.GoTo", lineNumber.ToString(CultureInfo.InvariantCulture));
                    try
                    {
                        // The one-argument FlashWindow asks for three flashes. A COM failure here
                        // is rethrown on the first attempt, so the outer handler retries the whole
                        // open. On the retry it is ignored.
                        Window mainWindow = (Window)vsInstance.MainWindow;
                        if (mainWindow != null)
                            WindowFlasher.FlashWindow(mainWindow.HWnd);
                    }
                    catch (COMException)
                    {
                        if (!isRetry)
                            throw;
                    }
                    return true;
                }
                // Launch discards this result, so a null window from OpenFile ends the call
                // without an exception.
                return false;
            }
            catch (COMException e)
            {
                if (isRetry)
                    return false;
                // Only the COM path waits before its single retry; the SEH handler below retries
                // at once.
                Thread.Sleep(250);
                if (TryLaunch(sourceFile, lineNumber, true))
                    return true;
                throw new VisualStudioLaunchException(String.Format("Unable to launch Visual Studio due to a COM error (error code: {0:x}):\r\n\r\n{1}", e.ErrorCode, e.Message), e);
            }
            catch (SEHException e)
            {
                if (isRetry)
                    return false;
                if (TryLaunch(sourceFile, lineNumber, true))
                    return true;
                throw new VisualStudioLaunchException(String.Format("Unable to launch Visual Studio due to a generic structured exception:\r\n\r\n{0}", e.Message), e);
            }
        }
    }

    public void Launch(string sourceFile, int lineNumber)
    {
        TryLaunch(sourceFile, lineNumber, false);
    }

    /// <summary>
    /// A null other counts as smaller; this also covers any IVisualStudioLauncher that is not this
    /// class, because the as-cast yields null. Launchers with no running instance sort first and
    /// tie with each other. Otherwise captions are compared under the current UI culture,
    /// case-sensitively.
    /// </summary>
    private int CompareInstances(VisualStudioLauncher other)
    {
        if (other == null)
            return 1;
        if (vsInstance == null && other.VSInstance == null)
            return 0;
        if (vsInstance == null)
            return -1;
        if (other.vsInstance == null)
            return 1;

        string caption = WindowCaption;
        string otherCaption = other.WindowCaption;
        if (caption == null && otherCaption == null)
            return 0;
        if (caption == null)
            return -1;
        if (otherCaption == null)
            return 1;
        return StringComparer.Create(CultureInfo.CurrentUICulture, false).Compare(caption, otherCaption);
    }

    public int CompareTo(IVisualStudioLauncher other)
    {
        if (other == null)
            return 1;
        int result = majorVersion.CompareTo(other.MajorVersionNumber);
        if (result != 0)
            return result;
        result = minorVersion.CompareTo(other.MinorVersionNumber);
        if (result != 0)
            return result;
        // Version 9.0 sorts before 10.0 whatever the instances are; only equal versions reach the
        // instance comparison.
        return CompareInstances(other as VisualStudioLauncher);
    }

    public int CompareTo(object obj)
    {
        // A non-null object that is not an IVisualStudioLauncher makes the cast throw
        // InvalidCastException; null gives 1.
        return CompareTo((IVisualStudioLauncher)obj);
    }

    /// <summary>
    /// Equality depends on the same order as CompareTo; an object that is not a launcher is never
    /// equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        IVisualStudioLauncher other = obj as IVisualStudioLauncher;
        return other != null && CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
        // Only the version numbers are hashed, which stays consistent with Equals because equal
        // launchers share both numbers. For example, 10.1 hashes to 10 ^ 65536 = 65546.
        return majorVersion ^ (minorVersion << 16);
    }
}
