/*
 * Static helpers for the layout code, grouped as reflection-built jagged arrays, Unix-millisecond
 * time, substring and string comparison, IConvertible conversions, bit counting, bit
 * reinterpretation, a shared random source, and thin Thread and Monitor wrappers. The methods keep
 * no state between calls except the seeded LcgRandom, whose sequence advances with each
 * NextRandomDouble call from any caller. The leading- and trailing-zero counts turn their input
 * into a mask and count its set bits with the popcount methods.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Collections;
using Geometry;

namespace GraphLayout
{
    internal class UtilityHelpers
    {
        /// <summary>
        /// Milliseconds from DateTime's year-1 origin to the Unix epoch; subtracting it from UTC
        /// ticks / 10000 gives Unix time.
        /// </summary>
        private static long epochOffsetMilliseconds = 62135596800000L;

        /// <summary>
        /// A DateTime tick is 100 ns, so 10000 ticks make one millisecond.
        /// </summary>
        private static long ticksPerMillisecond = 10000L;

        /// <summary>
        /// Fixed seed 42, so the values returned by NextRandomDouble repeat from run to run in the
        /// same call order.
        /// </summary>
        private static LcgRandom random = new LcgRandom(42L);

        public static Array CreateJaggedArray(Type elementType, int outerLength, int innerLength)
        {
            // The outer array's element type is elementType[], e.g. int, 3, 4 gives an int[3][]
            // holding three int[4]; leaves keep default values.
            Array array = Array.CreateInstance(elementType.MakeArrayType(), outerLength);
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(Array.CreateInstance(elementType, innerLength), i);
            }
            return array;
        }

        public static Array CreateNestedJaggedArray(Type elementType, int outerLength, int middleLength, int innerLength)
        {
            // Outer element type is elementType[][], and each slot gets its own separate
            // middleLength x innerLength jagged array.
            Array array = Array.CreateInstance(elementType.MakeArrayType().MakeArrayType(), outerLength);
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(CreateJaggedArray(elementType, middleLength, innerLength), i);
            }
            return array;
        }

        /// <summary>
        /// Builds one level: for int with lengths {2,3,4} at level 0 the type is int[][], an
        /// int[2][][] is created, and each slot recursively gets an int[3][] of int[4]. An empty
        /// lengths array throws on lengths[0].
        /// </summary>
        private static Array CreateJaggedLevel(Type elementType, int[] lengths, int level)
        {
            Type type = elementType;
            for (int i = level + 1; i < lengths.Length; i++)
            {
                type = type.MakeArrayType();
            }
            Array array = Array.CreateInstance(type, lengths[level]);
            // At the last level this condition is false at once, so the leaf array keeps default
            // elements.
            for (int j = 0; level + 1 < lengths.Length && j < array.Length; j++)
            {
                array.SetValue(CreateJaggedLevel(elementType, lengths, level + 1), j);
            }
            return array;
        }

        public static Array CreateJaggedArrayByLengths(Type elementType, params int[] lengths)
        {
            return CreateJaggedLevel(elementType, lengths, 0);
        }

        public static long GetUnixTimeMilliseconds()
        {
            long ticks = DateTime.Now.ToUniversalTime().Ticks;
            // Integer division drops sub-millisecond ticks before the epoch offset is removed.
            return ticks / ticksPerMillisecond - epochOffsetMilliseconds;
        }

        public static string SubstringFrom(string text, int startIndex)
        {
            // A startIndex equal to text.Length returns an empty string.
            return text.Substring(startIndex, text.Length - startIndex);
        }

        public static string SubstringBetween(string text, int startIndex, int endIndex)
        {
            // endIndex is exclusive, so the result has endIndex - startIndex characters.
            return text.Substring(startIndex, endIndex - startIndex);
        }

        public static string CreateStringFromChars(char[] chars, int offset, int count)
        {
            return new string(chars, offset, count);
        }

        public static char ToDigitChar(int digit, int radix)
        {
            if (2 <= radix && radix <= 36 && 0 <= digit && digit < radix)
            {
                // 48 is '0' and 97 is 'a', so digits above 9 are lowercase: digit 11 in radix 16
                // gives 11 + 97 - 10 = 108, 'b'. Out-of-range input yields '\0'.
                return (char)((digit < 10) ? (digit + 48) : (digit + 97 - 10));
            }
            return '\0';
        }

        public static bool ConvertToBoolean(IConvertible value)
        {
            // A null IFormatProvider means string values are parsed with the current culture.
            return value.ToBoolean(null);
        }

        public static char ConvertToChar(IConvertible value)
        {
            return value.ToChar(null);
        }

        public static float ConvertToSingle(IConvertible value)
        {
            return value.ToSingle(null);
        }

        public static double ConvertToDouble(IConvertible value)
        {
            return value.ToDouble(null);
        }

        public static sbyte ConvertToSByte(IConvertible value)
        {
            return value.ToSByte(null);
        }

        public static short ConvertToInt16(IConvertible value)
        {
            return value.ToInt16(null);
        }

        public static int ConvertToInt32(IConvertible value)
        {
            return value.ToInt32(null);
        }

        public static long ConvertToInt64(IConvertible value)
        {
            return value.ToInt64(null);
        }

        public static int CountSetBits32(int value)
        {
            // SWAR popcount: per-pair counts, then per-nibble, then per-byte, then folds the bytes
            // together. The masks discard sign-extended bits, so negative inputs count correctly,
            // e.g. -1 gives 32.
            value -= (value >> 1) & 0x55555555;
            value = ((value & 0x33333333) + ((value >> 2) & 0x33333333));
            value = ((value >> 4) + value & 0xF0F0F0F);
            value += value >> 8;
            value += value >> 16;
            // The total is at most 32, so six bits hold it.
            return value & 0x3F;
        }

        public static int CountLeadingZeros32(int value)
        {
            // Smearing sets every bit below the highest set bit; ~value then has exactly the
            // leading zeros set. Input 1 gives 31, 0 gives 32, negatives give 0.
            value |= value >> 1;
            value |= value >> 2;
            value |= value >> 4;
            value |= value >> 8;
            value |= value >> 16;
            return CountSetBits32(~value);
        }

        public static int CountTrailingZeros32(int value)
        {
            // value & -value isolates the lowest set bit, and minus one leaves ones below it: 12
            // (1100) gives 3, so 2. Zero gives -1, so 32.
            return CountSetBits32((value & -value) - 1);
        }

        public static int CountSetBits64(long value)
        {
            value = ((value & 0x5555555555555555L) + ((value >> 1) & 0x5555555555555555L));
            value = ((value & 0x3333333333333333L) + ((value >> 2) & 0x3333333333333333L));
            // Nibble counts are at most 4, so adding the high and low 32-bit halves gives fields
            // of at most 8 with no carry.
            int counts = (int)(long)((ulong)value >> 32) + (int)value;
            counts = ((counts & 0xF0F0F0F) + ((counts >> 4) & 0xF0F0F0F));
            counts = ((counts & 0xFF00FF) + ((counts >> 8) & 0xFF00FF));
            return (counts & 0xFFFF) + ((counts >> 16) & 0xFFFF);
        }

        public static int CountLeadingZeros64(long value)
        {
            // Same smearing as the 32-bit form plus a 32-bit shift; zero gives 64.
            value |= value >> 1;
            value |= value >> 2;
            value |= value >> 4;
            value |= value >> 8;
            value |= value >> 16;
            value |= value >> 32;
            return CountSetBits64(~value);
        }

        public static int CountTrailingZeros64(long value)
        {
            // Zero gives a mask of all ones, so 64.
            return CountSetBits64((value & -value) - 1);
        }

        public static double ReinterpretLongAsDouble(long value)
        {
            return BitConverter.Int64BitsToDouble(value);
        }

        public static long ReinterpretDoubleAsLong(double value)
        {
            return BitConverter.DoubleToInt64Bits(value);
        }

        public static int ReinterpretFloatAsInt(float value)
        {
            // GetBytes and ToInt32 both use the machine's byte order, so the raw float bits come
            // back unchanged.
            return BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        }

        public static double NextRandomDouble()
        {
            return random.NextDouble();
        }

        public static double RoundToEven(double value)
        {
            // Midpoints go to the even neighbour: 2.5 gives 2, 3.5 gives 4.
            return Math.Round(value, MidpointRounding.ToEven);
        }

        public static string ConcatStrings(string first, string second)
        {
            return first + second;
        }

        public static bool EqualsIgnoreCase(string first, string second)
        {
            // A null first string equals only a null second.
            if (first == null)
            {
                return first == second;
            }
            return first.Equals(second, StringComparison.CurrentCultureIgnoreCase);
        }

        public static string[] SplitByRegex(string text, string pattern)
        {
            Regex regex = new Regex(pattern);
            return regex.Split(text);
        }

        public static void PrintStackTrace(Exception exception)
        {
            Console.WriteLine(exception.StackTrace);
        }

        public static void WriteStackTrace(Exception exception, TextWriter writer)
        {
            writer.WriteLine(exception.StackTrace);
        }

        public static void SleepMilliseconds(long milliseconds)
        {
            Thread.Sleep((int)milliseconds);
        }

        public static bool IsDisabled()
        {
            return false;
        }

        public static void DoNothing()
        {
        }

        public static void PulseAllWaiters(object syncObject)
        {
            Monitor.PulseAll(syncObject);
        }

        public static void WaitOnMonitor(object syncObject)
        {
            // The caller must hold the lock on syncObject; Wait releases it and reacquires it
            // before returning.
            Monitor.Wait(syncObject);
        }

        public static Insets AsSyncToken(object value)
        {
            // Returns null when value is null or not an Insets.
            return value as Insets;
        }
    }
}
