using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ZalriLio.Profiler.Engine.IIS
{
	/// <summary>
	/// Works with the local IIS: its sites, application pools and the account ASP.NET runs under.
	/// Each IIS version has its own implementation; GetInstance picks it.
	/// </summary>
	public abstract class IISUtilities
	{
		/// <summary>The implementation for an IIS version. IIS 7 is managed through appcmd.exe.</summary>
		public static IISUtilities GetInstance(IISVersion version)
		{
			if (version == IISVersion.IIS7)
				return new AppCmdIISUtilities();
			throw new IISException("Managing " + version + " is not supported");
		}

		/// <summary>The IIS installation folder (inetsrv under the system folder).</summary>
		internal static string GetInetSrvPath()
		{
			return Path.Combine(Environment.SystemDirectory, "inetsrv");
		}

		/// <summary>
		/// Waits until something accepts connections on a local port; throws PortTimeoutException
		/// when nothing does within the timeout (milliseconds).
		/// </summary>
		internal static void WaitForPort(int port, int timeout)
		{
			DateTime giveUpAt = DateTime.Now.AddMilliseconds(timeout);
			while (true)
			{
				try
				{
					using (TcpClient client = new TcpClient())
					{
						client.Connect("localhost", port);
						return;
					}
				}
				catch (SocketException)
				{
					if (DateTime.Now >= giveUpAt)
						throw new PortTimeoutException(string.Format("Nothing answered on port {0} within {1} ms", port, timeout));
					Thread.Sleep(100);
				}
			}
		}

		internal abstract void StartSite(Site site, bool start);

		internal abstract void StartApplicationPool(string appPoolName, bool start);

		public abstract void GetASPUserNameAndPassword(out AppPoolIdentityType type, out string userName, out string password, FrameworkVersion version, bool getPassword, string url);

		internal abstract List<Site> GetSites();

		/// <summary>
		/// The framework version ASP.NET runs on by default here: the runtime's own (2.0 or later
		/// is Two, three when it is 3.x).
		/// </summary>
		public FrameworkVersion GetFrameworkVersion()
		{
			return Environment.Version.Major >= 2 ? FrameworkVersion.Two : FrameworkVersion.OnePointOne;
		}

		internal abstract AppPoolInfo GetApplicationPool(string url);

		internal abstract bool GetIISinx64(string url);

		/// <summary>
		/// The site serving a URL: the one with a binding for the URL's scheme and port whose host
		/// name is the URL's host or empty (any host); null when no site serves it.
		/// </summary>
		internal Site GetSiteForUrl(string url)
		{
			Uri uri = new Uri(url);
			Site anyHostSite = null;
			foreach (Site site in GetSites())
			{
				foreach (SiteBinding binding in site.Bindings)
				{
					if (!string.Equals(binding.Protocol, uri.Scheme, StringComparison.OrdinalIgnoreCase) || binding.Port != uri.Port)
						continue;
					if (string.Equals(binding.HostName, uri.Host, StringComparison.OrdinalIgnoreCase))
						return site;
					if (binding.HostName.Length == 0 && anyHostSite == null)
						anyHostSite = site;
				}
			}
			return anyHostSite;
		}
	}

	/// <summary>One binding of a site: protocol, IP address ("*" for all), port and host name.</summary>
	public sealed class SiteBinding
	{
		public string Protocol = string.Empty;
		public string IpAddress = string.Empty;
		public int Port;
		public string HostName = string.Empty;
	}

	/// <summary>An IIS web site and whether it is running.</summary>
	public sealed class Site
	{
		private readonly string name;
		private readonly List<SiteBinding> bindings;
		private readonly bool started;
		private readonly IISUtilities owner;

		internal Site(string name, List<SiteBinding> bindings, bool started, IISUtilities owner)
		{
			this.name = name;
			this.bindings = bindings;
			this.started = started;
			this.owner = owner;
		}

		public string Name
		{
			get { return name; }
		}

		public List<SiteBinding> Bindings
		{
			get { return bindings; }
		}

		public bool Started
		{
			get { return started; }
		}

		internal void Start(bool start)
		{
			owner.StartSite(this, start);
		}
	}

	/// <summary>An IIS application pool and whether it is running.</summary>
	public sealed class AppPoolInfo
	{
		private readonly string name;
		private readonly bool started;
		private readonly IISUtilities owner;

		internal AppPoolInfo(string name, bool started, IISUtilities owner)
		{
			this.name = name;
			this.started = started;
			this.owner = owner;
		}

		public string Name
		{
			get { return name; }
		}

		public bool Started
		{
			get { return started; }
		}

		internal void Start(bool start)
		{
			owner.StartApplicationPool(name, start);
		}
	}

	/// <summary>An IIS application: its virtual path, the site it is in and its pool.</summary>
	public sealed class Application
	{
		private readonly string path;
		private readonly Site site;
		private readonly AppPoolInfo appPool;

		internal Application(string path, Site site, AppPoolInfo appPool)
		{
			this.path = path;
			this.site = site;
			this.appPool = appPool;
		}

		public string Path
		{
			get { return path; }
		}

		public Site Site
		{
			get { return site; }
		}

		public AppPoolInfo AppPool
		{
			get { return appPool; }
		}
	}
}
