/*
 * Keeps the list of loaded XAP packages and raises events when one is added or removed. LoadFile
 * creates a XapFile that uses the application manager as its service provider. It adds the package
 * to the list before loading, so the package stays listed even if Load records an error, and then
 * fires XapLoaded. Unload removes the package, unloads each of its assemblies through the assembly
 * manager and drops its cached entries. IsAssemblyFromXap answers from a per-assembly cache and
 * fills that cache by scanning the packages' assembly locations.
 */
using System;
using System.Collections.Generic;
using Reflector.CodeModel;
using Reflector.Application;
using System.Linq;
using Reflector.Application.Util;

namespace Reflector.CodeModel.Assembly
{
    class XapManager : IXapManager
    {
        public event EventHandler XapLoaded;
        public event EventHandler XapUnloaded;

        /// <summary>
        /// The explicit Remove maps the interface's void Remove onto List.Remove and discards its
        /// bool result.
        /// </summary>
        class XapCollection : List<IXapFile>, IXapCollection
        {
            void IXapCollection.Remove(IXapFile value)
            {
                this.Remove(value);
            }
        }

        XapCollection xapCollection = new XapCollection();

        InternalApplicationManager m_InternalApplicationManager;
        
        public XapManager(InternalApplicationManager manager)
        {
            m_InternalApplicationManager = manager;
        }

        public IXapFile LoadFile(string location)
        {
            // The application manager serves as the IServiceProvider that XapFile.Load queries.
            var xap = new XapFile(this, location, m_InternalApplicationManager);
            xapCollection.Add(xap);

            xap.Load();

            EventHelper.FireIndescribablyBoringEvent(this, XapLoaded);
            return xap;
        }

        public void Unload(IXapFile value)
        {
            xapCollection.Remove(value);

            var assyMgr = m_InternalApplicationManager.GetService<IAssemblyManager>();
            foreach (var a in value.Assemblies)
            {
                assyMgr.Unload(a);
            }

            // Collected into a list first, because removing dictionary keys while enumerating the
            // dictionary throws.
            var removedAssemblies = new List<IAssembly>(from x in assembliesInXaps
                                                        where x.Value == value
                                                        select x.Key);

            foreach (var a in removedAssemblies)
            {
                assembliesInXaps.Remove(a);
            }
            
            EventHelper.FireIndescribablyBoringEvent(this, XapUnloaded);
        }

        public IXapCollection Xaps
        {
            get { return xapCollection; }
        }

        /// <summary>
        /// Maps an assembly to the package that holds it; a null value caches "not from any XAP",
        /// so the scan is not repeated.
        /// </summary>
        Dictionary<IAssembly, IXapFile> assembliesInXaps = new Dictionary<IAssembly, IXapFile>();

        public bool IsAssemblyFromXap(IAssembly assembly)
        {
            IXapFile xap = null;

            // A cached null returns false here without rescanning.
            if (assembliesInXaps.TryGetValue(assembly, out xap))
            {
                return xap != null;
            }

            // The first package whose AssemblyLocations contains the assembly's Location wins.
            foreach (IXapFile x in Xaps)
            {
                if (x.AssemblyLocations.Contains(assembly.Location))
                {
                    xap = x;
                    break;
                }
            }
            assembliesInXaps[assembly] = xap;

            return xap != null;
        }
    }
}
