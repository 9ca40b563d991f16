/*
 * Unpacks a XAP zip archive into a new temporary directory and sorts the extracted files into
 * loaded assemblies and plain resources. XapManager builds it with a location and a service
 * provider, then calls Load. Load gets the temporary file service and the assembly manager from
 * that provider. Files ending in .dll or .exe go through the assembly manager and their paths are
 * recorded. Every other file becomes a XapFileResource that points back to this XapFile. An
 * exception during extraction or loading is caught and kept, and Status exposes its message; items
 * added before the failure stay in the collections.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Reflector.CodeModel.Memory;
using System.Xml.Serialization;
using System.IO.Compression;
using Reflector.Application.Util;
using Reflector.Application;

namespace Reflector.CodeModel.Assembly
{
    class XapFile : IXapFile
    {
        /// <summary>
        /// Null until Load fails; only Load's catch block sets it.
        /// </summary>
        Exception loadException;
        IServiceProvider serviceProvider;

        public XapFile(IXapManager manager, string loc, IServiceProvider sp)
        {
            XapManager = manager;
            serviceProvider = sp;

            Location = loc;
            // Drops folder and extension, e.g. "apps/Demo.xap" gives the name "Demo".
            Name = Path.GetFileNameWithoutExtension(loc);
        }

        internal void Load()
        {
            var fileService = serviceProvider.GetTypedService<ITemporaryFileService>();
            var assyMgr = serviceProvider.GetTypedService<IAssemblyManager>();

            var xapDir = fileService.GetNewTempDirectory();
            try
            {
                // Extraction finishes before any file is classified, so a bad archive fails here
                // with all collections still empty.
                var xapFiles = ZipFileHelper.ExtractAllFilesFromZip(Location, xapDir.FullName);
                foreach (var f in xapFiles)
                {
                    var ext = Path.GetExtension(f);
                    // The comparison ignores case, so "App.DLL" counts as an assembly; a file
                    // without an extension gets "" and is treated as a resource.
                    if (!ext.Equals(".dll", StringComparison.InvariantCultureIgnoreCase)
                        && !ext.Equals(".exe", StringComparison.InvariantCultureIgnoreCase))
                    { // not an assembly
                        otherFiles.Add(f);

                        var r = new XapFileResource();
                        r.Name = Path.GetFileName(f);
                        r.Location = f;
                        r.Xap = this;
                        resources.Add(r);
                    }
                    else
                    {
                        // The path is recorded before LoadFile runs, so if LoadFile throws, the
                        // location is listed although no assembly was added.
                        assemblyLocations.Add(f);
                        assemblies.Add(assyMgr.LoadFile(f));
                    }
                }
            }
            catch (Exception ex)
            {
                // Files after the failing one are not processed; Status reports ex.Message.
                loadException = ex;
            }
        }

        readonly IAssemblyCollection assemblies = new AssemblyCollection();
        readonly IResourceCollection resources = new ResourceCollection();
        readonly List<string> otherFiles = new List<string>();

        /// <summary>
        /// A set, so XapManager.IsAssemblyFromXap can match an assembly's Location with a hash
        /// lookup.
        /// </summary>
        readonly HashSet<string> assemblyLocations = new HashSet<string>();

        #region IXapFile
        string name;
        string location;
        IXapManager xapManager;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Status
        {
            // Null means Load has not failed.
            get { return loadException != null ? loadException.Message : null; }
        }

        public string Location
        {
            get { return this.location; }
            private set { this.location = value; }
        }

        public IXapManager XapManager
        {
            get { return this.xapManager; }
            set { this.xapManager = value; }
        }

        public IAssemblyCollection Assemblies { get { return this.assemblies; } }

        public ICollection<string> AssemblyLocations { get { return assemblyLocations; } }

        public IResourceCollection Resources { get { return this.resources; } }

        #endregion
    }
}
