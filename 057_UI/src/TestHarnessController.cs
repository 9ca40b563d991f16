using System;
using System.Diagnostics;

using ZalriLio.Profiler.Engine;

/// <summary>
/// Runs the project's test harness (the client program named in the project, with its
/// parameters) once the profiler has started, and stops it with the profiler. Exited is raised
/// when the harness ends by itself.
/// </summary>
internal sealed class TestHarnessController
{
    private Process mProcess;
    private EventHandler mExited;

    public void AddExited(EventHandler handler)
    {
        mExited += handler;
    }

    /// <summary>
    /// Starts the harness when the current project uses one.
    /// </summary>
    public void Start2()
    {
        Project project = ProfilerState.GetInstance().Project;
        if (project == null || !project.UseTestHarness)
            return;

        mProcess = new Process();
        mProcess.StartInfo = new ProcessStartInfo(project.TestHarnessName, project.TestHarnessParameters);
        mProcess.EnableRaisingEvents = true;
        mProcess.Exited += new EventHandler(OnProcessExited);
        mProcess.Start();
    }

    public void Stop()
    {
        Process process = mProcess;
        mProcess = null;
        if (process != null && !process.HasExited)
            process.Kill();
    }

    private void OnProcessExited(object sender, EventArgs e)
    {
        // A harness stopped by Stop raises nothing.
        if (sender == mProcess && mExited != null)
            mExited(this, e);
    }
}
