using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.Xml
{
	/// <summary>
	/// Facade and implementation for converting XML binary stream to
	/// text.
	/// </summary>
	internal static class Parser
	{
        /// <summary>
        /// Opcode values are single bytes read from the stream; any byte not listed here is logged
        /// and skipped without consuming operands, so an unknown opcode with operands
        /// desynchronises the rest of the parse.
        /// </summary>
        private const int TEXT = 0x11; // 17

        private const int DATE = 0x83; // 131
        private const int TIME = 0x81;
        private const int DATETIMEOFFSET = 0x7C;
        private const int DATETIME = 0x82;
        private const int DECIMAL = 0x87;
        private const int BOOLEAN = 0x86;
        private const int HEX_BINARY = 0x84;
        private const int BASE64_BINARY = 0x85;
        private const int DOUBLE = 0x04;
        private const int FLOAT = 0x03;

        private const int DEFINE_STRING = 0xF0;
        private const int DEFINE_TAG = 0xEF;

        private const int COMMENT = 0xF3;
        private const int DIRECTIVE = 0xF4;
        private const int ATTRIBUTE = 0xF6;
        private const int ELEMENT_START_END = 0xF5;
        private const int ELEMENT = 0xF8;
        private const int ELEMENT_END = 0xF7;

        private const int SCHEMA_REF_MAYBE = 0xEA;

        /// <summary>
        /// Convert the given stream to decoded XML in the output stream
        /// </summary>
        /// <param name="src">XML binary encoded stream to parse</param>
        /// <param name="dst">Stream to write the result to</param>
        public static void Parse(Stream src, Stream dst)
        {
            StreamWriter writer = null;
            try
            {
                // The header is five bytes, and only two signatures are accepted, differing in the
                // third byte.
                byte[] headerBytes = new byte[5];
                src.Read(headerBytes, 0, 5);

                if (!SigCheckBytes(headerBytes, new byte[] { 0xDF, 0xFF, 0x1, 0xB0, 0x4 }) &&
                    !SigCheckBytes(headerBytes, new byte[] { 0xDF, 0xFF, 0x2, 0xB0, 0x4 }))
                {
                    Fail("Signature bytes incorrect");
                }

                // UTF-16 little-endian without a byte order mark, so the output starts directly
                // with XML text.
                writer = new StreamWriter(dst, new UnicodeEncoding(false, false));

                // String and tag ids are 1-based and assigned in order of definition, so the first
                // DEFINE_STRING gets id 1; a duplicate id cannot occur because the counters only
                // increase.
                Dictionary<int, string> stringMap = new Dictionary<int, string>();
                Dictionary<int, QualifiedTagID> tagMap = new Dictionary<int, QualifiedTagID>();
                Stack<int> tags = new Stack<int>();

                int tagCount = 1, stringCount = 1;
                int c;

                // openTag means "<name" has been written without its closing ">"; insideAttribute
                // means an attribute value's opening quote is still unclosed.
                bool openTag = false, insideAttribute = false;

                while ((c = src.ReadByte()) >= 0)
                {
                    #region end open tag element text??
                    // Typed values are element content, so a pending start tag must be closed
                    // first; inside an attribute the value goes into the quotes instead.
                    switch (c)
                    {
                        case FLOAT:
                        case DOUBLE:
                        case DATETIMEOFFSET:
                        case DATE:
                        case TIME:
                        case DATETIME:
                        case DECIMAL:
                        case BOOLEAN:
                        case HEX_BINARY:
                        case BASE64_BINARY:
                            if (openTag && !insideAttribute)
                            {
                                writer.Write(">");
                                openTag = false;
                            }
                            break;
                        default:
                            break;
                    }
                    #endregion

                    switch (c)
                    {
                        case DEFINE_STRING:
                            string n = ReadString(src);
                            stringMap.Add(stringCount++, n);
                            break;

                        case DEFINE_TAG:
                            tagMap.Add(tagCount++, new QualifiedTagID(src));
                            break;

                        case ELEMENT:
                            // A child element closes its parent's start tag; openTag stays true
                            // because the new element's own tag is now the pending one.
                            if (openTag)
                            {
                                writer.Write(">");
                            }

                            int nextTagC = ReadInt(src);
                            // The tag id is pushed so ELEMENT_END can write the matching closing
                            // name; popping an empty stack throws and ends the parse.
                            tags.Push(nextTagC);

                            string tagName = WriteQualifiedTagName(tagMap[nextTagC], stringMap);
                            writer.Write("<{0}", tagName);

                            openTag = true;
                            break;

                        case ELEMENT_END:
                            int closingTagC = tags.Pop();

                            // An element with no content collapses to the self-closing "/>" form.
                            if (openTag)
                            {
                                writer.Write("/>");
                                openTag = false;
                            }
                            else
                            {
                                writer.Write("</{0}>", WriteQualifiedTagName(tagMap[closingTagC], stringMap));
                            }
                            break;

                        case ATTRIBUTE:
                            // A new attribute implicitly ends the previous one's value, so its
                            // quote is closed and its id popped before the next is pushed.
                            if (insideAttribute)
                            {
                                writer.Write("\"");
                                tags.Pop();
                            }

                            int attrTagNum = ReadInt(src);
                            tags.Push(attrTagNum);

                            writer.Write(" {0}=\"", WriteQualifiedTagName(tagMap[attrTagNum], stringMap));

                            insideAttribute = true;
                            break;

                        // This opcode only ends a pending attribute; the start tag itself stays
                        // open until content or an end arrives.
                        case ELEMENT_START_END:
                            if (insideAttribute)
                            {
                                writer.Write("\"");
                                tags.Pop();
                                insideAttribute = false;
                            }
                            break;

                        case TEXT:
                            string text = EscapeString(ReadString(src));
                            // Inside an attribute's quotes a double quote must be escaped too.
                            if (insideAttribute)
                            {
                                text = text.Replace("\"", "&quot;");
                            }
                            // Empty text leaves the start tag open, so an element with only empty
                            // text still becomes self-closing.
                            if (text.Length > 0)
                            {
                                if (openTag && !insideAttribute)
                                {
                                    writer.Write(">");
                                    openTag = false;
                                }

                                writer.Write(text);
                            }
                            break;

                        case DATETIMEOFFSET:
                            byte precision = (byte)src.ReadByte();
                            int datetimeoffsetlength;
                            // Payload grows with fractional-second precision: 0-2 gives 8 bytes,
                            // 3-4 gives 9, 5 and above gives 10.
                            if (precision <= 2)
                            {
                                datetimeoffsetlength = 8;
                            }
                            else if (precision <= 4)
                            {
                                datetimeoffsetlength = 9;
                            }
                            else
                            {
                                datetimeoffsetlength = 10;
                            }
                            byte[] datetimeoffsetbyte = new byte[datetimeoffsetlength];
                            src.Read(datetimeoffsetbyte, 0, datetimeoffsetlength);
                            // Example: precision 0 gives scale 26, precision 3 gives 30, precision
                            // 7 gives 34.
                            byte scale = (byte)(precision == 0 ? 26 : 27 + precision);
                            Value datetimeoffsetvalue = new Value(datetimeoffsetbyte, BackupSqlType.sqlDatetimeOffset, scale, precision, false, 0, 0, datetimeoffsetlength);
                            writer.Write(datetimeoffsetvalue.DateTimeOffsetValueForXml);
                            break;

                        case DATETIME:
                            byte[] datetimeBytes = new byte[8];

                            src.Read(datetimeBytes, 0, 8);

                            // The raw value is scaled down by 4000 and then split with mixed-radix
                            // divisors; months are treated as 31 days (2678400 = 31*86400) and
                            // years as 12 such months (32140800).
                            decimal dt_ticks = new decimal(BitConverter.ToInt64(datetimeBytes, 0)) / 4000;
                            decimal dt_seconds = dt_ticks / 60;
                            decimal dt_minutes = dt_ticks / 3600;
                            decimal dt_hours = dt_ticks / 86400;
                            decimal dt_days = dt_ticks / 2678400;
                            decimal dt_years = dt_ticks / 32140800;

                            float dt_ms = (float)((Math.Round(dt_ticks, 3)) % 60);
                            int dt_m = (int)((Math.Floor(dt_seconds)) % 60);
                            int dt_h = (int)((Math.Floor(dt_minutes)) % 24);
                            int dt_day = (int)(((Math.Floor(dt_hours)) % 31)) + 1;
                            int dt_month = (int)(((Math.Floor(dt_days)) % 12)) + 1;
                            // Years are stored offset by 9999, so a computed year of 11999
                            // produces year 2000.
                            int dt_year = (int)(Math.Floor(dt_years)) - 9999;

                            // DateTime throws if the decoded fields are out of range, which ends
                            // the parse through the catch block.
                            DateTime dt_time = new DateTime(dt_year, dt_month, dt_day, dt_h, dt_m, (int)dt_ms, ((int)(dt_ms * 1000)) % 1000);
                            writer.Write(dt_time.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                            break;

                        case TIME:
                            byte[] timeBytes = new byte[8];

                            src.Read(timeBytes, 0, 8);

                            decimal ti_ticks = new decimal(BitConverter.ToInt64(timeBytes, 0)) / 4000;
                            decimal ti_seconds = ti_ticks / 60;
                            decimal ti_minutes = ti_ticks / 3600;

                            float ti_ms = (float)((Math.Round(ti_ticks, 3)) % 60);
                            int ti_m = (int)((Math.Floor(ti_seconds)) % 60);
                            int ti_h = (int)((Math.Floor(ti_minutes)) % 24);

                            DateTime ti_time = new DateTime(1900, 1, 1, ti_h, ti_m, (int)ti_ms, ((int)(ti_ms * 1000)) % 1000);
                            writer.Write(ti_time.ToString("HH:mm:ssZ"));
                            break;

                        case DATE:
                            byte[] dateBytes = new byte[8];

                            src.Read(dateBytes, 0, 8);
                            // Subtracting 3361 from a value below it wraps the unsigned result.
                            ulong date = (BitConverter.ToUInt64(dateBytes, 0)) - 3361;

                            // Each day occupies 6960 units; the remainder holds the timezone in
                            // quarter-minute steps.
                            var d_mins = (int)(date % 6960);
                            var d_days = (int)(date / 6960);

                            // Day and month use the same 31-day, 372-day-year scheme as DATETIME.
                            int d_d = (d_days % 31) + 1;
                            int d_m = ((d_days % 372) / 31) + 1;
                            int d_y = (d_days / 372) - 9999;

                            // Minute values above 870 wrap to negative, e.g. 1000 becomes -740.
                            int d_tzm = (d_mins / 4) > 870 ? (d_mins / 4) - 1740 : (d_mins / 4);

                            DateTime d_date = new DateTime(d_y, d_m, d_d);

                            // A negative stored offset moves the date forward by a day before it
                            // is written.
                            if (d_tzm < 0)
                                d_date = d_date.AddDays(1);

                            writer.Write(d_date.ToString("yyyy-MM-dd"));

                            if (d_tzm == 0)
                            {
                                writer.Write("Z");
                            }
                            else
                            {
                                int d_hh = Math.Abs(d_tzm) / 60;
                                int d_mm = Math.Abs(d_tzm) % 60;

                                // The sign is inverted from the stored offset: negative prints
                                // "+".
                                writer.Write((d_tzm < 0 ? "+" : "-"));
                                writer.Write("{0}:{1}", d_hh.ToString().PadLeft(2, '0'), d_mm.ToString().PadLeft(2, '0'));
                            }
                            break;

                        case DECIMAL:
                            byte[] numericBytes = new byte[20];
                            src.Read(numericBytes, 0, 20);

                            int[] numericInts = new int[4];
                            for (int i = 0; i < 4; i++)
                            {
                                // The first 4 bytes are a header, and byte 3 holds the sign; the
                                // next 16 bytes fill the four ints passed to the decimal(int[])
                                // constructor.
                                numericInts[i] = BitConverter.ToInt32(numericBytes, (4 + i * 4));
                            }

                            // The value is fixed at 10 decimal places, so a raw magnitude of
                            // 12345000000000 prints as 1234.5.
                            decimal dec = new decimal(numericInts) / 10000000000m;

                            // A sign byte of 0 means negative.
                            if (numericBytes[3] == 0) { dec *= -1; }

                            writer.Write(dec.ToString(CultureInfo.InvariantCulture));
                            break;

                        case BOOLEAN:
                            if (src.ReadByte() > 0)
                            {
                                writer.Write("true");
                            }
                            else
                            {
                                writer.Write("false");
                            }
                            break;

                        case HEX_BINARY:
                            int numHex = ReadInt(src);
                            // The length is validated before the loop because each byte is read
                            // individually.
                            CheckLength(src, numHex);

                            for (int i = 0; i < numHex; i++)
                            {
                                int octet = src.ReadByte();
                                // Example: octet 10 gives "A", padded to "0A".
                                writer.Write(string.Format("{0:X}", octet).PadLeft(2, '0'));
                            }
                            break;

                        case BASE64_BINARY:
                            int remBytes = ReadInt(src);
                            CheckLength(src, remBytes);

                            byte[] allData = new byte[remBytes];

                            int offset = 0;

                            // Stream.Read may return fewer bytes than asked, so it loops; on a
                            // premature end the rest of the buffer stays zero.
                            while (remBytes > 0)
                            {
                                int r = src.Read(allData, offset, remBytes);
                                if (r <= 0)
                                {
                                    break;
                                }
                                offset += r;
                                remBytes -= r;
                            }
                            writer.Write(Convert.ToBase64String(allData));
                            break;

                        case DOUBLE:
                            // 8-byte double value in the stream, each word in little-endian order.
                            byte[] doubleBytes = new byte[8];
                            src.Read(doubleBytes, 0, 8);
                            writer.Write(BitConverter.ToDouble(doubleBytes, 0).ToString(CultureInfo.InvariantCulture));
                            break;

                        case FLOAT:
                            // 4-byte float value in the stream, each word in little-endian order
                            byte[] floatBytes = new byte[4];
                            src.Read(floatBytes, 0, 4);
                            writer.Write(BitConverter.ToSingle(floatBytes, 0).ToString(CultureInfo.InvariantCulture));
                            break;

                        case DIRECTIVE:
                            // A processing instruction can appear as content, so a pending start
                            // tag is closed first.
                            if (openTag)
                            {
                                writer.Write(">");
                                openTag = false;
                            }
                            int targN = ReadInt(src);
                            string dirText = ReadString(src);
                            // The target is a string-table id; the space separator is written only
                            // when there is data.
                            writer.Write("<?{0}{1}{2}?>", stringMap[targN], (dirText.Length > 0) ? " " : "", dirText);
                            break;

                        case SCHEMA_REF_MAYBE:
                            // The payload is skipped unread, which needs a seekable source.
                            int skipLen = ReadInt(src);
                            CheckLength(src, skipLen);
                            src.Seek(skipLen, SeekOrigin.Current);
                            break;

                        case COMMENT:
                            // A comment cannot sit inside an attribute or a start tag, so both are
                            // closed first.
                            if (insideAttribute)
                            {
                                writer.Write("\"");
                                tags.Pop();
                                insideAttribute = false;
                            }

                            if (openTag)
                            {
                                writer.Write(">");
                                openTag = false;
                            }

                            writer.Write("<!--");
                            writer.Write(ReadString(src));
                            writer.Write("-->");
                            break;

                        default:
                            Logger.Xml.Log("Unexpected opcode '{0}' in XML stream", c);
                            break;
                    }
                }

                writer.Flush();

                // Leftover tags are only logged; the partial output is still kept.
                if (tags.Count > 0)
                {
                    Logger.Xml.Log("XML tree appears to be unbalanced: {0} elements remain open", tags.Count);
                }
            }
            catch (Exception e)
            {
                Logger.Xml.Log(e);

                Logger.Xml.Log("Dumping content so far if possible...");
                try
                {
                    // On failure the output written so far is reread for the log; this needs a
                    // seekable, readable destination, and disposing the reader also closes dst.
                    if (writer != null)
                    {
                        writer.Flush();
                    }
                    dst.Seek(0, SeekOrigin.Begin);
                    using (StreamReader sr = new StreamReader(dst, new UnicodeEncoding(false, false)))
                    {
                        Logger.Xml.Log(sr.ReadToEnd());
                    }
                }
                catch (Exception dumpFail)
                {
                    Logger.Xml.Log("Stream dump failed");
                    Logger.Xml.Log(dumpFail);
                }
                throw;
            }
        }

        /// <summary>
        /// Helper function to read (up to) 32 bits little-endian 7-bit encoded value from a stream.
        /// </summary>
        public static int ReadInt(Stream s)
        {
            // 7-bit groups come least significant first, and a set high bit means another byte
            // follows. Example: 0x96 0x01 decodes to 22 + 128 = 150.
            int b = s.ReadByte();
            int myint = 0;

            bool carryBitOn = true;
            int shiftCount = 0;

            while (carryBitOn)
            {
                if (b < 0)
                {
                    Fail("Unexpected end of stream while reading integer");
                }

                // Beyond five bytes the shift exceeds 32 bits and the result wraps.
                myint += (b & 0x7F) << (shiftCount * 7);

                if ((b & 0x80) > 0)
                {
                    b = s.ReadByte();
                }
                else
                {
                    carryBitOn = false;
                }
                shiftCount++;
            }

            return myint;
        }

        /// <summary>
        /// Read a string from a stream where we know its length beforehand.
        /// A function required as we don't have length-encoded strings - each one has to be delimited.
        /// </summary>
        public static string ReadString(Stream s, int length)
        {
            // The length counts UTF-16 characters, so the byte count is twice it; it is checked as
            // a long so that length*2 cannot overflow the check.
            CheckLength(s, length * 2L);
            byte[] stringBytes = new byte[length * 2];

            int numRead = 0;
            int ptr = 0;
            // The loop stops at end of stream, leaving any unread tail as zero characters.
            while ((numRead = s.Read(stringBytes, ptr, stringBytes.Length - ptr)) > 0)
            {
                ptr += numRead;
            }

            return Encoding.Unicode.GetString(stringBytes);
        }

        /// <summary>
        /// Read a string from a stream where we have a leading delimited integer length.
        /// </summary>
        public static string ReadString(Stream s)
        {
            int length = ReadInt(s);
            return ReadString(s, length);
        }

        /// <summary>
        /// Return the correct form for an XML qualified tag/name as a string.
        /// </summary>
        private static string WriteQualifiedTagName(QualifiedTagID tID, IDictionary<int, string> stringMap)
        {
            // With no namespace, a prefix id alone stands for the whole name and TagID is ignored.
            if (tID.NSID == 0)
            {
                if (tID.PrefixID > 0)
                {
                    return stringMap[tID.PrefixID];
                }
                else
                {
                    return stringMap[tID.TagID];
                }
            }
            else
            {
                if (tID.PrefixID > 0)
                {
                    return string.Format("{0}:{1}", stringMap[tID.PrefixID], stringMap[tID.TagID]);
                }
                else
                {
                    return stringMap[tID.TagID];
                }
            }
        }

        /// <summary>
        /// Helper to escape particular XML-structural characters in TEXT data.
        /// </summary>
        public static string EscapeString(string s)
        {
            // "&" must be replaced first or the entities added afterwards would be escaped again;
            // CR is escaped so it survives line-ending normalisation.
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\r", "&#x0D;");
        }

        /// <summary>
        /// Ascertain whether a stream begins with the given sequence of bytes.
        /// </summary>
        /// <returns>True if the first bytes of the stream match those given, else false.</returns>
        public static bool SigCheckBytes(byte[] src, byte[] bytes)
        {
            if (src.Length != bytes.Length)
                return false;

            for (int i = 0; i < bytes.Length; ++i)
            {
                if (src[i] != bytes[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Ensures a length read from the stream is non-negative and does not exceed the remaining data.
        /// </summary>
        private static void CheckLength(Stream s, long byteCount)
        {
            // The remaining-length check applies only to seekable streams; for others only
            // negative lengths are rejected.
            if (byteCount < 0 || (s.CanSeek && byteCount > s.Length - s.Position))
            {
                Fail("Length exceeds remaining stream data");
            }
        }

        /// <summary>
        /// Throws an InvalidDataException containing the given message.
        /// </summary>
        /// <param name="message">Explanation of why the stream is invalid</param>
        public static void Fail(String message)
        {
            throw new InvalidDataException(string.Format("XML stream failed assertion: {0}", message));
        }
    }

    /// <summary>
    /// Struct cache for mapping qualified tags to lookups table indices.
    /// </summary>
    internal struct QualifiedTagID
    {
        /// <summary>Usually 0; superseded by PrefixID means qualifier, but not NS exists in instance.</summary>
        public int NSID;
        /// <summary>Kind of like a NS ID.</summary>
        public int PrefixID;
        /// <summary>Identifier for the tag itself.</summary>
        public int TagID;

        public QualifiedTagID(int nsid, int prefixID, int tagID)
        {
            NSID = nsid;
            PrefixID = prefixID;
            TagID = tagID;
        }

        /// <summary>
        /// Read a formatted qualified tag from a stream.
        /// </summary>
        public QualifiedTagID(Stream src)
        {
            NSID = Parser.ReadInt(src);
            PrefixID = Parser.ReadInt(src);
            TagID = Parser.ReadInt(src);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is QualifiedTagID))
                return false;

            QualifiedTagID objQID = (QualifiedTagID)obj;
            return (this.NSID == objQID.NSID) && (this.PrefixID == objQID.PrefixID) && (this.TagID == objQID.TagID);
        }

        public override int GetHashCode()
        {
            // The power of 13 overflows past small ids, and the cast of such large doubles to int
            // gives unspecified values, but equal structs still hash equally.
            return (int)Math.Pow(13, NSID) ^ (int)Math.Pow(13, PrefixID) ^ (int)Math.Pow(13, TagID);
        }
    }
}
