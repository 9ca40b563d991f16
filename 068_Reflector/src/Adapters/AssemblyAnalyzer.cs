/*
 * Loads assemblies from file paths through one shared host context, and reports each assembly's
 * display string and the distinct names of the assemblies it references. The host is created on
 * first use and kept for later calls. Every load and every host access goes through the same lock,
 * so calls from several threads are serialized. Dispose releases the host only if one was created.
 */
using System;
using System.Collections.Generic;
using Reflector;
using Reflector.CodeModel;

namespace Adapters
{
	internal class AssemblyAnalyzer : IReferenceResolver, IDisposable
	{
		/// <summary>
		/// Creates the host on first access. LoadAssembly already holds syncRoot when it reads this
		/// property; the nested lock does not deadlock because a thread may re-enter a monitor it
		/// already holds.
		/// </summary>
		private IHostContext Host
		{
			get
			{
				IHostContext result;
				lock (this.syncRoot)
				{
					if (this.host == null)
					{
						this.host = new ServiceHost();
					}
					result = this.host;
				}
				return result;
			}
		}

		public string ResolveReferences(string location, out List<string> references)
		{
			IAssembly assembly = this.LoadAssembly(location);
			references = new List<string>();
			foreach (IModule module in assembly.Modules)
			{
				foreach (IAssemblyReference assemblyReference in module.AssemblyReferences)
				{
					string referenceName = assemblyReference.ToString();
					// References are deduplicated by their string form, so two modules that
					// reference the same assembly add one entry.
					bool isNew = !references.Contains(referenceName);
					if (isNew)
					{
						references.Add(referenceName);
					}
				}
			}
			return assembly.ToString();
		}

		/// <summary>
		/// The result is the loaded assembly's string form, so different spellings of a path that
		/// load the same assembly give the same text.
		/// </summary>
		public string NormalizeLocation(string location)
		{
			return this.LoadAssembly(location).ToString();
		}

		private IAssembly LoadAssembly(string location)
		{
			IAssembly result;
			lock (this.syncRoot)
			{
				result = this.Host.AssemblyManager.LoadFile(location);
			}
			return result;
		}

		public void Dispose()
		{
			lock (this.syncRoot)
			{
				if (this.host != null)
				{
					this.host.Dispose();
				}
			}
			GC.SuppressFinalize(this);
		}

		private readonly object syncRoot = new object();

		private IHostContext host;
	}
}
