/*
 * Declares a formatter that stores values under string names and reads them back by the same
 * names. SerializeRootObject and DeserializeRootObject move a named root object to or from a file
 * or a text stream, and the Write and Read overloads handle single named values. Nested objects go
 * through delegates: Write takes a SerializationMethod and Read takes a DeserializationMethod, and
 * both delegates receive this same formatter so each object handles its own fields. Read overloads
 * with isOptional, and the nullable variants, cover names that may be absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.Legacy.Serialization
{
    public interface ISerializeFormatter
    {
        /// <summary>
        /// Same signature as ISerializeTypeBinder.AddType, pairing a serialized name with a Type.
        /// </summary>
        void AddType(string name, Type type);
        void SerializeRootObject(string fileName, string name, object root, int versionId);
        void SerializeRootObject(TextWriter writer, string name, object root, int versionId);
        /// <summary>
        /// Pairs with Read(name, DeserializationMethod), whose delegate gets a version number
        /// alongside this formatter.
        /// </summary>
        void Write(string name, SerializationMethod objectRef, int versionId);
        void Write(string name, Type type, object obj, int versionId);
        void Write(string name, string value);
        void WriteEncrypted(string name, string value);
        void Write(string name, DateTime value);
        void Write(string name, DateTime? value);
        void Write(string name, bool value);
        void Write(string name, bool? value);
        void Write(string name, Uri value);
        void Write(string name, int value);
        void Write(string name, int? value);
        void Write(string name, long value);
        void Write(string name, Enum value);
        void Write(string name, long? value);
        void Write<T>(string name, IList<T> list);
        void Write(string name, IList list);
        void Write<TKey, TValue>(string name, IDictionary<TKey, TValue> dictionary);
        void Write(string name, IDictionary dictionary);
        void WriteDescription(string description);

        // Read
        object DeserializeRootObject(string fileName, string name, string typeName);
        object DeserializeRootObject(TextReader reader, string name, string typeName);
        long ReadInt64(string name);
        long? ReadNullableInt64(string name);
        long ReadInt64(string name, bool isOptional);
        long? ReadNullableInt64(string name, bool isOptional);
        /// <summary>
        /// Returns Enum rather than T, so callers must cast the result to their own enum type.
        /// </summary>
        Enum ReadEnum<T>(string name);
        Enum ReadEnum<T>(string name, bool isOptional);
        int ReadInt(string name);
        int? ReadNullableInt(string name);
        int ReadInt(string name, bool isOptional);
        int? ReadNullableInt(string name, bool isOptional);
        bool ReadBool(string name);
        bool? ReadNullableBool(string name);

        /// <summary>
        /// A plain bool cannot show that an optional value was absent, while the nullable form can
        /// return null.
        /// </summary>
        [Obsolete("Please use ReadNullableBool instead")]
        bool ReadBool(string name, bool isOptional);

        bool? ReadNullableBool(string name, bool isOptional);
        Uri ReadUri(string name);
        DateTime ReadDateTime(string name);
        DateTime? ReadNullableDateTime(string name);
        DateTime ReadDateTime(string name, bool isOptional);
        DateTime? ReadNullableDateTime(string name, bool isOptional);
        string ReadString(string name);
        string ReadString(string name, bool isOptional);
        object ReadObject(string name);
        object ReadObject(string name, bool isOptional);
        void Read(string name, DeserializationMethod objectRef);
        IList<T> ReadList<T>(string name);
        IList<T> ReadListInvalidVersionsOk<T>(string name);
        IList ReadList(string name);
        IDictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string name);
        IDictionary<TKey, TValue> ReadDictionaryIgnoringInvalidKeys<TKey, TValue>(string name);
        object ReadDictionary(string name);
        event ResolutionEventHandler Resolver;
    }
}
