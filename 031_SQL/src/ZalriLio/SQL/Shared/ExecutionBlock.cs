/*
 * Stores text in three temporary files: a UTF-8 text file that starts with a byte order mark, a
 * line index of 20-byte entries (text offset, byte length, running char index) and a batch index
 * of 13-byte entries (text offset, byte length, flags byte). AddBatch and AddBatchMarker append
 * through AddText while the block is in write mode. The first call to StopWriting, GetLine,
 * GetBatch, GetString or GetFileStream closes the writers and reopens every file read-only, after
 * which adding throws. Readers seek straight to entry index times entry size, so writer and reader
 * must keep the same fixed entry layouts.
 */
using System;
using System.IO;
using System.Text;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQL.Shared
{
	public class ExecutionBlock : IBlockWriter, IDisposable
	{
		/// <summary>
		/// Path of the text file; m_IndexFileReader is its stream.
		/// </summary>
		private string m_strBatchFile;
		/// <summary>
		/// Path of the line index file, streamed by m_LineFileReader.
		/// </summary>
		private string m_strTextFile;
		/// <summary>
		/// Path of the batch index file, streamed by m_textFileWriter.
		/// </summary>
		private string m_strLineFile;
		private FileStream m_textFileWriter;
        private FileStream m_IndexFileReader;
        private FileStream m_LineFileReader;
		private BinaryWriter m_lineIndexWriter;
		private BinaryWriter m_batchIndexWriter;
		private BinaryReader m_lineIndexReader;
		private BinaryReader m_batchIndexReader;
		private long m_intLineCount = 0L;
		private long m_intBatchCount = 0L;
        /// <summary>
        /// Running count of UTF-16 chars written, including the added CR and LF chars; each line
        /// index entry stores the value it had before that line.
        /// </summary>
        private long m_intCharCount = 0L;
		private int m_intMaxLineLength = 0;
		/// <summary>
		/// Set by every AddText call and cleared by AddBatchMarker, so at most one marker follows
		/// each run of text.
		/// </summary>
		private bool m_bBatchJustWritten = false;
		/// <summary>
		/// True from construction until the first StopWriting; AddText throws once it is false.
		/// </summary>
		private bool m_bWriteMode = false;
		private TempFiles tempFileHelper;

		public ExecutionBlock()
		{
			this.tempFileHelper = new TempFiles("BE");
			this.m_strLineFile = tempFileHelper.CreateNewTempFile("BF");
            this.m_strBatchFile = tempFileHelper.CreateNewTempFile("TF");
            this.m_strTextFile = tempFileHelper.CreateNewTempFile("LF");

            // FileMode.Open needs each temp path to exist already as a file.
            this.m_IndexFileReader = new FileStream(this.m_strBatchFile, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            this.m_LineFileReader = new FileStream(this.m_strTextFile, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            this.m_textFileWriter = new FileStream(this.m_strLineFile, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			// BinaryWriter writes a long as 8 bytes, an int as 4 and a byte as 1, which gives the
			// 20-byte line entries and 13-byte batch entries the readers seek by.
			this.m_lineIndexWriter = new BinaryWriter(this.m_LineFileReader);
			this.m_batchIndexWriter = new BinaryWriter(this.m_textFileWriter);

			// The BOM makes the first text offset equal to the preamble length (3 bytes for UTF-8)
			// and lets GetString's StreamReader detect the encoding and skip it.
			byte[] preamble = Encoding.UTF8.GetPreamble();
			this.m_IndexFileReader.Write(preamble, 0, preamble.Length);

			this.m_bWriteMode = true;
		}

		public void Dispose()
		{
			if (this.m_lineIndexReader != null)
			{
				this.m_lineIndexReader.Close();
				this.m_lineIndexReader = null;
			}
			if (this.m_batchIndexReader != null)
			{
				this.m_batchIndexReader.Close();
				this.m_batchIndexReader = null;
			}
			if (this.m_IndexFileReader != null)
			{
				this.m_IndexFileReader.Close();
				this.m_IndexFileReader = null;
			}
			if (this.m_LineFileReader != null)
			{
				this.m_LineFileReader.Close();
				this.m_LineFileReader = null;
			}
			if (this.m_textFileWriter != null)
			{
				this.m_textFileWriter.Close();
				this.m_textFileWriter = null;
			}
			if (this.m_lineIndexWriter != null)
			{
				this.m_lineIndexWriter.Close();
				this.m_lineIndexWriter = null;
			}
			if (this.m_batchIndexWriter != null)
			{
				this.m_batchIndexWriter.Close();
				this.m_batchIndexWriter = null;
			}
			this.tempFileHelper.Dispose();
		}

		public void AddBatch(string batch)
		{
			this.AddBatch(batch, false);
		}

		public void AddBatch(string batch, bool repeating)
		{
			this.AddText(batch, repeating, false, false);
		}

        /// <summary>
        /// Adds text to the execution block, writing the text and recording an index entry
        /// for each of its lines and one for the whole batch, together with its flags.
        /// </summary>
		private void AddText(string text, bool repeating, bool batch, bool clearRepeatCommands)
		{
			if (!this.m_bWriteMode)
			{
				throw new Exception("Not writing any more - in read mode");
			}
			string id = text;
			char[] splitter = new char[] {'\n'};
			// Only '\n' splits lines; a '\r' before it stays in the piece and in its bytes.
			string[] splitLines = id.Split(splitter);
			// The batch entry begins with the text offset before its first line; its byte length
			// and flags are written after the loop.
			this.m_batchIndexWriter.Write(this.m_IndexFileReader.Position);
			bool missingReturnOnVeryLastLine = false;
			int textLengthOfThisLine = 0;
			for (int i = 0; i < splitLines.Length; i++)
			{
				string lineText = splitLines[i];
				byte[] bytes = Encoding.UTF8.GetBytes(lineText);
				this.m_lineIndexWriter.Write(this.m_IndexFileReader.Position);
				this.m_lineIndexWriter.Write(bytes.Length);
				this.m_lineIndexWriter.Write(this.m_intCharCount);
				this.m_IndexFileReader.Write(bytes, 0, bytes.Length);
				// For the last piece a CR byte is written before the final LF; it counts as one
				// more char and one more byte and sets flag 4.
				if (i == (splitLines.Length-1) && !lineText.EndsWith("\n"))
				{
					this.m_IndexFileReader.Write(new byte[] {13}, 0, 1);
					this.m_intCharCount++;
					textLengthOfThisLine++;
					missingReturnOnVeryLastLine = true;
				}
				this.m_IndexFileReader.Write(new byte[] {10}, 0, 1);
				this.m_intCharCount += (long)lineText.Length + 1;
				textLengthOfThisLine += bytes.Length + 1;
				this.m_intLineCount++;
				if (lineText.Length > this.m_intMaxLineLength)
				{
					this.m_intMaxLineLength = lineText.Length;
				}
			}
			// For "ab\ncd" the bytes are 'ab' LF 'cd' CR LF, so the batch length is 7, the char
			// count grows by 7, and the two lines record char indices C and C+3.
			this.m_batchIndexWriter.Write(textLengthOfThisLine);
			// Bit 1 repeating, 2 marker batch, 4 added CR, 8 clear repeat commands; GetBatch
			// decodes the same bits.
			byte flags = (byte) (((repeating ? 1 : 0) | (batch ? 2 : 0)) | (missingReturnOnVeryLastLine ? 4 : 0) | (clearRepeatCommands ? 8 : 0));
			this.m_batchIndexWriter.Write(flags);
			this.m_intBatchCount++;
			this.m_bBatchJustWritten = true;
		}

		public long CharCount
		{
			get { return this.m_intCharCount; }
		}

		public void AddBatchMarker()
		{
			this.AddBatchMarker(false);
		}

		public void AddBatchMarker(bool clearRepeatCommands)
		{
			// Consecutive markers write only one "GO" entry; AddText sets the flag again, so it is
			// cleared afterwards in both cases.
			if (this.m_bBatchJustWritten)
			{
				this.AddText("GO", false, true, clearRepeatCommands);
			}
			this.m_bBatchJustWritten = false;
		}

		public bool BatchWritten
		{
			get { return this.m_bBatchJustWritten; }
		}

		public int MaxLineLength
		{
			get { return this.m_intMaxLineLength; }
		}

		public long BatchCount
		{
			get { return this.m_intBatchCount; }
		}

		public long LineCount
		{
			get { return this.m_intLineCount; }
		}

		public Line GetLine(long index)
		{
			this.StopWriting();
			// An index outside 0..LineCount-1 yields null, whereas GetBatch throws.
			if ((index < 0L) || (index >= this.m_intLineCount))
			{
				return null;
			}
            this.m_LineFileReader.Seek(index * 20L, SeekOrigin.Begin);
			long position = this.m_lineIndexReader.ReadInt64();
			int len = this.m_lineIndexReader.ReadInt32();
			long charIndex = this.m_lineIndexReader.ReadInt64();
			this.m_IndexFileReader.Seek(position, SeekOrigin.Begin);
			byte[] buffer = new byte[len];
			this.m_IndexFileReader.Read(buffer, 0, len);
			string strToReturn = Encoding.UTF8.GetString(buffer);
			return new Line(strToReturn, charIndex);
		}

		public Batch GetBatch(long index)
		{
			this.StopWriting();
			if ((index < 0L) || (index >= this.m_intBatchCount))
			{
				throw new Exception("Invalid batch index");
			}
			// Batch 2's entry starts at byte 26; its length covers the added CR and LF bytes, so
			// batchText ends with them.
			this.m_textFileWriter.Seek(index*13L, SeekOrigin.Begin);
			long position = this.m_batchIndexReader.ReadInt64();
			int len = this.m_batchIndexReader.ReadInt32();
			byte flags = this.m_batchIndexReader.ReadByte();
			bool repeating = (flags & 1) != 0;
			bool batch = (flags & 2) != 0;
			bool missingReturnOnLastLine = (flags & 4) != 0;
			bool clearRepeats = (flags & 8) != 0;
			this.m_IndexFileReader.Seek(position, SeekOrigin.Begin);
			byte[] buffer = new byte[len];
			this.m_IndexFileReader.Read(buffer, 0, len);
			string batchText = Encoding.UTF8.GetString(buffer);
			return new Batch(batchText, repeating, batch, missingReturnOnLastLine, clearRepeats);
		}

		public void StopWriting()
		{
			// Later calls return at once, so every reader method can call this freely.
			if (!this.m_bWriteMode)
			{
				return;
			}
			this.m_bWriteMode = false;
			// Buffered bytes are flushed before closing so the reopened read-only streams see all
			// of them.
			this.m_lineIndexWriter.Flush();
			this.m_batchIndexWriter.Flush();
			this.m_IndexFileReader.Flush();
			this.m_lineIndexWriter.Close();
			this.m_lineIndexWriter = null;
			this.m_batchIndexWriter.Close();
			this.m_batchIndexWriter = null;
            this.m_IndexFileReader.Close();
            this.m_IndexFileReader = null;
            this.m_textFileWriter.Close();
            this.m_textFileWriter = null;
			this.m_LineFileReader.Close();
			this.m_LineFileReader = null;
            this.m_IndexFileReader = new FileStream(m_strBatchFile, FileMode.Open, FileAccess.Read, FileShare.Read);
            this.m_LineFileReader = new FileStream(m_strTextFile, FileMode.Open, FileAccess.Read, FileShare.Read);
            this.m_textFileWriter = new FileStream(m_strLineFile, FileMode.Open, FileAccess.Read, FileShare.Read);
			this.m_lineIndexReader = new BinaryReader(m_LineFileReader);
            this.m_batchIndexReader = new BinaryReader(m_textFileWriter);
		}

		/// <summary>
		/// Obsolete with error set, so calls that bind to this override at compile time fail to
		/// build; calls through object still reach GetString.
		/// </summary>
		[Obsolete("This is obsolete! Please rewrite your code to use GetString().", true)]
		public override string ToString()
		{
			return this.GetString();
		}

		public string GetString()
		{
			// Any call switches the block to read mode before the text is read back.
			this.StopWriting();
			if (!this.m_bWriteMode)
			{
				FileStream stream = this.GetFileStream();
				// Passing true lets the reader detect the BOM written by the constructor and leave
				// it out of the result.
				StreamReader reader = new StreamReader(stream, true);
				string result = reader.ReadToEnd();
				reader.Close();
				stream.Close();
				return result;
			}
			return null;
		}

		public FileStream GetFileStream()
		{
			this.StopWriting();
			// Each call returns a new stream the caller must close; FileShare.ReadWrite lets it
			// open alongside the block's own read handle on the same file.
			FileStream stream = new FileStream(this.m_strBatchFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			return stream;
		}

		[Obsolete("Please use BlockSaver instead", false)]
		public void SaveToFile(string fileName, EncodingType encoding)
		{
			BlockSaver saver = new BlockSaver(fileName, encoding, this);
			saver.SaveToFile();
		}
	}
}
