/*
 * Writes the text of an ExecutionBlock, read from the stream its GetFileStream returns, to a file,
 * either copying UTF-8 bytes directly or decoding and re-encoding the text. File name, encoding
 * type and block are set once, by constructor or setters, then SaveToFile picks a copy routine by
 * encoding type. Each routine copies in fixed blocks, reports a percentage through Status after
 * every read and checks the cancel flag around each read. A failure deletes or truncates partial
 * output.
 */
using System;
using System.IO;
using System.Text;

namespace ZalriLio.SQL.Shared
{
	public class BlockSaver : ICancellable
	{
		private StatusEventHandler statusEvent;
		private long totalWritten;
		/// <summary>
		/// 524,288 units per read: bytes in saveUtf8, chars in saveEncoded.
		/// </summary>
		private readonly int blockSize = 4 * 128 * 1024;
		private bool cancel;
		private string fileName;
		private EncodingType encodingType;
		private Encoding enc;
		private ExecutionBlock block;
		private bool hasFileName;
		private bool hasEncodingType;
		private bool blockSet;

		public BlockSaver(string fileName, EncodingType encoding, ExecutionBlock block)
		{
			this.ExecutionBlock = block;
			this.FileName = fileName;
			this.EncodingType = encoding;
		}

		public BlockSaver()
		{
		}

		/// <summary>
		/// Each of these three setters takes only its first value and throws on a second; the
		/// getters throw until a value is given.
		/// </summary>
		public ExecutionBlock ExecutionBlock
		{
			get
			{
				if (!blockSet) throw new System.ArgumentException("ExecutionBlock has not been set");
				return block;
			}
			set
			{
				if (!blockSet)
				{
					block = value;
					blockSet = true;
				}
				else
					throw new System.ArgumentException("ExecutionBlock has already been set");
			}
		}

		public EncodingType EncodingType
		{
			get
			{
				if (!hasEncodingType) throw new System.ArgumentException("Encoding has not been set");
				return encodingType;
			}
			set
			{
				if (!hasEncodingType)
				{
					hasEncodingType = true;
					encodingType = value;
					// Unicode (UTF-16 little-endian) and ASCII get their own Encoding; every other
					// type, both UTF-8 ones included, falls back to UTF-8.
					switch (encodingType)
					{
						case EncodingType.Unicode:
							enc = Encoding.Unicode;
							break;
						case EncodingType.ASCII:
							enc = Encoding.ASCII;
							break;
						default:
							enc = Encoding.UTF8;
							break;
					}
				}
				else
					throw new System.ArgumentException("Encoding has already been set");
			}
		}

		public string FileName
		{
			get
			{
				if (!hasFileName) throw new System.ArgumentException("FileName not set");
				return fileName;
			}
			set
			{
				if (!hasFileName)
				{
					fileName = value;
					hasFileName = true;
				}
				else
					throw new System.ArgumentException("FileName already set");
			}
		}

		public void SaveToFile()
		{
			OnStatus(new StatusEventArgs("Saving to file"));
			totalWritten = 0;

			switch (encodingType)
			{
				case EncodingType.UTF8AndAppend:
					saveUtf8(false);
					break;
				case EncodingType.UTF8WithPreamble:
					saveUtf8(true);
					break;
				default:
					saveEncoded();
					break;
			}
		}

		private void saveUtf8(bool includePreamble)
		{
			FileStream source = null;
			FileStream target = null;
			bool cancelled = false;
			long keptLength = 0;
			try
			{
				int preambleLength = Encoding.UTF8.GetPreamble().Length;
				source = block.GetFileStream();
				// Create truncates an existing file; OpenOrCreate keeps it so new bytes are
				// appended.
				target = new FileStream(fileName, includePreamble ? FileMode.Create : FileMode.OpenOrCreate);
				// The seek places writes after existing content and returns that length, 0 for a
				// new or truncated file.
				keptLength = target.Seek(0, SeekOrigin.End);
				byte[] buffer = new byte[blockSize];
				int numBytesRead = 0;

				if (!includePreamble)
				{
					// The source is taken to begin with a UTF-8 preamble, and those 3 bytes are
					// skipped so no byte order mark lands mid-file.
					source.Seek(preambleLength, SeekOrigin.Begin);
				}

				do
				{
					if (Cancelling) throw new OperationCancelledException();
					numBytesRead = source.Read(buffer, 0, blockSize);
					if (Cancelling) throw new OperationCancelledException();
                    if (numBytesRead != 0)
                        target.Write(buffer, 0, numBytesRead);
					totalWritten = totalWritten + numBytesRead;
					// Percent uses the whole source length, so skipped preamble bytes keep it
					// short: 997 of 1000 bytes gives 99.
					double percentage = (totalWritten * 100.0) / source.Length;
					OnStatus(new StatusEventArgs((int)percentage));
				} while (numBytesRead != 0);
			}
			catch
			{
				cancelled = true;
				throw;
			}
			finally
			{
				if (source != null) source.Close();
				if (target != null && cancelled && keptLength > 0) target.SetLength(keptLength);//an appended-to file keeps what it held
				if (target != null) target.Close();
				// A file with nothing kept, new or previously empty, is removed, after its stream
				// is closed.
				if (cancelled && keptLength == 0) File.Delete(fileName);//Leaving files half written causes problems
			}
		}

		private bool Cancelling
		{
			get { return cancel; }
		}


        private void saveEncoded()
        {
            FileStream source = null;
            FileStream target = null;
            StreamWriter writer = null;
            StreamReader reader = null;
            bool cancelled = false;
            try
            {
                source = block.GetFileStream();
                target = new FileStream(fileName, FileMode.Create);
                writer = new StreamWriter(target, enc);
                // The reader skips a leading byte order mark; the writer emits enc's preamble, if
                // it has one, at the file start.
                reader = new StreamReader(source, Encoding.UTF8);

                char[] buffer = new char[blockSize];
                int numCharsRead = 0;
                do
                {
                    if (Cancelling) throw new OperationCancelledException();
                    numCharsRead = reader.Read(buffer, 0, blockSize);
                    if (Cancelling) throw new OperationCancelledException();
                    if (numCharsRead != 0)
                        writer.Write(buffer, 0, numCharsRead);
                    totalWritten = totalWritten + numCharsRead;
                    // Characters are compared with source bytes: 300 two-byte characters from a
                    // 600-byte source show 50.
                    double percentage = (100.0 * totalWritten) / source.Length;
                    OnStatus(new StatusEventArgs((int)percentage));
                } while (numCharsRead != 0);

            }
            catch
            {
                cancelled = true;
                throw;
            }
            finally
            {
                if (reader != null) reader.Close();
                if (writer != null) writer.Close();
                if (source != null) source.Close();
                if (target != null)
                {
                    target.Close();
                }
                // The target was always created fresh, so any failure removes it.
                if (cancelled) File.Delete(fileName);
            }
        }

		public StatusEventHandler Status
		{
			get { return statusEvent; }
			set
			{
				statusEvent = value;
			}
		}

		/// <summary>
		/// Only sets the flag; the copy loop throws at its next check, and SaveToFile never clears
		/// it, so a later save on this instance stops at once.
		/// </summary>
		public void CancelOperation()
		{
			this.cancel = true;
		}

		protected void OnStatus(StatusEventArgs e)
		{
			if (statusEvent != null)
				statusEvent(this, e);
		}
	}
}
