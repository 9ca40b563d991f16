using System;
using System.IO;
using System.ServiceProcess;
using Microsoft.Win32;
using ZalriLio.Profiler.Executables;

namespace ZalriLio.Profiler.Services
{
	/// <summary>
	/// Wraps a <c>ServiceController</c>, to give some extra functionality.
	/// </summary>
	public class ServiceInfo : IComparable, IComparable<ServiceInfo>
	{
		private readonly ServiceController m_controller;
		private string m_executable;
		private bool m_isDotNetService;

		/// <summary>
		/// Looks up the registry entry at construction, so a ServiceInfo reflects the ImagePath as
		/// read at that moment.
		/// </summary>
		internal ServiceInfo(ServiceController controller)
		{
			if (controller == null)
			{
				throw new ArgumentNullException("controller", "Cannot create new ServiceInfo with null ServiceController.");
			}

			m_controller = controller;
			InitDotNetService();
		}

		/// <summary>
		/// Reduces an ImagePath command line to a lower-case full path ending in ".exe". Example:
		/// C:\Svc\Host.exe -run becomes c:\svc\host.exe, and "C:\A B\x.exe" arg becomes c:\a
		/// b\x.exe.
		/// </summary>
		private static string CleanupExecutable(string executable)
		{
			//we need to remove ' -options' etc.
			if (executable.StartsWith("\""))
			{
				//if we have a quoted item, it will be the first item
				int index = executable.IndexOf("\"", 1);
				if (index != -1)
				{
					executable = executable.Substring(1, index - 1);
				}
				else
				{
					// An unclosed quote keeps everything after the opening quote.
					executable = executable.Substring(1);
				}
			}
			else
			{
				//i guess the executable might not be quoted
				//so cut off anything after the '.exe'
				//and we add the '.exe' below if it is missing.
				int index = executable.LastIndexOf(".exe");
				// LastIndexOf is case-sensitive, hence the separate ".EXE" search; mixed cases
				// such as ".Exe" fall through to cutting at the first space.
				if (index != -1)
				{
					executable = executable.Substring(0, index + 4);
				}
				else
				{
					int upperCaseIndex = executable.LastIndexOf(".EXE");
					if (upperCaseIndex != -1)
					{
						executable = executable.Substring(0, upperCaseIndex + 4);
					}
					else
					{
						int spaceIndex = executable.IndexOf(" ");
						if (spaceIndex != -1)
						{
							executable = executable.Substring(0, spaceIndex);
						}
					}
				}
			}

			//lower case so when we compare loaded executables, it works
			//also, will probably end up doing this just before looking at the
			//missing files by the detection test
			executable = executable.ToLower();

			//might as well lets add the '.exe' back on for the benefit of the detection.
			if (!executable.EndsWith(".exe"))
			{
				executable = executable + ".exe";
			}

			// A relative path is resolved against the current directory, not the service's own
			// folder.
			executable = Path.GetFullPath(executable);

			return executable;
		}

		public void InitDotNetService()
		{
			try
			{
				RegistryKey hklm = Registry.LocalMachine;
				// connect to sub key for service: SYSTEM\CurrentControlSet\Services\serviceName

				RegistryKey subKey =
					hklm.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + ServiceName, false);

				// Services without a registry entry or ImagePath are left marked as not managed.
				if (subKey == null)
					return;

				object value;
				using (subKey)
				{
					value = subKey.GetValue("ImagePath");
				}
				if (value == null)
					return;

				string executable = (string) value;
				executable = CleanupExecutable(executable);

				m_executable = executable;

				// If this check throws, the catch below leaves m_isDotNetService false while
				// m_executable stays set.
				ExecutableHelper.CheckFileVersion(executable);

				// got here so service exists and is managed
				m_isDotNetService = true;
			}
			catch (Exception)
			{
				//any errors, we don't deal with this yet.
			}
		}

		/// <summary>
		/// Read access to the encapsulated ServiceController.
		/// </summary>
		public ServiceController Controller
		{
			get { return m_controller; }
		}

		/// <summary>
		/// Returns the encapsulated ServiceController's ServiceName.
		/// </summary>
		public string ServiceName
		{
			get { return m_controller.ServiceName; }
		}

		/// <summary>
		/// Returns the encapsulated ServiceController's DisplayName.
		/// </summary>
		public string DisplayName
		{
			get { return m_controller.DisplayName; }
		}

		/// <summary>
		/// Returns the path to the executable running the service.
		/// </summary>
		public string Executable
		{
			get { return m_executable; }
		}

		/// <summary>
		/// Returns true if the service is a dot net service, false otherwise
		/// </summary>
		public bool IsDotNetService
		{
			get { return m_isDotNetService; }
		}

		/// <summary>
		/// Returns true if the service is running, false otherwise.
		/// </summary>
		public bool IsRunning
		{
			get { return m_controller.Status == ServiceControllerStatus.Running; }
		}

		/// <summary>
		/// Override of ToString to output in format "ServiceName - DisplayName".
		/// </summary>
		public override string ToString()
		{
			string name = ServiceName;
			string display = DisplayName;

			if (name == null)
			{
				return display ?? "";
			}

			if (display == null)
			{
				return name;
			}

			return string.Format("{0} - {1}", name, display);
		}

		///<summary>
		///Compares the current instance with another object of the same type.
		///</summary>
		///
		///<returns>
		///A 32-bit signed integer that indicates the relative order of the comparands.The return value has the following meanings: Value Meaning Less than zero This instance is less than <paramref name="obj"></paramref>. Zero This instance is equal to <paramref name="obj"></paramref>.Greater than zero This instance is greater than <paramref name="obj"></paramref>.
		///</returns>
		///
		///<param name="obj">An object to compare with this instance. </param>
		///<exception cref="T:System.ArgumentException">
		///<paramref name="obj"></paramref> is not the same type as this instance. </exception><filterpriority>2</filterpriority>
		public int CompareTo(object obj)
		{
			// A non-ServiceInfo argument throws InvalidCastException from the cast.
			return CompareTo((ServiceInfo) obj);
		}

		public int CompareTo(ServiceInfo other)
		{
			// Ordering follows the "ServiceName - DisplayName" text and uses culture-sensitive
			// comparison; a null other throws.
			return ToString().CompareTo(other.ToString());
		}
	}
}
