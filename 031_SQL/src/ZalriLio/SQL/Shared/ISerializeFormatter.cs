using System;
using System.Collections;
using System.IO;
using System.ComponentModel;
using System.Runtime.Serialization;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQL.Shared
{
	[EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void SerializationMethod(ISerializeFormatter formatter);

		/// <summary>
		/// An Abstract Formatter to the Serialization System. 
		/// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISerializeFormatter
    {
    	/// <summary>
    	/// Maps a 'type name' to a .NET System.Type
    	/// </summary>
    	bool AddType(string name, Type type);

        /// <summary>
        /// Used to Serialize the "Root" of an object graph
        /// </summary>
        void SerializeRootObject(string fileName, string name, object root, int versionId);

        void SerializeRootObject(StreamWriter writer, string name, object root, int versionId);

    	void Write(string name, SerializationMethod objectRef, int versionId);

    	void Write(string name, Type type, object obj, int versionId);

    	void Write(string name, string value);

    	void WriteEncrypted(string name, string value);

    	void Write(string name, DateTime value);

    	void Write(string name, bool value);

    	void Write(string name, int value);

    	void Write(string name, long value);

    	void Write(string name, IList list);

    	void Write(string name, IDictionary dictionary);

		/// <summary>
		/// Used to Deserialize the "Root" of an object graph
		/// </summary>
		object DeserializeRootObject( string fileName, string name, string typeName );

    	long ReadInt64(string name);

    	long ReadInt64(string name, bool isOptional);

    	int ReadInt(string name);

    	int ReadInt(string name, bool isOptional);

    	bool ReadBool(string name);

    	bool ReadBool(string name, bool isOptional);

    	DateTime ReadDateTime(string name);

    	DateTime ReadDateTime(string name, bool isOptional);

    	string ReadString(string name);

    	string ReadString(string name, bool isOptional);

    	object ReadObject(string name);

    	void Read(string name, DeserializationMethod objectRef);

    	object ReadList(string name);

    	object ReadDictionary(string name);
    }
}
