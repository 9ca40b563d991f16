using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Collections.Generic;

using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.Shared.Utils.IO.Serialization;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    /// <summary>
    /// Stores batches in three temporary files: the text, a 20-byte record per line, and a 13-byte
    /// record per batch. The block is write-only until the first read, which switches it to
    /// read-only for good.
    /// </summary>
    public class ExecutionBlock : DisposableBase, IBlockWriter
    {
        private readonly Encoding m_Encoding;
        private readonly string m_TextFileName;
        private readonly string m_BatchFileName;
        private readonly string m_LineFileName;
        private readonly bool m_Compressed;
        private Stream m_TextStream;
        private Stream m_BatchStream;
        private Stream m_LineStream;
        private BinaryWriter m_BatchWriter;
        private BinaryWriter m_LineWriter;
        private BinaryReader m_BatchReader;
        private BinaryReader m_LineReader;
        private long m_LineCount; // The total no. of lines in the batch.
        private int m_BatchCount; // The total no. of batches in the batch.
        private long m_CharPos; // The total no. of chars in the batch.
        private long m_BytePos; // The total no. of bytes in the batch.
        private int m_MaxLineLength;
        private bool m_BatchWritten;
        private bool m_Writing;
        private readonly TemporaryFileManager m_TempFiles;
        private readonly object m_SyncRead = new object();

        private void InitStreamsReadWrite(bool useCompression)
        {
            var text = new FileStream(m_TextFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            var line = new FileStream(m_LineFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            var batch = new FileStream(m_BatchFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            if (useCompression)
            {
                m_TextStream = new LZStream(text, System.IO.Compression.CompressionMode.Compress);
                m_LineStream = new LZStream(line, System.IO.Compression.CompressionMode.Compress);
                m_BatchStream = new LZStream(batch, System.IO.Compression.CompressionMode.Compress);
            }
            else
            {
                m_TextStream = text;
                m_LineStream = line;
                m_BatchStream = batch;
            }
        }

        private void InitStreamsReadOnly(bool useCompression)
        {
            var text = new FileStream(m_TextFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            var line = new FileStream(m_LineFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            var batch = new FileStream(m_BatchFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

            if (useCompression)
            {
                m_TextStream = new LZStream(text, System.IO.Compression.CompressionMode.Decompress);
                m_LineStream = new LZStream(line, System.IO.Compression.CompressionMode.Decompress);
                m_BatchStream = new LZStream(batch, System.IO.Compression.CompressionMode.Decompress);
            }
            else
            {
                m_TextStream = text;
                m_LineStream = line;
                m_BatchStream = batch;
            }
        }

        public ExecutionBlock() : this(false){}

        public ExecutionBlock(bool useCompression) : this(string.Empty, useCompression) {}

        public ExecutionBlock(string name) : this(name, false){}

        public ExecutionBlock(string name, bool useCompression) : this(name, useCompression, Encoding.UTF8) {}

        private string m_Name = string.Empty;
        public ExecutionBlock(string name, bool useCompression, Encoding encoding)
        {
            m_Name = name;
            m_TempFiles = new TemporaryFileManager("BE");
            m_TextFileName = m_TempFiles.GetNewTempFile();
            m_LineFileName = m_TempFiles.GetNewTempFile();
            m_BatchFileName = m_TempFiles.GetNewTempFile();
            m_Compressed = useCompression;
            InitStreamsReadWrite(useCompression);
            m_LineWriter = new BinaryWriter(m_LineStream);
            m_BatchWriter = new BinaryWriter(m_BatchStream);
            m_Encoding = encoding;
            // The text file begins with the encoding's preamble, so the first text position is the
            // preamble's length.
            byte[] preamble = m_Encoding.GetPreamble();
            m_TextStream.Write(preamble, 0, preamble.Length);

            m_Writing = true;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public Encoding Encoding
        {
            get { return m_Encoding; }
        }
        
        public long CharCount
        {
            get { return m_CharPos; }
        }
        
        public long ByteCount
        {
            get { return m_BytePos; }
        }
        
        public bool BatchWritten
        {
            get { return m_BatchWritten; }
        }
        
        public int MaxLineLength
        {
            get { return m_MaxLineLength; }
        }

        [Obsolete("This is IEnumerable, use Count() instead. Don't worry about the long/int issue since if there are over 2 billion batches we'll have already run out of memory.",false)]
        public int BatchCount
        {
            get { return m_BatchCount; }
        }

        internal int Count
        {
            get { return m_BatchCount; }
        }
        
        public long LineCount
        {
            get { return m_LineCount; }
        }
        #region IDisposable Members
        /// <summary>
        /// Readers are closed before their streams. Writers are still open only if reading never
        /// started, and closing them after their streams are already closed is harmless.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing)
            {
                //Close the sub streams first because closing them closes the underlying streams - this lets us make 
                //the batch and line streams close the text stream - without anything coming to hit us on the head!
                if (m_LineReader != null)
                {
                    m_LineReader.Close();
                    m_LineReader = null;
                }
                
                if (m_BatchReader != null)
                {
                    m_BatchReader.Close();
                    m_BatchReader = null;
                }

                if (m_TextStream != null)
                {
                    m_TextStream.Close();
                    m_TextStream = null;
                }
                if (m_LineStream != null)
                {
                    m_LineStream.Close();
                    m_LineStream = null;
                }
                if (m_BatchStream != null)
                {
                    m_BatchStream.Close();
                    m_BatchStream = null;
                }

                if (m_LineWriter != null)
                {
                    m_LineWriter.Close();
                    m_LineWriter = null;
                }
                if (m_BatchWriter != null)
                {
                    m_BatchWriter.Close();
                    m_BatchWriter = null;
                }

                // Deletes the temporary files, so any stream handed out by GetStream must be
                // closed first.
                m_TempFiles.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        public void AddBatch(string batch)
        {
            AddBatch(batch, false);
        }

        public void AddBatch(string batch, bool repeating)
        {
            AddBatch(batch, repeating, false, false);
        }
        /// <summary>
        /// Each batch is split on LF. Every line is stored followed by LF, and a CR is added to the
        /// last line so the stored text ends in CRLF.
        /// </summary>
        private void AddBatch(string batch, bool repeating, bool marker, bool cancelAllRepeaters)
        {
            CheckDisposed();

            if (!m_Writing)
            {
                throw new InvalidOperationException("Not writing any more - in read mode");
            }

            //This "\n" detection is here to allow us to accomodate the formatting 
            // options the user has with a mainframe.  Mainframes will end lines
            // with just "\n" - doesn't use/know about the ("\r\n") windows thing
            // This wouldn't be so bad, but although using just "\n" can change 
            // the statement that is batched, we need to be able to put it back.
            // If we can't it's actually pretty bad news.
            string[] lines = batch.Split('\n');

            // Batch record layout, 13 bytes: Int64 text position, Int32 byte length, 1 flag byte.
            m_BatchWriter.Write(m_TextStream.Position); // BEGIN block header

            bool hasMoreChars = false;
            int size = 0;
            //so for each of those lines write it in an entry in the text store
            //and write a reference to the text store in the line store.
            for (int lineNo = 0; lineNo < lines.Length; lineNo++)
            {
                string line = lines[lineNo];
                bool isLast = (lineNo == lines.Length - 1);
                //if we've got the last line - but it's empty then I can't have seen a NL on the end.
                //I'll only have count the empty line as the last line is I meant it - and if I
                //did mean it then I'll have a CRLF at the end ('cause I did the split). (EBlock.StopWriting).
                if (isLast && (line==string.Empty))
                {
                    //it's the last line (indeterminate) and it's empty
                    //so what I have is the last line marker - ignore it.
                    continue;
                }

                byte[] textData = m_Encoding.GetBytes(line);

                // Write LINE data - start of line position is taken as the position of the textual part of the stream
                m_LineWriter.Write(m_TextStream.Position);
                m_LineWriter.Write(textData.Length); // Write LINE data length

                // Char Position
                m_LineWriter.Write(m_CharPos);

                // Write text data for line
                m_TextStream.Write(textData, 0, textData.Length);

                if (isLast)
                {
                    // A last line with no CR gets one, and flag 4 records this. The executor later
                    // trims the CRLF at the next marker.
                    if (!line.EndsWith("\r") || batch.EndsWith("\r"))
                    {
                        byte[] crData = m_Encoding.GetBytes(new[]{'\r'});
                        m_TextStream.Write(crData, 0, crData.Length);
                        m_CharPos++;
                        size += crData.Length;
                        hasMoreChars = true;
                    }
                }

                byte[] lfData = m_Encoding.GetBytes(new[]{'\n'});

                m_TextStream.Write(lfData, 0, lfData.Length);

                // The +1 counts the LF. Any CR added above was counted separately.
                m_CharPos += line.Length + 1;
                size += textData.Length + lfData.Length;

                // We wrote a LINE! Recored this!
                m_LineCount++;

                if (line.Length > m_MaxLineLength)
                {
                    m_MaxLineLength = line.Length;
                }
            }

            // batch length
            m_BatchWriter.Write(size);
            m_BytePos += size;
            // flags
            byte flag = (byte)((repeating ? (byte)1 : (byte)0) | (marker ? (byte)2 : (byte)0) | (hasMoreChars ? (byte)4 : (byte)0) | (cancelAllRepeaters ? (byte)8 : (byte)0));
            m_BatchWriter.Write(flag);

            m_BatchCount++;
            m_BatchWritten = true;
        }
        
        public void AddBatchMarker()
        {
            AddBatchMarker(false);
        }

        /// <summary>
        /// Several markers in a row collapse to one, and a marker before any batch is dropped.
        /// </summary>
        public void AddBatchMarker(bool clearRepeatCommands)
        {
            CheckDisposed();

            if (m_BatchWritten)
                AddBatch("GO", false, true, clearRepeatCommands);
            m_BatchWritten = false;
        }

        /// <summary>
        /// Gets the line from this ExecutionBlock object at the specified index.
        /// </summary>
        /// <param name="index">The index of the line to get.</param>
        /// <returns>The line.</returns>
        public Line GetLine(long index)
        {
            CheckDisposed();
            StopWriting();

            long textPos;
            int length;
            long charPos;

            // The shared reader streams are repositioned on each call, so reads are serialized.
            lock (m_SyncRead)
            {
                if (index < 0 || index >= m_LineCount)
                {
                    // An out-of-range index returns null, while GetBatch throws instead.
                    return null;
                }

                // Extract stream information about the line
                // 0: Start of Line Text
                // 1: Length of Line
                m_LineStream.Seek(index * 20, SeekOrigin.Begin);
                textPos = m_LineReader.ReadInt64();
                length = m_LineReader.ReadInt32();
                charPos = m_LineReader.ReadInt64();

                // Extract stream information about line text
                m_TextStream.Seek(textPos, SeekOrigin.Begin);
                var textBytes = new byte[length];
                m_TextStream.Read(textBytes, 0, length);

                // Produce line
                var text = m_Encoding.GetString(textBytes);
                return new Line(text, charPos);
            }
        }

        /// <summary>
        /// Gets the batch from this ExecutionBlock object at the specified index.
        /// </summary>
        /// <param name="index">The index of the batch to get.</param>
        /// <returns>The batch.</returns>
        internal Batch GetBatch(int index)
        {
            CheckDisposed();
            StopWriting();

            if (index < 0 || index >= m_BatchCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            lock (m_SyncRead)
            {
                m_BatchStream.Seek(index * 13, SeekOrigin.Begin);
                long textPos = m_BatchReader.ReadInt64();
                int textLen = m_BatchReader.ReadInt32();
                byte flags = m_BatchReader.ReadByte();
                bool repeating = (flags & 1) != 0;
                bool marker = (flags & 2) != 0;
                bool extraCRLF = (flags & 4) != 0;
                bool cancelAllRepeating = (flags & 8) != 0;

                m_TextStream.Seek(textPos, SeekOrigin.Begin);
                var textBytes = new byte[textLen];
                m_TextStream.Read(textBytes, 0, textLen);
                string text = m_Encoding.GetString(textBytes);
                return new Batch(text, repeating, marker, extraCRLF, cancelAllRepeating);
            }
        }

        /// <summary>
        /// Each call opens a separate read handle over the whole text file, preamble included. The
        /// caller must close it.
        /// </summary>
        public Stream GetStream()
        {
            CheckDisposed();
            StopWriting();

            // Create a read-only stream
            Stream instream = new FileStream(m_TextFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return m_Compressed ? new LZStream(instream, System.IO.Compression.CompressionMode.Decompress) : instream;
        }

        internal bool MustReturnNullForLegacyCompatibility()
        {
            CheckDisposed();
            return m_Writing;
        }

        /// <summary>
        /// Runs only once. Writers are flushed and closed before the files are reopened read-only,
        /// so the index and text are complete on disk. Later writes throw.
        /// </summary>
        public void StopWriting()
        {
            CheckDisposed();
            lock (m_SyncRead)
            {
                if (!m_Writing)
                    return;
                m_Writing = false;
                // the index assumed fixed
                m_LineWriter.Flush();
                m_BatchWriter.Flush();
                m_TextStream.Flush();
                m_LineWriter.Close();
                m_LineWriter = null;
                m_BatchWriter.Close();
                m_BatchWriter = null;
                m_TextStream.Close();
                m_TextStream = null;
                m_BatchStream.Close();
                m_BatchStream = null;
                m_LineStream.Close();
                m_LineStream = null;

                InitStreamsReadOnly(m_Compressed);
                m_LineReader = new BinaryReader(m_LineStream);
                m_BatchReader = new BinaryReader(m_BatchStream);
            }
        }

        public IEnumerator<Batch> GetEnumerator ()
        {
            for (int i = 0; i < m_BatchCount; ++i)
                yield return GetBatch(i);
        }
        
        [Obsolete("This is obsolete! Please rewrite your code to use GetString().", true)]
        public override string ToString()
        {
            return this.GetString();
        }
        IEnumerator IEnumerable.GetEnumerator ()
        {
            return this.GetEnumerator();
        }
    
        #region Deprecated methods
        /// <summary>
        /// Saves the contents of this execution block to a file.
        /// </summary>
        /// <param name="filePath">The filepath to save to.</param>
        /// <param name="encoding">The encoding method to use when writing to the file.</param>
        [Obsolete("Please use BlockSaver instead", false)]
        public void SaveToFile(string filePath, EncodingType encoding)
        {
            BlockSaver saver = new BlockSaver(filePath, encoding, this);
            saver.SaveToFile();
        }
        #endregion
    }
}
