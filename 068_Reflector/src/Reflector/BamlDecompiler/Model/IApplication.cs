/*
 * Application model owning an assembly list, with an asynchronous Refresh returning IAsyncResult
 * and an assembly-resolve event.
 */
using System;
using System.Collections.Generic;
using Reflector.CodeModel;
using Reflector.BamlDecompiler.MarkupReflection;

namespace Reflector.BamlDecompiler.Model
{
    interface IApplication
    {
        string Name { get; }

        IList<IAssembly> Assemblies { get; }

        IAsyncResult Refresh();

        event AssemblyResolveEventHandler AssemblyResolve;
    }
}
