/*
 * Writes a file while keeping a copy of its earlier contents so the write can be kept or rolled
 * back. Open copies an existing file to a ".backup" file beside it and truncates the original; for
 * a file that does not exist, the StreamWriter property creates it. Close(false) keeps the new
 * contents and deletes the copy, while Close(true) restores the copy or deletes a file that did
 * not exist before. Dispose rolls back when a writer is still open. padLock guards the backup copy
 * and writer creation.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace ZalriLio.SQL.Shared
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MirrorFile : IDisposable
    {
        private string FileToMirror;
        private string MirrorFileName;
        private StreamWriter serverWriter;
        private Encoding fileEncoding;

        // Object used for locking
        private object padLock = new object();

        public MirrorFile()
        {
            FileToMirror = MirrorFileName = String.Empty;
            serverWriter = null;
        }

        public void Dispose()
        {
            if (serverWriter != null)
            {
                Close(true);
            }
        }

        public StreamWriter Open(string fileName, Encoding encoding)
        {
            FileToMirror = fileName;
            MirrorFileName = string.Empty;
            fileEncoding = encoding;

            if (File.Exists(FileToMirror))
            {
                // A read-only existing file fails here, before any backup is made.
                if ((File.GetAttributes(FileToMirror) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    throw new ApplicationException(string.Format("Cannot save file {0} as it is read only", FileToMirror));
                }
                else
                {
                    MirrorFileName = FileToMirror + ".backup";
                    lock (padLock)
                    {
                        // An old backup is removed first, since File.Copy without overwrite throws
                        // when the target exists.
                        if (File.Exists(MirrorFileName))
                            File.Delete(MirrorFileName);
                        File.Copy(FileToMirror, MirrorFileName);
                        FileStream fileStream = File.OpenWrite(FileToMirror);
                        // Emptying the file keeps old bytes from trailing after shorter new text.
                        fileStream.SetLength(0);
                        fileStream.Seek(0,SeekOrigin.Begin);
                        serverWriter = new StreamWriter(fileStream, fileEncoding);
                    }
                }
            }

            return StreamWriter;
        }

        public StreamWriter StreamWriter
        {
            get
            {
                lock (padLock)
                {
                    if (serverWriter == null)
                    {
                        // no writer yet, so open the file with the requested encoding.
                        serverWriter = new StreamWriter(FileToMirror, MirrorFileName != String.Empty, fileEncoding);
                    }
                }
                return serverWriter;
            }
        }

        public void Close(bool undo)
        {
            // Goes through the property, so a writer is created first if none is open.
            StreamWriter.Close();
            serverWriter = null;
            
            if (MirrorFileName != String.Empty)
            {
                // The written file is deleted before the backup is moved into its place, because
                // File.Move throws when the destination exists.
                if (undo)
                {
                    // just restore the original file
                    File.Delete(FileToMirror);
                    File.Move(MirrorFileName, FileToMirror);
                }
                else
                {
                    // delete the backup
                    File.Delete(MirrorFileName);
                }
            }
            else if (undo)
            {
                // the file did not exist before, so remove it
                File.Delete(FileToMirror);
            }
        }
    }
}
