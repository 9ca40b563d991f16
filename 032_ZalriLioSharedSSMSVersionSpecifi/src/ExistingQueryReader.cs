/*
 * Exposes the lines of a Visual Studio text buffer as a forward-only TextReader that returns one
 * line per ReadLine. The constructor locks the buffer and reads the line count once. The lock is
 * held until Dispose, so callers must dispose the reader, and only line-based reads are supported.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.SharedSSMS;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    class ExistingQueryReader : TextReader
    {
        readonly IVsTextLines m_VsTextLines;
        readonly int m_NumberOfLines;
        int m_NextLine;

        internal ExistingQueryReader(IVsTextLines vsTextLines)
        {
            if (vsTextLines == null)
                throw new ArgumentNullException("vsTextLines");
            m_VsTextLines = vsTextLines;

            m_NumberOfLines = LockBufferAndGetLineCount();
            m_NextLine = 0;
        }

        /// <summary>
        /// On success the buffer stays locked for the reader's lifetime. If the count cannot be
        /// read or is zero, the lock is released before rethrowing, because the constructor fails
        /// and no reader exists to dispose.
        /// </summary>
        private int LockBufferAndGetLineCount()
        {
            m_VsTextLines.LockBuffer();
            try
            {
                int numberOfLines;
                // A nonzero return is a failed COM HRESULT.
                if (0 != m_VsTextLines.GetLineCount(out numberOfLines))
                    throw new SsmsIntegrationException("LineCount unavailable for the supplied query window");
                if (0 == numberOfLines)
                    throw new InvalidOperationException("SSMS should always report at least one line");
                return numberOfLines;
            }
            catch
            {
                m_VsTextLines.UnlockBuffer();
                throw;
            }
        }

        public override string ReadLine()
        {
            if (m_NextLine > m_NumberOfLines)
            {
                throw new InvalidOperationException("How did m_NextLine become greater than m_NumberOfLines?");
            }
            if (m_NextLine == m_NumberOfLines)
            {
                return null;
            }

            var lineIndex = m_NextLine++;
            int lengthOfRequestedLine;
            if (0 != m_VsTextLines.GetLengthOfLine(lineIndex, out lengthOfRequestedLine))
                throw new SsmsIntegrationException("GetLengthOfLine failed for the supplied query window");

            string line;
            // This reads from column 0 to the line's reported length on the same line, giving that
            // line's text alone.
            if (0 != m_VsTextLines.GetLineText(lineIndex, 0, lineIndex, lengthOfRequestedLine, out line))
                throw new SsmsIntegrationException("GetLineText failed for the supplied query window");
            return line;
        }
        public override void Close()
        {
            // Close is refused, so the buffer unlock happens only through Dispose.
            throw new NotSupportedException("Please use Dispose instead");
        }
        public override int Peek()
        {
            throw new NotSupportedException();
        }
        public override int Read()
        {
            throw new NotSupportedException("Please use ReadLine instead");
        }
        public override int Read(char[] buffer, int index, int count)
        {
            throw new NotSupportedException("Please use ReadLine instead");
        }
        public override int ReadBlock(char[] buffer, int index, int count)
        {
            throw new NotSupportedException("Please use ReadLine instead");
        }
        public override string ReadToEnd()
        {
            // Each line gets Environment.NewLine appended, including the last, so lines a and b
            // give a, newline, b, newline.
            var sb = new StringBuilder();
            string line;
            while (null != (line = ReadLine()))
            {
                sb.AppendLine(line);
            }
            return sb.ToString();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the lock taken in the constructor.
                m_VsTextLines.UnlockBuffer();
            }
            base.Dispose(disposing);
        }
    }
}
