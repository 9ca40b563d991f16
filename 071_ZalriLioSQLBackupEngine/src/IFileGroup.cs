using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Filegroup selection is three-state, so a group can be partly selected when only some of its
    /// files are chosen.
    /// </summary>
    public interface IFileGroupDescription
    {
        String Name { get; }
        IEnumerable<IDatabaseFileDescription> FileDescriptions { get; }

        /// <summary>
        /// Determines if the file group is selected or not in backup or restore
        /// </summary>
        TriState IsSelected { get; set; }
    }

    /// <summary>
    /// Filegroup of a database, with its files and settings.
    /// </summary>
    public interface IFileGroup : IFileGroupDescription
    {
        Boolean IsDefault { get; }
        Boolean IsReadOnly { get; }
        Double Size { get; }
        IEnumerable<IDatabaseFile> Files { get; }
        Database Database { get; }
    }
}
