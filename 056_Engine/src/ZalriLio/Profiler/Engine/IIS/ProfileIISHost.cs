// Stands in for the IIS profiling host's management library (the IIS profile host service and the
// WebDev server host), hosts that do not run here: the engine finds no host to talk to.
using System;
using ZalriLio.Profiler.Engine;

namespace ZalriLio.IIS.Management
{
	/// <summary>The engine's handle on the IIS profiling host, reached over remoting on its port.</summary>
	public class ProfileIISController : MarshalByRefObject
	{
		private const int Port = 8089;

		public event StatusEventHandler Status;

		public static int GetPort()
		{
			return Port;
		}

		public static ProfileIISController GetIISProfileController()
		{
			throw new InvalidOperationException("The IIS profiling host is not available on port " + Port);
		}

		public void StartProfilingIIS(string userName, ref string parameters, WebApplicationDefinition appDef)
		{
			throw new InvalidOperationException("The IIS profiling host is not available on port " + Port);
		}

		public void StopProfilingIIS()
		{
		}

		public void CloseHost()
		{
		}
	}

	/// <summary>The WebDev server the engine starts a web application in for profiling.</summary>
	public class WebDevHost
	{
		private static readonly WebDevHost instance = new WebDevHost();

		public static WebDevHost GetInstance()
		{
			return instance;
		}

		public void ProfileWebDev(WebApplicationDefinition appDef)
		{
			throw new InvalidOperationException("The WebDev server is not available here");
		}

		public void CloseWebDevServer()
		{
		}
	}
}
