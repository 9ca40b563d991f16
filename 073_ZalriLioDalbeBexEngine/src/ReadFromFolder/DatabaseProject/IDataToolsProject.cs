using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
    public interface IDataToolsProject : IDatabaseProject, IDisposable
    {
        IEnumerable<IDatabaseProjectFile> ClrFiles { get; }
        void AddAssembly(IDatabaseProjectFile file, IAssemblyMetadata metadata);
        void RemoveAssembly(IDatabaseProjectFile databaseProjectFile);
    }
}
