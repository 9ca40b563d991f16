/*
 * A loaded module: its owning assembly, file location, Guid-valued Version, target runtime string
 * and file alignment. It also holds the types it declares, its assembly and module references, its
 * unmanaged resources, and PE image flags.
 */
using System;
using System.Reflection;

namespace Reflector.CodeModel
{
    public interface IModule : IModuleReference, IComparable, ICustomAttributeProvider
    {
        IAssembly Assembly
        {
            get;
            set;
        }
        string Location
        {
            get;
            set;
        }
        Guid Version
        {
            get;
            set;
        }
        string TargetRuntimeVersion
        {
            get;
            set;
        }
        int FileAlignment
        {
            get;
            set;
        }
        ITypeDeclarationCollection Types
        {
            get;
        }
        IAssemblyReferenceCollection AssemblyReferences
        {
            get;
        }
        IModuleReferenceCollection ModuleReferences
        {
            get;
        }
        IUnmanagedResourceCollection UnmanagedResources
        {
            get;
        }
        bool Pe32Plus
        {
            get;
            set;
        }
        bool Required32Bit
        {
            get;
            set;
        }
        /// <summary>
        /// Read-only, unlike the settable Pe32Plus and Required32Bit flags, so it cannot be
        /// assigned through this interface.
        /// </summary>
        bool Itanium
        {
            get;
        }
    }
}
