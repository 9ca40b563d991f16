using System;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// Decompresses data compressed with the RGLZ algorithm, ported from C style memory access.
    /// </summary>
    static class RGLZ
    {
        /// <summary>
        /// The RGLZ decompression state
        /// </summary>
        class BLZDEPACKDATA
        {
            /// <summary>
            /// The source for decompression
            /// </summary>
            internal __Pointer source;
            /// <summary>
            /// The destination for decompressed bytes
            /// </summary>
            internal __Pointer destination;
            internal UInt32 tag;
            /// <summary>
            /// The number of bits left in the tag
            /// </summary>
            internal UInt32 bitcount;
        }

        private static void EmptyTag(BLZDEPACKDATA ud)
        {
            if (ud.bitcount-- == 0)
            {
                /*even on a Big Endian machine (which such machines would be hard pressed to find now), we are assuming that we are always Little Endian*/
                ud.tag = ud.source[0] + ((UInt32)ud.source[1] << 8);
                ud.source = ud.source+2;
                ud.bitcount = 15;
            }
        }
        /// <summary>
        /// This function is used to unpack data of RGLZ style files.
        /// </summary>
        /// <param name="source">the data to deflate</param>
        /// <param name="destination">when unpacked, this contains the data</param>
        /// <param name="unpackedLength">how large the resulting deflated data will be</param>
        /// <returns>the bytes written to destination</returns>
        internal static int Unpack(byte[] source, byte[] destination, int unpackedLength)
        {
            BLZDEPACKDATA ud = new BLZDEPACKDATA();
            UInt32 len, bah;

            UInt32 c = 3;
            ud.source = new __Pointer(source);
            ud.destination = new __Pointer(destination);
            ud.bitcount = 0;

            ud.destination.CopyBytes(ud.source, 3);
            while (c < unpackedLength)
            {
                EmptyTag(ud);
                bah = ((ud.tag >> 15) & 1);
                ud.tag <<= 1;
                if (bah != 0)
                {
                    UInt32 offset, tmp;
                    tmp = 1;
                    len = 1;

                    /* how many bits used for length ? */
                    do
                    {
                        EmptyTag(ud);
                        bah = ((ud.tag >> 15) & 1);
                        ud.tag <<= 1;
                        len = ((len << 1) + bah);
                        EmptyTag(ud);
                        bah = ((ud.tag >> 15) & 1);
                        ud.tag <<= 1;
                    } while (bah != 0);

                    len += 2;
                    do
                    {
                        EmptyTag(ud);
                        bah = ((ud.tag >> 15) & 1);
                        ud.tag <<= 1;
                        tmp = ((tmp << 1) + bah);
                        EmptyTag(ud);
                        bah = ((ud.tag >> 15) & 1);
                        ud.tag <<= 1;

                    } while (bah != 0);

                    tmp -= 2;
                    tmp = ((tmp << 8) + (byte)ud.source);
                    ud.source = ud.source + 1;
                    //offset (actual index to extract data from)
                    offset = tmp + 1;

                    c += len;

                    /* and go */
                    __Pointer ecx = new __Pointer(ud.destination) - offset;
                    if (offset > 4)
                    {
                        for (; len >= 4; len -= 4)
                            ud.destination.SetIncInt(ecx);
                    }
                    for (;len > 0; len--)
                    {
                        ud.destination.SetInc(ecx);
                    }
                }
                else
                {
                    ud.destination.SetInc(ud.source);
                    c++;
                }
            }

            return (int)c;
        }

        /// <summary>
        /// Provides a clean C# interface to the semantics of the C trick where you take the beginning of an array and address it as a primitive type, and more specifically the trick used in the recompression algorithm.
        /// </summary>
        private class __Pointer
        {
            /// <summary>
            /// The array to access as a primitive
            /// </summary>
            internal byte[] array = null;
            /// <summary>
            /// the C pointer into the byte[]
            /// </summary>
            /// <remarks>by keeping this pointer seperate, it allows us to get a simple constructor for the class, and normal pointer arithmetic operations like p = p + offset</remarks>
            internal int count = 0;

            /// <summary>
            /// Constructs a new "C pointer" with the correct containing array and pointer into it
            /// </summary>
            /// <param name="p">copies an existing C pointer</param>
            internal __Pointer(__Pointer p)
            {
                //copy if it exists
                if (p == null)
                {
                    this.array = null;
                    this.count = 0;
                }
                else
                {
                    this.array = p.array;
                    this.count = p.count;
                }
            }

            /// <summary>
            /// Constructs a clean C pointer attached to an byte[], setting it to point at the array start
            /// </summary>
            /// <param name="array">The array to allow primitive C memory access on</param>
            internal __Pointer(byte[] array)
            {
                this.array = array;
                this.count = 0;
            }

            /// <summary>
            /// Called equivalent to *((ulong*)p)++ = *((ulong*)p++);
            /// </summary>
            /// <param name="p">the C pointer to read from (and advance normally</param>
            internal void SetIncInt(__Pointer p)
            {
                this.array[(this.count++)] = p.array[(p.count++)];
                this.array[(this.count++)] = p.array[(p.count++)];
                this.array[(this.count++)] = p.array[(p.count++)];
                this.array[(this.count++)] = p.array[(p.count++)];
            }

            /// <summary>
            /// Called equivalent to *((uchar*)p)++ = *((uchar*)p++);
            /// </summary>
            /// <param name="p">p the C pointer to read from (and advance normally</param>
            internal void SetInc(__Pointer p)
            {
                this.array[(this.count++)] = p.array[(p.count++)];
            }

            internal void CopyBytes(__Pointer p, int i)
            {
                for (int c = 0; c < i; c++)
                {
                    this.array[(this.count++)] = p.array[(p.count++)];
                }
            }

            /// <summary>
            /// Provides random access relative to this pointer
            /// </summary>
            /// <param name="i">index</param>
            /// <returns></returns>
            internal byte this[int i]
            {
                get
                {
                    return this.array[this.count + i];
                }
                set
                {
                    this.array[this.count + i] = value;
                }
            }
            #region
            //under this point lie internal operations which mimic the C semantics more closely than one might expect

            /// <summary>
            /// Evaluates whether the byte this pointer points at is nonzero
            /// </summary>
            /// <param name="p">a C pointer</param>
            /// <returns>true if the array exists and the byte at the pointer is nonzero</returns>
            public static implicit operator bool(__Pointer p)
            {
                return p.array != null && p.array[p.count] != 0;
            }

            /// <summary>
            /// Effectively turns a series of bytes inside a C array into a primitive value
            /// </summary>
            /// <param name="p">a C pointer</param>
            /// <returns>the int formed by looking at bytes [00 to 03] (included)s of  array</returns>
            public static explicit operator int(__Pointer p)
            {
                if (p.array == null) return 0;
                else return
                    (p[3] << 24) |
                    (p[2] << 16)|
                    (p[1] << 8)|
                    (p[0]);
            }

            /// <summary>
            /// Effectively turns a series of bytes into a primitive value
            /// </summary>
            /// <param name="p">a C pointer</param>
            /// <returns></returns>
            public static implicit operator byte(__Pointer p)
            {
                byte[] tmp = p.array;
                if (tmp == null) return 0;
                else
                    return tmp[p.count];
            }

            /// <summary>
            /// increment the pointer 
            /// </summary>
            /// <param name="p">the C pointer</param>
            /// <param name="i">the amount to increment it by</param>
            /// <remarks>this may leave it at an undefined position, at which point getting it or moving it back to a defined position is undefined</remarks>
            /// <returns>the newly incremented C pointer</returns>
            public static __Pointer operator +(__Pointer p, int i)
            {
                p.count += i;
                return p;
            }

            /// <summary>
            /// decrement the pointer 
            /// </summary>
            /// <param name="p">the C pointer</param>
            /// <param name="i">the amount to decrement it by</param>
            /// <remarks>this may leave it at an undefined position, at which point getting it or moving it back to a defined position is undefined</remarks>
            /// <returns>the newly decremented C pointer</returns>
            public static __Pointer operator -(__Pointer p, int i)
            {
                p.count -= i;
                return p;
            }

            /// <summary>
            /// increment the pointer 
            /// </summary>
            /// <param name="p">the C pointer</param>
            /// <param name="i">the amount to increment it by</param>
            /// <remarks>this may leave it at an undefined position, at which point getting it or moving it back to a defined position is undefined</remarks>
            /// <returns>the newly incremented C pointer</returns>
            public static __Pointer operator +(__Pointer p, UInt32 i)
            {
                p.count += (int)i;
                return p;
            }

            /// <summary>
            /// decrement the pointer 
            /// </summary>
            /// <param name="p">the C pointer</param>
            /// <param name="i">the amount to decrement it by</param>
            /// <remarks>this may leave it at an undefined position, at which point getting it or moving it back to a defined position is undefined</remarks>
            /// <returns>the newly decremented C pointer</returns>
            public static __Pointer operator -(__Pointer p, UInt32 i)
            {
                p.count -= (int)i;
                return p;
            }

            /// <summary>
            /// increment the pointer 
            /// </summary>
            /// <param name="p">the C pointer</param>
            /// <returns>the newly incremented C pointer</returns>
            public static __Pointer operator ++(__Pointer p)
            {
                p.count++;
                return p;
            }
            #endregion
        }
    }
}
