/*
 * Writes the text of an IExecutionBlock to a file, decoding it with the block's own encoding and
 * re-encoding it with the chosen file encoding. The file name, encoding type and block can each be
 * set only once, through a constructor or property, and reading any of them before it is set
 * throws ArgumentException. SaveToFile copies in chunks, reports a percentage through Status, and
 * stops with OperationCancelledException after CancelOperation. On any failure the partly written
 * file is deleted and the exception rethrown.
 */
using System;
using System.Text;
using ZalriLio.Shared.Utils;
using System.IO;
using IO = ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    public class BlockSaver : ICancellable
    {
        /// <summary>
        /// Size of the char buffer, so each read takes up to 524288 characters.
        /// </summary>
        private const int COPYSIZE = 512 * 1024; //512Kb is the copy size for reading data from stream to file

        private StatusEventHandler m_Status;
        private long m_progress;
        private bool m_Cancelled;
        private string m_FileName;
        private IO.EncodingType m_Encoding;
        private Encoding m_FileEncoding;
        private IExecutionBlock m_ExecutionBlock;
        private bool m_IsFileNameSet;
        private bool m_IsEncodingSet;
        private bool m_IsBlockSet;
        private bool m_AppendToFile;

        public BlockSaver()
        {
        }

        /// <summary>
        /// Overwrites any existing file rather than appending.
        /// </summary>
        public BlockSaver(string fileName, IO.EncodingType encoding, IExecutionBlock block)
            : this(fileName, encoding, block, false)
        { 
        }

        /// <summary>
        /// Goes through the set-once properties, so after construction none of these values can
        /// change except AppendToFile.
        /// </summary>
        public BlockSaver(string fileName, IO.EncodingType encoding, IExecutionBlock block, bool appendToFile)
        {
            ExecutionBlock = block;
            FileName = fileName;
            EncodingType = encoding;
            AppendToFile = appendToFile;
        }

        /// <summary>
        /// Uses the given Encoding directly. UserSpecifiedEncoder only satisfies the set-once rule and
        /// would otherwise map to UTF-8 with a BOM.
        /// </summary>
        public BlockSaver(string fileName, Encoding encoding, IExecutionBlock block, bool appendToFile)
            : this(fileName, IO.EncodingType.UserSpecifiedEncoder, block, appendToFile)
        {
            m_FileEncoding = encoding;
            m_IsEncodingSet = true;
        }

        public IExecutionBlock ExecutionBlock
        {
            get
            {
                if (!m_IsBlockSet)
                    throw new ArgumentException("ExecutionBlock has not been set");

                return m_ExecutionBlock;
            }
            set
            {
                if (m_IsBlockSet)
                    throw new ArgumentException("ExecutionBlock has already been set");
                else
                {
                    m_ExecutionBlock = value;
                    m_IsBlockSet = true;
                }
            }
        }

        public IO.EncodingType EncodingType
        {
            get
            {
                if (m_IsEncodingSet)
                    return m_Encoding;
                else
                    throw new ArgumentException("Encoding has not been set");
            }
            set
            {
                if (m_IsEncodingSet)
                    throw new ArgumentException("Encoding has already been set");
                else
                {
                    m_IsEncodingSet = true;
                    m_Encoding = value;
                    // UTF8 writes no BOM, while any other unlisted type uses UTF-8 with a BOM.
                    // ASCII maps to 7-bit ASCII, so characters outside it are replaced.
                    switch (m_Encoding)
                    {
                        case IO.EncodingType.Unicode:
                            m_FileEncoding = Encoding.Unicode;
                            break;
                        case IO.EncodingType.ASCII:
                            m_FileEncoding = Encoding.ASCII;
                            break;
                        case IO.EncodingType.UTF8:
                            m_FileEncoding = new UTF8Encoding(false);
                            break;
                        default:
                            m_FileEncoding = Encoding.UTF8;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Not covered by the set-once rule; it may change between saves.
        /// </summary>
        public bool AppendToFile
        {
            get { return m_AppendToFile; }
            set { m_AppendToFile = value; }
        }

        public string FileName
        {
            get
            {
                if (!m_IsFileNameSet)
                    throw new ArgumentException("FileName not set");
                else
                    return m_FileName;
            }
            set
            {
                if (m_IsFileNameSet)
                    throw new ArgumentException("FileName already set");
                else
                {
                    m_FileName= value;
                    m_IsFileNameSet = true;
                }
            }
        }

        /// <summary>
        /// Resets the progress count so each save reports from 0.
        /// </summary>
        public void SaveToFile()
        {
            this.OnStatus(new StatusEventArgs("Saving to file"));
            m_progress = 0;

            SaveWithEncoding();
        }

        private bool CheckForCancel()
        {
            return m_Cancelled;
        }

        /// <summary>
        /// Reads through a StreamReader using the block's Encoding and writes through a
        /// StreamWriter using the file encoding, so the file's encoding can differ from the
        /// block's.
        /// </summary>
        private void SaveWithEncoding()
        {
            //establish both streams - just treat them as streams
            Stream source = null;
            Stream dest = null;
            bool deleteFile = false;
            //Throw any errors up to the invoking dialog as they're probably connected to permissions.

            StreamWriter fileWriter = null;
            StreamReader blockReader = null;

            try
            {
                source = m_ExecutionBlock.GetStream();
                // Append mode opens or creates the file and seeks to its end; otherwise the file
                // is created or truncated.
                dest = new FileStream(m_FileName, AppendToFile?FileMode.OpenOrCreate:FileMode.Create);
                if (AppendToFile)
                {
                    dest.Seek(0, SeekOrigin.End);
                }
                fileWriter = new StreamWriter(dest, m_FileEncoding);
                blockReader = new StreamReader(source, m_ExecutionBlock.Encoding);

                char[] buffer = new char[COPYSIZE];
                int len;
                do
                {
                    // Cancellation is checked before and after each read, so at most one chunk is
                    // read after CancelOperation.
                    if (CheckForCancel())
                        throw new OperationCancelledException();

                    len = blockReader.Read(buffer, 0, COPYSIZE);
                    if (CheckForCancel())
                        throw new OperationCancelledException();
                    
                    if(len>0)
                    	fileWriter.Write(buffer, 0, len);

                    m_progress += len;
                    // Divides characters copied by the source length in bytes. A zero-length
                    // source reports 100, and 262144 characters copied of a 1048576-byte source
                    // gives 25.
                    double percentage = source.Length > 0 ? (100.0 * m_progress / source.Length) : 100.0;
                    this.OnStatus(new StatusEventArgs((int)percentage));
                } while (len > 0);
            }
            catch
            {
                // Any exception, cancellation included, marks the file for deletion. The deletion
                // runs in finally after every stream is closed, so no handle is still open on the
                // file.
                deleteFile = true;
                throw;
            }
            finally
            {
                // Readers and writers close first, so the StreamWriter flushes its encoded output
                // before the raw streams close.
                if (blockReader != null)
                    blockReader.Close();
                if (fileWriter != null)
                    fileWriter.Close();
                if (source != null)
                    source.Close();
                if (dest != null)
                    dest.Close();
                if (deleteFile)
                    File.Delete(m_FileName);
            }
        }

        #region ICancellable Members

        public StatusEventHandler Status
        {
            get
            {
                return m_Status;
            }
            set
            {
                m_Status = value;
            }
        }

        /// <summary>
        /// Only sets a flag that the copy loop reads.
        /// </summary>
        public void CancelOperation()
        {
            m_Cancelled = true;
        }

        #endregion

        protected void OnStatus(StatusEventArgs e)
        {
            if (this.m_Status != null)
                this.m_Status(this, e);
        }
    }
}
