using System;
using System.Collections.Concurrent;
using System.ComponentModel;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// Compact storage for a number of boolean values each identified by an enum value.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ObjectFlags : ICloneable
    {
        /// <summary>
        /// Bit assignments are shared by every owner of the same runtime type, so each owner type
        /// must register its enums in the same order.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, ConcurrentDictionary<Enum, ushort>> s_AllEnumBits =
            new ConcurrentDictionary<Type, ConcurrentDictionary<Enum, ushort>>();

        private readonly ConcurrentDictionary<Enum, ushort> m_EnumBits;

        private byte[] m_Values;

        private static bool IsMultiBitEnumValue(Enum enumValue)
        {
            // Only values of a [Flags] enum can count as multi-bit; a value of a plain enum is
            // always treated as single.
            if (!Attribute.IsDefined(enumValue.GetType(), typeof(FlagsAttribute)))
                return false;
            
            ulong u = Convert.ToUInt64(enumValue);

            // A value is single-bit only if it equals some power of two; zero matches none, so a
            // zero member of a [Flags] enum counts as multi-bit and is not given a bit.
            for (ulong i = 1; i != 0; i <<= 1)
            {
                if (u == i)
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Construct a new flags object
        /// </summary>
        /// <param name="parent">An object used to identify the owner of the flags.
        /// All owners of the same type share the bit assignments of their enum values.
        /// </param>
        public ObjectFlags(object parent)
        {
            // Retrieve or register the enum-specific storage
            m_EnumBits = s_AllEnumBits.GetOrAdd(parent.GetType(), _ => new ConcurrentDictionary<Enum, ushort>());

            // The number of bits allocated for enums starts at zero and expands as
            // needed, ensuring the byte array size is enough to store these.
            m_Values = new byte[1];
        }

        /// <summary>
        /// Register an enum type with the flags object
        /// </summary>
        /// <param name="enumType">The enum type</param>
        /// <exception cref="ArgumentException">enumType is not an enum type</exception>
        /// <remarks>
        /// You must call SetEnum with each type that the flags object is to contain before the first use of it.
        /// It is an error to call this after the object has been used.
        /// </remarks>
        public void SetEnum(Type enumType)
        {
            if (!enumType.IsEnum)
                throw new ArgumentException("Type must be an enum type", "enumType");

            // New bits are numbered after those already assigned, so for example a second enum of
            // 3 values after one of 5 gets bits 5 to 7.
            ushort v = (ushort)m_EnumBits.Count;
            foreach (Enum value in Enum.GetValues(enumType))
            {
                // Finding a value already present means this type was registered earlier, possibly
                // by another owner of the same type, so registration stops there.
                if (m_EnumBits.ContainsKey(value)) // Already registered, bail out early
                    break;
                if (IsMultiBitEnumValue(value))     // Skip multi-bit enum values, these will be handled when getting and setting the value
                    continue;
                m_EnumBits.TryAdd(value, v++);
            }

            // The type-wide map may have grown through another owner, so the backing array is
            // resized to cover every assigned bit.
            CheckByteArrayResize();
        }

        private void CheckByteArrayResize()
        {
            // Change the size of our backing store if needed
            int bytesRequired = (int)Math.Ceiling(m_EnumBits.Count / 8.0);
            if (bytesRequired > m_Values.Length)
                Array.Resize(ref m_Values, bytesRequired);
        }

        /// <summary>
        /// Get the value associated with an enum value
        /// </summary>
        /// <param name="enumVal">The enum value</param>
        /// <returns>true if the value is set, false if it's clear</returns>
        /// <exception cref="ArgumentException">enumVal is not one of the registered enum types</exception>
        public bool GetValue(Enum enumVal)
        {
            // Combined values of a [Flags] enum have no bit of their own and are answered from
            // their component bits.
            if (!m_EnumBits.TryGetValue(enumVal, out var bitnum))
            {
                if (IsMultiBitEnumValue(enumVal))
                    return GetMultiBitValue(enumVal);

                throw new ArgumentException("enumVal is not of a recognised enum type", "enumVal");
            }

            return GetBit(bitnum);
        }        
        
        private bool GetMultiBitValue(Enum enumVal)
        {
            ulong u = Convert.ToUInt64(enumVal);
            ushort bit = 0;
            
            // A combined value reads as set only if every one of its component flags is set.
            for (; u != 0; u >>= 1)
            {
                if ((u & 1) != 0)
                {                    
                    // Each component is rebuilt as an enum value so that its registered bit can be
                    // looked up; the shift is done as an int.
                    var currentBitEnum = (Enum)Enum.ToObject(enumVal.GetType(), 1 << bit);
                    if (!GetValue(currentBitEnum))
                        return false;
                }
                
                ++bit;
            }

            return true;
        }

        private bool GetBit(ushort bitnum)
        {
            int offset;
            var byteIndex = Math.DivRem(bitnum, 8, out offset);
            return (m_Values[byteIndex] & 1 << offset) != 0;
        }

        /// <summary>
        /// Set the state of an enum value
        /// </summary>
        /// <param name="enumVal"></param>
        /// <param name="value"></param>
        /// <exception cref="ArgumentException">enumVal is not one of the registered enum types</exception>
        public void SetValue(Enum enumVal, bool value)
        {
            if (!m_EnumBits.TryGetValue(enumVal, out var bitnum))
            {
                if (IsMultiBitEnumValue(enumVal))
                {
                    // Setting a combined value sets or clears each of its component bits.
                    SetMultiBitValue(enumVal, value);
                    return;
                }
                
                throw new ArgumentException("enumVal is not of a recognised enum type", "enumVal");
            }

            SetBit(bitnum, value);
        }

        private void SetMultiBitValue(Enum enumVal, bool value)
        {
            ulong u = Convert.ToUInt64(enumVal);
            ushort bit = 0;
            
            for (; u != 0; u >>= 1)
            {
                if ((u & 1) != 0)
                {                    
                    var currentBitEnum = (Enum)Enum.ToObject(enumVal.GetType(), 1 << bit);
                    SetValue(currentBitEnum, value);
                }
                
                ++bit;
            }
        }
        
        /// <summary>
        /// Only the target bit is changed, leaving the other flags in the same byte intact.
        /// </summary>
        private void SetBit(ushort bitnum, bool value)
        {
            int offset;
            var byteIndex = Math.DivRem(bitnum, 8, out offset);

            var b = m_Values[byteIndex];
            if (value)
            {
                b |= (byte)(1 << offset);
            }
            else
            {
                b &= (byte)~(1 << offset);
            }

            m_Values[byteIndex] = b;
        }

        /// <summary>
        /// Clone this object's data
        /// </summary>
        public ObjectFlags Clone()
        {
            var newFlags = (ObjectFlags)MemberwiseClone();
            // The bit storage is copied so that the clone and the original change independently,
            // while the type-wide bit map stays shared.
            newFlags.m_Values = (byte[]) newFlags.m_Values.Clone();
            return newFlags;
        }

        #region IClonable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
