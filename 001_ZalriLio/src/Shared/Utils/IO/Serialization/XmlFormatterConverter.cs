using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization
{
    /// <summary>
    /// This class converts one type to another, using IConvertible where appropriate.
    /// </summary>
    internal sealed class XmlFormatterConverter : IFormatterConverter
    {
        /// <summary>
        /// Converts the given value object to the specified type, using the specified formatter.
        /// </summary>
        /// <param name="value">The object to convert to the specified value.</param>
        /// <param name="type">The type to convert the value parameter to.</param>
        public Object Convert(Object value, Type type)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // Avoid unnecessary work
            if (value.GetType() == type || value.GetType().IsSubclassOf(type))
            {
                return value;
            }
            if (type == typeof(EncryptedObject))
            {
                return new EncryptedObject(ToString(value));
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, ToString(value));
            }
            if (type.IsClass && type != typeof(string) && String.IsNullOrEmpty(value as string))
            {
                return null;
            }

            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to the specified type using the specified formatter.
        /// </summary>
        /// <param name="value">The object to convert to the specified value.</param>
        /// <param name="typeCode">One of the enumerated constants indicating the type to convert the value object to.</param>
        /// <returns>The converted value.</returns>
        public Object Convert(Object value, TypeCode typeCode)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ChangeType(value, typeCode, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a Boolean value, using the specified formatter.
        /// </summary>
        /// <param name="value">The object to convert to a Boolean value.</param>
        /// <returns>The converted value.</returns>
        public Boolean ToBoolean(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a char value.
        /// </summary>
        /// <param name="value">The object to convert to a char value.</param>
        /// <returns>The converted value</returns>
        public Char ToChar(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToChar(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to an 8-bit signed integer.
        /// </summary>
        /// <param name="value">The object to convert to an 8-bit signed integer.</param>
        /// <returns>The converted value.</returns>
        public SByte ToSByte(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToSByte(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to an 8-bit unsigned integer.
        /// </summary>
        /// <param name="value">The object to convert to an 8-bit unsigned integer.</param>
        /// <returns>The converted value.</returns>
        public Byte ToByte(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToByte(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a 16-bit signed integer.
        /// </summary>
        /// <param name="value">The object to convert to a 16-bit signed integer.</param>
        /// <returns>The converted value.</returns>
        public Int16 ToInt16(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToInt16(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a 16-bit unsigned integer.
        /// </summary>
        /// <param name="value">The object to convert to an unsigned 16-bit integer.</param>
        /// <returns>The converted value.</returns>
        public UInt16 ToUInt16(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToUInt16(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a 32-bit signed integer.
        /// </summary>
        /// <param name="value">The object to convert to a 32-bit signed integer.</param>
        /// <returns>The converted value.</returns>
        public Int32 ToInt32(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a 32-bit unsigned integer.
        /// </summary>
        /// <param name="value">The object to convert to an unsigned 32-bit integer.</param>
        /// <returns>The converted value.</returns>
        public UInt32 ToUInt32(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToUInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a 64-bit signed integer.
        /// </summary>
        /// <param name="value">The object to convert to a 64-bit signed integer.</param>
        /// <returns>The converted value.</returns>
        public Int64 ToInt64(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a 64-bit unsigned integer.
        /// </summary>
        /// <param name="value">The object to convert to an unsigned 64-bit integer.</param>
        /// <returns>The converted value.</returns>
        public UInt64 ToUInt64(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToUInt64(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a single-precision floating-point number.
        /// </summary>
        /// <param name="value">The object to convert to a single.</param>
        /// <returns>The converted value.</returns>
        public Single ToSingle(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a double-precision floating-point number.
        /// </summary>
        /// <param name="value">The object to convert to a double.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public Double ToDouble(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a Decimal object.
        /// </summary>
        /// <param name="value">The object to convert to a decimal.</param>
        /// <returns>The converted value.</returns>
        public Decimal ToDecimal(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Converts the given value object to a DateTime object.
        /// </summary>
        /// <param name="value">The object to convert to a DateTime.</param>
        /// <returns> The converted value.</returns>
        public DateTime ToDateTime(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given value object to a string.
        /// </summary>
        /// <param name="value">The object to convert to a string.</param>
        /// <returns>The converted value.</returns>
        public String ToString(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
