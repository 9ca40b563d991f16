/*
 * Compresses a byte buffer with an LZ scheme and expands it again, working on plain arrays through
 * the small __Pointer cursor class. rglz_pack copies up to three leading bytes raw. It then writes
 * a stream in which 16-bit tag words of flag and length bits are interleaved with literal bytes
 * and low offset bytes, and it finds four-byte matches through a hash table of earlier positions.
 * rglz_depack reads the same layout, loading a new tag word each time sixteen bits have been used,
 * so the packer must reserve each tag slot at the exact point where the unpacker will look for it.
 * The caller supplies output arrays large enough for the result and, for depacking, the exact
 * unpacked length.
 */
using System;

namespace ZalriLio.Shared.Utils.IO
{
    // A direct rewrite from C of the bliterlib RGLZ compression.  This represents no attempt to take advantage of
    // .NET itself and it is simply trying to remove the risk by bug for bug replacing the routines with as close to
    // the original code as possible. 
    public static class RGLZ
    {
        private const int RGLZ_HASHSLOTS = 8192;
        /// <summary>
        /// The table in rglz_pack gets this many entries, 32768, and the hash there is at most
        /// 255*(7+11+13+1) = 8160, so every index fits.
        /// </summary>
        private const int RGLZ_WORKMEM_SIZE = (RGLZ_HASHSLOTS * 4);

        /// <summary>
        /// State of one pack run: the read and write cursors, the reserved two-byte slot for the
        /// current tag word, the bits gathered so far, and a countdown of how many more fit before
        /// the slot is written.
        /// </summary>
        private class RGLZPACKDATA
        {
            internal __Pointer source;
            internal __Pointer destination;
            internal __Pointer tagpos;

            internal uint tag;
            internal uint bitcount;
        }

        /// <summary>
        /// State of one depack run: the cursors plus the current tag word, read from bit 15 down,
        /// and the bits left in it.
        /// </summary>
        private class BLZDEPACKDATA
        {
            internal __Pointer source;
            internal __Pointer destination;

            internal uint tag;
            internal uint bitcount;
        }

        /// <summary>
        /// An array with an index. Copies are made only through the constructors; the arithmetic
        /// operators move the index of the same object and return it, so any cursor that must stay
        /// put while another advances has to be a fresh copy, as tagpos and the hash entries are.
        /// </summary>
        private class __Pointer
        {
            internal byte[] array;
            internal int count;
            /// <summary>
            /// Copying a null pointer gives one with no array, which converts to false.
            /// </summary>
            internal __Pointer(__Pointer p)
            {
                if (null == p)
                {
                    array = null;
                    count = 0;
                }
                else
                {
                    array = p.array;
                    count = p.count;
                }
            }

            internal __Pointer(__Pointer p, int i)
            {
                array = p.array;
                count = p.count + i;
            }

            internal __Pointer(byte[] array)
            {
                this.array = array;
                count = 0;
            }

            /// <summary>
            /// Copies four bytes one at a time, advancing both cursors, with the same result as
            /// four SetInc calls.
            /// </summary>
            internal void SetIncInt(__Pointer p)
            {
                array[count++] = p.array[p.count++];
                array[count++] = p.array[p.count++];
                array[count++] = p.array[p.count++];
                array[count++] = p.array[p.count++];
            }

            internal void SetInc(__Pointer p)
            {
                array[count++] = p.array[p.count++];
            }

            internal void CopyBytes(__Pointer p, int i)
            {
                for (int c = 0; c < i; c++)
                {
                    array[count++] = p.array[p.count++];
                }
            }

            /// <summary>
            /// Indexes relative to the cursor without moving it.
            /// </summary>
            internal byte this[int i]
            {
                get
                {
                    return array[count + i];
                }
                set
                {
                    array[count + i] = value;
                }
            }

            /// <summary>
            /// True only when an array is set and the byte under the cursor is nonzero; in
            /// rglz_pack this means a candidate starting with a zero byte is not tried.
            /// </summary>
            public static implicit operator bool(__Pointer p)
            {
                return (null != p.array) && 0 != p.array[p.count];
            }

            /// <summary>
            /// Reads four bytes at the cursor as a little-endian int, e.g. bytes 01 02 03 04 give
            /// 0x04030201; rglz_pack compares two of these to test a four-byte match in one step.
            /// </summary>
            public static explicit operator int(__Pointer p)
            {
                if (null != p.array)
                {
                    return (p[3] << 24 | p[2] << 16 | p[1] << 8 | p[0]);
                }
                else
                {
                    return 0;
                }
            }

            public static implicit operator byte(__Pointer p)
            {
                if (null != p.array)
                {
                    return p.array[p.count];
                }
                else
                {
                    return 0;
                }
            }

            public static __Pointer operator +(__Pointer p, int i)
            {
                p.count += i;
                return p;
            }

            public static __Pointer operator -(__Pointer p, int i)
            {
                p.count -= i;
                return p;
            }

            public static __Pointer operator +(__Pointer p, uint i)
            {
                p.count += (int)i; return p;
            }

            public static __Pointer operator -(__Pointer p, uint i)
            {
                p.count -= (int)i; return p;
            }

            public static __Pointer operator ++(__Pointer p)
            {
                p.count += 1;
                return p;
            }
        }


        [Obsolete("Workmem is not used anymore")]
        public static int rglz_workmem_size(int length
            )
        {
            return 0;
        }

        /// <summary>
        /// Example: 1000 input bytes give 1000 + 125 + 64 = 1189.
        /// </summary>
        public static int rglz_max_packed_size(int length
            )
        {
            return (length + length / 8 + 64);
        }

        /// <summary>
        /// Forwards to the three-argument overload; workmem is ignored.
        /// </summary>
        [Obsolete("Workmem is not used anymore")]
        public static int rglz_pack(byte[] source, byte[] destination, int length, byte[] workmem)
        {
            return rglz_pack(source, destination, length);
        }

        /// <summary>
        /// Call before adding each tag bit. bitcount starts at 16, so the first sixteen calls only
        /// count down; on the seventeenth bitcount is 0, the finished 16-bit tag is stored
        /// little-endian in its slot, a new two-byte slot is reserved at the current output
        /// position, and 15 bits remain. Reserving the slot here, after any bytes already written,
        /// puts it where EmptyTag will read the next word.
        /// </summary>
        private static void OutputMatchTag(RGLZPACKDATA ud)
        {
            if (0 == ud.bitcount--)
            {
                ud.tagpos[0] = (byte)(ud.tag & 0xff);
                ud.tagpos[1] = (byte)((ud.tag >> 8) & 0xff);
                ud.tagpos = new __Pointer(ud.destination);
                ud.destination += 2;
                ud.bitcount = 15;
            }
        }

        public static int rglz_pack(byte[] source, byte[] destination, int length)
        {
            RGLZPACKDATA ud = new RGLZPACKDATA();
            // Holds the last input position seen for each hash; a null entry means none yet.
            __Pointer[] workmem = new __Pointer[RGLZ_WORKMEM_SIZE];

            for (int i = 0; i < RGLZ_WORKMEM_SIZE; i++)
            {
                workmem[i] = null;
            }

            ud.source = new __Pointer(source);
            ud.destination = new __Pointer(destination);

            // Up to three bytes are stored raw, and rglz_depack copies the same count before it
            // reads any tags.
            int head = Math.Min(length, 3);
            ud.destination.CopyBytes(ud.source, head);
            length -= head;

            ud.tagpos = new __Pointer(ud.destination);
            ud.destination += 2;
            ud.tag = 0;
            ud.bitcount = 16;

            // Matching needs at least four bytes ahead, so the last four or fewer bytes are left
            // to the literal loop below.
            while (length > 4)
            {
                // Hash of the next four bytes. The entry is replaced with a copy of the current
                // position before the test, so later searches find the newest occurrence.
                int d = (ud.source[0] * 7) + (ud.source[1] * 11) + (ud.source[2] * 13) + ud.source[3];
                __Pointer p = new __Pointer(workmem[d]);

                workmem[d] = new __Pointer(ud.source);

                if (p && (int)p == (int)ud.source)
                {
                    int k;

                    // Distance minus one: a candidate one byte back gives offset 0, and
                    // rglz_depack adds the one back.
                    int offset = ud.source.count - p.count - 1;

                    // The four hashed bytes already match; the match grows while bytes agree and
                    // stays within the remaining input, so s never exceeds length.
                    int s = 4;
                    while (s < length && p[s] == ud.source[s])
                    {
                        s += 1;
                    }
                    //
                    // The normal distribution of len is to have 3 - 5 set bits in succession.
                    // Typically the last 0-1 bits is likely to be 0, therefore do we bother 
                    // testing for a 0 before a 1, rather than the other way round?
                    //

                    OutputMatchTag(ud);
                    // Tag bit 1 marks a match; the literal branch below adds 0.
                    ud.tag = (ud.tag << 1) + 1;

                    // Writes d = s - 2 (at least 2) as bits. The top bit of d is implied, each
                    // further bit is sent in order, every bit after the first is preceded by a 1,
                    // and a 0 ends the number; k starts at the bit just below the top. Example s =
                    // 7: d = 5 = 101, giving bits 0, 1, 1 and then the final 0; rglz_depack
                    // rebuilds 1 -> 2 -> 5 and adds 2.
                    for (k = (d = s - 2) >> 1; (k & (k - 1)) != 0; k &= k - 1) { }

                    if ((d & k) != 0)
                    {
                        OutputMatchTag(ud);
                        ud.tag = (ud.tag << 1) + 1;
                    }
                    else
                    {
                        OutputMatchTag(ud);
                        ud.tag = (ud.tag << 1) + 0;
                    }

                    while ((k >>= 1) != 0)
                    {
                        OutputMatchTag(ud);
                        ud.tag = (ud.tag << 1) + 1;

                        if ((d & k) != 0)
                        {
                            OutputMatchTag(ud);
                            ud.tag = (ud.tag << 1) + 1;
                        }
                        else
                        {
                            OutputMatchTag(ud);
                            ud.tag = (ud.tag << 1) + 0;
                        }
                    }

                    // The terminating 0 of the length.
                    OutputMatchTag(ud);
                    ud.tag = ud.tag << 1;
                    //
                    // Instead of passing length as a parameter, encode (offset / 256)
                    // with the length, to let us use the remaining byte for a couple
                    // of extra offset bits.
                    //
                    for (k = (d = (offset >> 8) + 2) >> 1; (k & (k - 1)) != 0; k &= k - 1) { }

                    // The high part of the offset, (offset >> 8) + 2, goes out in the same coding.
                    // Example: offset 300 gives 3, sent as 1 and then the final 0.
                    if ((d & k) != 0)
                    {
                        OutputMatchTag(ud);
                        ud.tag = (ud.tag << 1) + 1;
                    }
                    else
                    {
                        OutputMatchTag(ud);
                        ud.tag = (ud.tag << 1) + 0;
                    }

                    while ((k >>= 1) != 0)
                    {
                        OutputMatchTag(ud);
                        ud.tag = (ud.tag << 1) + 1;

                        if ((d & k) != 0)
                        {
                            OutputMatchTag(ud);
                            ud.tag = (ud.tag << 1) + 1;
                        }
                        else
                        {
                            OutputMatchTag(ud);
                            ud.tag = (ud.tag << 1) + 0;
                        }
                    }
                    OutputMatchTag(ud);
                    ud.tag = ud.tag << 1;

                    // The low offset byte goes to the output at once, ahead of any tag slot
                    // reserved later, matching the order in which rglz_depack reads it.
                    ud.destination[0] = (byte)(offset & 0xff);
                    ud.destination++;
                    ud.source += s;
                    length -= s;

                }
                else
                {
                    // Literal: flag 0, then the byte itself.
                    OutputMatchTag(ud);
                    ud.tag = ud.tag << 1;
                    ud.destination.SetInc(ud.source);
                    length--;
                }
            }

            while (length > 0)	//Append terminating bytes
            {
                OutputMatchTag(ud);
                ud.tag = ud.tag << 1;
                ud.destination.SetInc(ud.source);
                length--;
            }

            // Left-aligns the pending bits so the first one lands at bit 15, where the reader
            // starts; at the start, with nothing pending, the shift is 16 and the slot is written
            // as zero.
            ud.tag <<= (int)ud.bitcount;
            ud.tagpos[0] = (byte)(ud.tag & 0xff);
            ud.tagpos[1] = (byte)((ud.tag >> 8) & 0xff);

            // The packed size is how far the output cursor moved.
            return ud.destination.count;
        }

        /// <summary>
        /// Call before taking each bit. bitcount starts at 0, so the first call loads a
        /// little-endian 16-bit word from the input; after that, fifteen calls only count down
        /// before the next load.
        /// </summary>
        private static void EmptyTag(BLZDEPACKDATA ud)
        {
            if (0 == ud.bitcount--)
            {
                ud.tag = ud.source[0] + ((uint)ud.source[1] << 8); ud.source += 2;
                ud.bitcount = 15;
            }
        }


        public static int rglz_depack(byte[] source, byte[] destination, int depacked_length)
        {
            BLZDEPACKDATA ud = new BLZDEPACKDATA();

            uint length;
            // Counts output bytes, starting with the raw header copied below.
            uint readlength = (uint)Math.Min(depacked_length, 3);

            ud.source = new __Pointer(source);
            ud.destination = new __Pointer(destination);

            ud.bitcount = 0;

            ud.destination.CopyBytes(ud.source, (int)readlength);

            while (readlength < depacked_length)
            {
                uint d;

                EmptyTag(ud);
                // Bits are taken from bit 15 down, matching the packer's left shifts.
                d = (ud.tag >> 15) & 1;
                ud.tag <<= 1;

                if (d != 0)
                {
                    // k and length both start at 1, the implied top bit of each number.
                    uint k = 1;
                    length = 1;
                    do
                    {
                        EmptyTag(ud);
                        d = (ud.tag >> 15) & 1;
                        ud.tag <<= 1;
                        length = (length << 1) + d;

                        EmptyTag(ud);
                        d = (ud.tag >> 15) & 1;
                        ud.tag <<= 1;
                    }
                    while (d != 0);

                    // Undoes the -2 applied by the packer.
                    length += 2;

                    do
                    {
                        EmptyTag(ud);
                        d = (ud.tag >> 15) & 1;
                        ud.tag <<= 1;
                        k = (k << 1) + d;

                        EmptyTag(ud);
                        d = (ud.tag >> 15) & 1;
                        ud.tag <<= 1;
                    }
                    while (d != 0);

                    // Rebuilds the distance: the high code minus 2, times 256, plus the low byte,
                    // plus 1. Example: high code 3 and low byte 44 give 301.
                    k -= 2; k = (k << 8) + (byte)ud.source + 1; ud.source++;

                    readlength += length;

                    // p is a copy, so moving it back leaves the output cursor in place.
                    __Pointer p = new __Pointer(ud.destination);
                    p -= k;

                    // Four-byte steps are used only when the source lies more than four bytes
                    // back. Closer sources are copied one byte at a time, which also reproduces
                    // runs such as distance 1 repeating the last byte.
                    if (k > 4)
                    {
                        while (length >= 4)
                        {
                            ud.destination.SetIncInt(p);
                            length -= 4;
                        }
                    }

                    while (length > 0)
                    {
                        ud.destination.SetInc(p);
                        length--;
                    }
                }
                else
                {
                    ud.destination.SetInc(ud.source); readlength += 1;
                }
            }

            // Number of bytes written to destination.
            return (int)readlength;
        }
    }
}
