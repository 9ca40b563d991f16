using System;
using System.IO;
using System.Text;

namespace ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.IO
{
    /// <summary>
    /// A simple class that will overwrite a target file or not, depending on whether the commit method is called
    /// Usage:
    ///  MirrorFile mirrorFile = new MirrorFile( filename );
    ///  StreamWriter writer = mirrorFile.Open();
    ///  writer.WriteLine( "Hello world" );
    ///  mirrorFile.Close( aBoolDependingOnSuccess );
    /// is equivalent to  the usual: 
    ///  using( StreamWriter writer = new StreamWriter( filename, false, encoding ) )
    ///  {
    ///    writer.WriteLine( "Hello world" );
    ///  }
    /// </summary>
    internal class MirrorFile : DisposableBase
    {
        /// <summary>
        /// The target file. An existing file is backed up to this name plus ".backup" while
        /// writing.
        /// </summary>
        readonly string m_FileName;
        string m_OldFileName;
        readonly Encoding m_Encoding;
        StreamWriter m_Writer;
        bool m_Open;
        readonly object m_Lock = new object();

        public StreamWriter StreamWriter
        {
            get
            {
                CheckDisposed();
                if (!m_Open)
                    throw new InvalidOperationException("The file has not been opened for writing");

                StreamWriter returnWriter;
                // Creates the writer lazily for a file that did not exist at Open. The lock keeps
                // two callers from creating two writers.
                lock (m_Lock)
                {
                    if (m_Writer == null)
                        m_Writer = new StreamWriter(m_FileName, m_OldFileName != string.Empty, m_Encoding);

                    returnWriter = m_Writer;
                }
                return returnWriter;
            }
        }

        /// <summary>
        /// Create a mirror file object
        /// Don't forget to close it...
        /// </summary>
        /// <param name="filename">Name of file in which to save data</param>
        public MirrorFile(string filename)
            : this(filename, Encoding.UTF8)
        {
        }

        /// <summary>
        /// Creats a mirror file object
        /// Don't forget to close it...
        /// </summary>
        /// <param name="filename">name of file to ultimately write to</param>
        /// <param name="encoding">the encoding used when writing into the file</param>
        public MirrorFile(string filename, Encoding encoding)
        {
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentException("The filename cannot be empty", nameof(filename));

            m_FileName = filename;
            m_OldFileName = string.Empty;

            m_Encoding = encoding;
        }

        /// <summary>Opens the file for writing</summary>
        /// <returns></returns>
        public StreamWriter Open()
        {
            CheckDisposed();

            // An existing read-only file is rejected before the backup is made, so nothing on disk
            // changes.
            if (File.Exists(m_FileName))
            {
                var attributes = File.GetAttributes(m_FileName);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    throw new ApplicationException(string.Format("Cannot save file {0} as it is read only", m_FileName));

                m_OldFileName = m_FileName + ".backup";

                lock (m_Lock)
                {
                    // Deletes a stale backup first, because File.Copy throws when the target
                    // exists.
                    if (File.Exists(m_OldFileName))
                        File.Delete(m_OldFileName);

                    //move file to new destination
                    File.Copy(m_FileName, m_OldFileName);

                    //open file to begin writing
                    var stream = File.OpenWrite(m_FileName);
                    // OpenWrite does not truncate. Without SetLength(0), a shorter new content
                    // would leave the tail of the old file.
                    stream.SetLength(0);
                    stream.Seek(0, SeekOrigin.Begin);
                    //write new stuff to it
                    m_Writer = new StreamWriter(stream, m_Encoding);
                }
            }

            // When no file existed, no writer is created here. The first StreamWriter access
            // creates the file.
            m_Open = true;
            return StreamWriter;
        }

        /// <summary>
        /// Closes the file, and reverts changes if required
        /// </summary>
        /// <param name="undo">whether or not changes should be reverted</param>
        public void Close(bool undo)
        {
            CheckDisposed();

            if (!m_Open)
                throw new InvalidOperationException("The file has not been opened for writing");

            StreamWriter.Close();
            m_Writer = null;

            // A backup exists only if the file existed at Open. Undo restores it, or removes a
            // file that did not exist before; otherwise the backup is removed.
            if (m_OldFileName != string.Empty)
            {
                if (undo)
                {
                    File.Delete(m_FileName);
                    File.Move(m_OldFileName, m_FileName);
                }
                else
                {
                    File.Delete(m_OldFileName);
                }
            }
            else if (undo)
            {
                File.Delete(m_FileName);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing while a writer is still open calls Close(true), which puts the backup back
            // in place.
            if (!IsDisposed && m_Writer != null)
                Close(true);

            base.Dispose(disposing);
        }
    }
}
