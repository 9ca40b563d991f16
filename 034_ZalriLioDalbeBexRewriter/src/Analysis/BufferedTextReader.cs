using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
    //A text reader capable of buffering a certain amount of data
    public sealed class BufferedTextReader : TextReader
    {
        // The source for data to be buffered.
        private TextReader source;

        // The amount of data read so far into the buffer
        private int numberBuffered = 0;

        // True if we are at the end of the source
        private bool endOfBuffer = false;

        //3 indicies into a circular buffer.
        // bufferStart is the first character in the buffer that has not been discarded
        private int bufferStart = 0;

        // bufferEnd is the next free slot in the buffer
        private int bufferEnd = 0;

        // readPos is the next character to be read
        private int readPos = 0;

        //A lock object to synchronise access to the buffer
        private object bufferLock = new object();

        //The buffer itself.
        private char[] theBuffer;

        // Space left (in the unwrapped version of the array) for characters to be read into
        private int spaceLeft = 8192;

        // The minimum amount of additional data that is read from the source at any one time.
        private const int StandardNeed = 2048;

        //Given a reader, create a buffered text reader
        public BufferedTextReader(TextReader source)
        {
            // The array starts at 8192 characters to match the initial spaceLeft, because
            // NumberBuffered is always measured as theBuffer.Length minus spaceLeft.
            this.source = source;
            theBuffer = new char[8192];
        }

        // Returns the number of characters currently present in the buffer, but not yet read
        public int Available
        {
            get
            {
                // Here the unread data has wrapped past the array end. Example: length 8192,
                // readPos 8000 and bufferEnd 100 give 192 + 100 = 292. Equal indices always mean
                // nothing is unread, because FillBuffer never lets the buffer fill completely.
                if (bufferEnd < readPos)
                {
                    return theBuffer.Length - readPos + bufferEnd;
                }
                else
                {
                    return bufferEnd - readPos;
                }
            }
        }

        // Returns the total number of characters in the buffer.  This is reduced as characters are discarded
        public int NumberBuffered
        {
            get
            {
                return theBuffer.Length - spaceLeft;
            }
        }

        // Returns the index (within the total set of characters read) of the first character still in the buffer
        public int LowTideCharacter
        {
            get
            {
                // numberBuffered counts every character ever taken from the source, so subtracting
                // those still held gives the absolute index of the oldest one. Example: 10000
                // taken and 3000 held gives 7000.
                return numberBuffered - NumberBuffered;
            }
        }

        // Returns the number of characters already read but still in the buffer
        public int NumberAlreadyRead
        {
            get
            {
                return NumberBuffered - Available;
            }
        }

        //Reads len characters into the buffer, unless we already have at least to indexed by "to".
        private void FillBuffer(int to)
        {
            if (endOfBuffer) // End of buffer, so skip if have already reached the end
            {
                return;
            }
            // If we already have enough so skip
            int readLength = to - numberBuffered;
            // to is an absolute character count, not a buffer index, so readLength is how many
            // more characters must come from the source.
            if (readLength <= 0) // Skip if nothing to read 
            {
                return;
            }
            
            if (spaceLeft + readLength < StandardNeed)
            {
                readLength = StandardNeed; //Read at least 2k.
            }

            // Increase the buffer size until it has more free space than we want to read
            while (spaceLeft <= readLength)
            {
                // Doubling repeats until free space strictly exceeds the request, so one slot
                // stays empty after reading. Example: 8192 with 7000 held and 2048 wanted grows to
                // 16384 with 9384 free.
                char[] newArray = new char[theBuffer.Length * 2];

                // unwrap the old buffer into the new one, or unwrap into 2 sections!
                int unwrapTo = theBuffer.Length;
                // Held data is contiguous only when bufferStart < bufferEnd. Otherwise it runs
                // from bufferStart to the array end and then from 0 to bufferEnd. Equal indices
                // mean an empty buffer, and whatever is copied then lies past the new bufferEnd.
                if (bufferStart < bufferEnd)
                {
                    unwrapTo = bufferEnd;
                }
                
                // Copy the read data from the current buffer into the new one
                Array.Copy(theBuffer, bufferStart, newArray, 0, unwrapTo - bufferStart);
                // if we have written beyond the end of the new buffer then we must 'unwrap' the data that was written at the front, to the end of the buffer.
                if (bufferStart >= bufferEnd)
                {
                    Array.Copy(theBuffer, 0, newArray, unwrapTo - bufferStart, bufferEnd);
                }
                // readPos, bufferStart and bufferEnd are indices into the _old_ buffer.  Change those to be indices into the new buffer.
                if (readPos < bufferStart)
                {
                    // readPos was in the wrapped front part, so it moves to just after the tail
                    // part. Example: length 8192, bufferStart 6000 and readPos 500 give 2192 + 500
                    // = 2692.
                    readPos += theBuffer.Length - bufferStart;
                }
                else
                {
                    readPos -= bufferStart;
                }
                bufferStart = 0;
                // This uses the old array length, so it must run before theBuffer is replaced.
                bufferEnd = theBuffer.Length - spaceLeft;
                theBuffer = newArray;
                spaceLeft = theBuffer.Length - bufferEnd;
            }
            // Now we can fetch more data!
            int maxFill = theBuffer.Length - bufferEnd;
            if (maxFill > readLength)
            {
                maxFill = readLength;
            }
            int rd = source.Read(theBuffer, bufferEnd, maxFill);
            bufferEnd += rd;
            numberBuffered += rd;
            spaceLeft -= rd;
            readLength -= rd;

            // If we wrapped around, start at the beginning again.
            if (bufferEnd >= theBuffer.Length)
            {
                bufferEnd = 0;
            }

            // A zero-length read means the source is exhausted, and endOfBuffer then stops every
            // later FillBuffer call.
            if (rd == 0) // Nothing more to be read
            {
                endOfBuffer = true;
            }
            else if (rd == maxFill)    // if we read up to the end of the buffer, we can try to read some more characters at the start of the buffer.
            {
                // The tail was filled exactly, so bufferEnd is now 0 and the rest goes to the
                // front. The growth loop keeps this remainder below bufferStart.
                if (readLength > 0)
                {
                    rd = source.Read(theBuffer, bufferEnd, readLength);
                    bufferEnd += rd;
                    numberBuffered += rd;
                    spaceLeft -= rd;
                    if (rd == 0)
                    {
                        endOfBuffer = true;
                    }
                }
            }
        }

        // request that the buffer discards characters prior to a particular character index.
        public void DiscardUpToCharacter(int charNum)
        {
            lock (bufferLock)
            {
                if (numberBuffered < charNum) //Past the end of the buffer
                {
                    return;
                }

                int skip = charNum - LowTideCharacter;
                if (skip <= 0) // all already discarded
                {
                    return;
                }

                // Only characters already passed by readPos can be dropped. A request that reaches
                // into unread data is ignored as a whole, not partly applied.
                if (skip > NumberAlreadyRead)
                {
                    return;
                }

                //We can discard that many characters!  A simple way to do this is to move the start of the buffer.
                bufferStart += skip;
                if (bufferStart > theBuffer.Length)
                {
                    bufferStart -= theBuffer.Length;
                }
                spaceLeft += skip;
            }
        }

        /// <summary>
        /// Closes the TextReader and the underlying stream.
        /// </summary>
        public override void Close()
        {
            if (this.source != null)
            {
                this.source.Close();
                this.source.Dispose();
                this.source = null;
            }

            // TextReader.Close calls Dispose(true), which then finds source null and skips it.
            base.Close();
        }

        /// <summary>
        /// Releases the resources used by this TextReader.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            lock (bufferLock)
            {
                if (disposing)
                {
                    if (source != null)
                    {
                        source.Dispose();
                        source = null;
                    }
                    theBuffer = null;
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Reads the next character into the buffer without advancing the current position.
        /// </summary>
        /// <returns></returns>
        public override int Peek()
        {
            lock (bufferLock)
            {
                // Ask for one character beyond what the source has yielded, and loop until data
                // arrives or the source reports its end.
                while (readPos == bufferEnd && !endOfBuffer)
                {
                    FillBuffer(numberBuffered + 1);
                }

                if (readPos == bufferEnd)   // At end of the buffer, so return -1.
                {
                    return -1;
                }
                return theBuffer[readPos];
            }
        }

        /// <summary>
        /// Reads the next character into the buffer and advances one character.
        /// </summary>
        /// <returns></returns>
        public override int Read()
        {
            lock (bufferLock)
            {
                while (readPos == bufferEnd && !endOfBuffer)
                {
                    FillBuffer(numberBuffered + 1);
                }
                if (readPos == bufferEnd) //At end of the buffer, so return -1.
                {
                    return -1;
                }
                char ret = theBuffer[readPos++];
                if (readPos >= theBuffer.Length)
                {
                    readPos = 0;
                }
                return ret;
            }
        }

        /// <summary>
        /// Reads the specified number of characters into the buffer and advances the read position.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override int Read(char[] buffer, int index, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (buffer.Length - index < count)
            {
                throw new ArgumentException("Buffer is too small");
            }
            if (count == 0)
            {
                return 0;
            }

            lock (bufferLock)
            {
                int numAvailable = this.Available;
                if (numAvailable < count)
                {
                    // The shortfall is requested as an absolute target. Example: 100 available,
                    // 300 wanted and 5000 taken so far fills up to 5200.
                    FillBuffer(numberBuffered + count - numAvailable);
                    numAvailable = this.Available;
                }
                // When the source yields less, fewer than count characters are returned, and 0
                // once nothing is left.
                if (numAvailable < count)
                {
                    count = numAvailable;
                }
                int totalToRead = count;
                int worstCase = count;
                // Copy in two pieces when the range crosses the array end. Example: length 8192,
                // readPos 8100 and count 200 copy 92 characters, then 108 from index 0.
                if (readPos + worstCase > theBuffer.Length)
                {
                    worstCase = theBuffer.Length - readPos;
                }
                Array.Copy(theBuffer, readPos, buffer, index, worstCase);
                index += worstCase;
                readPos += worstCase;
                totalToRead -= worstCase;

                if (readPos >= theBuffer.Length)
                {
                    readPos = 0;
                }

                if (totalToRead > 0) //If wrapped around
                {
                    Array.Copy(theBuffer, 0, buffer, index, totalToRead);
                    readPos += totalToRead;
                    if (readPos >= theBuffer.Length)
                    {
                        readPos = 0;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Reads a block of characters into the buffer, and advances the read position.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override int ReadBlock(char[] buffer, int index, int count)
        {
            int total = this.Read(buffer, index, count);
            int rd = total;
            while (rd > 0 && total < count)
            {
                rd = this.Read(buffer, index + total, count - total);
                total += rd;
            }
            return total;
        }

        // Copies characters from the buffer into an output block and returns the number copied.
        // Throws if the requested character is no longer in the buffer.
        public int ReadBufferedChars(int charPos, char[] buffer, int index, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (buffer.Length - index < count)
            {
                throw new ArgumentException("Buffer is too small");
            }
            if (count == 0)
            {
                return 0;
            }

            lock (bufferLock)
            {
                // charPos is absolute. Reading here does not move readPos, so already-read
                // characters can be read again until they are discarded.
                int read = this.LowTideCharacter; // Read must start on or after this character
                if (charPos < read)
                {
                    throw new ArgumentOutOfRangeException("charPos", "Tried to read characters from the buffer that have already been discarded");
                }
                int seek = charPos - read;// Need to start from here
                // This counts held characters from charPos onward, read or not. Fetching more here
                // adds unread characters that Read returns later.
                int numAvail = this.NumberBuffered - seek;
                if (numAvail < count)
                {
                    this.FillBuffer(numberBuffered + count - numAvail);
                    numAvail = this.NumberBuffered - seek;
                }
                if (numAvail < count)
                {
                    count = numAvail;
                }
                int totalToRead = count;
                // This is where charPos sits in the array. One wrap is enough because seek is
                // below the array length.
                int offset = this.bufferStart + seek;
                if (offset >= theBuffer.Length)
                {
                    offset -= theBuffer.Length;
                }
                int worstCase = count;
                if (offset + worstCase > theBuffer.Length)
                {
                    worstCase = this.theBuffer.Length - offset;
                }
                Array.Copy(this.theBuffer, offset, buffer, index, worstCase);
                index += worstCase;
                totalToRead -= worstCase;
                if (totalToRead > 0)
                {
                    Array.Copy(this.theBuffer, 0, buffer, index, totalToRead);
                }

                return count;
            }
        }

        /// <summary>
        /// Lazily yields held characters from startPosition to the end of the source in chunks of
        /// 64. Each chunk takes the lock separately, so a discard past the current position between
        /// chunks makes the next chunk throw.
        /// </summary>
        public IEnumerable<char> GetCharacters(int startPosition)
        {
            char[] charBuffer = new char[64];
            int startPos = startPosition;
            int charsRead = 0;
            while ((charsRead = this.ReadBufferedChars(startPos, charBuffer, 0, 64)) != 0)
            {
                for (int i = 0; i < charsRead; i++)
                {
                    yield return charBuffer[i];
                }
                startPos += charsRead;
            }
        }
    }
}
