/*
 * Saves an object graph to XML and rebuilds it, mapping between types and the name stored in each
 * element's type attribute through a type binder that Resolver event handlers can override. A save
 * starts at SerializeRootObject, which opens the shared XmlTextWriter; each IZalriLioSerializable
 * object's Serialize then calls back into the public Write overloads. A load starts at
 * DeserializeRootObject, which loads the file into an XPathDocument and sets the shared navigator;
 * each object's Deserialize then calls the Read methods, which select children relative to that
 * navigator. Write and Read calls therefore only work while a root call is in progress.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Data;
using System.Globalization;
using ZalriLio.SQL.Shared;



namespace ZalriLio.SQL.Shared
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XMLSerializeFormatter : ISerializeFormatter
	{
		#region Internal Members

		/// <summary>
		/// Version attribute value written on list elements; ReadList only fills the collection
		/// when the attribute matches, otherwise it returns the empty instance.
		/// </summary>
		private readonly string	    _List					= "1";
		/// <summary>
		/// Same marker for dictionaries, checked by ReadDictionary in the same way.
		/// </summary>
		private readonly string	    _Dictionary				= "1";
		private readonly string		_VersionTag				= "version";
		private readonly string		_TypeTag				= "type";
		private readonly string		_NullIdentification		= "isNull";
		/// <summary>
		/// Flag value shared by the isNull and encrypted attributes; ReadString decrypts only when
		/// encrypted equals it exactly.
		/// </summary>
		private readonly string		_NullValue				= "1";
		private readonly string		_Encrypted				= "encrypted";
		private readonly string		_ObjectValue			= "value";
		private readonly string		_ObjectKey				= "key";

		/// <summary>
		/// Backing delegate for the Resolver event; its handlers are consulted before the binder on
		/// every lookup, in both directions.
		/// </summary>
		private ResolutionEventHandler	m_Resolver;

		private ISerializeTypeBinder	m_TypeBinder;

		/// <summary>
		/// Writer shared by all Write overloads; it is created only inside SerializeRootObject, so
		/// nested Serialize calls must happen during that call.
		/// </summary>
		private XmlTextWriter			m_Writer;
		private XmlTextReader			m_Reader;
		private XPathDocument			m_Doc;
		/// <summary>
		/// Current read position. Every Read method selects its element relative to this node, and
		/// the object readers move it into the child and put it back in a finally block.
		/// </summary>
		private XPathNavigator			m_Navigator;
		/// <summary>
		/// Kept only for naming the file in exceptions raised while reading.
		/// </summary>
		private string					m_FileName;


		#endregion

		#region Public Members

		public event ResolutionEventHandler Resolver {
			add {
				m_Resolver += value;
			}

			remove {
				m_Resolver -= value;
			}
		}

		/// <summary>
		/// Invariant by default; only ReadDateTime uses it, as the first culture tried when
		/// parsing.
		/// </summary>
		private CultureInfo m_Culture = CultureInfo.InvariantCulture;

		/// <summary>
		/// Allows the preferred culture to be specified - e.g. to help with DateTime serialisation
		/// </summary>
		public CultureInfo PreferredCulture
		{
			get { return m_Culture; }
			set { m_Culture = value; }
		}

		/// <summary>
		/// Uses the default TypeNameBinder.
		/// </summary>
		public XMLSerializeFormatter()
			: this(new TypeNameBinder())
		{
		}

		#endregion

		public XMLSerializeFormatter( ISerializeTypeBinder binder )
		{
			m_TypeBinder = binder;

			// Registers short names for primitive and common value types so they can appear in
			// type attributes; a custom binder receives the same registrations.
			m_TypeBinder.AddType( "string", typeof(String));
			m_TypeBinder.AddType( "bool", typeof(bool));
			m_TypeBinder.AddType( "float", typeof(float));
			m_TypeBinder.AddType( "double", typeof(double));
			m_TypeBinder.AddType( "DateTime", typeof(DateTime));
			m_TypeBinder.AddType( "Byte", typeof(Byte));
			m_TypeBinder.AddType( "Char", typeof(Char));
			m_TypeBinder.AddType( "Guid", typeof(Guid));
			m_TypeBinder.AddType( "UInt16", typeof(UInt16));
			m_TypeBinder.AddType( "UInt32", typeof(UInt32));
			m_TypeBinder.AddType( "UInt64", typeof(UInt64));
			m_TypeBinder.AddType( "Int16", typeof(Int16));
			m_TypeBinder.AddType( "int", typeof(Int32));
			m_TypeBinder.AddType( "Int64", typeof(Int64));
		}

		#region String Encryption Support
		private String Encrypt( String s )
		{
			String strNewString = string.Empty;

			if ( s!=null && s!=String.Empty )
			{
                strNewString = DesStringCipher.Encrypt(s);
			}
			
			return strNewString;;
		}

		private String Decrypt( String s )
		{
			String strNewString = "";

			if ( s!=null && s!=String.Empty )
			{
                strNewString = DesStringCipher.Decrypt(s);
			}
			
			return strNewString;;
		}
		#endregion


		#region ISerializeFormatter Members

		/// <summary>
		/// Adds a mapping to the binder, which serves both name-to-type and type-to-name lookups.
		/// </summary>
		public bool AddType(string name, System.Type type)
		{
			return m_TypeBinder.AddType( name, type );
		}

		/// <summary>
		/// Resolver handlers get the first chance; the binder is asked only if none marked the args
		/// as handled. Callers treat a null result as an unknown type.
		/// </summary>
		private Type ResolveName(string name)
		{
			ResolutionEventHandlerArgs resolve = new ResolutionEventHandlerArgs( name );

			if ( m_Resolver != null )
			{
				m_Resolver(this, resolve);
			}

			if ( !resolve.HasBeenHandled )
			{
				resolve.Type = m_TypeBinder.ResolveName( name );
			}

			return resolve.Type;
		}

		/// <summary>
		/// Reverse lookup in the same order; Write(name, Type, ...) rejects a null result and the
		/// private item writer rejects null or empty.
		/// </summary>
		private String ResolveType( Type type )
		{
			ResolutionEventHandlerArgs resolve = new ResolutionEventHandlerArgs( type );

			if ( m_Resolver != null )
			{
				m_Resolver(this, resolve);
			}

			if ( !resolve.HasBeenHandled )
			{
				resolve.Name = m_TypeBinder.ResolveType( type );
			}

			return resolve.Name;
		}


		public void SerializeRootObject(string fileName, string name, object root, int versionId)
		{
			// The root must be non-null, since its runtime type is read before the file is opened.
			string strTypeName = ResolveType(root.GetType());

			// Output is UTF-16 (Encoding.Unicode); WriteStartDocument(true) marks the document
			// standalone, and the version comment goes before the root element.
			using( m_Writer = new XmlTextWriter( fileName, System.Text.Encoding.Unicode ))
			{
				m_Writer.WriteStartDocument( true );
		
				AddVersionInfo();

				Write( name, root, strTypeName, versionId );
        
				m_Writer.WriteEndDocument();
			
				m_Writer.Close();
			}
		}

		public void SerializeRootObject(System.IO.StreamWriter writer, string name, object root, int versionId)
		{
			String strTypeName = ResolveType(root.GetType());

			// Same layout written to the caller's StreamWriter, in whatever encoding that writer
			// uses.
			using( m_Writer = new XmlTextWriter( writer ))
			{
				m_Writer.WriteStartDocument( true );
		
				AddVersionInfo();

				Write( name, root, strTypeName, versionId );
        
				m_Writer.WriteEndDocument();
			}
		}


		/// <summary>
		/// Builds a comment from the entry assembly's title, product and version, each on a new
		/// line; with no entry assembly the comment is empty but still written.
		/// </summary>
		private void AddVersionInfo()
		{
			string strComment = "";

			Assembly ass = Assembly.GetEntryAssembly();
			
			if ( ass != null )
			{
				Object[] attrs = ass.GetCustomAttributes(true);
				foreach( Object attr in attrs )
				{
					if ( attr is AssemblyTitleAttribute )
					{
						strComment = strComment + "\r\n" + ((AssemblyTitleAttribute)attr).Title; 
					}
					else if ( attr is AssemblyProductAttribute )
					{
						strComment = strComment + "\r\n" + ((AssemblyProductAttribute)attr).Product; 
					}
				}

				AssemblyName assName = ass.GetName();
				strComment = strComment + "\r\nVersion:" + assName.Version.ToString(); 
			}			
			m_Writer.WriteComment( strComment );
		}


		/// <summary>
		/// Version and type attributes come first because XmlWriter accepts attributes only before
		/// content; then either isNull or the children written by obj.Serialize, which recurses
		/// into the public overloads.
		/// </summary>
		private void Write(string name, object obj, string typeName, int versionId)
		{

			// Write start tag for root
			m_Writer.WriteStartElement( name );

			// add version and type
			m_Writer.WriteAttributeString( null, _VersionTag, 
				null, versionId.ToString() );

			m_Writer.WriteAttributeString( null, _TypeTag, null, typeName );

			if ( obj == null )
			{
				m_Writer.WriteAttributeString( null, _NullIdentification, null, _NullValue );
			}
			else
			{
				// Serialize object
				IZalriLioSerializable serObj = obj as IZalriLioSerializable;
				if ( serObj != null )
				{
					serObj.Serialize( this );
				}
				else
				{
					// Non-null objects that are not IZalriLioSerializable are rejected; plain
					// values inside collections take the private three-argument path instead.
					throw new SerialializationNotSupportedException(
						string.Format( "Type {0} does not support Serialization", typeName ), 
						name, 
						typeName );
				}
			}

			// end tag
			m_Writer.WriteEndElement();

		}

		/// <summary>
		/// Writes a wrapper element with only a version attribute and lets the callback write its
		/// contents; pairs with Read(name, DeserializationMethod), which passes that version back.
		/// </summary>
		public void Write(string name, SerializationMethod objectRef, int versionId)
		{
			// Write start tag for root
			m_Writer.WriteStartElement( name );

			// add version
			m_Writer.WriteAttributeString( null, _VersionTag, null, versionId.ToString() );


			// A null callback is recorded as isNull, so the reader skips its callback.
			if ( objectRef == null )
			{
				m_Writer.WriteAttributeString( null, _NullIdentification, null, _NullValue );
			}
			else
			{
				objectRef( this );
			}

			// end tag
			m_Writer.WriteEndElement();
		}

		/// <summary>
		/// The type name comes from the declared type passed in, not from obj; an unmapped type
		/// throws before anything is written.
		/// </summary>
		public void Write(string name, Type type, object obj, int versionId)
		{
			string typeName = ResolveType( type );
			if ( typeName != null )
			{
				Write(name, obj, typeName, versionId);
			}
			else
			{
				throw new SerialializationInvalidTypeException( 
					string.Format( "Non-Serializable type {0}", type.ToString()), 
					name, 
					type.ToString() );
			}
		}

        /// <summary>
        /// The element carries encrypted="1" so ReadString knows to decrypt its text.
        /// </summary>
        public void WriteEncrypted(string name, string value)
        {
            // Write start tag
            m_Writer.WriteStartElement(name);

            m_Writer.WriteAttributeString(null, _Encrypted, null, _NullValue);

            // Write encrypted value
            m_Writer.WriteString(Encrypt(value));

            // end tag
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Plain text element with no attributes; the scalar overloads below all funnel through
        /// here.
        /// </summary>
        public void Write(string name, string value)
		{
			// Write start tag
			m_Writer.WriteStartElement( name );

			// Write value
            m_Writer.WriteString(value);

			// end tag
			m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Always written in the invariant culture, whatever PreferredCulture is set to.
		/// </summary>
		public void Write(string name, DateTime value)
		{
			Write( name, value.ToString( CultureInfo.InvariantCulture ) );
		}


		/// <summary>
		/// Produces "True" or "False", which Boolean.Parse in ReadBool accepts.
		/// </summary>
		public void Write(string name, bool value)
		{
			Write( name, value.ToString() );
		}


		public void Write(string name, int value)
		{
			Write( name, value.ToString() );
		}


		public void Write(string name, long value)
		{
			Write( name, value.ToString() );
		}

		/// <summary>
		/// Form used for collection items that are not IZalriLioSerializable: a type attribute plus
		/// the value's ToString text, rebuilt later by ReadElement through a TypeConverter.
		/// </summary>
		private void Write( String name, String type, String value )
		{
			// Write start tag
			m_Writer.WriteStartElement( name );

			m_Writer.WriteAttributeString( null, _TypeTag, null, type );

			// Write value
			m_Writer.WriteString( value );

			// end tag
			m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the list's resolved type and version "1", then one value element per item; null
		/// items are skipped, so they are absent after reading.
		/// </summary>
		public void Write(string name, IList list)
		{
			// write root tag
			m_Writer.WriteStartElement( name );

			// write type information
			Type typeList = list.GetType();
			String ListType = ResolveType(typeList);
			
			m_Writer.WriteAttributeString( null, _TypeTag, null, ListType );

			m_Writer.WriteAttributeString( null, _VersionTag, 
				null, _List );

			// loop through list serialising objects
			foreach( Object o in list )
			{
				Write(this._ObjectValue, o, name);
			}

			// write end tag for root
			m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Each entry becomes an element node holding key and value children; a null value writes
		/// no value child, and ReadObject then returns null for it.
		/// </summary>
		public void Write(string name, IDictionary dictionary)
		{

			// write root tag
			m_Writer.WriteStartElement( name );

			// write type information
			Type typeDict = dictionary.GetType();
			String DictionaryType = ResolveType(typeDict);
			
			m_Writer.WriteAttributeString( null, _TypeTag, null, DictionaryType );

			m_Writer.WriteAttributeString( null, _VersionTag, 
                null, _Dictionary);

			// loop through list serialising objects

			foreach( Object o in dictionary.Keys )
			{
				// write element tag
				m_Writer.WriteStartElement( "element" );
				Write(this._ObjectKey, o, name);
				Write(this._ObjectValue, dictionary[o], name);

				// write end element
				m_Writer.WriteEndElement();
			}

			// write end tag for root
			m_Writer.WriteEndElement();
		}

		/// <summary>
		/// Objects implementing IZalriLioSerializable get a full object element with their own
		/// Version; anything else needs a registered type name and is stored as text. Null writes
		/// nothing.
		/// </summary>
		private void Write(String name, Object x, String ObjectName)
		{
			if (x != null)
			{
				Type t = x.GetType();
				String xType = ResolveType( t );

				// An item type with no name mapping stops the whole write.
				if (xType == null || xType == string.Empty)
				{
					throw new SerialializationNotSupportedException(
						string.Format( "Type {0} does not support Serialization", xType ), 
						ObjectName, 
						xType );
				}

				IZalriLioSerializable serObj = (x as IZalriLioSerializable);
				
				int version = -1;
				if ( serObj != null )
				{
					version = serObj.Version;
					Write(name, t, x, version );
				}
				else
				{
					// only allow the basic types that have serializers provided
					Write(name, xType, x.ToString());
				}
			}
		}




		/// <summary>
		/// Resolves the expected type, loads the file, and requires the first element to be named
		/// name and typed typeName before creating an instance and handing it to its Deserialize.
		/// </summary>
		public object DeserializeRootObject(string fileName, string name, string typeName)
		{
			object retVal = null;
			
			Type retType = ResolveName( typeName );

			if ( retType != null )
			{
				using( m_Reader = new XmlTextReader( fileName ) ) 
				{
					// With no resolver, external resources referenced by the document are not
					// fetched while loading.
					m_Reader.XmlResolver = null;
					m_Doc = new XPathDocument( m_Reader );
					m_FileName = fileName;

                    m_Navigator = m_Doc.CreateNavigator();

					// The document's first child can be the version comment, so the loop advances
					// over non-element siblings to the root element.
					m_Navigator.MoveToFirstChild();
					while( m_Navigator.NodeType != XPathNodeType.Element )
					{
						if ( !m_Navigator.MoveToNext() )
						{
							break;
						}
					}	

					if ( m_Navigator.LocalName == name )
					{
						String strVersion = m_Navigator.GetAttribute( _VersionTag, "");
						String strType    = m_Navigator.GetAttribute( _TypeTag, "");

						if ( strVersion != null )
						{
							if ( strType == typeName )
							{
								// Needs a public parameterless constructor; the navigator stays on
								// the root element so the object's Read calls select its children.
								retVal = Activator.CreateInstance(retType);

								IZalriLioSerializable serObj = retVal as IZalriLioSerializable;
								if ( serObj != null )
								{
									int version = 0;
									try
									{
										version = Int32.Parse( strVersion );
									}
									catch (Exception e )
									{
										throw new SerialializationParameterConversionException(
											string.Format( "Failed to convert version {0} to int {1}.", name, strVersion ),
											m_FileName, 
											name,
											e);
									}

									// Deserialize returning false means the object does not accept
									// the stored version.
									if (!serObj.Deserialize( version, this ))
									{
										throw new SerialializationInvalidVersionException(
											string.Format( "Invalid version for Type {0}", retType.ToString() ),
											name, 
											retType.ToString(),
											strVersion );
									}
								}
								else
								{
									throw new SerialializationNotSupportedException(
										string.Format( "Type {0} does not support Serialization", typeName ), 
										name, 
										typeName );
								}
							}
							else
							{
								throw new SerialializationInvalidFileTypeException(
									string.Format( "Invalid file {0}", fileName),
									fileName,
									typeName );
							}
						}
						else
						{
							throw new SerialializationInvalidFileException(
								string.Format( "Invalid file {0}. No version.", fileName),
								fileName,
								null );
						}
					}
					else
					{
						throw new SerialializationInvalidFileException(
							string.Format( "Invalid file {0}", fileName),
							fileName,
							null );
					}

					m_Reader.Close();
				}
			}
			else
			{
				throw new SerialializationInvalidTypeException( 
					string.Format( "Non-existant Type {0}", typeName), 
					name, 
					typeName );
			}

			return retVal;
		}

		public Int64 ReadInt64(string name)
		{
			return ReadInt64( name, false );
		}


		/// <summary>
		/// Missing or empty text returns 0 when isOptional is true and throws the empty-parameter
		/// exception otherwise; unparseable or out-of-range text, e.g. "9223372036854775808", is
		/// wrapped in the conversion exception.
		/// </summary>
		public Int64 ReadInt64(string name, bool isOptional)
		{
			Int64 retVal = 0;

			String str = ReadString( name, isOptional );

			if ( str != null && str != string.Empty )
			{
				try
				{
					retVal = Int64.Parse( str );
				}
				catch (Exception e )
				{
					throw new SerialializationParameterConversionException(
						string.Format( "Failed to convert Parameter {0} to int {1}.", name, str),
						m_FileName, 
						name,
						e);
				}
			}
			else if ( !isOptional )
			{
				throw new SerialializationParameterEmptyException(
					string.Format( "Parameter {0} is empty.", name),
					m_FileName, 
					name);
			}

			return retVal;
		}

		public int ReadInt(string name)
		{
			return ReadInt( name, false );
		}


		/// <summary>
		/// Same rules as ReadInt64 with Int32.Parse, so "2147483648" overflows and raises the
		/// conversion exception.
		/// </summary>
		public int ReadInt(string name, bool isOptional)
		{
			int retVal = 0;

			String str = ReadString( name, isOptional );

			if ( str != null && str != string.Empty )
			{
				try
				{
					retVal = Int32.Parse( str );
				}
				catch (Exception e )
				{
					throw new SerialializationParameterConversionException(
						string.Format( "Failed to convert Parameter {0} to int {1}.", name, str),
						m_FileName, 
						name,
						e);
				}
			}
			else if ( !isOptional )
			{
				throw new SerialializationParameterEmptyException(
					string.Format( "Parameter {0} is empty.", name),
					m_FileName, 
					name);
			}

			return retVal;
		}


		public bool ReadBool(string name)
		{
			return ReadBool( name, false );
		}


		/// <summary>
		/// Boolean.Parse takes "true" or "false" in any letter case; an optional missing value
		/// yields false.
		/// </summary>
		public bool ReadBool(string name, bool isOptional)
		{
			bool retVal = false;

			String str = ReadString( name, isOptional );

			if ( str != null && str != string.Empty )
			{
				try
				{
					retVal = Boolean.Parse( str );
				}
				catch (Exception e )
				{
					throw new SerialializationParameterConversionException(
						string.Format( "Failed to convert Parameter {0} to bool {1}.", name, str),
						m_FileName, 
						name,
						e);
				}
			}
			else if ( !isOptional )
			{
				throw new SerialializationParameterEmptyException(
					string.Format( "Parameter {0} is empty.", name),
					m_FileName, 
					name);
			}

			return retVal;
		}

		public DateTime ReadDateTime(string name)
		{
			return ReadDateTime( name, false );
		}


		public DateTime ReadDateTime(string name, bool isOptional)
		{
			// An optional missing value returns the current local time rather than a fixed
			// default.
			DateTime retVal = DateTime.Now;

			String str = ReadString( name, isOptional );

			if ( str != null && str != string.Empty )
			{
				try
				{
					// Tries PreferredCulture, then InvariantCulture, then the current culture;
					// only the last failure reaches the outer catch and is wrapped. Values are
					// written invariant, so a different PreferredCulture can swap an ambiguous day
					// and month.
					if (!DateTime.TryParse(str, m_Culture, DateTimeStyles.None, out retVal))
					{
                        try
                        {
                            retVal = DateTime.Parse(str, m_Culture);
                        }
                        catch (FormatException)
                        {
                            try
                            {
                                retVal = DateTime.Parse(str, CultureInfo.InvariantCulture);
                            }
                            catch (FormatException)
                            {
                                retVal = DateTime.Parse(str);
                            }
                        }
					}
				}
				catch (Exception e )
				{
					throw new SerialializationParameterConversionException(
						string.Format( "Failed to convert Parameter {0} to Date {1}.", name, str),
						m_FileName, 
						name,
						e);
				}
			}
			else if ( !isOptional )
			{
				throw new SerialializationParameterEmptyException(
					string.Format( "Parameter {0} is empty.", name),
					m_FileName, 
					name);
			}

			return retVal;
		}
  
		public string ReadString(string name)
		{
			return ReadString( name, false );
		}

		/// <summary>
		/// Treats name as an XPath expression relative to the current node and needs exactly one
		/// match; zero or several matches return an empty string when optional and throw otherwise.
		/// </summary>
		public string ReadString(string name, bool isOptional)
		{
			String retVal = "";

            XPathNodeIterator iterator = m_Navigator.Select(name);

			if ( iterator.Count == 1 )
			{
                iterator.MoveNext();

                XPathNavigator nav = iterator.Current;

				// Encrypted elements are decrypted; all others return their text as stored.
				if ( nav.GetAttribute(this._Encrypted, "") == this._NullValue)
				{
					retVal = Decrypt( nav.Value );
				}
				else
				{
					retVal = nav.Value;
				}
			}
			else if ( !isOptional )
			{
				throw new SerialializationParameterMissingException(
					string.Format( "Failed to find parameter {0}.", name),
					m_FileName, 
					name);
			}

			return retVal;
		}

		/// <summary>
		/// Moves the navigator into the single matching child so ReadElement and any nested
		/// Deserialize read relative to it, then restores the caller's position; returns null
		/// unless there is exactly one match.
		/// </summary>
		public object ReadObject(string name)
		{
			object retObj = null;
			XPathNavigator prevNav = m_Navigator;


			try
			{

				XPathNodeIterator iterator = m_Navigator.Select(name);

				if ( iterator.Count == 1 )
				{
					iterator.MoveNext();
					m_Navigator = iterator.Current;

					retObj = ReadElement( name );
				}
			}
			finally
			{
				m_Navigator = prevNav;
			}

			return retObj;
		}

		/// <summary>
		/// Counterpart of Write(name, SerializationMethod): enters the child element and invokes
		/// the callback with its version. No match, or an isNull element, returns without calling
		/// it.
		/// </summary>
		public void Read(string name, DeserializationMethod objectRef)
		{
			XPathNavigator prevNav = m_Navigator;

			try
			{
				XPathNodeIterator iterator = m_Navigator.Select(name);

				if ( iterator.Count == 1 )
				{
					iterator.MoveNext();
					m_Navigator = iterator.Current;

					String version = m_Navigator.GetAttribute( _VersionTag, "");
					String serNull = m_Navigator.GetAttribute( _NullIdentification, "" );

					// A non-null element needs a numeric version; a bad one, or a callback
					// returning false, raises the invalid-version exception.
					if ( serNull != _NullValue )
					{
						int retVersion = 0;
						try
						{
							retVersion = Int32.Parse( version );
						}
						catch (Exception e )
						{
							throw new SerialializationInvalidVersionException(
								string.Format( "Invalid version string {0} for Type {1}", version, name.ToString() ),
								name, 
								name,
								version,
								e);
						}
                        if (!objectRef(retVersion, this))
						{
							throw new SerialializationInvalidVersionException(
								string.Format( "Invalid version for Type {0}", name.ToString() ),
								name, 
								name,
								version );
						}
					}
				}
			}
			finally
			{
				m_Navigator = prevNav;
			}
		}


		/// <summary>
		/// Rebuilds the value at the current node from its type attribute: isNull gives null,
		/// "string" returns the text directly since String has no parameterless constructor,
		/// IZalriLioSerializable types deserialize themselves, and other types are created then
		/// converted from text.
		/// </summary>
		private object ReadElement(String name)
		{
			object retObj = null;

			String nodeVersion = m_Navigator.GetAttribute( _VersionTag, "");
			String nodeType	   = m_Navigator.GetAttribute( _TypeTag, "");
			String nodeSerNull = m_Navigator.GetAttribute( _NullIdentification, "" );

			if ( nodeSerNull == _NullValue )
			{
				retObj = null;
			}
			else
			{
				Type retType = ResolveName( nodeType );

				if ( retType != null )
				{
					if ( nodeType == "string" )
					{
                        string val = m_Navigator.Value;
						retObj = val;
					}
					else
					{
						retObj = Activator.CreateInstance(retType);

						IZalriLioSerializable serObj = retObj as IZalriLioSerializable;
						if ( serObj != null )
						{
							int version = 0;
							try
							{
								version = Int32.Parse( nodeVersion );
							}
							catch (Exception e )
							{
								throw new SerialializationInvalidVersionException(
									string.Format( "Invalid version string {0} for Type {1}", nodeVersion, retType.ToString() ),
									name, 
									retType.ToString(),
									nodeVersion,
									e);
							}
							if (!serObj.Deserialize( version, this ))
							{
								throw new SerialializationInvalidVersionException(
									string.Format( "Invalid version for Type {0}", retType.ToString() ),
									name, 
									retType.ToString(),
									nodeVersion );
							}
						}
						else
						{
							// Example: type "int" with text "42" creates a default Int32, whose
							// converter turns the text into 42; a type whose converter cannot read
							// strings is rejected.
							String strVal = m_Navigator.Value;
							TypeConverter tConv =  TypeDescriptor.GetConverter(retObj);
							if (tConv.CanConvertFrom(typeof(string)))
							{
								retObj = tConv.ConvertFrom(strVal);
							}
							else
							{
								throw new SerialializationInvalidTypeException( 
									string.Format( "Non-existant Type {0}", nodeType), 
									name, 
									nodeType );
							}
						}
					}
				}
				else
				{
					throw new SerialializationInvalidTypeException( 
						string.Format( "Non-existant Type {0}", nodeType), 
						name, 
						nodeType );
				}
			}

			return retObj;
		}
	

		/// <summary>
		/// Creates the stored list type, reads every child element with ReadElement and adds the
		/// non-null results; a version other than "1" leaves the list empty.
		/// </summary>
		public object ReadList(string name)	
		{
			object retList = null;
			XPathNavigator prevNav = m_Navigator;

			try
			{
				XPathNodeIterator iterator = m_Navigator.Select(name);

				if ( iterator.Count == 1 )
				{
					iterator.MoveNext();
					m_Navigator = iterator.Current;

					String ListVersion		= m_Navigator.GetAttribute( _VersionTag, "");
					String ListTypeName		= m_Navigator.GetAttribute( _TypeTag, "");

					Type ListType = ResolveName( ListTypeName );
					if ( ListType != null )
					{
						retList = Activator.CreateInstance(ListType);

						IList templist = retList as IList;
						if ( templist != null )
						{
							//Iterate through all records
							if ( ListVersion == _List )
							{
								// m_Navigator is the selected node here, so these moves walk its
								// children directly; the finally block puts the caller's position
								// back.
								if ( m_Navigator.MoveToFirstChild() )
								{
									do
									{
										object o = ReadElement(_ObjectValue);
										if (o != null)
										{
											templist.Add( o );
										}
									}
									while ( m_Navigator.MoveToNext() );
								}

							}
						}
						else
						{
							throw new SerialializationNotSupportedException(
								string.Format( "Type {0} does not support Serialization", ListType.ToString() ), 
								name, 
								ListType.ToString() );
						}

					}
					else
					{
						throw new SerialializationInvalidTypeException( 
							string.Format( "Non-existant Type {0}", ListTypeName), 
							name, 
							ListTypeName );
					}
				}
			}
			finally
			{
				m_Navigator = prevNav;
			}

			return retList;
		}

        
		/// <summary>
		/// Creates the stored dictionary type and reads each child's key and value through
		/// ReadObject, which restores the navigator to that child after each read.
		/// </summary>
		public object ReadDictionary(string name)
		{
			Object retDict = null;
			XPathNavigator prevNav = m_Navigator;

			try
			{
                XPathNodeIterator iterator = m_Navigator.Select(name);

				if ( iterator.Count == 1 )
				{
					iterator.MoveNext();
					m_Navigator = iterator.Current;

					String DictVersion		= m_Navigator.GetAttribute( _VersionTag, "");
					String DictTypeName		= m_Navigator.GetAttribute( _TypeTag, "");

					Type DictionaryType = ResolveName( DictTypeName );
					if ( DictionaryType != null )
					{
						retDict = Activator.CreateInstance(DictionaryType);

						IDictionary temp = retDict as IDictionary;
						if ( temp != null )
						{
							//Iterate through all records
							if ( DictVersion == _Dictionary )
							{
								if ( m_Navigator.MoveToFirstChild() )
								{

									do
									{
										// Entries with a null key are dropped; using Add rather
										// than the indexer means a dictionary that rejects
										// duplicate keys throws on a repeated key.
										object objKey = this.ReadObject(_ObjectKey);
										object objValue = this.ReadObject(_ObjectValue);
										if (objKey != null)
										{
											temp.Add( objKey, objValue );
										}
									}
									while ( m_Navigator.MoveToNext() );
								}
							}
						}
						else
						{
							throw new SerialializationNotSupportedException(
								string.Format( "Type {0} does not support Serialization", DictionaryType.ToString() ), 
								name, 
								DictionaryType.ToString() );
						}

					}
					else
					{
						throw new SerialializationInvalidTypeException( 
							string.Format( "Non-existant Type {0}", DictTypeName), 
							name, 
							DictTypeName );
					}
				}
			}
			finally
			{
				m_Navigator = prevNav;
			}

			return retDict;
		}

		#endregion
	}
}
