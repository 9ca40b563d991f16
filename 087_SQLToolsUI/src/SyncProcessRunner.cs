/*
 * Runs an external executable in a hidden window with a project file and the sync switch, and
 * reports its exit code through an event. Start must be called first, because OutputStream needs
 * the process and IsRunning reads the flag that Start sets. Standard output is redirected for the
 * caller to read through OutputStream, while standard error is read asynchronously from Start
 * onward.
 */
using System;
using System.Diagnostics;
using System.IO;

internal class SyncProcessRunner
{
    private bool m_IsRunning;
    private Process m_process;
    private ProcessStartInfo m_startInfo;     

    public delegate void ProcessExitedHandler(int exitCode);

    public event ProcessExitedHandler ProcessExited;

    public StreamReader OutputStream
    {
        get
        {
            if (m_process == null)
            {
                throw new InvalidOperationException("Execute must be called before retrieving the OutputStream");
            }
            return m_process.StandardOutput;
        }
    }

    public bool IsRunning
    {
        get
        {
            // Before Start the flag is false, so the && returns false without touching the null
            // process.
            return (m_IsRunning && !m_process.HasExited);
        }
    }

    public string BuildArguments(string projectFilename)
    {
        // For "a.proj" this yields /project:"a.proj" /sync.
        return string.Format(
            "/project:\"{0}\" /sync"
            , projectFilename);
    }

    public void Start(string pathToExe, string projectFilename)
    {
        // On a second Start, unhooks and disposes the previous process so its exit no longer
        // raises ProcessExited.
        if (this.m_process != null)
        {
            this.m_process.Exited -= new EventHandler(ProcessHasExited);
            this.m_process.Dispose();
        }
        this.m_process = new Process();
        this.m_startInfo = new ProcessStartInfo();
        this.m_startInfo.FileName = pathToExe; 
        this.m_startInfo.UseShellExecute = false;
        this.m_startInfo.RedirectStandardOutput = true;
        this.m_startInfo.RedirectStandardError = true;
        this.m_startInfo.CreateNoWindow = true;

        this.m_startInfo.Arguments = BuildArguments(projectFilename);
    
        // Exited only fires when EnableRaisingEvents is true, so this must be set before the
        // process starts.
        this.m_process.EnableRaisingEvents = true;
        this.m_process.Exited += new EventHandler(ProcessHasExited);
 
        this.m_process.StartInfo = m_startInfo;
        this.m_process.Start();
        this.m_process.BeginErrorReadLine();
        this.m_IsRunning = true;
    }

    public void Stop()
    {
        if (m_process != null && !m_process.HasExited)
        {
            m_process.Kill();
        }
    }

    private void ProcessHasExited(object sender, System.EventArgs e)
    {
        if (ProcessExited != null)
        {
            // The Process class raises Exited on a thread-pool thread unless a SynchronizingObject
            // is set, so handlers that touch UI need to marshal.
            ProcessExited(this.m_process.ExitCode);
        }
    }
    
}
