// Stands in for the profiler's data-transfer assembly: the engine's end of the pipe over which the
// native profiler core, loaded into the profiled process, connects, takes its parameters and
// commands and sends its results. The core is a host that does not run here (no process ever
// connects), so the server waits without a connection, a command reaches nobody, and a request
// for results fails as the core reports a process that never loaded .NET.
using System;

namespace ZalriLio.Profiler.Transfer
{
	/// <summary>The settings the core reads when it connects.</summary>
	public class PipeParameters
	{
		public ApplicationTypes ApplicationType { get; set; }
		public string ApplicationFileName { get; set; }
		public int MethodsToProfileType { get; set; }
		public string MethodsToProfileFilter { get; set; }
		public bool ProfilingEnabled { get; set; }
		public ProfilerType Type { get; set; }
		public string ProfilerStartDirectory { get; set; }
		public LicenseType LicenseType { get; set; }
		public string PathToPDBs { get; set; }
	}

	/// <summary>The profiled process as the core describes it.</summary>
	public class ProcessInfo
	{
		public int ProcessId { get; set; }
		public Version RuntimeVersion { get; set; }
	}

	public class ProcessConnectedEventArgs : EventArgs
	{
		public ProcessInfo ProcessInfo { get; set; }
	}

	public class RuntimeLoadedEventArgs : EventArgs
	{
		public ProcessInfo ProcessInfo { get; set; }
	}

	public class LogMessageEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public enum PipeHandlerErrors
	{
		PipeException,
		Closed,
		InsufficientMemory,
		ResultsCorrupt,
		NoDotNetContent,
		Busy
	}

	public class PipeHandlerException : Exception
	{
		public PipeHandlerException(PipeHandlerErrors error, string message) : base(message)
		{
			Error = error;
		}

		public PipeHandlerErrors Error { get; private set; }
	}

	public class PipeServer
	{
		private readonly PipeParameters parameters = new PipeParameters();
		private readonly ProcessInfo processInfo = new ProcessInfo { RuntimeVersion = new Version() };
		private bool listening;
		private bool connected;

		public event EventHandler ApplicationClosed;
		public event EventHandler ProcessConnected;
		public event EventHandler RuntimeLoaded;
		public event EventHandler ProcessClosing;
		public event EventHandler LogMessageCreated;
		public event EventHandler SnapshotReady;
		public event EventHandler<System.IO.ErrorEventArgs> TransferError;

		public PipeParameters Parameters { get { return parameters; } }
		public ProcessInfo ProcessInfo { get { return processInfo; } }
		public DateTime ProfilingStartTime { get; private set; }
		public DateTime ProfilingDataSent { get; private set; }

		/// <summary>Opens the engine's end and waits for the core.</summary>
		public void Start()
		{
			listening = true;
			ProfilingStartTime = DateTime.Now;
			Log("Waiting for the profiler core to connect");
		}

		public void Stop()
		{
			listening = false;
			connected = false;
		}

		public void EnableProfiler() { Send("enable"); }
		public void DisableProfiler() { Send("disable"); }
		public void ResetProfiler() { Send("reset"); }
		public void ForceGC() { Send("forcegc"); }

		/// <summary>The results the core holds; onlyIfFinished waits for the process to end.</summary>
		public byte[] GetRawState(bool onlyIfFinished)
		{
			RequireCore();
			ProfilingDataSent = DateTime.Now;
			return new byte[0];
		}

		private void Send(string command)
		{
			if (connected)
			{
				Log("Sent " + command);
			}
			else
			{
				Log("No profiler core connected: " + command + " not sent");
			}
		}

		private void RequireCore()
		{
			if (!listening)
				throw new PipeHandlerException(PipeHandlerErrors.Closed, "The pipe is closed");
			if (!connected)
				throw new PipeHandlerException(PipeHandlerErrors.NoDotNetContent, "No profiler core has connected: the process has not loaded .NET under the profiler");
		}

		private void Log(string message)
		{
			if (LogMessageCreated != null)
				LogMessageCreated(this, new LogMessageEventArgs { Message = message });
		}
	}
}
