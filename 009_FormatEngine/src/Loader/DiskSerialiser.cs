/*
 * Reads and writes LayoutOptions as XML with DataContractSerializer, going through the injected
 * disk manager instead of the file system directly. Reads never throw. An IOException is logged at
 * most once per file name, and any failure returns null so that the caller can fall back to other
 * settings. Writes overwrite the target with indented XML. An IO failure is rethrown, wrapped in a
 * locked-file message when one can be built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Format.Engine.Formatting.Options;
using Format.Engine.Loader.Disk;
using log4net;
using ZalriLio.SqlPrompt.Metadata.IO;
using ZalriLio.SqlPrompt.Metadata.Logging;

namespace Format.Engine.Loader
{
    public class DiskSerialiser
    {
        private readonly IDiskManager m_DiskManager;
        private static readonly ILog s_Log = LogService.GetLogger("ZalriLio.SQLPrompt.Format.Engine.Loader.DiskSerialiser");
        /// <summary>
        /// Static and never cleared, so it is shared by all instances and lasts for the whole
        /// process.
        /// </summary>
        private static readonly HashSet<string> s_DiskReadErrorHash = new HashSet<string>();

        public DiskSerialiser(IDiskManager diskManager)
        {
            m_DiskManager = diskManager;
        }

        public LayoutOptions ReadFromFile(string fileName)
        {
            var serializer = new DataContractSerializer(typeof(LayoutOptions));
            try
            {
                using (var stream = m_DiskManager.File.OpenRead(fileName))
                    return serializer.ReadObject(stream) as LayoutOptions;
            }
            catch (IOException ex)
            {
                // A repeated failed read of the same file skips logging but still returns null.
                if (!s_DiskReadErrorHash.Contains(fileName))
                {
                    var lockedFileInfo = FileUtils.GetLockedFileInfo(ex, fileName, "opened");
                    // The message is logged only when GetLockedFileInfo returns non-empty text,
                    // but the file name is recorded as seen either way.
                    if (!string.IsNullOrEmpty(lockedFileInfo)) s_Log.ErrorFormat(lockedFileInfo);
                    s_DiskReadErrorHash.Add(fileName);
                }
                return null;
            }
            catch (System.Exception)
            {
                // Loading a corrupt/incompatible file. This will end up falling through
                // to KnownGood settings (provided by the caller).
                return null;
            }
        }

        public void WriteToFile(string fileName, LayoutOptions obj)
        {
            var serializer = new DataContractSerializer(typeof(LayoutOptions));
            var xmlSettings = new XmlWriterSettings { Indent = true };
            try
            {
                // The writer is disposed before the stream because of the nesting order, so its
                // buffered XML reaches the stream before the stream is closed.
                using (var stream = m_DiskManager.File.OpenOverwrite(fileName))
                using (var writer = XmlWriter.Create(stream, xmlSettings))
                    serializer.WriteObject(writer, obj);
            }
            catch (IOException ex)
            {
                // When a lock description can be built, it becomes the new message and the
                // original exception is kept as the inner exception. Otherwise the bare throw
                // keeps the original stack trace.
                string lockedFileInfo = FileUtils.GetLockedFileInfo(ex, fileName, "written to");
                if (!string.IsNullOrEmpty(lockedFileInfo))
                    throw new IOException(lockedFileInfo, ex);
                throw;
            }
        }
    }
}
