/*
 * Raises Changed when a single file's last write time changes. The constructor starts a
 * FileSystemWatcher on the file's directory, filtered to its name and to LastWrite notifications.
 * Each notification is checked against the stored write time, so repeated notifications for one
 * write raise Changed once. Dispose stops the watcher and drops all subscribers.
 */
using System;
using System.IO;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public class FileWriteWatcher : IDisposable
    {
        private readonly string m_Filename;
        private DateTime m_LastWriteTime;
        private readonly FileSystemWatcher m_Watcher;
        public event Action Changed;
        public bool EnableRaisingEvents
        {
            get { return m_Watcher.EnableRaisingEvents; }
            set { m_Watcher.EnableRaisingEvents = value;}
        }

        public FileWriteWatcher(string filename)
        {
            m_Filename = filename;
            m_Watcher = new FileSystemWatcher(Path.GetDirectoryName(filename));
            m_Watcher.Filter = Path.GetFileName(filename);
            m_Watcher.IncludeSubdirectories = false;
            m_Watcher.NotifyFilter = NotifyFilters.LastWrite;
            m_Watcher.Changed += OnChanged;
            m_Watcher.EnableRaisingEvents = true;
        }

        void OnChanged(object sender, FileSystemEventArgs e)
        {
            var lastWriteTime = File.GetLastWriteTimeUtc(m_Filename);
            // m_LastWriteTime starts as default(DateTime), so the first event normally fires; it
            // is stored only after the handler returns, so if a handler throws, the same write is
            // reported again on the next event.
            if (lastWriteTime == m_LastWriteTime) return;
            var handler = Changed;
            if (handler != null) handler();
            m_LastWriteTime = lastWriteTime;
        }

        public void Dispose()
        {
            m_Watcher.Dispose();
            Changed = null;
        }
    }
}
