/*
 * Fakes file reads, writes, existence checks and deletes over a shared path-to-contents
 * dictionary. A read copies the stored string into a new memory stream. A write goes into a
 * StringStream, which stores its bytes back under the path as UTF-8 text when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Format.Engine.Loader.Disk;

namespace Format.Engine.Loader.Mocks
{
    public class MockFile : IFile
    {
        private readonly Dictionary<string, string> m_Files;

        public MockFile(Dictionary<string, string> files)
        {
            m_Files = files;
        }

        public Stream OpenRead(string path)
        {
            string contents;
            if (m_Files.TryGetValue(path, out contents))
            {
                var stream = new MemoryStream();
                // The writer is flushed but not disposed, because disposing it would close the
                // stream that is returned.
                var writer = new StreamWriter(stream);
                writer.Write(contents);
                writer.Flush();
                // Rewinds the stream so the caller reads from the first byte.
                stream.Position = 0;
                return stream;
            }

            // An unknown path gives null rather than an exception.
            return null;
        }

        public Stream OpenOverwrite(string path)
        {
            // Contents reach the dictionary only when the caller disposes the returned stream. The
            // indexer then adds the key or replaces its value.
            return new StringStream(newContents => m_Files[path] = newContents);
        }

        public bool Exists(string path)
        {
            return m_Files.ContainsKey(path);
        }

        public void Delete(string path)
        {
            m_Files.Remove(path);
        }

        private class StringStream : MemoryStream
        {
            private readonly Action<string> m_DisposeAction;
            private bool m_Disposed;

            public StringStream(Action<string> disposeAction)
            {
                m_DisposeAction = disposeAction;
            }

            /// <summary>
            /// Copies the written bytes into the map as UTF-8 text before the buffer is released.
            /// It runs on the first Dispose call only; repeated calls do not copy again.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (m_Disposed)
                {
                    base.Dispose(disposing);
                    return;
                }
                m_Disposed = true;

                Position = 0;
                var newContents = Encoding.UTF8.GetString(ToArray());
                m_DisposeAction.Invoke(newContents);

                base.Dispose(disposing);
            }
        }
    }
}
