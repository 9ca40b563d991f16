using System;
using System.Collections;

namespace ZalriLio.Profiler.Engine.Memory
{
	/// <summary>
	/// Class that creates more in depth information about a particular object.  
    /// This is useful for viewing memory in "WinDbg format".
	/// </summary>
	public class ObjectLayout
	{
		private ObjectInfo objInfo;
        private byte[] rawBundle;
        private NativeField[] nativeFields = EmptyArrays.EmptyNativeFields;
        private string fieldName = string.Empty;
        private string[] fieldNames = EmptyArrays.EmptyStringArray;

		/// <summary>
		/// Constructor that accepts only an object info.  
        /// After constructing, call one of the CalculateXXX methods.
		/// </summary>
		public ObjectLayout(ObjectInfo objectInfo)
		{
			objInfo = objectInfo;
		}

        /// <summary>
        /// The list of native fields for this object.  Can call this method
        /// after calling the constructor and a CalculateNativeFields method.
        /// </summary>
        public NativeField[] NativeFields
        {
            get { return nativeFields; }
        }

        /// <summary>
        /// The field name of a child object of this one.  Can call this method
        /// after calling the constructor and a CalculateFieldName method.
        /// </summary>
        public string FieldName
        {
            get { return fieldName; }
        }

        /// <summary>
        /// The list of field names of the child objects of this one.  Can call this 
        /// method after calling the constructor and a CalculateFieldNames method.
        /// </summary>
        public string[] FieldNames
        {
            get { return fieldNames; }
        }

        /// <summary>
        /// Decodes the raw bytes.
        /// Assumes a 32-bit architecture.
        /// </summary>
        private void DecodeRawBytes()
        {
            // Throws InvalidCastException unless Value is an ObjectValueReference; every caller
            // checks this first.
            rawBundle = ((ObjectInfo.ObjectValueReference)objInfo.Value).RawBundle;

            // subtract the 4 byte overhead
            if (objInfo.ClassInfo.IsArray)
            {
                // Arrays carry a 4-byte prefix that is stripped so field offsets start at zero.
                // Each call reads a fresh copy of RawBundle, so repeated calls do not strip twice.
                if (rawBundle != null && rawBundle.Length >= 4)
                {
                    byte[] tempRawBundle = new byte[rawBundle.Length-4];
                    Array.Copy(rawBundle, 4, tempRawBundle, 0, tempRawBundle.Length);
                    rawBundle = tempRawBundle;
                }
                
            }
        }

        /// <summary>
        /// Calculates the native fields for this object.  You can then access the
        /// result with the NativeFields property.  If the parameter
        /// is set to true, includes primitives such as length and embedded objects
        /// such as value types.  If the parameter is set to false, includes references
        /// such as strings and objects.
        /// </summary>
        /// <param name="includeEmbedded">If true, includes primitives such as length and embedded
        /// objects such as value types.  If false, includes references such as strings and objects.</param>
        public void CalculateNativeFields(bool includeEmbedded, bool includeReferences)
        {
            nativeFields = EmptyArrays.EmptyNativeFields;
            // length of arrays is a special case
            if (objInfo.Value is ObjectInfo.ObjectValueArray)
            {
                // Arrays report only their length and give no references, whatever
                // includeReferences is.
                if (includeEmbedded)
                {
                    nativeFields = new NativeField[] {new NativeField("length", ((ObjectInfo.ObjectValueArray)objInfo.Value).Length)};
                }
                return;
            }

            if (!(objInfo.Value is ObjectInfo.ObjectValueReference))
                return;

            // decode raw bytes to make iteration easier
            DecodeRawBytes();
            if (rawBundle == null)
                return;

            ArrayList fields = new ArrayList();

            FieldInfo[] fieldInfos = objInfo.ClassInfo.Fields;
            foreach(FieldInfo fieldInfo in fieldInfos)
            {
                object tempValue = null;
                // conditions below check that we have a valid field that we can work with
                if (fieldInfo.FieldClassName.Length != 0) 
                {
                    // conditions below deal with reference types
                    if (fieldInfo.FieldClassName == "System.String" || fieldInfo.FieldClassName == "System.Object")
                    {
                        if (includeReferences)
                        {
                            // get the field value based on the memory offset
                            uint value = (uint)ConvertBytesToValue("System.UInt32", fieldInfo.FieldOffset);
                            foreach(ObjectInfo child in objInfo.Children)
                            {
                                if (child.UniqueId == value)
                                {
                                    // Only children that carry a displayable value (such as string
                                    // data) are shown. Reference and empty children are skipped,
                                    // and then the field is left out.
                                    if (child.Value is ObjectInfo.ObjectValueReference || child.Value is ObjectInfo.ObjectValueNone)
                                    {
                                        break;
                                    } 
                                    else 
                                    {
                                        tempValue = child.Value;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // conditions below deal with primitive or embedded value types
                    else if (includeEmbedded)
                    {
                        // Unknown type names come back as string.Empty and not null, so they are
                        // still added as fields.
                        tempValue = ConvertBytesToValue(fieldInfo.FieldClassName, fieldInfo.FieldOffset);
                    }

                    // A null value means the field is skipped, not shown as empty.
                    if (tempValue != null)
                    {
                        NativeField tempNativeField = new NativeField(fieldInfo.FieldName, tempValue);
                        fields.Add(tempNativeField);
                    }
                }
            }
            nativeFields = (NativeField[])fields.ToArray(typeof(NativeField));
        }

        /// <summary>
        /// Call this method to determine the name of the field of one of this instance's
        /// children.  Access the returned value from the FieldName property.  For example, if
        /// one of this object's fields is a Hashtable, calling this method on the child object
        /// will return "buckets" as the field name.
        /// </summary>
        /// <param name="objectInfoChild">The object info of the child to return the field name of.</param>
        public void CalculateFieldName(ObjectInfo objectInfoChild)
        {
            fieldName = string.Empty;
            if (!(objInfo.Value is ObjectInfo.ObjectValueReference))
                return;
            DecodeRawBytes();
            if (rawBundle == null)
                return;

            // find the memory offset
            FieldInfo[] fieldInfos = objInfo.ClassInfo.Fields;
            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                // An empty class name is treated as a possible reference here, although
                // CalculateNativeFields skips such fields.
                if (fieldInfo.FieldClassName == "System.String" || 
                    fieldInfo.FieldClassName == "System.Object" ||
                    fieldInfo.FieldClassName == "")
                {
                    uint value = (uint)ConvertBytesToValue("System.UInt32", fieldInfo.FieldOffset);
                    // get the offset of the value from the object reference
                    if (objectInfoChild.UniqueId == value)
                    {
                        fieldName = fieldInfo.FieldName;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// If there are n children passed in to the objectInfosChildren parameter, calling
        /// this method will set the fieldNames property to an array of size n with field names
        /// for the children objects based on memory offsets.  Value will 
        /// be string.Empty for any object which doesn't have a known memory offset.
        /// </summary>
        /// <param name="objectInfosChildren">The children to find the field names for.</param>
        public void CalculateFieldNames(ObjectInfo[] objectInfosChildren)
        {
            fieldNames = new string[objectInfosChildren.Length];
            for (int i = 0; i < fieldNames.Length; i++)
            {
                fieldNames[i] = string.Empty;
            }

            if (!(objInfo.Value is ObjectInfo.ObjectValueReference))
                return;
            DecodeRawBytes();
            if (rawBundle == null)
                return;

            ArrayList fieldInfos = new ArrayList(objInfo.ClassInfo.Fields);

            // for each child
            for (int j = 0; j < objectInfosChildren.Length; j++)
            {
                ObjectInfo objectInfoChild = objectInfosChildren[j];
                // find it's memory offset
                // at least for arrays, we can't assume the children are in the same order as the offsets
                for (int i = 0; i < fieldInfos.Count; i++)
                {
                    FieldInfo fieldInfo = (FieldInfo)fieldInfos[i];
                    if (fieldInfo.FieldClassName == "System.String" ||
                        fieldInfo.FieldClassName == "System.Object" ||
                        fieldInfo.FieldClassName == "")
                    {
                        uint value = (uint)ConvertBytesToValue("System.UInt32", fieldInfo.FieldOffset);
                        // get the offset of the value from the object reference
                        if (objectInfoChild.UniqueId == value)
                        {
                            fieldNames[j] = fieldInfo.FieldName;
                            // Once a field has matched it is removed, so two children with the
                            // same id get two different fields, matched in offset order.
                            fieldInfos.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Use the memory offset to get the value out of a raw bundle.
        /// Assumes a 32-bit architecture.
        /// </summary>
		private ulong ConvertBytesToValue(uint pos, int numBytes)
		{
            ulong val = 0;
            // uint plus int widens to long, so the sum cannot overflow.
            if (pos + numBytes <= rawBundle.Length)
            {
                for (int i = 0; i < numBytes; ++i)
                {
                    val *= 0x100;
                    val += rawBundle[pos+numBytes-i-1];
                }
            }
            return val;
		}

		private object ConvertBytesToValue(string name, uint pos)
		{
            ulong val = 0;
            switch (name)
            {
                case "System.SByte":
                    val = ConvertBytesToValue(pos, 1);
                    return (sbyte)val;
                case "System.Byte":
                    val = ConvertBytesToValue(pos, 1);
                    return (byte)val;
                case "System.Int16":
                    val = ConvertBytesToValue(pos, 2);
                    return (short)val;
                case "System.UInt16":
                    val = ConvertBytesToValue(pos, 2);
                    return (ushort)val;
                case "System.Int32":
                    val = ConvertBytesToValue(pos, 4);
                    return (int)val;
                case "System.UInt32":
                    val = ConvertBytesToValue(pos, 4);
                    return (uint)val;
                case "System.Int64":
                    val = ConvertBytesToValue(pos, 8);
                    return (long)val;
                case "System.UInt64":
                    val = ConvertBytesToValue(pos, 8);
                    return (ulong)val;
                case "System.Boolean":
                    val = ConvertBytesToValue(pos, 1);
                    return val != 0;
                case "System.Char":
                    val = ConvertBytesToValue(pos, 2);
                    return (char)val;
                case "System.Single":
                    val = ConvertBytesToValue(pos, 4);
                    // GetBytes of the 8-byte ulong is little-endian on the platform, so the low 4
                    // bytes come first and hold the float.
                    return BitConverter.ToSingle(BitConverter.GetBytes(val), 0);
                case "System.Double":
                    val = ConvertBytesToValue(pos, 8);
                    return BitConverter.Int64BitsToDouble((long)val);
                case "System.IntPtr":
                    val = ConvertBytesToValue(pos, 4);
                    return (IntPtr)(int)val;
                case "System.UIntPtr":
                    val = ConvertBytesToValue(pos, 4);
                    return (UIntPtr)(uint)val;
                case "System.IntPtr (64)":
                    val = ConvertBytesToValue(pos, 8);
                    return new IntPtr64((long)val);
                case "System.UIntPtr (64)":
                    val = ConvertBytesToValue(pos, 8);
                    return new UIntPtr64(val);
                default:
                    return string.Empty;
            }
		}

        /// <summary>
        /// Formats the value for string output.  Prettifies chars and ensures mutual
        /// exclusion of IntPtr and UIntPtr in x64 and x86. 
        /// </summary>
        public static string FormatValue2(object input)
        {
            string value = string.Empty;
            if (input != null)
            {
                if (input is char)
                {
                    value = input.ToString();
                    if (value == "\n") value = "\\n";
                    else if (value == "\r") value = "\\r";
                    else if (value == "\t") value = "\\t";
                    else if (value == "\0") value = "\\0";
                    // Example: a tab character is shown as "9 '\t'".
                    value = ((int)(char)input) + " '" + value + "'";
                }
                else if (input is IntPtr)
                {
                    // ToInt32 throws on a 64-bit value, so 64-bit pointers are expected to arrive
                    // as IntPtr64.
                    value = string.Format("0x{0:X8}", ((IntPtr)input).ToInt32());
                }
                else if (input is UIntPtr)
                {
                    value = string.Format("0x{0:X8}", ((UIntPtr)input).ToUInt32());
                }
                else if (input is IntPtr64)
                {
                    value = string.Format("0x{0:X16}", (long)(IntPtr64)input);
                }
                else if (input is UIntPtr64)
                {
                    value = string.Format("0x{0:X16}", (ulong)(UIntPtr64)input);
                }
                else
                {
                    value = input.ToString();
                }
            }
            return value;
        }
	}

    /// <summary>
    /// Encapsulates a name-value pair of a field in an object.  Used for building
    /// WinDbg-style views of an object's fields and all their embedded children.
    /// </summary>
    public sealed class NativeField
    {
        string name = string.Empty;
        object value = string.Empty;

        internal NativeField(string fieldName, object fieldValue)
        {
            this.name = fieldName;
            this.value = fieldValue;
        }

        /// <summary>
        /// The name of the field.  Should never be null.
        /// </summary>
        public string FieldName
        {
            get { return name; }
        }

        /// <summary>
        /// The value of the field.
        /// </summary>
        public object FieldValue
        {
            get { return value; }
        }
    }
}
