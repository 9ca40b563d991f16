using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.IIS;

/// <summary>IIS utilities working through the appcmd.exe tool</summary>
internal class AppCmdIISUtilities : IISUtilities
{
	private static string AppCmdPath
	{
		get
		{
			// The path is checked on every access, so a missing appcmd.exe shows up as an
			// IISException at the call rather than a Win32 error from Process.Start.
			string path = Path.Combine(IISUtilities.GetInetSrvPath(), "appcmd.exe");
			if (!File.Exists(path))
				throw new IISException("Couldn't locate appcmd.exe executable");
			return path;
		}
	}

	private static string EscapeQuotes(string value)
	{
		if (value == null)
			return value;
		// Embedded quotes are backslash-escaped so a name with a quote cannot end the quoted
		// argument early.
		return value.Replace("\"", "\\\"");
	}

	internal override void StartSite(Site site, bool start)
	{
		Logger.WriteLine("ENGINE - {0} site \"{1}\"", new object[] { start ? "Starting" : "Stopping", site.Name });
		ProcessStartInfo startInfo = new ProcessStartInfo();
		startInfo.FileName = AppCmdPath;
		startInfo.Arguments = string.Format("{0} site \"{1}\"", start ? "start" : "stop", EscapeQuotes(site.Name));
		startInfo.CreateNoWindow = true;
		startInfo.UseShellExecute = false;
		Process process = Process.Start(startInfo);
		// Standard output is not redirected here, so waiting for exit cannot block on a full pipe.
		// After 10 seconds the process is killed and the call fails.
		if (!process.WaitForExit(10000))
		{
			process.Kill();
			throw new IISException("Timeout trying to start or stop site");
		}
	}

	internal override void StartApplicationPool(string appPoolName, bool start)
	{
		ProcessStartInfo startInfo = new ProcessStartInfo();
		startInfo.FileName = AppCmdPath;
		startInfo.Arguments = string.Format("{0} apppool \"{1}\"", start ? "start" : "stop", EscapeQuotes(appPoolName));
		startInfo.CreateNoWindow = true;
		startInfo.UseShellExecute = false;
		Process process = Process.Start(startInfo);
		if (!process.WaitForExit(10000))
		{
			process.Kill();
			throw new IISException("Timeout trying to start or stop application pool");
		}
	}

	public override void GetASPUserNameAndPassword(out AppPoolIdentityType type, out string userName, out string password, FrameworkVersion version, bool getPassword, string url)
	{
		throw new IISException("Getting ASP.NET username and password not required in IIS7");
	}

	internal override List<Site> GetSites()
	{
		SiteOutputReader reader = new SiteOutputReader();
		List<Site> sites = new List<Site>();
		ProcessStartInfo startInfo = new ProcessStartInfo();
		string appCmdPath = Path.Combine(IISUtilities.GetInetSrvPath(), "appcmd.exe");
		if (!File.Exists(appCmdPath))
			throw new IISException("Couldn't locate appcmd.exe at " + appCmdPath + " - please ensure IIS is installed");

		startInfo.FileName = appCmdPath;
		startInfo.Arguments = "list sites";
		startInfo.CreateNoWindow = true;
		startInfo.RedirectStandardOutput = true;
		startInfo.UseShellExecute = false;
		reader.appcmd = Process.Start(startInfo);
		reader.appcmdOutput = string.Empty;

		// Output is read on a separate thread so a hung appcmd times out after 5 seconds instead
		// of blocking this call forever. The process is killed on timeout.
		Thread readerThread = new Thread(new ThreadStart(reader.ReadOutput));
		readerThread.Start();
		if (!readerThread.Join(5000))
		{
			reader.appcmd.Kill();
			throw new IISException("Timeout waiting to get list of sites");
		}

		foreach (string line in reader.appcmdOutput.Split(new char[] { '\n' }))
		{
			// Skips the empty piece after the final newline and blank lines, which would otherwise
			// produce a site with no name.
			if (line.Length <= 1)
				continue;

			string siteName = Regex.Replace(line, "SITE \"(.*)\".+", "$1");
			string state = Regex.Replace(line, "SITE \".*\" \\(.*,state:(.*)(,.*)*\\)", "$1");
			string bindingsText = Regex.Replace(line, "SITE .* \\(.*,bindings:(.*),state.*\\)", "$1");
			bool started = state.ToLower().StartsWith("started");

			List<SiteBinding> bindings = new List<SiteBinding>();
			foreach (string bindingText in bindingsText.Split(new char[] { ',' }))
			{
				SiteBinding binding = new SiteBinding();
				binding.Protocol = Regex.Replace(bindingText, "([a-zA-Z]*)/.*", "$1");
				// Only IPv4 digits and dots or "*" match; any other address leaves the whole
				// binding text as the IP address.
				binding.IpAddress = Regex.Replace(bindingText, "[a-zA-Z]*/([0-9\\.]*|\\*):.*", "$1");

				// The protocol and address are escaped because "." and "*" in them would otherwise
				// act as regex operators in the patterns below.
				string escapedProtocol = Regex.Escape(binding.Protocol);
				string escapedAddress = Regex.Escape(binding.IpAddress);

				string portText = Regex.Replace(bindingText, string.Format("{0}/{1}:([0-9]*):.*", escapedProtocol, escapedAddress), "$1");
				int port;
				// If the port text does not parse, TryParse leaves port as 0.
				int.TryParse(portText, out port);
				binding.Port = port;

				string hostPattern = string.Format("{0}/{1}:[0-9]*:(.*)", escapedProtocol, escapedAddress);
				// With no host part the binding gets an empty host name rather than the unmatched
				// binding text.
				if (Regex.IsMatch(bindingText, hostPattern))
					binding.HostName = Regex.Replace(bindingText, hostPattern, "$1");
				else
					binding.HostName = "";

				bindings.Add(binding);
			}

			sites.Add(new Site(siteName, bindings, started, this));
		}

		return sites;
	}

	internal List<Application> GetApplications()
	{
		List<Application> applications = new List<Application>();
		// An empty filter lists every application pool.
		List<AppPoolInfo> appPools = this.GetSiteForUrl(string.Empty);
		List<Site> sites = GetSites();
		XmlDocument document = RunAppcmd("list apps");
		XmlNode root = document["appcmd"];

		foreach (XmlNode node in root.ChildNodes)
		{
			if (node.Name != "APP")
				continue;

			string path = node.Attributes["path"].Value;
			string siteName = node.Attributes["SITE.NAME"].Value;
			string appPoolName = node.Attributes["APPPOOL.NAME"].Value;

			Site applicationSite = null;
			// A site or pool that is not found stays null on the Application; GetApplicationPool
			// skips or rejects such entries.
			foreach (Site site in sites)
			{
				if (site.Name == siteName)
				{
					applicationSite = site;
					break;
				}
			}

			AppPoolInfo applicationPool = null;
			foreach (AppPoolInfo appPool in appPools)
			{
				if (appPool.Name == appPoolName)
				{
					applicationPool = appPool;
					break;
				}
			}

			applications.Add(new Application(path, applicationSite, applicationPool));
		}

		return applications;
	}

	/// <summary>
	/// The filter is appended directly to the appcmd arguments, e.g. "/enable32BitAppOnWin64:true"
	/// lists only pools with that setting.
	/// </summary>
	internal new List<AppPoolInfo> GetSiteForUrl(string filter)
	{
		List<AppPoolInfo> appPools = new List<AppPoolInfo>();
		XmlDocument document = RunAppcmd("list apppools " + filter);
		XmlNode root = document["appcmd"];

		foreach (XmlNode node in root.ChildNodes)
		{
			if (node.Name == "APPPOOL")
			{
				string name = node.Attributes["APPPOOL.NAME"].Value;
				// Only the exact state "Started" counts as running.
				bool started = node.Attributes["state"].Value == "Started";
				appPools.Add(new AppPoolInfo(name, started, new AppCmdIISUtilities()));
			}
		}

		return appPools;
	}

	internal override AppPoolInfo GetApplicationPool(string url)
	{
		Site site = base.GetSiteForUrl(url);
		Uri uri = new Uri(url);
		if (site == null)
			return null;

		Application bestMatch = null;
		foreach (Application application in GetApplications())
		{
			if (application.Site == null || site.Name != application.Site.Name)
				continue;
			// The prefix match ignores case.
			if (!uri.PathAndQuery.StartsWith(application.Path, StringComparison.CurrentCultureIgnoreCase))
				continue;

			// Prevents "/app" from matching "/application": the next character after the
			// application path must be "/" or "?". The root path "/" matches everything.
			if (uri.PathAndQuery.Length != application.Path.Length && application.Path != "/")
			{
				// The application path has to end at a path or query separator
				if (uri.PathAndQuery.Substring(application.Path.Length, 1).IndexOfAny(new char[] { '/', '?' }) < 0)
					continue;
			}

			// The longest matching application path wins, so "/a/b" beats "/a" and "/" for the URL
			// "/a/b/c".
			if (bestMatch == null || bestMatch.Path.Length < application.Path.Length)
				bestMatch = application;
		}

		if (bestMatch == null || bestMatch.AppPool == null)
			return null;

		Logger.WriteLine("GetApplicationPool(url) returning AppPool: {0}", new object[] { bestMatch.AppPool.Name });
		return bestMatch.AppPool;
	}

	internal XmlDocument LoadAppHostConfig()
	{
		string configPath = Path.Combine(IISUtilities.GetInetSrvPath(), "config\\applicationHost.config");
		XmlDocument config = new XmlDocument();
		// With no resolver, external entities and DTDs referenced by the config are not fetched.
		config.XmlResolver = null;
		IntPtr oldRedirection = IntPtr.Zero;
		try
		{
			// File system redirection is turned off so a 32-bit process reads the 64-bit inetsrv
			// config. Failures are ignored because the call is missing on systems without WOW64.
			NativeMethods.Wow64DisableWow64FsRedirection(ref oldRedirection);
		}
		catch
		{
		}

		try
		{
			if (!File.Exists(configPath))
				throw new IISException("Couldn't locate applicationHost.config - ensure IIS is installed and the correct version is selected");

			config.Load(configPath);
		}
		finally
		{
			try
			{
				// Redirection is restored after loading, also when loading throws.
				NativeMethods.Wow64RevertWow64FsRedirection(oldRedirection);
			}
			catch
			{
			}
		}

		return config;
	}

	internal XmlDocument RunAppcmd(string arguments)
	{
		AppCmdOutputReader reader = new AppCmdOutputReader();
		ProcessStartInfo startInfo = new ProcessStartInfo();
		string appCmdPath = Path.Combine(IISUtilities.GetInetSrvPath(), "appcmd.exe");
		if (!File.Exists(appCmdPath))
			throw new IISException("Couldn't locate appcmd.exe at " + appCmdPath + " - please ensure IIS is installed");

		startInfo.FileName = appCmdPath;
		// " /xml" is always appended, so the output can be parsed as an XML document with an
		// appcmd root.
		startInfo.Arguments = arguments + " /xml";
		startInfo.CreateNoWindow = true;
		startInfo.RedirectStandardOutput = true;
		startInfo.UseShellExecute = false;

		IntPtr oldRedirection = IntPtr.Zero;
		// Redirection is disabled only around Process.Start and restored straight after, since it
		// affects every file access on this thread.
		NativeMethods.Wow64DisableWow64FsRedirection(ref oldRedirection);
		reader.appcmd = Process.Start(startInfo);
		NativeMethods.Wow64RevertWow64FsRedirection(oldRedirection);
		reader.appcmdOutput = string.Empty;

		Thread readerThread = new Thread(new ThreadStart(reader.ReadOutput));
		readerThread.Start();
		if (!readerThread.Join(5000))
		{
			reader.appcmd.Kill();
			throw new IISException("Timeout waiting to appcmd.exe output");
		}

		XmlDocument document = new XmlDocument();
		document.XmlResolver = null;
		// Output that is not valid XML, including empty output, makes LoadXml throw XmlException.
		document.LoadXml(reader.appcmdOutput);
		return document;
	}

	internal override bool GetIISinx64(string url)
	{
		AppPoolInfo appPool = GetApplicationPool(url);
		// A URL with no matching pool is treated as 64-bit.
		if (appPool == null)
			return true;

		foreach (AppPoolInfo pool32Bit in this.GetSiteForUrl("/enable32BitAppOnWin64:true"))
		{
			if (pool32Bit.Name == appPool.Name)
				return false;
		}

		return true;
	}

	public AppCmdIISUtilities()
	{
	}

	private sealed class SiteOutputReader
	{
		public Process appcmd;
		public string appcmdOutput;

		public void ReadOutput()
		{
			// Reads until the process has exited and the stream is drained; checking only
			// HasExited could miss buffered lines. Each line gets "\n" added back.
			while (!appcmd.HasExited || !appcmd.StandardOutput.EndOfStream)
				appcmdOutput = appcmdOutput + appcmd.StandardOutput.ReadLine() + "\n";
		}
	}

	private sealed class AppCmdOutputReader
	{
		public Process appcmd;
		public string appcmdOutput;

		public void ReadOutput()
		{
			while (!appcmd.HasExited || !appcmd.StandardOutput.EndOfStream)
				appcmdOutput = appcmdOutput + appcmd.StandardOutput.ReadLine() + "\n";
		}
	}
}

namespace ZalriLio.Profiler.Engine.IIS
{
    [global::System.Serializable]
    public class IISException : Exception
    {
        public IISException(string message) : base(message) { }
        public IISException() : base() { }
        public IISException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [global::System.Serializable]
    public class PortTimeoutException : IISException
    {
        public PortTimeoutException(string message) : base(message) { }
        public PortTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    public class FrameworkNotFoundException : IISException
    {
        public FrameworkNotFoundException(string message) : base(message) { }
        public FrameworkNotFoundException() : base() { }
    }
}
namespace ZalriLio.Profiler.Engine.Memory
{
	/// <summary>Contains basic information about methods arguments</summary>
	public sealed class ArgumentInfo
	{
		internal ClassInfo classInfo;
		internal string attribute;
		internal string name;
		
		internal ArgumentInfo()
		{
			this.classInfo = ClassInfo.EmptyInstance;
			this.attribute = string.Empty;
			this.name = string.Empty;
		}

		/// <summary>The type of the argument</summary>
		public ClassInfo Type		{ get { return this.classInfo; } }
		/// <summary>The full argument attribute</summary>
		public string Attribute		{ get { return this.attribute; } }
		/// <summary>The name of the argument</summary>
		public string Name			{ get { return this.name; } }
	}
	
	/// <summary>Contains basic information about a class</summary>
	public sealed class ClassInfo : IComparable
	{
		internal ushort typeId;
		internal byte flags;
		internal string className;
		internal uint historyCount;
		internal ulong historySize;
		internal uint aliveCount;
		internal ulong aliveSize;
		internal uint newCount;
		internal ulong newSize;
		internal uint removedCount;
		internal ulong removedSize;
		internal string assemblyName;
		internal string moduleName;
		static private ClassInfo dummy;
		internal MemorySnapshot typeArgumentSource;
		internal object typeArguments = EmptyArrays.EmptyClassInfos;
		internal FieldInfo[] fields = EmptyArrays.EmptyFieldInfos;
		internal uint arrayRank;

		static Hashtable supportedNativeCLRTypes = null;

		internal ClassInfo()
		{
			this.className = string.Empty;
			this.assemblyName = string.Empty;
			this.moduleName = string.Empty;
		}

		static ClassInfo()
		{
			// Built before the type table, so EmptyInstance is ready as soon as the class is first
			// used. It has id 0 and empty names.
			dummy = ClassInfo.CreateWithId(0);
			supportedNativeCLRTypes = new Hashtable();
			supportedNativeCLRTypes.Add("System.Void", null);
			supportedNativeCLRTypes.Add("System.Boolean", null);
			supportedNativeCLRTypes.Add("System.Char", null);
			supportedNativeCLRTypes.Add("System.SByte", null);
			supportedNativeCLRTypes.Add("System.Byte", null);
			supportedNativeCLRTypes.Add("System.Int16", null);
			supportedNativeCLRTypes.Add("System.UInt16", null);
			supportedNativeCLRTypes.Add("System.Int32", null);
			supportedNativeCLRTypes.Add("System.UInt32", null);
			supportedNativeCLRTypes.Add("System.Int64", null);
			supportedNativeCLRTypes.Add("System.UInt64", null);
			supportedNativeCLRTypes.Add("System.Single", null);
			supportedNativeCLRTypes.Add("System.Double", null);
			supportedNativeCLRTypes.Add("System.UIntPtr", null);
			supportedNativeCLRTypes.Add("System.IntPtr", null);
			supportedNativeCLRTypes.Add("System.TypedReference", null);
			supportedNativeCLRTypes.Add("System.String", null);
		}

		internal static ClassInfo CreateWithId(ushort id)
		{
			ClassInfo ci = new ClassInfo();
			ci.typeId = id;
			return ci;
		}

		internal static ClassInfo EmptyInstance
		{
			get { return dummy; }
		}

		internal ushort Id
		{
			get { return this.typeId; }
		}

		/// <summary>True if the element is an array, otherwise False</summary>
		public bool IsArray 	{ get { return (this.flags & ((byte)1)) != 0; } }

		/// <summary>True if the element is dummy class otherwise False.</summary>
		public bool IsDummy		{ get { return (this.flags & ((byte)2)) != 0; } }

		/// <summary>True if the object has reference type.</summary>
		public bool IsReferenceType		{ get { return (this.flags & ((byte)4)) != 0; } }
		/// <summary>True if the object has value type.</summary>
		public bool IsValueType 	{ get { return (this.flags & ((byte)8)) != 0; } }

		/// <summary>True if the type is a value type which is not one of the supported native CLR types</summary>
		internal bool IsCustomValueType
		{
			get
			{
	            // System.Object is not in the table, so it is not a native type, although
	            // FormatCSharpAlias gives it an alias.
	            if (IsValueType == true && supportedNativeCLRTypes.Contains(this.className) == false)
	            {
	                return true;
	            }

				return false;
			}
		}

		/// <summary>True if the type is one of the supported native CLR types</summary>
        public bool IsNativeType
        {
            get
            {
                if (supportedNativeCLRTypes.Contains(this.className) == true)
                {
                    return true;
                }

                return false;
            }
        }

		/// <summary>The name of the class</summary>
        public string ClassName   {  get { return this.className; } }
		/// <summary>The number of instances in all heap dumps</summary>
		public uint HistoryInstancesCount   {  get { return this.historyCount; } }
		/// <summary>The number of bytes used by instances of this class in all heap dumps</summary>
		public ulong HistoryInstancesSize  {  get { return this.historySize; } }
		/// <summary>The number of instances in the latest heap dump</summary>
		public uint AliveInstancesCount   {  get { return this.aliveCount; } }
		/// <summary>The number of bytes used by instances of this class in the latest heap dump</summary>
		public ulong AliveInstancesSize  {  get { return this.aliveSize; } }
		/// <summary>The number of new instances in the last heap dump</summary>
		public uint NewInstancesCount   {  get { return this.newCount; } }
		/// <summary>The number of bytes used by new instances of this class in the latest heap dump</summary>
		public ulong NewInstancesSize  {  get { return this.newSize; } }
		/// <summary>The number of instances removed in the last heap dump</summary>
		public uint RemovedInstancesCount   {  get { return this.removedCount; } }
		/// <summary>The number of bytes used by removed instances of this class in the latest heap dump</summary>
		public ulong RemovedInstancesSize  {  get { return this.removedSize; } }

		/// <summary>The short name of the class of the object, without the namespace</summary>
		public string ShortName
		{
			get
			{
				int i, iLen;
				int lastDot = -1;
				for (iLen = this.className.Length, i = 0; i < iLen; i++)
				{
					char c = this.className[i];
					// Dots inside generic arguments are ignored, so "A.B<C.D>" gives the short
					// name "B<C.D>" and the namespace "A".
					if (c == '<')
						break;
					if (c == '.')
						lastDot = i;
				}

				if (lastDot != -1)
					return this.className.Substring(lastDot + 1);
				else
					return this.className;
			}
		}

		/// <summary>The short name of the module where the class is declared</summary>
		public string ModuleShortName
		{
			get
			{
				string shortName;
				int lastSlash = this.moduleName.LastIndexOf('\\');
				if (lastSlash != -1)
					shortName = this.moduleName.Substring(lastSlash + 1);
				else
					shortName = this.moduleName;

				return shortName;
			}
		}

		/// <summary>The namespace of the class of the object</summary>
		public string Namespace
		{
			get
			{
				int i, iLen;
				int lastDot = -1;
				for (iLen = this.className.Length, i = 0; i < iLen; i++)
				{
					char c = this.className[i];
					if (c == '<')
						break;
					if (c == '.')
						lastDot = i;
				}

				if (lastDot != -1)
					return this.className.Substring(0, lastDot);
				else
					return string.Empty;
			}
		}

		/// <summary>The name of the assembly where the class is declared</summary>
		public string AssemblyName			 { get { return this.assemblyName; } }
		/// <summary>The name of the module where the class is declared</summary>
		public string ModuleName			 { get { return this.moduleName; } }
		/// <summary>The rank value for array classes</summary>
		public uint ArrayRank	{ get { return this.arrayRank; } }

		internal void Accumulate(ClassInfo class_info)
		{
			// Totals are only added when the class names match exactly; otherwise the call does
			// nothing. The additions can overflow and wrap without warning.
			if (this.className == class_info.className)
			{
				this.historyCount += class_info.historyCount;
				this.historySize += class_info.historySize;
				this.aliveCount += class_info.aliveCount;
				this.aliveSize += class_info.aliveSize;
				this.newCount += class_info.newCount;
				this.newSize += class_info.newSize;
				this.removedCount += class_info.removedCount;
				this.removedSize += class_info.removedSize;
			}
		}

		/// <summary>The name of the class with its C# alias and any array suffix</summary>
		public string FormattedName
		{
			get
			{
				string sFormatted, sArray;
				// Only the part before the first "[" is aliased. Example: "System.Int32[,]"
				// becomes "int[,]".
				int iBracket = this.className.IndexOf('[');
				if (iBracket != -1)
				{
					sFormatted = this.className.Substring(0, iBracket);
					sArray = this.className.Substring(iBracket);
				}
				else
				{
					sFormatted = this.className;
					sArray = string.Empty;
				}

				return FormatCSharpAlias(sFormatted) + sArray;
			}
		}

		/// <summary>Replaces occurences of full framework type names with C# aliases</summary>
		static internal string FormatTypeName(string s)
		{
			// Names without generic arguments are returned unchanged, so even "System.Int32" is
			// not aliased here.
			if (s.IndexOf('<') == -1)
				return s;

			int iCurr, iLast;
			int iLen = s.Length;
			iCurr = 0;
			iLast = 0;

			StringBuilder sb = new StringBuilder(s.Length);

			while (true)
			{
				if (iLast >= iLen)
				{
					if (iLast > iCurr)
					{
						string namePart = s.Substring(iCurr, iLast - iCurr);
						namePart = FormatCSharpAlias(namePart);
						sb.Append(namePart);
					}
					break;
				}

				char op = s[iLast];
				// Splits on "<", ">", space and ",", aliases each piece and keeps the separators.
				// Example: "List<System.Int32, System.String>" becomes "List<int, string>".
				if (op == '<' || op == '>' || op == ' ' || op == ',')
				{
					if (iLast > iCurr)
					{
						string namePart = s.Substring(iCurr, iLast - iCurr);
						namePart = FormatCSharpAlias(namePart);
						sb.Append(namePart);
					}
					
					iCurr = iLast;
					sb.Append(op);
					iCurr++;
				}

				iLast++;
			}

			return sb.ToString();
		}

		static string FormatCSharpAlias(string typename)
		{
			switch (typename)
			{
				case "System.Void":		    return "void";
				case "System.Boolean":	    return "bool";
				case "System.Char":		    return "char";
				case "System.SByte":	    return "sbyte";
				case "System.Byte":		    return "byte";
				case "System.Int16":	    return "short";
				case "System.UInt16":	    return "ushort";
				case "System.Int32":	    return "int";
				case "System.UInt32":	    return "uint";
				case "System.Int64":	    return "long";
				case "System.UInt64":	    return "ulong";
				case "System.Single":	    return "float";
				case "System.Double":	    return "double";
				case "System.UIntPtr":	    return "UIntPtr";
				case "System.IntPtr":	    return "IntPtr";
				case "System.Object":	    return "object";
				case "System.String":	    return "string";
				case "System.TypedReference": return "TypedReference";
				default: return typename;
			}
		}

		// Implementation of the IComparable interface

		/// <summary>Comparison defined by comparing the types' names</summary>
		public int CompareTo(object obj)
		{
			if (obj is ClassInfo)
			{
				ClassInfo @class = (ClassInfo)obj;
				return this.className.CompareTo(@class.className);
			}
			throw new System.ArgumentException("object is not a ClassInfo");
		}

		/// <summary>The class type arguments (of generic class)</summary>
		public ClassInfo[] TypeArguments
		{
			get
			{
                // Type arguments are stored as ushort ids until first read. ResolveTypeArguments
                // replaces the field through ref, so later reads return the cached ClassInfo
                // array.
                if (typeArguments is ushort[])
				{
					if (typeArgumentSource != null)
						typeArgumentSource.ClassInfos.ResolveClassReferences(ref typeArguments);
					else
						return EmptyArrays.EmptyClassInfos;
				}
				return (ClassInfo[])typeArguments;
			}
		}

		/// <summary>Gets the collection of fields of the specified class</summary>
		public FieldInfo[] Fields
		{
			get
			{
				return this.fields;
			}
		}
	}
	
	/// <summary>Contains basic information about a field</summary>
	public sealed class FieldInfo : IComparable
	{
		internal uint offset = 0;
		internal string name = string.Empty;
		internal string ownerClassName = string.Empty;
		/// <summary>The name of the field</summary>
		public string FieldName { get { return this.name; } }
		/// <summary>The field offset</summary>
		public uint FieldOffset { get { return this.offset; } }
		/// <summary>The class of the field</summary>
		public string FieldClassName { get { return this.ownerClassName; } }
		// Implementation of the IComparable interface

		/// <summary>Comparison defined by comparing the fields' names</summary>
		public int CompareTo(object obj)
		{
			if (obj is FieldInfo)
			{
				FieldInfo field = (FieldInfo)obj;
				return this.name.CompareTo(field.name);
			}
			throw new System.ArgumentException("object is not a FieldInfo");
		}
		/// <summary>Initializes a new instance of this structure</summary>
		public FieldInfo() {}
	}
	
	public sealed class FunctionFlowInfo : IComparable
	{
		internal FunctionInfo function;
		internal uint instancesCount;
		internal uint instancesWcCount;
		internal ulong size;
		internal ulong sizeWc;
		internal object children;
		internal object parents;

		internal FunctionFlowInfo()
		{
			this.function = FunctionInfo.EmptyInstance;
			this.children = EmptyArrays.EmptyFunctionFlowInfos;
			this.parents = EmptyArrays.EmptyFunctionFlowInfos;
		}

		internal static FunctionFlowInfo FromFunctionId(uint id)
		{
			FunctionFlowInfo fi = new FunctionFlowInfo();
			fi.function = FunctionInfo.CreateWithId(id);
			return fi;
		}

		/// <summary>The function</summary>
		public FunctionInfo FunctionInfo		{ get { return this.function; } }
		/// <summary>The number of instances without children appeared within this function</summary>
		public uint InstancesCount		{ get { return this.instancesCount; } }
		/// <summary>The number of instances with children appeared within this function</summary>
		public uint InstancesWCCount		{ get { return this.instancesWcCount; } }
		/// <summary>The number of bytes used by instances without children appeared within this function</summary>
		public ulong Size		{ get { return this.size; } }
		/// <summary>The number of bytes used by instances with children appeared within this function</summary>
		public ulong SizeWC		{ get { return this.sizeWc; } }
		
		/// <summary>An array of functions that were callees of this function</summary>
		public FunctionFlowInfo[] Children		{ get { return (FunctionFlowInfo[])this.children; } }
		/// <summary>An array of functions that were callers of this function</summary>
		public FunctionFlowInfo[] Parents		{ get { return (FunctionFlowInfo[])this.parents; } }

		// Implementation of the IComparable interface

		/// <summary>Comparison defined by the size with children, largest first</summary>
		public int CompareTo(object obj)
		{
			if (obj is FunctionFlowInfo)
			{
				FunctionFlowInfo ffi = (FunctionFlowInfo)obj;
				// The full 64-bit sizes are compared, so the sign is correct for any sizes.
				return ffi.sizeWc.CompareTo(this.sizeWc);
			}
			throw new ArgumentException("object is not a FunctionFlowInfo");
		}
	}
	
	public sealed class FunctionInfo : IComparable
	{
		internal uint id;
		internal string fullName;
		internal ClassInfo returnClass;
		internal string returnAttribute;
		internal string filePath;
		internal uint firstLine;
		internal uint lastLine;
		internal byte flags;
		internal ArgumentInfo[] arguments;
		internal byte[] fileHash;
		internal ClassInfo owningClass;
		static private FunctionInfo dummy = CreateWithId(0);
		internal object typeArgs = EmptyArrays.EmptyClassInfos;

		internal FunctionInfo()
		{
			this.id = 0;
			this.fullName = string.Empty;
			this.returnClass = ClassInfo.EmptyInstance;
			this.returnAttribute = string.Empty;
			this.filePath = string.Empty;
			this.arguments = EmptyArrays.GetEmptyArgumentInfos();
			this.fileHash = EmptyArrays.EmptyRawBundle;
			this.owningClass = ClassInfo.EmptyInstance;
		}

		internal static FunctionInfo CreateWithId(uint id)
		{
			FunctionInfo ci = new FunctionInfo();
			ci.id = id;
			return ci;
		}

		/// <summary>Retrieves the default dummy function</summary>
		static internal FunctionInfo EmptyInstance
		{
			get { return dummy; }
		}

		internal uint GetId()
		{
			return this.id;
		}

		/// <summary>Returns the signature of the method, with aliases of .Net CLR types and without attributes e.g., 
		/// "public:void SomeMethod(Int32, int)"</summary>
		public string Signature
		{
			get
			{
				return FunctionInfos.FormatSignature(this, false);
			}
		}

		/// <summary>Similar to the Signature with attributes and type formatted like in C# e.g., 
		/// "public:void SomeMethod(int argument1, int argument2)"</summary>
		public string FormattedSignature
		{
			get
			{
				return FunctionInfos.FormatSignature(this, true);
			}
		}

		/// <summary>The name of the function, including the name of the class where it is e.g., "Test.MyClass.SomeMethod"</summary>
		public string FunctionName { get { return this.fullName; } }
		/// <summary>The short name of the function, without the name of the class where it is e.g., "SomeMethod"</summary>
		public string ShortName
		{
			get
			{
				string shortName;
				int lastDot = this.fullName.LastIndexOf('.');
				if (lastDot != -1)
					shortName = this.fullName.Substring(lastDot + 1);
				else
					shortName = this.fullName;
				return shortName;
			}
		}

		/// <summary>The class of the function return type</summary>
		public ClassInfo ReturnType			{ get { return this.returnClass; } }
		/// <summary>The attribute of the function return type</summary>
		public string ReturnAttribute		{ get { return this.returnAttribute; } }
		/// <summary>The full path to the file containing this function</summary>
		public string FilePath		{ get { return this.filePath; } }
		/// <summary>The first line of code</summary>
		public uint FirstCodeLine		{ get { return this.firstLine; } }
		/// <summary>The last line of code</summary>
		public uint LastCodeLine		{ get { return this.lastLine; } }
		/// <summary>The function's arguments</summary>
		public ArgumentInfo[] Arguments		{ get { return this.arguments; } }
		/// <summary>True if the file hash is set (if it has anything) otherwise False</summary>
		public bool HasFileHash		{ get { return this.fileHash.Length != 0; } }
		/// <summary>The file hash</summary>
		public byte[] FileHash		{ get { return this.fileHash; } }
		/// <summary>Small version of ClassInfo for the class which declared the function</summary>
		public ClassInfo ClassInfo		{ get { return this.owningClass; } }
		/// <summary>True if the function is external otherwise False</summary>
		public bool IsExtern    { get { return (this.flags & ((byte)2)) != 0; } }

		// Implementation of the IComparable interface

		/// <summary>Comparison defined by comparing the functions' names</summary>
		public int CompareTo(object obj)
		{
			if (obj is FunctionInfo)
			{
				FunctionInfo function = (FunctionInfo)obj;
				return this.fullName.CompareTo(function.fullName);
			}
			throw new System.ArgumentException("object is not a FunctionInfo");
		}

		/// <summary>The type arguments of the generic method</summary>
		public ClassInfo[] TypeArguments
		{
			get
			{
                if (typeArgs is ushort[])
				{
					// Method type arguments are resolved through the snapshot of the owning class.
					// With no snapshot an empty array is returned and the ids are kept.
					if (owningClass.typeArgumentSource != null)
						owningClass.typeArgumentSource.ClassInfos.ResolveClassReferences(ref typeArgs);
					else
						return EmptyArrays.EmptyClassInfos;
				}
				return (ClassInfo[])typeArgs;
			}
		}
	}
}

/// <summary>The abstract base class for readers of profile data held in a file, a byte array or a list of values</summary>
internal abstract class ProfileDataReader : IDisposable
{
	private byte[] buffer;
	private FileStream fileStream;
	private byte[] byteArray;
	private uint bytePosition;
	private UnicodeEncoding unicodeEncoding;
	private UTF8Encoding utf8Encoding;
	private ArrayList arrayList;
	private int arrayListIndex;
	private BinaryReader floatReader;
	internal float scratchSingle;
	private byte[] floatBytes = new byte[8];

	/// <summary>Reads all strings, bytes and integers from the specified file</summary>
	public ProfileDataReader(string path)
	{
		this.unicodeEncoding = new UnicodeEncoding();
		this.utf8Encoding = new UTF8Encoding();
		this.floatReader = new BinaryReader(new MemoryStream(this.floatBytes));
		this.buffer = new byte[1000];
		this.fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		this.byteArray = null;
		this.bytePosition = 0;
		this.arrayList = null;
		this.arrayListIndex = 0;
	}

	/// <summary>Reads all strings, bytes and integers for the specified array</summary>
	public ProfileDataReader(byte[] buffer)
	{
		this.unicodeEncoding = new UnicodeEncoding();
		this.utf8Encoding = new UTF8Encoding();
		this.floatReader = new BinaryReader(new MemoryStream(this.floatBytes));
		this.buffer = new byte[1000];
		this.fileStream = null;
		this.byteArray = buffer;
		this.bytePosition = 0;
		this.arrayList = null;
		this.arrayListIndex = 0;
	}

	/// <summary>Reads the values from the specified list</summary>
	public ProfileDataReader(System.Collections.ArrayList arrayList)
	{
		// Strings from a list are returned as stored, so no UTF-16 decoder is needed;
		// ReadUtf8String still decodes bytes read one by one from the list.
		this.unicodeEncoding = null;
		this.utf8Encoding = new UTF8Encoding();
		this.floatReader = new BinaryReader(new MemoryStream(this.floatBytes));
		this.buffer = null;
		this.fileStream = null;
		this.byteArray = null;
		this.bytePosition = 0;
		this.arrayList = arrayList;
		this.arrayListIndex = 0;
	}

	/// <summary>See Stream.Dispose.</summary>
	public void Dispose()
	{
		// A byte array or list passed in is left untouched; only the file stream and the float
		// reader are closed.
		if (this.fileStream != null)
			this.fileStream.Close();
		if (this.floatReader != null)
			this.floatReader.Close();
	}

	/// <summary>Throws if fewer than the specified number of items of the given byte size remain in the source</summary>
	private void CheckRemaining(long count, uint bytesPerItem)
	{
		// Lengths come from the data itself, so they are checked against what is left before any
		// array is allocated; a bad length fails here instead of causing a huge allocation or a
		// read past the end.
		if (count < 0)
			throw new InvalidDataException("Negative length in profile data");
		long remaining;
		long required = count * bytesPerItem;
		// A list holds one value per item whatever its byte size, so the required amount is the
		// item count and not the byte count.
		if (this.arrayList != null)
		{
			remaining = this.arrayList.Count - this.arrayListIndex;
			required = count;
		}
		else if (this.byteArray != null)
			remaining = this.byteArray.LongLength - this.bytePosition;
		else if (this.fileStream != null)
			remaining = this.fileStream.Length - this.fileStream.Position;
		else
			return;
		// With no source set, nothing is checked and the read proceeds.
		if (required > remaining)
			throw new EndOfStreamException("Length exceeds the remaining profile data");
	}

	/// <summary>Reads a specified number of bytes to the buffer</summary>
	private void Read(uint length)
	{
		this.CheckRemaining(length, 1);
		// The scratch buffer only grows, to at least double its size or to the requested length if
		// that is larger, so repeated large reads do not reallocate each time.
		if ((long)this.buffer.Length < length)
		{
			uint newLength = (uint)(2 * this.buffer.Length);
			if (newLength < length)
				newLength = length;
			this.buffer = new byte[newLength];
		}

		// For a file source the byte count returned by Stream.Read is not checked; CheckRemaining
		// above is the only guard against a short file.
		if (this.fileStream != null)
			this.fileStream.Read(this.buffer, 0, (int)length);

		if (this.byteArray != null)
		{
			for (int i = 0; i < length; i++)
				this.buffer[i] = this.byteArray[this.bytePosition + i];

			this.bytePosition += length;
		}
	}

	/// <summary>Reads a one byte</summary>
	public byte ReadByte()
	{
		byte value;
		// A list source returns whole boxed values; the unboxing cast needs the stored value to be
		// exactly this type, otherwise it throws InvalidCastException.
		if (this.arrayList != null)
			return (byte)this.arrayList[this.arrayListIndex++];
		this.Read(1);
		value = this.buffer[0];
		return value;
	}

	/// <summary>Reads a 4-byte signed integer</summary>
	public int ReadInt()
	{
		if (this.arrayList != null)
			return (int)this.arrayList[this.arrayListIndex++];
		return (int)this.ReadUInt();
	}

	/// <summary>Reads a boolean value (only supported when reading from a list)</summary>
	public bool ReadBool()
	{
		if (this.arrayList != null)
			return (bool)this.arrayList[this.arrayListIndex++];
		throw new System.NotSupportedException("Not supported for binary");
	}

	/// <summary>Reads a 4 byte unsigned integer</summary>
	public uint ReadUInt()
	{
		uint value;
		if (this.arrayList != null)
			return (uint)this.arrayList[this.arrayListIndex++];
		// Fixed-width integers are little-endian: buffer[0] is the least significant byte.
		// Example: bytes 0x01 0x02 0x00 0x00 give 0x0201 = 513.
		this.Read(4);
		value = this.buffer[3];
		value = 256 * value + this.buffer[2];
		value = 256 * value + this.buffer[1];
		value = 256 * value + this.buffer[0];
		return value;
	}

	/// <summary>Reads a 2 byte unsigned integer</summary>
	public ushort ReadUShort()
	{
		uint value;
		if (this.arrayList != null)
			return (ushort)this.arrayList[this.arrayListIndex++];
		this.Read(2);
		value = this.buffer[1];
		value = 256 * value + this.buffer[0];
		return (ushort)value;
	}

	/// <summary>Reads an 8 byte signed integer (only supported when reading from a list)</summary>
	public long ReadLong()
	{
		if (this.arrayList != null)
			return (long)this.arrayList[this.arrayListIndex++];
		throw new System.NotSupportedException("Not implemented for binary");
	}

	/// <summary>Reads an 8 byte unsigned integer</summary>
	public ulong ReadULong()
	{
		ulong value;
		if (this.arrayList != null)
			return (ulong)this.arrayList[this.arrayListIndex++];
		this.Read(8);
		value = this.buffer[7];
		value = 256 * value + this.buffer[6];
		value = 256 * value + this.buffer[5];
		value = 256 * value + this.buffer[4];
		value = 256 * value + this.buffer[3];
		value = 256 * value + this.buffer[2];
		value = 256 * value + this.buffer[1];
		value = 256 * value + this.buffer[0];
		return value;
	}

	/// <summary>Reads a compressed unsigned long: the high 4 bits of the first byte give the number of following bytes</summary>
	public ulong ReadCompressedULong()
	{
		// The high 4 bits give the count of following bytes (0 to 15) and the low 4 bits are the
		// most significant payload bits, followed big-endian. Example: 0x21 0x02 0x03 gives length
		// 2, value 0x1 then 0x102 then 0x10203. Counts above 7 shift the leading bits out of the
		// 64-bit value.
		byte data = this.ReadByte();
		int length = data >> 4;
		ulong value = (ulong)(data & 0xF);
		for (int i = 0; i < length; i++)
		{
			value <<= 8;
			value += this.ReadByte();
		}
		return value;
	}

	/// <summary>Reads a compressed unsigned integer: the high 3 bits of the first byte give the number of following bytes</summary>
	public uint ReadCompressedUInt()
	{
		// The high 3 bits give the count of following bytes (0 to 7) and the low 5 bits start the
		// value, followed big-endian. Example: 0x41 0xFF 0x00 gives length 2 and value 0x1FF00.
		// With a count above 3 the leading bits are shifted out of the 32-bit value.
		byte data = this.ReadByte();
		int length = data >> 5;
		uint value = (uint)(data & 0x1F);
		for (int i = 0; i < length; i++)
		{
			value <<= 8;
			value += this.ReadByte();
		}
		return value;
	}

	/// <summary>Reads a prefixed four byte string length and then a string in unicode</summary>
	public string ReadString()
	{
		if (this.arrayList != null)
			return (string)this.arrayList[this.arrayListIndex++];
		// The length is a count of bytes, not characters; UTF-16 text uses two bytes per
		// character, so "ab" has length 4.
		uint length = this.ReadUInt();
		this.Read(length);
		return this.unicodeEncoding.GetString(this.buffer, 0, (int)length);
	}

	/// <summary>Reads the string encoded from UTF8 to unicode</summary>
	public string ReadUtf8String()
	{
		// The compressed length is checked against the remaining data before the byte array is
		// allocated.
		uint length = ReadCompressedUInt();
		this.CheckRemaining(length, 1);
		byte[] bytes = new byte[length];
		for (int i = 0; i < length; i++)
			bytes[i] = this.ReadByte();
		return this.utf8Encoding.GetString(bytes);
	}

	/// <summary>Reads a four byte single precision floating point number</summary>
	public float ReadSingle()
	{
		// Bytes are copied into the shared 8-byte scratch array and read back through
		// BinaryReader, which reads little-endian, so the byte order matches ReadUInt. The stream
		// is rewound each time because the same array is reused.
		for (int i = 0; i < 4; i++)
			this.floatBytes[i] = this.ReadByte();
		this.floatReader.BaseStream.Position = 0;
		return this.floatReader.ReadSingle();
	}

	/// <summary>Reads an eight byte double precision floating point number</summary>
	public double ReadDouble()
	{
		for (int i = 0; i < 8; i++)
			this.floatBytes[i] = this.ReadByte();
		this.floatReader.BaseStream.Position = 0;
		return this.floatReader.ReadDouble();
	}

	/// <summary>Reads the four byte length and returns a byte array with data</summary>
	public byte[] ReadBytes()
	{
		// A negative length is rejected by CheckRemaining before the array is allocated.
		int length = ReadInt();
		this.CheckRemaining(length, 1);
		byte[] bytes = new byte[length];
		for (int i = 0; i < length; i++)
			bytes[i] = this.ReadByte();
		return bytes;
	}

	/// <summary>Reads the four byte length and returns an array of 4 byte unsigned numbers</summary>
	public uint[] ReadUIntArray()
	{
		uint length = ReadUInt();
		this.CheckRemaining(length, 4);
		uint[] values = new uint[length];
		for (int i = 0; i < length; i++)
			values[i] = ReadUInt();
		return values;
	}

	/// <summary>Reads the compressed length and returns an array of 2 byte unsigned numbers</summary>
	public ushort[] ReadUShortArray()
	{
		// Each item is 2 bytes in binary form, so a length of 10 needs 20 remaining bytes.
		uint length = ReadCompressedUInt();
		this.CheckRemaining(length, 2);
		ushort[] values = new ushort[length];
		for (int i = 0; i < length; i++)
			values[i] = ReadUShort();
		return values;
	}

	/// <summary>Reads the compressed length and returns an array of compressed unsigned numbers</summary>
	public uint[] ReadCompressedUIntArray()
	{
		uint length = ReadCompressedUInt();
		// Compressed items take at least one byte each, so only the lower bound of 1 byte per item
		// can be checked ahead.
		this.CheckRemaining(length, 1);
		uint[] values = new uint[length];
		for (int i = 0; i < length; i++)
			values[i] = ReadCompressedUInt();
		return values;
	}

	/// <summary>If data is read from the file</summary>
	public bool HasFileSource()
	{
		return this.fileStream != null;
	}

	/// <summary>If data is read from the array</summary>
	public bool HasByteSource()
	{
		return this.byteArray != null;
	}

	/// <summary>If data is read from the list</summary>
	public bool HasArrayListSource()
	{
		return this.arrayList != null;
	}

	/// <summary>Returns the position in file opened by FileStream</summary>
	public uint FilePosition()
	{
		// Throws if the reader was not opened on a file; call HasFileSource first.
		return (uint)this.fileStream.Position;
	}

	/// <summary>Returns the position in the array we're reading from</summary>
	public uint BytePosition()
	{
		return this.bytePosition;
	}

	/// <summary>Returns the index in the list we're reading from</summary>
	public int ArrayListIndex()
	{
		return this.arrayListIndex;
	}

	/// <summary>Reads a GUID</summary>
	public System.Guid ReadGuid()
	{
		byte[] bytes = ReadBytes();
		// The Guid(byte[]) constructor needs exactly 16 bytes and throws otherwise.
		Guid guid = new Guid(bytes);
		return guid;
	}
}
