/*
 * Disposable module writer that writes a whole module or single methods (reporting success as a
 * bool), flushes, closes, and reports its output file name.
 */
namespace ModuleOutput
{
    using Contracts;
    using System;
    using System.Runtime.CompilerServices;

    internal interface IModuleWriter : IDisposable
    {
        void Close();
        [SpecialName]
        string FileName();
        void WriteModule(IModuleInfo module);
        bool WriteMethod(IMethodDebugInfo method);
        void Flush();
    }
}
