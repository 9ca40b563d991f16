/*
 * Lock-guarded stack of reusable IHostContext instances. Acquire reuses a pooled host or creates a
 * ServiceHost. Release unloads the host's assemblies before pooling it. Clear disposes only hosts
 * currently in the pool.
 */
using System.Collections;
using System.Collections.Generic;
using Adapters;
using Reflector.CodeModel;

namespace AssemblyCaching
{
	internal class ReflectorInstancePool
	{
		private readonly Stack<IHostContext> pool = new Stack<IHostContext>();

		private readonly object syncRoot = new object();

		public IHostContext Acquire()
		{
			IHostContext result;
			lock (syncRoot)
			{
				if (pool.Count == 0)
				{
					result = new ServiceHost();
				}
				else
				{
					result = pool.Pop();
				}
			}
			return result;
		}

		public void Release(IHostContext host)
		{
			// Copies the assembly list first so that unloading does not modify the collection
			// being enumerated.
			foreach (IAssembly assembly in new ArrayList((ICollection) host.AssemblyManager.Assemblies))
			{
				host.AssemblyManager.Unload(assembly);
			}
			lock (syncRoot)
			{
				pool.Push(host);
			}
		}

		public void Clear()
		{
			lock (syncRoot)
			{
				foreach (IHostContext host in pool)
				{
					host.Dispose();
				}
				pool.Clear();
			}
		}
	}
}
