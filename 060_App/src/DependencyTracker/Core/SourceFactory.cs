/*
 * Creates a new data source object for a project type, but only for types first switched on with
 * SetSupported; every type starts off unsupported.
 */
using System;

namespace DependencyTracker.Core
{
    internal class SourceFactory : ISourceFactory
    {
        private readonly bool[] supported;

        public SourceFactory()
        {
            // Holds one flag per ProjectType value, indexed by the value's number. A type whose
            // number falls outside 0 to count minus one makes IsSupported and SetSupported throw
            // IndexOutOfRangeException.
            supported = new bool[Enum.GetValues(typeof(ProjectType)).Length];
            for (var i = 0; i < supported.Length; i++) supported[i] = false;
        }

        public virtual bool IsSupported(ProjectType type)
        {
            return supported[(int)type];
        }

        public virtual IDataSource Create(ProjectType type)
        {
            if (!IsSupported(type)) throw new NotSupportedException();

            switch (type)
            {
                case ProjectType.SqlServer:
                    return new ServerSource();

                case ProjectType.Database:
                    return new DatabaseSource();

                case ProjectType.Snapshot:
                    return new SnapshotSource();

                case ProjectType.Backup:
                    return new BackupSource();

                case ProjectType.Script:
                    return new ScriptSource();

                case ProjectType.FileSystem:
                    return new FileSystemSource();

                // A type that is marked supported but has no case here still throws
                // NotSupportedException.
                default:
                    throw new NotSupportedException();
            }
        }

        public virtual void SetSupported(ProjectType type, bool isSupported)
        {
            supported[(int)type] = isSupported;
        }
    }
}
