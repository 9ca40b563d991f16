using System;
using System.IO;
using Reflector;
using Reflector.CodeModel;
using AppSupport;

namespace Adapters
{
	internal sealed class ServiceHost : IHostContext, IDisposable, IServiceProvider
	{
		#region Fields
		/// <summary>
		/// Every service this host exposes is looked up from this one application manager, so all
		/// callers share its assembly, language and translator managers.
		/// </summary>
		private readonly ApplicationManager applicationManager = new Reflector.ApplicationManager(null, true);
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceHost"/> class.
		/// </summary>
		public ServiceHost()
		{
			// The custom resolver is installed at construction so that every later load through
			// the assembly manager goes through the cache-then-GAC lookup below.
			this.AssemblyManager.Resolver = new AssemblyResolver2(this.CacheManager, this.AssemblyManager);
		}
		#endregion

		IAssemblyCache CacheManager
		{
			get
			{
				return (IAssemblyCache)this.applicationManager.GetService(typeof(IAssemblyCache));
			}
		}

		#region Properties
		/// <summary>
		/// Gets the assembly manager.
		/// </summary>
		/// <value>The assembly manager.</value>
		public IAssemblyManager AssemblyManager
		{
			get
			{
				return (IAssemblyManager)this.applicationManager.GetService(typeof(IAssemblyManager));
			}
		}
		#endregion
		#region IHostContext Members
		public ILanguageManager LanguageManager
		{
			get
			{
				return (ILanguageManager)this.applicationManager.GetService(typeof(ILanguageManager));
			}
		}

		public ITranslatorManager TranslatorManager
		{
			get
			{
				return (ITranslatorManager)this.applicationManager.GetService(typeof(ITranslatorManager));
			}
		}

		#endregion

		#region IServiceProvider Members
		/// <summary>
		/// Gets the service object of the specified type.
		/// </summary>
		/// <param name="serviceType">An object that specifies the type of service object to get.</param>
		public object GetService(Type serviceType)
		{
			return this.applicationManager.GetService(serviceType);
		}

		#endregion
		#region IDisposable Members
		public void Dispose()
		{
			if (this.applicationManager != null)
			{
				// The assembly browser service is disposed separately before the application
				// manager itself is disposed.
				IDisposable disposable0 = this.applicationManager.GetService(typeof(IAssemblyBrowser)) as IDisposable;
				if (disposable0 != null)
				{
					disposable0.Dispose();
				}
				this.applicationManager.Dispose();
			}
			// The application manager is disposed at most once per call; calling Dispose twice
			// calls its Dispose twice.
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Class AssemblyResolver2
		/// <summary>
		/// Resolves a reference in two steps: the location recorded in the assembly cache, then the
		/// GAC for the current process architecture. Returns null when neither yields a loadable
		/// assembly.
		/// </summary>
		private class AssemblyResolver2 : IAssemblyResolver
		{
			#region Fields
			private readonly IAssemblyCache assemblyCache;
			private readonly IAssemblyManager assemblyManager;
			private readonly GacLocator gacLocator = new GacLocator();
			#endregion

			#region Constructors
			/// <summary>
			/// Initializes a new instance of the <see cref="AssemblyResolver2"/> class.
			/// </summary>
			/// <param name="assemblyCache">The assembly cache.</param>
			/// <param name="assemblyManager">The assembly manager.</param>
			public AssemblyResolver2(IAssemblyCache assemblyCache, IAssemblyManager assemblyManager)
			{
				this.assemblyCache = assemblyCache;
				this.assemblyManager = assemblyManager;
			}
			#endregion

			#region Methods
			/// <summary>
			/// Resolves the specified assembly reference.
			/// </summary>
			/// <param name="assemblyReference">The assembly reference.</param>
			/// <param name="localPath">The local path.</param>
			public IAssembly Resolve(IAssemblyReference assemblyReference, string localPath)
			{
				string location = this.assemblyCache.QueryLocation(assemblyReference, localPath);
				IAssembly assembly;
				// The cached location may hold environment variables, so it is expanded only to
				// test that the file exists; the unexpanded string is what gets loaded.
				if (!string.IsNullOrEmpty(location) && File.Exists(Environment.ExpandEnvironmentVariables(location)))
				{
					assembly = this.assemblyManager.LoadFile(location);
					// A failed load from the cache falls through to the GAC instead of returning
					// null early.
					if (assembly != null)
					{
						return assembly;
					}
				}
				// The GAC lookup takes the reference's display string, not the reference object.
				string referenceName = assemblyReference.ToString();
				location = this.gacLocator.FindAssemblyPath(referenceName, ArchitectureDetector.GetArchitectureFromEnvironment());
				if (!string.IsNullOrEmpty(location))
				{
					assembly = this.assemblyManager.LoadFile(location);
					if (assembly != null)
					{
						return assembly;
					}
				}
				return null;
			}
			#endregion
		}
		#endregion
	}
}
