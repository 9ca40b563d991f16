/*
 * Wraps another IAssemblyResolver and remembers each result per assembly reference. Later requests
 * for the same reference return the stored assembly without asking the inner resolver again.
 */
namespace Reflector.Application
{
    using Reflector.CodeModel;
    using System;
    using System.Collections;

    internal class AssemblyResolver : IAssemblyResolver
    {
        // Methods
        public AssemblyResolver(IAssemblyResolver assemblyResolver)
        {
            this.assemblyTable = new Hashtable();
            this.assemblyResolver = assemblyResolver;
        }
        private object m_Lock = new object();
        /// <summary>
        /// The inner resolver runs outside the lock, so two threads can resolve the same reference
        /// at once; the first to store its result wins and the other returns the stored one. A null
        /// result is cached too, and localPath matters only on the first request.
        /// </summary>
        public IAssembly Resolve(IAssemblyReference assemblyReference, string localPath)
        {
            if (!this.assemblyTable.Contains(assemblyReference))
            {
                IAssembly assembly = this.assemblyResolver.Resolve(assemblyReference, localPath);
                lock (m_Lock)
                {
                    if (!this.assemblyTable.Contains(assemblyReference))
                    {
                        this.assemblyTable.Add(assemblyReference, assembly);
                        return assembly;
                    }
                }
            }
            lock (m_Lock)
            {
                return (IAssembly)this.assemblyTable[assemblyReference];
            }
        }
        // Fields
        private IDictionary assemblyTable;
        private IAssemblyResolver assemblyResolver;
    }
}
