/*
 * Project made of script files and folders: files and folders can be added and files removed, Save
 * writes the changes, and callers must dispose the project when done.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
    public interface IDatabaseProject : IDisposable
    {
        IEnumerable<IDatabaseProjectFile> ProjectFiles { get; }
        IEnumerable<IDatabaseProjectFolder> ProjectFolders { get; }
        void AddFile(IDatabaseProjectFile file);
        void AddFolder(IDatabaseProjectFolder folder);
        void Save();
        void RemoveFile(IDatabaseProjectFile databaseProjectFile);
    }
}
