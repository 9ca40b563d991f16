/*
 * Holds the settings of a profiling project and saves it with BinaryFormatter through custom
 * ISerializable code. GetObjectData writes the fields under fixed keys with format version 3. The
 * deserialization constructor reads that version and upgrades older layouts: files at version 1 or
 * below keep namespaces as one joined string, and files up to 2.9 lack the temporary flag.
 * SaveToDisk and LoadFromDisk wrap the formatter and clear the Dirty flag after a successful save
 * or load. Loading goes through ProjectBinder, which only admits types from this assembly and a
 * short list of basic framework types.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace ZalriLio.Profiler.Engine
{
	[Serializable]
	public sealed class Project : ISerializable
	{
		/// <summary>
		/// Not serialized; it is set by callers or by GetObjectData and cleared by SaveToDisk and
		/// LoadFromDisk.
		/// </summary>
		private bool _dirty;
		private bool _startInternetExplorer;
		private bool _suspendProfiling;
		private bool _useTestHarness = true;
		private string _testHarnessName = "";
		private string _testHarnessParameters = "";
		private ApplicationDefinition _applicationDefinition;
		private MethodsToProfile _methodsToProfile;
		private string[] _namespacesToInclude = new string[0];
		/// <summary>
		/// These exclusions are the defaults for a new project; a version-1 file replaces them only
		/// when it used custom exclusions.
		/// </summary>
		private string[] _namespacesToExclude = new string[] {"System","Microsoft","ASP"};
		private bool _isTemporaryProject;
		private ProfilerType _profilerType;

		public Project()
		{
		}

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Stored as a float and read back with GetDouble, so the thresholds 1 and 2.9 in the
			// constructor are compared as doubles.
			info.AddValue("Version",3f);
			info.AddValue("StartIE",_startInternetExplorer);
			info.AddValue("TestHarnessName",_testHarnessName);
			info.AddValue("TestHarnessParameters",_testHarnessParameters);
			info.AddValue("Application",_applicationDefinition);
			info.AddValue("MethodsToProfile",_methodsToProfile);
			info.AddValue("IncludeNamespaces",_namespacesToInclude);
			info.AddValue("ExcludeNamespaces",_namespacesToExclude);
			info.AddValue("SuspendProfiling",_suspendProfiling);
			info.AddValue("UseTestHarness",_useTestHarness);
			info.AddValue("ProfilerType",_profilerType);
			info.AddValue("TemporaryProject",_isTemporaryProject);

			// Serializing a temporary project marks it dirty, so after ConvertToByteArray it still
			// reports unsaved changes; SaveToDisk clears the flag after writing.
			if (_isTemporaryProject)
			{
				Dirty = true;
			}
		}

		public Project(SerializationInfo info, StreamingContext context)
		{
			_startInternetExplorer = info.GetBoolean("StartIE");
			_applicationDefinition = (ApplicationDefinition)info.GetValue("Application",typeof(ApplicationDefinition));
			_suspendProfiling = info.GetBoolean("SuspendProfiling");
			_testHarnessName = info.GetString("TestHarnessName");
			_testHarnessParameters = info.GetString("TestHarnessParameters");
			_useTestHarness = info.GetBoolean("UseTestHarness");

			double version = info.GetDouble("Version");

			// Format 3 files take the first branch and also read TemporaryProject. Files between 1
			// and 2.9 skip that key, and version-1 files take the old namespace layout.
			if (version > 1)
			{
				_methodsToProfile = (MethodsToProfile)info.GetValue("MethodsToProfile",typeof(MethodsToProfile));
				_namespacesToInclude = (string[])info.GetValue("IncludeNamespaces",typeof(string[]));
				_namespacesToExclude = (string[])info.GetValue("ExcludeNamespaces",typeof(string[]));
				_profilerType = (ProfilerType)info.GetValue("ProfilerType",typeof(ProfilerType));
	
				if (version > 2.9)
				{
					IsTemporaryProject = info.GetBoolean("TemporaryProject");
				}
				else
				{
					// In files before 2.9, a web application's browse address is copied from the
					// test harness parameters into the definition.
					if (_applicationDefinition is WebApplicationDefinition)
					{
						(_applicationDefinition as WebApplicationDefinition).BrowseURL = _testHarnessParameters;
					}
				}
			}
			else
			{
				// Old files keep namespaces as one ';'-joined string plus a flag telling whether
				// the list excludes or includes them.
				string namespaces = info.GetString("Namespaces");
				bool excludeNamespaces = info.GetBoolean("ExcludeNamespaces");

				if (excludeNamespaces)
				{
					// Only this exact string maps to AllDebug. Any other excluded list, such as
					// "A.;B.", becomes CustomExclude with entries "A." and "B.".
					if (namespaces == "Microsoft.;System.;ASP.")	// the old default
					{
						_methodsToProfile = MethodsToProfile.AllDebug;
					}
					else
					{
						_methodsToProfile = MethodsToProfile.CustomExclude;
						_namespacesToExclude = namespaces.Split(';');
					}
				}
				else
				{
					_methodsToProfile = MethodsToProfile.CustomInclude;
					_namespacesToInclude = namespaces.Split(';');
				}
			}
		}

		#endregion

		public ProfilerType ProfilerType
		{
			get { return _profilerType; }
			set { _profilerType = value; }
		}

		public string TestHarnessName
		{
			get { return _testHarnessName; }
			set { _testHarnessName = value; }
		}

		public MethodsToProfile MethodsToProfile
		{
			get { return _methodsToProfile; }
			set { _methodsToProfile = value; }
		}

		public bool UseTestHarness
		{
			get { return _useTestHarness; }
			set { _useTestHarness = value; }
		}

		public string TestHarnessParameters
		{
			get { return _testHarnessParameters; }
			set { _testHarnessParameters = value; }
		}

		internal string JoinedNamespaces
		{
			get
			{
				// Each entry is prefixed with ';', so ["A", "B"] gives ";A;B". Modes other than
				// the two custom ones give an empty string.
				string value = string.Empty;

				switch (MethodsToProfile)
				{
					case MethodsToProfile.CustomInclude:
						foreach (string include in NamespacesToInclude)
						{
							value += ";" + include;
						}
						break;
					case MethodsToProfile.CustomExclude:
						foreach (string exclude in NamespacesToExclude)
						{
							value += ";" + exclude;
						}
						break;
				}

				return value;
			}
		}

		public string[] NamespacesToInclude
		{
			get { return _namespacesToInclude; }
			set { _namespacesToInclude = value; }
		}

		public string[] NamespacesToExclude
		{
			get { return _namespacesToExclude; }
			set { _namespacesToExclude = value; }
		}

		public ApplicationDefinition ApplicationDefinition
		{
			get { return _applicationDefinition; }
			set { _applicationDefinition = (value); }
		}

		public bool ProfilerEnabled
		{
			get { return !_suspendProfiling; }
			set { _suspendProfiling = !value; }
		}

		public bool Dirty
		{
			get { return _dirty; }
			set { _dirty = value; }
		}

		public bool StartInternetExplorer
		{
			get { return _startInternetExplorer; }
			set { _startInternetExplorer = value; }
		}

		public string DefaultSourcePath
		{
			get
			{
				ApplicationDefinition definition = ApplicationDefinition;

				// Only desktop definitions yield a path, the directory of the executable; any
				// other kind yields an empty string.
				if (definition is Win32ApplicationDefinition)
				{
					string path = ((Win32ApplicationDefinition)definition).ApplicationPath;
					return System.IO.Path.GetDirectoryName(path);
				}

				return string.Empty;
			}
		}
	
		public string Description
		{
			get
			{
				ApplicationDefinition definition = ApplicationDefinition;

				// Each case casts to the subclass that matches its type, so Type must agree with
				// the concrete definition class.
				switch (ApplicationDefinition.Type)
				{
					case AppType.Desktop:
						string path = ((Win32ApplicationDefinition)definition).ApplicationPath;
						return System.IO.Path.GetFileName(path);
					case AppType.COMPlus:
						string com = ((COMPlusApplicationDefinition)definition).COMPlusApplication;
						return com;
					case AppType.Web:
						WebApplicationDefinition web = definition as WebApplicationDefinition;
						// One web host type is described by its browse address and any other by
						// its disk path.
						if (web.HostType == WebApplicationHostType.IIS)
						{
							return web.BrowseURL;
						}
						else
						{
							return web.DiskPath;
						}
					case AppType.Service:
						string serviceName = ((ServiceApplicationDefinition)definition).ServiceName;
						return serviceName;
					default:
						return "";
				}
			}
		}

		public bool IsTemporaryProject
		{
			get { return _isTemporaryProject; }
			set { _isTemporaryProject = value; }
		}

		public static Project CreateFromByteToArray(byte[] bytes)
		{
			MemoryStream stream = new MemoryStream(bytes);
			BinaryFormatter formatter = new BinaryFormatter();
			// Simple assembly format writes assembly names without version details, and
			// CreateFromByteToArray and LoadFromDisk read back with the same settings.
			formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			formatter.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.XsdString;
			// The binder limits which types the byte array may create; see ProjectBinder.
			formatter.Binder = new ProjectBinder();
			return (Project)formatter.Deserialize(stream);
		}

		public byte[] ConvertToByteArray()
		{
			MemoryStream stream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			formatter.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.XsdString;
			formatter.Serialize(stream, this);
			return stream.ToArray();
		}

		/// <summary>
		/// The project is serialized to memory before the file is opened, and the file is then cut
		/// to the new length because OpenWrite does not truncate, so no old bytes are left at the end.
		/// </summary>
		public void SaveToDisk(string fileName)
		{
			Stream stream = null;

			try
			{
				MemoryStream buffer = new MemoryStream();
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
				formatter.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.XsdString;
				// Serializing before the file is opened means a failure here throws before the
				// existing file is touched.
				formatter.Serialize(buffer, this);
				stream = File.OpenWrite(fileName);
				buffer.WriteTo(stream);
				stream.SetLength(buffer.Length);
				// Cleared only after the bytes are written and the length is set, so a failure
				// leaves the project dirty.
				_dirty = false;
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}

		/// <summary>
		/// If Deserialize throws, the stream is still closed before the exception leaves this method.
		/// </summary>
		public static Project LoadFromDisk(string fileName)
		{
			Stream stream = File.OpenRead(fileName);
			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
				formatter.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.XsdString;
				formatter.Binder = new ProjectBinder();
				// If the root object is not a Project, 'as' yields null, which is logged and
				// returned to the caller.
				Project project = formatter.Deserialize(stream) as Project;
				
				if (project != null)
				{
					project.Dirty = false;
				}
				else
				{
					Logger.WriteLine("Project load failed - null project returned");
				}

				return project;
			}
			finally
			{
				stream.Close();
			}
		}

		private class ProjectBinder : SerializationBinder
		{
	
			public override Type BindToType(string assemblyName, string typeName)
			{
				// The assembly name is ignored and the type is resolved from its name alone;
				// throwOnError makes an unresolvable name throw.
				Type type = Type.GetType(typeName, true);
				if (!IsProjectType(type))
				{
					throw new SerializationException("Unexpected type in project file: " + typeName);
				}
				return type;
			}

			private static bool IsProjectType(Type type)
			{
				// Arrays are judged by their innermost element type, so string[][] is checked as
				// string.
				while (type.IsArray)
				{
					type = type.GetElementType();
				}
				if (type.Assembly == typeof(Project).Assembly)
				{
					return true;
				}
				// Outside this assembly, only primitives, enums, string, decimal, DateTime,
				// TimeSpan and Guid are admitted.
				return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
					|| type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
			}
		}

	}
	/// <summary>
	/// Thrown by ResultsFile.Load when a results file is older than format 3.0.
	/// </summary>
	public class SerializerException : Exception
	{
		public SerializerException(string message) : base(message)
		{
		}

		public SerializerException()
		{
		}
	}
}
