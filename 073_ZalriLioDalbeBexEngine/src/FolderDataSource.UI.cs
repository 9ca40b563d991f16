using System;
using System.IO;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine
{
    public partial class FolderDataSource
    {
        /// <summary>What RefreshFromPath found wrong with the folder or its database information file; OK when nothing.</summary>
        public FolderInformationErrors Errors { get; set; }

        /// <summary>
        /// Reads the folder at Path again: Errors from the folder itself (missing, access denied,
        /// unsupported path, unreadable) and from its database information file, and
        /// DatabaseInformation from that file when it loads.
        /// </summary>
        public void RefreshFromPath()
        {
            try
            {
                if (!Directory.Exists(Path))
                {
                    Errors = FolderInformationErrors.PathNotFound;
                    return;
                }
                Directory.GetFileSystemEntries(Path);
                ScriptDatabaseInformation information;
                FolderInformationErrors errors;
                if (FolderUtils.TryLoadScriptDatabaseInfomation(Path, out information, out errors) && information != null)
                {
                    DatabaseInformation = information;
                }
                Errors = errors;
            }
            catch (UnauthorizedAccessException)
            {
                Errors = FolderInformationErrors.Unauthorized;
            }
            catch (NotSupportedException)
            {
                Errors = FolderInformationErrors.NotSupported;
            }
            catch (ArgumentException)
            {
                Errors = FolderInformationErrors.NotSupported;
            }
            catch (IOException)
            {
                Errors = FolderInformationErrors.IOException;
            }
        }
    }
}
