using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.IO.Serialization;

namespace ZalriLio.Legacy.Serialization
{
	/// <summary>
	/// This class defines a Serializer class for serializable objects.  
	/// It serializes and deserializes objects to and from XML.  
	/// This XML format was chosen as it tends to be more future proof than other Serialization mechanisms.
	/// All objects that are serialized and deserializated by this class must implement the 
	/// <see cref="IZalriLioSerializable"/> interface.
	/// </summary>
	public class XMLSerializeFormatter : ISerializeFormatter
	{
		/// <summary>Version of IList read and write code.</summary>
		private const string ILIST_VERSION_ID = "1";
		/// <summary>Version of IList?T read and write code.</summary>
		private const string ILIST_GEN_VERSION_ID = "2";

		/// <summary>Version of ICollection read and write code.</summary>
		private const string ICOLLECTION_VERSION_ID = "1";
		/// <summary>Version of ICollection?T read and write code.</summary>
		private const string ICOLLECTION_GEN_VERSION_ID = "1";

		/// <summary>Version of IDictionary read and write code.</summary>
		private const string IDICTIONARY_VERSION_ID = "1";
		/// <summary>Version of IDictionary?TKey, TValue? read and write code.</summary>
		private const string IDICTIONARY_GEN_VERSION_ID = "2";

		/// <summary>XML ?version? attribute name.</summary>
		private const string TEXT_VERSION = "version";
		/// <summary>XML ?type? attribute name.</summary>
		private const string TEXT_TYPE = "type";
		/// <summary>XML ?isNull? attribute name.</summary>
		private const string TEXT_ISNULL = "isNull";
		/// <summary>XML text value for a true boolean value. </summary>
		private const string TEXT_YES = "1";

		/// <summary>XML ?encrypted? attribute name.</summary>
		private const string TEXT_ENCRYPTED = "encrypted";

		/// <summary>XML ?value? element name.</summary>
		private const string TEXT_VALUE = "value";
		/// <summary>XML ?key? element name.</summary>
		private const string TEXT_KEY = "key";

        /// <summary>
        /// <see cref="ISerializeTypeBinder"/> that this Serialization format should use to 
        /// locate specific Classes.
        /// </summary>
        private ISerializeTypeBinder m_TypeBinder;

		/// <summary>
		/// The XML stream that is used when serializing an object to the file system.
		/// </summary>
		private XmlTextWriter m_Writer;

		/// <summary>
		/// The XML document object used by the deserialization function to process
		/// a document.
		/// </summary> 
		private XPathDocument m_doc;

		/// <summary>
		/// XML document object for deserialization.
		/// </summary> 
		private XPathNavigator m_navig;

		/// <summary>
		/// Filename of the current serialized file being processed.
		/// </summary>
		private string m_FileName;

		/// <summary>
		/// Event that triggers when a custom type needs to be resolved to
		/// be Serialized.
		/// </summary>
		public event ResolutionEventHandler Resolver;

		/// <summary>
		/// Culture to use when reading date/times from a serialized stream.
		/// </summary>
		public CultureInfo PreferredCulture
		{
			get
			{
				return this.m_PreferredCulture;
			}
			set
			{
				m_PreferredCulture = value;
			}
		}
		/// <summary>
		/// Culture to use when reading date/times from a serialized stream.  Defaults to the
		/// InvariantCulture.
		/// </summary>
		CultureInfo m_PreferredCulture = CultureInfo.InvariantCulture;

		/// <summary>
		/// Creates a new instance of the <see cref="XMLSerializeFormatter"/> 
		/// with the default <see cref="TypeBinder"/>.
		/// </summary>
		public XMLSerializeFormatter() : this(new TypeBinder())
		{
        }

        /// <summary>
        /// Creates a new instance of the <see cref="XMLSerializeFormatter"/> class
        /// with a specified <see cref="ISerializeTypeBinder"/>.
        /// </summary>
        /// <param name="binder"><see cref="ISerializeTypeBinder"/> the instance will use.</param>
        public XMLSerializeFormatter( ISerializeTypeBinder binder )
		{
            m_TypeBinder = binder;

			// These names are the type attributes written for primitives. Renaming one makes
			// existing files unreadable, because CreateObject resolves the stored name.
			m_TypeBinder.AddType( "string", typeof( string ) );
			m_TypeBinder.AddType( "bool", typeof( bool ) );

			// Floating point numbers
			m_TypeBinder.AddType( "float", typeof( float ) );
			m_TypeBinder.AddType( "double", typeof( double ) );
			
			// Date Times
			m_TypeBinder.AddType( "DateTime", typeof( DateTime ) );

			// Basic Types
			m_TypeBinder.AddType( "Byte", typeof( byte ) );
			m_TypeBinder.AddType( "Char", typeof( char ) );
            m_TypeBinder.AddType( "Guid", typeof( Guid ) );

			// Unsigned Numbers
			m_TypeBinder.AddType( "UInt16", typeof( UInt16 ) );
			m_TypeBinder.AddType( "UInt32", typeof( UInt32 ) );
			m_TypeBinder.AddType( "UInt64", typeof( UInt64 ) );

			// Signed Numbers
			m_TypeBinder.AddType( "Int16", typeof( Int16 ) );
			m_TypeBinder.AddType( "int", typeof( int ) );
			m_TypeBinder.AddType( "Int64", typeof( Int64 ) );
		}

		/// <summary>
		/// Function : Encrypt
		/// 
		/// Description: Encrypt a primitive type (string) into an encrypted string.
		/// 
		/// Notes: At ideal world the ;-D we would use the Encoding Classes and provide a 
		/// ?Secure? UTF8/UNICODE encoding that would hide the fact that the XML is encrypted
		/// from the outside world.  For info on Encoders see MSDN ?Encoding Enocder? and
		/// ?Porting 1.1 .Net Code.
		/// 
		/// </summary>
		private static string Encrypt( string value )
		{
			string encryptedValue = string.Empty;
			if( value != null && value != string.Empty )
			{
				encryptedValue = Encryption.EncryptString(value);
			}
			return encryptedValue;
		}

		/// <summary>
		/// Function : Decrypt
		/// 
		/// Description: Decrypts a string that is contains encrypted data.
		/// 
		/// Notes: At ideal world the ;-D we would use the Encoding Classes and provide a 
		/// ?Secure? UTF8/UNICODE encoding that would hide the fact that the XML is decrypted
		/// from the outside world.  For info on Encoders see MSDN ?Encoding Enocder? and
		/// ?Porting 1.1 .Net Code.
		/// 
		/// </summary>
		private static string Decrypt( string value )
		{
			string decryptedValue = "";

			if( value != null && value != string.Empty )
			{
				// Decrypt the Value Back out
				decryptedValue = Encryption.DecryptString(value); 
			}
			return decryptedValue;
		}

		/// <summary>
		/// Function : AddType
		/// 
		/// Description: Add a Custom Class which the Serializer can use to serialize.
		/// </summary>
		public void AddType( string name, Type type )
		{
			m_TypeBinder.AddType( name, type );
		}

		/// <summary>
		/// Function : ResolveType
		/// 
		/// Description: Resolve a name to a Type.
		/// 
		/// </summary>
		private Type ResolveType( string name )
		{
			ResolutionEventHandlerArgs resolutionArgs = new ResolutionEventHandlerArgs( name );

			if( Resolver != null )
			{
				Resolver( this, resolutionArgs );
			}
			if( !resolutionArgs.HasBeenHandled )
			{
				// A Resolver handler that sets HasBeenHandled overrides the binder completely,
				// even if it leaves Type null.
				resolutionArgs.Type = m_TypeBinder.ResolveName( name );
			}

			return resolutionArgs.Type;
		}

		/// <summary>
		/// Function : ResolveType
		/// 
		/// Description: Resolve a Type back to a name
		/// 
		/// </summary>
		private string ResolveType( Type type )
		{
			ResolutionEventHandlerArgs resolutionArgs = new ResolutionEventHandlerArgs( type );

			if( Resolver != null )
			{
				Resolver( this, resolutionArgs );
			}

			if( !resolutionArgs.HasBeenHandled )
			{
				// A handler takes priority over the binder, so it can rename types in the output
				// without changing the binder's table.
				resolutionArgs.Name = m_TypeBinder.ResolveType( type );
			}

			return resolutionArgs.Name;
		}

		/// <summary>
		/// Function : SerializeRootObject
		/// 
		/// Description: Serialize an Object to a File System stream.
		/// the file to create
		/// the initial Section name of the Object (i.e the Object's assigned name)
		/// the instance of the Object
		/// the Serializer version for the object in the stream must implement this
		/// all other members
		/// </summary>
		public void SerializeRootObject(string fileName, string name, object root, int versionId)
		{
			// The root type name is resolved before the file is created. An unknown type then
			// returns null and is written as an empty type attribute, rather than throwing like
			// Write(string, Type, object, int).
			string objectName = ResolveType( root.GetType() );

			// Unicode here means UTF-16. The reader opens with BOM detection (StreamReader with
			// true), which is what lets it find this encoding.
			using ( this.m_Writer = new XmlTextWriter(fileName, Encoding.Unicode) )
			{	
				this.m_Writer.Formatting = System.Xml.Formatting.Indented;
				// Passing true writes standalone="yes" in the XML declaration.
				m_Writer.WriteStartDocument( true );
				this.WriteOutComments();
				this.WriteOutObject( name, root, objectName, versionId );
				this.m_Writer.WriteEndDocument();

				m_Writer.Close();
			}
		}

		/// <summary>
		/// Function : SerializeRootObject
		/// 
		/// Description: Serialize an Object to a text writer.
		/// </summary>
		public void SerializeRootObject(TextWriter writer, string name, object root, int versionId)
		{
			string objectName = ResolveType( root.GetType() );

			// The using block disposes the XmlTextWriter, which also closes the caller's
			// TextWriter.
			using ( this.m_Writer = new XmlTextWriter(writer) )
			{	
				this.m_Writer.Formatting = System.Xml.Formatting.Indented;
				m_Writer.WriteStartDocument( true );
				this.WriteOutComments();
				this.WriteOutObject( name, root, objectName, versionId );
				this.m_Writer.WriteEndDocument();
			}
		}

		/// <summary>
		/// Function : WriteOutComments
		/// 
		/// Description: Writes Comments to the output stream taken from the
		/// attributes on the entry Assembly.
		/// </summary>
		private void WriteOutComments()
		{
			StringBuilder comments = new StringBuilder();

			// GetEntryAssembly can be null, for example under some test hosts. The comment is then
			// written empty.
			Assembly assembly = Assembly.GetEntryAssembly();
			if( assembly != null )
			{
				object[] attributes = assembly.GetCustomAttributes( true );

				foreach( object attribute in attributes )
				{
					AssemblyTitleAttribute	titleAttrib		= attribute as AssemblyTitleAttribute;
					AssemblyProductAttribute productAttrib	= attribute as AssemblyProductAttribute;
				
					if( titleAttrib != null )
					{
						comments.Append( Environment.NewLine );
						comments.Append( titleAttrib.Title );
					}
					else if( productAttrib != null )
					{
						comments.Append( Environment.NewLine );
						comments.Append( productAttrib.Product );
					}
				}
				comments.Append( Environment.NewLine );
				comments.Append( "Version:" );
				comments.Append( assembly.GetName().Version );
			}

			this.m_Writer.WriteComment( comments.ToString() );
		}

		/// <summary>
		/// Function : WriteOutObject
		/// 
		/// Description: Write StartElement and End Element bracket outputs
		/// to XML while calling the function inside the ISerialize interface
		/// to allow the object to Serialize itself.
		/// </summary>
		private void WriteOutObject( string sectionName, object obj, string objName, int versionId )
		{
			this.m_Writer.WriteStartElement( sectionName );
			// The version and type attributes are written before the isNull flag and before the
			// object's own content, because XmlWriter accepts attributes only before any child
			// content.
			this.m_Writer.WriteAttributeString( null, TEXT_VERSION, null, versionId.ToString() );
			this.m_Writer.WriteAttributeString( null, TEXT_TYPE, null, objName );

			if( obj == null )
			{
				this.m_Writer.WriteAttributeString( null, TEXT_ISNULL, null, TEXT_YES );
			}
			else
			{
				IZalriLioSerializable serialObj = obj as IZalriLioSerializable;
				if (serialObj != null)
				{
					// The object writes its members as children of the section element just
					// opened. It must not close that element itself.
					serialObj.Serialize( this );
				}
				else
				{
					throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", objName ), sectionName, objName );
				}
			}

			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Write StartElement and End Element bracket outputs
		/// to XML while calling the delegate function.
		/// </summary>
		public void Write( string name, SerializationMethod objectRef, int versionId )
		{
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteAttributeString( null, TEXT_VERSION, null, versionId.ToString() );

			if( objectRef == null)
			{
				this.m_Writer.WriteAttributeString( null, TEXT_ISNULL, null, TEXT_YES );
			}
			else
			{
				objectRef(this);
			}

			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Serialize an object of the given type.
		/// </summary>
		public void Write( string name, Type type, object obj, int versionId )
		{
			string objectName = this.ResolveType( type );
			if( objectName != null ) 
			{
				this.WriteOutObject( name, obj, objectName, versionId );
			}
			else
			{
				throw new SerializationInvalidTypeException( string.Format( "Non-Serializable type {0}", type ), name, type.ToString() );
			}
		}

		/// <summary>
		/// Function : WriteEncrypted
		/// 
		/// Description: Serialize an encrypted string
		/// </summary>
        [ZalriLio.Legacy.Serialization.SmartAssemblyAttributes.DoNotCaptureVariables]
		public void WriteEncrypted( string name, string value )
		{
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteAttributeString( null, TEXT_ENCRYPTED , null, TEXT_YES );
			// The encrypted attribute is what makes ReadString decrypt. Writing an encrypted value
			// with plain Write would make it read back as ciphertext.
			this.m_Writer.WriteString( Encrypt( value ) );
			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize System.String type.
		/// </summary>
		public void Write( string name, string value )
		{
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteString( value );
			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize <see cref="System.DateTime "/> type.
		/// </summary>
		public void Write( string name, DateTime value )
		{
			// The invariant culture is used, for example "01/31/2024 13:05:00". This is the
			// fallback ReadDateTime tries after the preferred culture.
			Write(name, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize nullable <see cref="System.DateTime "/> type.
		/// </summary>
		public void Write( string name, DateTime? value )
		{
			// A null DateTime? is written as an empty element. ReadNullableDateTime then returns
			// DateTime.Now for it, not null, because the element is present.
			Write(name, value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "");
		}


		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize <see cref="System.Boolean "/> type.
		/// </summary>
		public void Write( string name, bool value )
		{
			// bool.ToString gives "True" or "False", which bool.Parse accepts without regard to
			// case.
			Write( name, value.ToString() );
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize nullable <see cref="System.Boolean "/> type.
		/// </summary>
		public void Write( string name, bool? value )
		{
			// A null bool? gives an empty string. The element is still written, so
			// ReadNullableBool returns false, not null.
			Write( name, value.ToString() );
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a <see cref="System.Uri "/> type.
		/// </summary>
		public void Write(string name, Uri value)
		{
			// The value must not be null, or ToString throws.
			this.Write( name, value.ToString() );
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a <see cref="System.Int32 "/> type.
		/// </summary>
		public void Write( string name, int value )
		{
			Write( name, value.ToString() );
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a nullable <see cref="System.Int32 "/> type.
		/// </summary>
		public void Write( string name, int? value )
		{
			// A null int? gives an empty string, which ReadNullableInt reads back as 0 if optional
			// and throws if not.
			Write( name, value.ToString() );
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a <see cref="System.Int64 "/> type.
		/// </summary>
		public void Write( string name, long value )
		{
			Write( name, value.ToString() );
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a nullable <see cref="System.Int64 "/> type.
		/// </summary>
		public void Write( string name, long? value )
		{
			// A null long? gives an empty string. It reads back like the int? case.
			Write( name, value.ToString() );
		}

        /// <summary>
        /// Write an enum type
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
		public void Write( string name, Enum value )
		{
			// The member name is written, or a comma-separated list of flag names. A value with no
			// name is written as its number, which Enum.Parse also accepts.
			Write( name, value.ToString() );
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a element of a specific type to a XML stream
		/// </summary>
		private void Write( string name, string type, string value )
		{
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteAttributeString( null, TEXT_TYPE, null, type );
			this.m_Writer.WriteString( value );
			this.m_Writer.WriteEndElement();
		}

		/// <summary>Function : Write
		/// 
		/// Description: Serialize a <see cref="System.Collections.Generic.IList?1 "/> type.
		/// </summary>
		public void Write<T>( string name, IList<T> list )
		{
			Type type = list.GetType();
			string typeName = this.ResolveType( type );
			if( string.IsNullOrEmpty( typeName ) )
			{
				throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", type.FullName ), name, typeName );
			}
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteAttributeString( null, TEXT_TYPE, null, typeName );
			this.m_Writer.WriteAttributeString( null, TEXT_VERSION, null, ILIST_GEN_VERSION_ID );
			foreach( T item in list )
			{
				// The element name is passed only for exception messages. Each item is written as
				// a "value" element carrying its own resolved type, so one list may hold mixed
				// types.
				this.WriteOutObject( TEXT_VALUE, item, name );
			}
			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a <see cref="System.Collections.Generic.ICollection?1 "/> type.
		/// </summary>
		public void Write<T>( string name, ICollection<T> collection )
		{
			Type type = collection.GetType();
			string typeName = this.ResolveType( type );
			if( string.IsNullOrEmpty( typeName ) )
			{
				throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", type.FullName ), name, typeName );
			}
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteAttributeString( null, TEXT_TYPE, null, typeName );
			this.m_Writer.WriteAttributeString( null, TEXT_VERSION, null, ICOLLECTION_GEN_VERSION_ID );
			foreach( T item in collection )
			{
				this.WriteOutObject( TEXT_VALUE, item, name );
			}
			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a <see cref="System.Collections.Generic.IDictionary?2 "/> type.
		/// </summary>
		public void Write<TKey, TValue>( string name, IDictionary<TKey, TValue> dictionary )
		{
			Type type = dictionary.GetType();
			string typeName = this.ResolveType( type );
			if( string.IsNullOrEmpty( typeName ) )
			{
				throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", type.FullName ), name, typeName );
			}
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteAttributeString( null, TEXT_TYPE, null, typeName );
			this.m_Writer.WriteAttributeString( null, TEXT_VERSION, null, IDICTIONARY_GEN_VERSION_ID );
			// Each element is a key value pair
			foreach (KeyValuePair<TKey,TValue> item in dictionary)
			{
				// The generic dictionary writes version 2 and the non-generic one version 1. Each
				// reader accepts only its own version and otherwise returns an empty dictionary.
				this.m_Writer.WriteStartElement( "element" );
				this.WriteOutObject( TEXT_KEY, item.Key, name );
				this.WriteOutObject( TEXT_VALUE, item.Value, name );
				this.m_Writer.WriteEndElement();
			}

			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a <see cref="System.Collections.IList "/> type.
		/// </summary>
		public void Write( string name, IList list )
		{
			Type type = list.GetType();
			string typeName = this.ResolveType( type );
			if( string.IsNullOrEmpty( typeName ) )
			{
				throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", type.FullName ), name, typeName );
			}
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteAttributeString( null, TEXT_TYPE, null, typeName );
			this.m_Writer.WriteAttributeString( null, TEXT_VERSION, null, ILIST_VERSION_ID  );
			foreach( object item in list )
			{
				this.WriteOutObject( TEXT_VALUE, item, name );
			}
			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a <see cref="System.Collections.ICollection "/> type.
		/// </summary>
		public void Write( string name, ICollection collection )
		{
			Type type = collection.GetType();
			string typeName = this.ResolveType( type );
			if( string.IsNullOrEmpty( typeName ) )
			{
				throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", type.FullName ), name, typeName );
			}
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteAttributeString( null, TEXT_TYPE, null, typeName );
			this.m_Writer.WriteAttributeString( null, TEXT_VERSION, null, ICOLLECTION_VERSION_ID );
			foreach( object item in collection )
			{
				this.WriteOutObject( TEXT_VALUE, item, name );
			}
			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Function : Write
		/// 
		/// Description: Serialize a <see cref="System.Collections.IDictionary "/> type.
		/// </summary>
		public void Write( string name, IDictionary dictionary )
		{
			Type type = dictionary.GetType();
			string typeName = this.ResolveType( type );
			if( string.IsNullOrEmpty( typeName ) )
			{
				throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", type.FullName ), name, typeName );
			}
			this.m_Writer.WriteStartElement( name );
			this.m_Writer.WriteAttributeString( null, TEXT_TYPE, null, typeName );
			this.m_Writer.WriteAttributeString( null, TEXT_VERSION, null, IDICTIONARY_VERSION_ID );
			// Each element is a key value pair
			foreach( object key in dictionary.Keys )
			{
				this.m_Writer.WriteStartElement( "element" );
				this.WriteOutObject( TEXT_KEY, key, name );
				this.WriteOutObject( TEXT_VALUE, dictionary[key], name );
				this.m_Writer.WriteEndElement();
			}

			this.m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Function : WriteDescription
		/// 
		/// Description: Serialize an XML comment.
		/// </summary>
		public void WriteDescription(string description)
		{
			this.m_Writer.WriteComment( description );
		}

		/// <summary>
		/// Function : WriteOutObject
		/// 
		/// Description: Serialize an object (basically just putting the
		/// section name in the way ofcourse).
		/// </summary>
		private void WriteOutObject( string sectionName, object obj, string name )
		{
			// Null items are dropped silently. A list containing nulls reads back shorter, and a
			// dictionary entry with a null key or value loses that key or value element.
			if(obj != null)
			{
				Type type = obj.GetType();
				string typeName = this.ResolveType( type );
				if( string.IsNullOrEmpty( typeName ) )
				{
					throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", type.FullName ), name, typeName );
				}
				IZalriLioSerializable serialObj = obj as IZalriLioSerializable;
				if (serialObj != null)
				{
					// Serializable items get the version from their own Version property.
					// Everything else is stored as ToString text, which CreateObject later turns
					// back through a TypeConverter.
					this.Write( sectionName, type, obj, serialObj.Version );
				}
				else
				{
					Write( sectionName, typeName, obj.ToString() );
				}
			}
		}

		/// <summary>
		/// Function : DeserializeRootObject
		/// 
		/// Description: This function will deserialize an object that has previously
		/// be serialized with <see cref="SerializeRootObject(TextWriter, string, object, int)"/>
		/// </summary>
		public object DeserializeRootObject(TextReader reader, string name, string typeName)
		{
			using (XmlTextReader xmlReader = new XmlTextReader(reader))
			{
				// Setting XmlResolver to null stops the reader from fetching external entities or
				// DTDs named in the document.
				xmlReader.XmlResolver = null;
				return this.DeserializeRootObject(xmlReader, name, typeName);
			}
		}
		
		/// <summary>
		/// Function : DeserializeRootObject
		/// 
		/// Description: This function will deserialize an object that has previously
		/// be serialized with <see cref="SerializeRootObject(string, string, object, int)"/>
		/// </summary>
		public object DeserializeRootObject(string fileName, string name, string typeName)
		{
			// Create our XML Reader object which is used to open our document
			using ( XmlTextReader xmlReader = new XmlTextReader(new StreamReader(fileName,true)) )
			{
				xmlReader.XmlResolver = null;
				// m_FileName is only used in exception messages. It is cleared afterwards, so
				// TextReader loads report a null file name.
				m_FileName = fileName;
				try
				{
					return this.DeserializeRootObject(xmlReader, name, typeName);
				}
				finally
				{
					m_FileName = null;
				}
			}
		}

		/// <summary>
		/// Deserialize a root object so long as its name matches the specified name
		/// </summary>
		/// <param name="xmlReader"></param>
		/// <param name="name"></param>
		/// <param name="typeName"></param>
		/// <returns></returns>
		private object DeserializeRootObject( XmlReader xmlReader, string name, string typeName )
		{
			object root;
			Type type    = this.ResolveType( typeName );
			if( type == null )
			{
				throw new SerializationInvalidTypeException( string.Format( "Non-existent Type {0}", typeName ), name, typeName );
			}
			// Load our document from the XML Reader
			this.m_doc = new XPathDocument( xmlReader );
			this.m_navig = this.m_doc.CreateNavigator();
			// The loop then skips comments and processing instructions, such as the header comment
			// from WriteOutComments, until the first element is reached.
			this.m_navig.MoveToFirstChild(); // Step over ?<xml>? section
			while(this.m_navig.NodeType != XPathNodeType.Element)
			{
				if(!this.m_navig.MoveToNext())
					break;
			}
			if (this.m_navig.LocalName != name)
				throw new SerializationInvalidFileException(String.Format("Invalid file {0}; root element does not have expected name {1}, instead has {2}", m_FileName, name, m_navig.LocalName), m_FileName, null);
			// Look for our version
			string version = this.m_navig.GetAttribute( TEXT_VERSION, "" );
			string fileTypeName = this.m_navig.GetAttribute( TEXT_TYPE, "" );
			
			// Found a version Id?
			if( version == null )
				throw new SerializationInvalidFileException(String.Format("Invalid file {0}. No version.", m_FileName), m_FileName, null);

			// We need for the root node type to match the type we're expecting
			if( fileTypeName != typeName )
				throw new SerializationInvalidFileTypeException ( string.Format( "Invalid file {0}", m_FileName ), m_FileName, typeName );

			// Create our root object and call deserialize with our version
			root = Activator.CreateInstance( type );
			IZalriLioSerializable serialObj = root as IZalriLioSerializable;

			if( serialObj != null )
			{
				int versionId;
				try
				{
					versionId = int.Parse( version );
				}
				catch( Exception exception )
				{
					throw new SerializationParameterConversionException( string.Format( "Failed to convert version {0} to int {1}.", name, version ), m_FileName, name, exception );
				}
				if( ! serialObj.Deserialize( versionId, this ) )
				{
					throw new SerializationInvalidVersionException( string.Format( "Invalid version for Type {0}", type ), name, type.ToString(), version );
				}
			}
			else
			{
				throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", typeName ), name, typeName );
			}

			// Call Close() and we are done
			xmlReader.Close();
			return root;
		}

		/// <summary>
		/// Read a long from the named element
		/// </summary>
		public long ReadInt64( string name )
		{
			return ReadInt64( name, false );
		}

		/// <summary>
		/// Read an optional long from the named element
		/// </summary>
		public long ReadInt64( string name, bool isOptional )
		{
			long value = 0;
			string stringValue = ReadString( name, isOptional );
			if( stringValue != null && stringValue != string.Empty )
			{
				try
				{
					value = long.Parse( stringValue );
				}
				catch( Exception exception )
				{
					throw new SerializationParameterConversionException( string.Format( "Failed to convert Parameter {0} to int {1}.", name, stringValue ), m_FileName, name, exception );
				}
			}
			else if( ! isOptional )
			{
				throw CreateSerializationParameterEmptyException(name);
			}
			return value;
		}

		/// <summary>
		/// Read a nullable long from the named element
		/// </summary>
		public long? ReadNullableInt64(string name)
		{
			return ReadNullableInt64(name, false);
		}

		/// <summary>
		/// Read an optional nullable long from the specified element
		/// </summary>
		/// <param name="name">Name of the element to read from</param>
		/// <param name="isOptional">If true, a null value will be returned if the element is missing</param>
		public long? ReadNullableInt64(string name, bool isOptional)
		{
			// ReadString returns null only when the element is absent and optional, and an empty
			// string when it is present but empty. That separates a missing element, which becomes
			// null, from an empty one, which becomes 0 through ReadInt64.
			if (ReadString(name, isOptional) != null) // This is the only way to actually find out if the element is missing without exceptions
			{
				return ReadInt64(name, isOptional);
			}
			return null;
		}

		/// <summary>
		/// Read an enum from the named element
		/// </summary>
		/// <typeparam name="T">The enum type</typeparam>
		/// <param name="name">Element name</param>
		/// <returns>The element value as an enum</returns>
		public Enum ReadEnum<T>(string name)
		{
			return this.ReadEnum<T>(name, false);
		}
		/// <summary>
		/// Read an enum from the named element
		/// </summary>
		/// <typeparam name="T">The enum type</typeparam>
		/// <param name="name">Element name</param>
		/// <param name="isOptional">Does the parameter have to be there.</param>
		/// <returns>The element value as an enum</returns>
		public Enum ReadEnum<T>(string name, bool isOptional)
		{
			Enum value = null;
			string stringValue = this.ReadString(name, isOptional);
			// An empty or missing optional element gives null, so the caller must not unbox
			// without checking.
			if (!string.IsNullOrEmpty(stringValue)) // Only parse the value if it's got a meaningful value
			{
				try
				{
					// Parsing is case-sensitive and also accepts numeric strings, even ones that
					// are not defined members.
					value = (Enum)Enum.Parse(typeof(T), stringValue);
				}
				catch (Exception exception)
				{
					throw new SerializationParameterConversionException(string.Format("Failed to convert Parameter {0} to int {1}.", name, stringValue), m_FileName, name, exception);
				}
			}
			else if (!isOptional) // If the stringValue is null, there was no such elemnt, and it was not optional
			{
				throw CreateSerializationParameterEmptyException(name);
			}
			return value;
		}

		/// <summary>
		/// Function : ReadInt
		/// 
		/// Description: Read a <see cref="System.Int32 "/> type from a Serialized File.
		/// </summary>
		public int ReadInt( string name )
		{
			return ReadInt( name, false );
		}

		/// <summary>
		/// Function : ReadInt
		/// 
		/// Description: Read an optional <see cref="System.Int32 "/> type from a Serialized File.
		/// </summary>
		public int ReadInt( string name, bool isOptional )
		{
			int value = 0;
			string stringValue = ReadString( name, isOptional );
			if( stringValue != null && stringValue != string.Empty )
			{
				try
				{
					value = int.Parse( stringValue );
				}
				catch( Exception exception )
				{
					throw new SerializationParameterConversionException( string.Format( "Failed to convert Parameter {0} to int {1}.", name, stringValue ), m_FileName, name, exception );
				}
			}
            else if( ! isOptional )
			{
				throw CreateSerializationParameterEmptyException(name);
			}
			return value;
		}

		/// <summary>
		/// Read a nullable integer from the named element
		/// </summary>
		public int? ReadNullableInt(string name)
		{
			return ReadNullableInt(name, false);
		}

		/// <summary>
		/// Read an optional nullable integer from the specified element
		/// </summary>
		/// <param name="name">Name of the element to read from</param>
		/// <param name="isOptional">If true, a null value will be returned if the element is missing</param>
		public int? ReadNullableInt(string name, bool isOptional)
		{
			// A missing optional element gives null. A present but empty element goes on to
			// ReadInt, which returns 0 when isOptional is true.
			if (ReadString(name, isOptional) != null) // This is the only way to actually find out if the element is missing without exceptions
			{
				return ReadInt(name, isOptional);
			}
			return null;
		}

		/// <summary>
		/// Function : ReadBool
		/// 
		/// Description: Read a <see cref="System.Boolean "/> type from a Serialized File.
		/// </summary>
		public bool ReadBool( string name )
		{
			return ReadBool( name, false );
		}

		/// <summary>
		/// Function : ReadBool
		/// 
		/// Description: Read a <see cref="System.Boolean "/> type from a Serialized File.
		/// </summary>
		public bool ReadBool( string name, bool isOptional )
		{
			bool value = false;
			string stringValue = ReadString( name, isOptional );
			if( stringValue != null && stringValue != string.Empty )
			{
				try
				{
					value = bool.Parse( stringValue );
				}
				catch( Exception exception )
				{
					throw new SerializationParameterConversionException( string.Format( "Failed to convert Parameter {0} to bool {1}.", name, stringValue ), m_FileName, name, exception );
				}
			}
            else if( ! isOptional )
			{
				throw CreateSerializationParameterEmptyException(name);
			}
			return value;
		}

		/// <summary>
		/// Read a nullable bool from the named element
		/// </summary>
		public bool? ReadNullableBool(string name)
		{
			return ReadNullableBool(name, false);
		}

		/// <summary>
		/// Read an optional nullable bool from the specified element
		/// </summary>
		/// <param name="name">Name of the element to read from</param>
		/// <param name="isOptional">If true, a null value will be returned if the element is missing</param>
		public bool? ReadNullableBool(string name, bool isOptional)
		{
			// A missing optional element gives null. A present but empty element becomes false.
			if (ReadString(name, isOptional) != null) // This is the only way to actually find out if the element is missing without exceptions
			{
				return ReadBool(name, isOptional);
			}
			return null;
		}

		/// <summary>
		/// Function : ReadDateTime
		/// 
		/// Description: Read a <see cref="System.DateTime "/> type from a Serialized File.
		/// </summary>
		public DateTime ReadDateTime( string name )
		{
			return ReadDateTime( name, false );
		}

		/// <summary>
		/// Function : ReadDateTime
		/// 
		/// Description: Read a <see cref="System.DateTime "/> type from a Serialized File.
		/// </summary>
		public DateTime ReadDateTime( string name, bool isOptional )
		{
			// This default is returned when an optional element is missing or empty, so callers
			// get the current local time rather than a fixed value.
			DateTime value = DateTime.Now;
			string stringValue = ReadString( name, isOptional );
			if( stringValue != null && stringValue != string.Empty )
			{
				try
				{
					// First attempt to parse the date/time string with the preferred culture.  If that fails
					// we'll try the invariant culture, and then the machine's culture as a last resort.  Using
					// the machine's culture is a "hack", but is needed because we're dammned by legacy.
					if( ! DateTime.TryParse(stringValue, m_PreferredCulture, DateTimeStyles.None, out value) )
					{
						try
						{
							value = DateTime.Parse( stringValue, m_PreferredCulture );
						}
						catch( FormatException )
						{
							try
							{
								value = DateTime.Parse( stringValue, CultureInfo.InvariantCulture );
							}
							catch( FormatException )
							{
								// Final attempt (see long comment above for description).
								value = DateTime.Parse( stringValue );
							}
						}
					}
				}
				catch( Exception exception )
				{
					throw new SerializationParameterConversionException( string.Format( "Failed to convert Parameter {0} to Date {1}.",
																						name, stringValue ), m_FileName,
																		 name, exception );
				}
			}
            else if( ! isOptional )
			{
				throw CreateSerializationParameterEmptyException(name);
			}
			return value;
		}

		/// <summary>
		/// Read a nullable DateTime from the named element
		/// </summary>
		public DateTime? ReadNullableDateTime(string name)
		{
			return ReadNullableDateTime(name, false);
		}

		/// <summary>
		/// Read an optional nullable DateTime from the specified element
		/// </summary>
		/// <param name="name">Name of the element to read from</param>
		/// <param name="isOptional">If true, a null value will be returned if the element is missing</param>
		public DateTime? ReadNullableDateTime(string name, bool isOptional)
		{
			// A missing optional element gives null. A present but empty element gives
			// DateTime.Now from ReadDateTime, not null.
			if (ReadString(name, isOptional) != null) // This is the only way to actually find out if the element is missing without exceptions
			{
				return ReadDateTime(name, isOptional);
			}
			return null;
		}

		/// <summary>
		/// Function : ReadString
		/// 
		/// Description: Read a <see cref="System.String "/> type from a Serialized File.
		/// </summary>
		public string ReadString( string name )
		{
			return ReadString( name, false );
		}

		/// <summary>
		/// Function : ReadString
		/// 
		/// Description: Read a <see cref="System.String "/> type from a Serialized File.
		/// </summary>
		public string ReadString( string name, bool isOptional )
		{
			string value = null;
			XPathNodeIterator iterator = this.m_navig.Select( name );
			// Zero matches and more than one match are treated the same way. Either the element is
			// reported missing or, when optional, null is returned. Duplicate sibling names
			// therefore never yield a value.
			if( iterator.Count == 1 )
			{
				iterator.MoveNext();
				XPathNavigator found = iterator.Current;
				string encrypted = found.GetAttribute( TEXT_ENCRYPTED, "" );
				// Only the exact attribute value "1" marks encryption. Any other value returns the
				// raw text.
				if( encrypted == TEXT_YES )  //if encrypted, decrypt!
				{
					// Decrypt maps null or empty to an empty string, matching Encrypt, which
					// writes an empty element for null or empty input.
					value = Decrypt( found.Value ); 
				}
				else
				{
					value = found.Value;
				}
			}
            else if( ! isOptional )
			{
				throw CreateSerializationParameterMissingException(name);
			}
			return value;
		}

		/// <summary>
		/// Function : ReadUri
		/// 
		/// Description: Read a <see cref="System.Uri "/> type from a Serialized File.
		/// 
		/// </summary>
		public Uri ReadUri( string name )
		{
			string stringValue = ReadString( name );
			// Both a missing element and an empty one throw here. Missing throws the missing
			// exception from ReadString, and empty throws the empty exception.
			if( string.IsNullOrEmpty( stringValue ) )
			{
				throw CreateSerializationParameterEmptyException(name);
			}
			try
			{
				// throws UriFormatException if incorrectly formatted
				return new Uri( stringValue );
			}
			catch( Exception exception )
			{
				throw new SerializationParameterConversionException( string.Format( "Failed to convert Parameter {0} to uri {1}.", name, stringValue ), m_FileName, name, exception );
			}
		}

		/// <summary>
		/// Function : ReadObject
		/// 
		/// Description: Read an <see cref="System.Object "/> type from a Serialized File this object
		/// must implement the <see cref="IZalriLioSerializable"/> interface to work correctly.
		/// </summary>
		public object ReadObject(string name)
		{
			// This overload passes isOptional true, unlike the scalar readers, whose
			// single-argument forms require the element.
			return ReadObject(name, true );
		}

		/// <summary>
		/// Function : ReadObject
		/// 
		/// Description: Read an <see cref="System.Object "/> type from a Serialized File this object
		/// must implement the <see cref="IZalriLioSerializable"/> interface to work correctly.
		/// </summary>
		public object ReadObject( string name, bool isOptional )
		{
			return ReadObject( name, isOptional, false );
		}

		/// <summary>
		/// Reads one named child element as an object, restoring the navigator afterwards. With
		/// ignoreInvalidVersions, an object whose Deserialize rejects its version comes back null
		/// instead of throwing.
		/// </summary>
		public object ReadObject( string name, bool isOptional, bool ignoreInvalidVersions )
		{
			object found = null;

			// XPathNavigator is a reference type, so this saves the reference rather than a
			// position. It works only because every path below replaces m_navig with
			// iterator.Current instead of moving the saved navigator, so the finally block puts
			// the caller's context back even when an exception is thrown.
			XPathNavigator navigCopy = this.m_navig; // Take a copy of the navigator in case of change at the exit point.
			try
			{
				XPathNodeIterator iterator = this.m_navig.Select( name );
				if( iterator.Count == 1 )
				{
					iterator.MoveNext();
					// Nested Deserialize calls select relative to this node, which is why m_navig
					// is moved rather than a local navigator being used.
					this.m_navig = iterator.Current;
					found = CreateObject( name, ignoreInvalidVersions );
				}
				else if(!isOptional)
				{
					throw CreateSerializationParameterMissingException(name);
				}
			}
			finally
			{
				this.m_navig = navigCopy; // restore the navigator pointer to where it was.
			}
			return found;
		}

		/// <summary>
		/// Use the delegate to read an object from the serialize 
		/// </summary>
		/// <param name="name">element of interest</param>
		/// <param name="objectRef">delegate</param>
		public void Read( string name, DeserializationMethod objectRef )
		{
			XPathNavigator navigCopy = this.m_navig; // Take a copy of the navigator in case of change at the exit point.
			try
			{
				XPathNodeIterator iterator = this.m_navig.Select( name );
				if( iterator.Count == 1 )
				{
					iterator.MoveNext();
					this.m_navig = iterator.Current;
					string version = this.m_navig.GetAttribute( TEXT_VERSION, "" );
					// A null delegate at write time leaves an isNull element, so the read method
					// is not called and the caller's state stays unchanged.
					if(this.m_navig.GetAttribute( TEXT_ISNULL, "" ) == TEXT_YES)
						return;
					int versionId = 0;
					try
					{
						versionId = int.Parse( version );
					}
					catch ( Exception exception )
					{
						throw new SerializationInvalidVersionException( string.Format( "Invalid version string {0} for Type {1}", version, name ), name, name, version, exception );
					}
					if( ! objectRef( versionId, this ) )
					{
						throw new SerializationInvalidVersionException( string.Format( "Invalid version for Type {0}", name.ToString() ), name, name, version );
					}
				}
			}
			finally
			{
				this.m_navig = navigCopy; // restore the navigator pointer to where it was.
			}
		}

		/// <summary>
		/// Function : CreateObject
		/// 
		/// Description: This function creates a object for a specific element in the XML Document.
		/// </summary>
		private object CreateObject(string name, bool ignoreInvalidVersions )
		{
			object createdObject = null;

			string version   = this.m_navig.GetAttribute( TEXT_VERSION, "" );
			string objectType = this.m_navig.GetAttribute( TEXT_TYPE, "" );
			// An element marked isNull returns null without resolving its type. Collection writers
			// never emit it, because WriteOutObject drops null items entirely.
			if( this.m_navig.GetAttribute( TEXT_ISNULL, "" ) != TEXT_YES )
			{
				Type objType    = ResolveType( objectType );
				if( objType != null )
				{
					//special treatment for string type..
					if ( objectType == "string" )
					{
						createdObject = m_navig.Value;
					}
					else
					{
						try
						{
							// Every non-string type, primitives included, needs a public
							// parameterless constructor here. The instance is then either
							// deserialized in place or only used to find a TypeConverter.
							createdObject = Activator.CreateInstance( objType );
						}
						catch(Exception exception)
						{
							throw new SerializationException("Got exception attempting to create object of type " + objType.FullName,
								exception);
						}
						IZalriLioSerializable serialObj = createdObject as IZalriLioSerializable;
						if( serialObj != null )
						{
							int versionId = 0;
						
							try
							{
								versionId = int.Parse( version );
							}
							catch( Exception exception )
							{
								throw new SerializationInvalidVersionException( string.Format( "Invalid version string {0} for Type {1}", version, objType ), name, objType.ToString (), version, exception );
							}
							if( !serialObj.Deserialize( versionId, this ) )
							{
								if (ignoreInvalidVersions)
								{
									// we want to ignore the object, so flag this case by clearing the object.
									createdObject = null;
								}
								else
								{
									throw new SerializationInvalidVersionException( string.Format( "Invalid version for Type {0}", objType ), name, objType.ToString (), version );
								}
							}
						}
						else
						{
							string stringValue = m_navig.Value;
							// Primitives such as int or Guid are written with ToString and come
							// back through their TypeConverter. The written text must therefore
							// round-trip through ConvertFrom, which uses the current culture, and
							// that can differ from the culture that wrote it.
							TypeConverter converter = TypeDescriptor.GetConverter( createdObject );

							if ( converter.CanConvertFrom( typeof( string ) ) )
							{
								createdObject = converter.ConvertFrom( stringValue );
							}
							else
							{
								throw new SerializationInvalidTypeException( string.Format( "Non-existant Type {0}", objectType ), name, objectType );
							}
						}
					}
				}
				else
				{
					throw new SerializationInvalidTypeException( string.Format( "Non-existant Type {0}", objectType ), name, objectType );
				}
			}
			return createdObject;
		}

		public IList<T> ReadList<T>(string name)
		{
			return this.ReadListInner<T>( name, false );
		}
		/// <summary>
		/// Items whose version their Deserialize rejects are left out of the list instead of
		/// causing a throw.
		/// </summary>
		public IList<T> ReadListInvalidVersionsOk<T>(string name)
		{
			return this.ReadListInner<T>( name, true );
		}
		/// <summary>
		/// Function : ReadList
		/// 
		/// Description: Read an <see cref="System.Collections.Generic.IList?1 "/> type from a Serialized File.
		/// </summary>
		private IList<T> ReadListInner<T>( string name, bool ignoreInvalidVersions )
		{
			IList<T> list = null;
			XPathNavigator navigCopy = this.m_navig; // Take a copy of the navigator in case of change at the exit point.
			try
			{
				XPathNodeIterator iterator = this.m_navig.Select( name );
				// Unlike ReadObject, a missing list element always throws. There is no optional
				// form.
				if( iterator.Count != 1 )
				{
					throw CreateSerializationParameterMissingException(name);
				}

				iterator.MoveNext();
				this.m_navig = iterator.Current;

				string version   = this.m_navig.GetAttribute( TEXT_VERSION, "" );
				string objectType = this.m_navig.GetAttribute( TEXT_TYPE, "" );
			
				Type objType    = ResolveType( objectType );
				if( objType != null )
				{
					list = Activator.CreateInstance( objType ) as IList<T>;
					if( list != null )
					{
						// Items are read only when the version attribute equals the generic list
						// version. A list element written by the non-generic IList path carries
						// the non-generic version, so it comes back as an empty list with no
						// error.
						if ((version == ILIST_GEN_VERSION_ID) && this.m_navig.MoveToFirstChild() )
						{
							do
							{
								object item = this.CreateObject( TEXT_VALUE, ignoreInvalidVersions );
								// The cast throws InvalidCastException if the stored item type
								// does not match T.
								if( item != null )
									list.Add( (T)item );
							} while ( this.m_navig.MoveToNext() );
						}
					}
					else
					{
						throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", objType ), name, objType.ToString() );
					}
				}
				else
				{
					throw new SerializationInvalidTypeException( string.Format( "Non-existant Type {0}", objectType ), name, objectType );
				}
			}
			finally
			{
				this.m_navig = navigCopy; // restore the navigator pointer to where it was.
			}

			return list;
		}

		public ICollection<T> ReadCollection<T>(string name)
		{
			return this.ReadCollectionInner<T>( name, false );
		}
		public ICollection<T> ReadCollectionInvalidVersionsOk<T>(string name)
		{
			return this.ReadCollectionInner<T>( name, true );
		}
		/// <summary>
		/// Function : ReadCollection
		/// 
		/// Description: Read an <see cref="System.Collections.Generic.ICollection?1 "/> type from a Serialized File.
		/// </summary>
		private ICollection<T> ReadCollectionInner<T>( string name, bool ignoreInvalidVersions )
		{
			ICollection<T> list = null;
			XPathNavigator navigCopy = this.m_navig; // Take a copy of the navigator in case of change at the exit point.
			try
			{
				XPathNodeIterator iterator = this.m_navig.Select( name );
				if( iterator.Count != 1 )
				{
					throw CreateSerializationParameterMissingException(name);
				}

				iterator.MoveNext();
				this.m_navig = iterator.Current;

				string version   = this.m_navig.GetAttribute( TEXT_VERSION, "" );
				string objectType = this.m_navig.GetAttribute( TEXT_TYPE, "" );
			
				Type objType    = ResolveType( objectType );
				if( objType != null )
				{
					list = Activator.CreateInstance( objType ) as ICollection<T>;
					if( list != null )
					{
						// Both collection version constants are "1", so this check does not tell
						// generic from non-generic collections apart.
						if ((version == ICOLLECTION_GEN_VERSION_ID) && this.m_navig.MoveToFirstChild() )
						{
							do
							{
								object item = this.CreateObject( TEXT_VALUE, ignoreInvalidVersions );
								if( item != null )
									list.Add( (T)item );
							} while ( this.m_navig.MoveToNext() );
						}
					}
					else
					{
						throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", objType ), name, objType.ToString() );
					}
				}
				else
				{
					throw new SerializationInvalidTypeException( string.Format( "Non-existant Type {0}", objectType ), name, objectType );
				}
			}
			finally
			{
				this.m_navig = navigCopy; // restore the navigator pointer to where it was.
			}

			return list;
		}

		public IDictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string name)
		{
			return this.ReadDictionary<TKey, TValue>( name, false );
		}
		/// <summary>
		/// Only keys may be skipped. A value with an invalid version still throws.
		/// </summary>
		public IDictionary<TKey, TValue> ReadDictionaryIgnoringInvalidKeys<TKey, TValue>(string name)
		{
			return this.ReadDictionary<TKey, TValue>( name, true );
		}

		/// <summary>
		/// Function : ReadDictionary
		/// 
		/// Description: Read an <see cref="System.Collections.Generic.IDictionary?2 "/> type from a Serialized File.
		/// </summary>
		private IDictionary<TKey, TValue> ReadDictionary<TKey, TValue>( string name, bool ignoreInvalidKeys )
		{
			IDictionary<TKey, TValue> dictionary = null;
			XPathNavigator navigCopy = this.m_navig; // Take a copy of the navigator in case of change at the exit point.
			try
			{
				XPathNodeIterator iterator = this.m_navig.Select( name );
				if( iterator.Count != 1 )
				{
					throw CreateSerializationParameterMissingException (name);
				}
				
				iterator.MoveNext();
				this.m_navig = iterator.Current;
				
				string version    = this.m_navig.GetAttribute( TEXT_VERSION, "" );
				string objectType = this.m_navig.GetAttribute( TEXT_TYPE, "" );
			
				Type objType = ResolveType( objectType );
				if( objType != null )
				{
					dictionary = Activator.CreateInstance( objType ) as IDictionary<TKey, TValue>;
					if( dictionary != null )
					{
						// Each element is a key value pair
						if ((version == IDICTIONARY_GEN_VERSION_ID) && this.m_navig.MoveToFirstChild() )
						{
							do
							{
								// With ignoreInvalidKeys, a key whose Deserialize rejects its
								// version comes back null, and the pair is then skipped. The value
								// is still read, and it must still be valid, because
								// ReadObject(TEXT_VALUE) passes isOptional true and
								// ignoreInvalidVersions false.
								object key = this.ReadObject( TEXT_KEY, true, ignoreInvalidKeys );
								// A value written as null leaves no child element, because
								// WriteOutObject skips nulls. ReadObject treats it as optional and
								// returns null, so the cast to a value-type TValue would throw
								// here.
								object value = this.ReadObject( TEXT_VALUE );
								if( key != null )
								{
									// Dictionary.Add throws on a duplicate key, so a file with two
									// equal keys fails to load instead of keeping the last pair.
									dictionary.Add( (TKey)key, (TValue)value );
								}
							} while ( this.m_navig.MoveToNext() );
						}
					}
					else
					{
						throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", objType.ToString() ), name, objType.ToString() );
					}
				}
				else
				{
					throw new SerializationInvalidTypeException( string.Format( "Non-existant Type {0}", objectType ), name, objectType );
				}
			}
			finally
			{
				this.m_navig = navigCopy; // restore the navigator pointer to where it was.
			}

			return dictionary;
		}

		private SerializationParameterEmptyException CreateSerializationParameterEmptyException(string name)
		{
			return new SerializationParameterEmptyException( string.Format( "Parameter {0} is empty.", name ), m_FileName, name );
		}
		private SerializationParameterMissingException CreateSerializationParameterMissingException(string name)
		{
			return new SerializationParameterMissingException( string.Format( "Failed to find parameter {0}.", name ), m_FileName, name );
		}


		[Obsolete("Please use the generic version instead")]
		public IList ReadList( string name )
		{
			IList list = null;
			XPathNavigator navigCopy = this.m_navig; // Take a copy of the navigator in case of change at the exit point.
			try
			{
				XPathNodeIterator iterator = this.m_navig.Select( name );
				// The obsolete readers return null for a missing element instead of throwing like
				// the generic ones.
				if( iterator.Count == 1 )
				{
					iterator.MoveNext();
					this.m_navig = iterator.Current;

					string version   = this.m_navig.GetAttribute( TEXT_VERSION, "" );
					string objectType = this.m_navig.GetAttribute( TEXT_TYPE, "" );
			
					Type objType    = ResolveType( objectType );
					if( objType != null )
					{
						list = Activator.CreateInstance( objType ) as IList;
						if( list != null )
						{
							// Only version-1 lists are read, which are those written by
							// Write(string, IList). A generic list written with version 2 comes
							// back empty.
							if ((version == ILIST_VERSION_ID) && this.m_navig.MoveToFirstChild() )
							{
								do
								{
									object item = this.CreateObject( TEXT_VALUE, false );
									if( item != null )
										list.Add( item );
								} while ( this.m_navig.MoveToNext() );
							}
						}
						else
						{
							throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", objType.ToString() ), name, objType.ToString() );
						}
					}
					else
					{
						throw new SerializationInvalidTypeException( string.Format( "Non-existant Type {0}", objectType ), name, objectType );
					}
				}
			}
			finally
			{
				this.m_navig = navigCopy; // restore the navigator pointer to where it was.
			}

			return list;
		}

		[Obsolete("Please use the generic version instead")]
		public object ReadDictionary( string name )
		{
			object dictionary = null;
			XPathNavigator navigCopy = this.m_navig; // Take a copy of the navigator in case of change at the exit point.
			try
			{
				XPathNodeIterator iterator = this.m_navig.Select( name );
				if( iterator.Count == 1 )
				{
					iterator.MoveNext();
					this.m_navig = iterator.Current;
				
					string version    = this.m_navig.GetAttribute( TEXT_VERSION, "" );
					string objectType = this.m_navig.GetAttribute( TEXT_TYPE, "" );
			
					Type objType = ResolveType( objectType );
					if( objType != null )
					{
						dictionary = Activator.CreateInstance( objType );
						IDictionary dict = dictionary as IDictionary;
						if( dict != null )
						{
							// Each element is a key value pair
							if ((version == IDICTIONARY_VERSION_ID) && this.m_navig.MoveToFirstChild() )
							{
								do
								{
									// A required key means a missing key element throws here,
									// unlike the generic reader.
									object key = this.ReadObject( TEXT_KEY );
									object value = this.ReadObject( TEXT_VALUE );
									if( key != null )
									{
										dict.Add( key, value );
									}
								} while ( this.m_navig.MoveToNext() );
							}
						}
						else
						{
							throw new SerializationNotSupportedException( string.Format( "Type {0} does not support Serialization", objType.ToString() ), name, objType.ToString() );
						}
					}
					else
					{
						throw new SerializationInvalidTypeException( string.Format( "Non-existant Type {0}", objectType ), name, objectType );
					}
				}
			}
			finally
			{
				this.m_navig = navigCopy; // restore the navigator pointer to where it was.
			}

			return dictionary;
		}
	}
}
