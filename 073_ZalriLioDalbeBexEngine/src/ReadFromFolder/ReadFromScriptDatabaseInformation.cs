namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Xml;
	using ZalriLio.Shared.SQL;
	using ZalriLio.Shared.SQL.Server;

	/// <summary>ReadFromScriptDatabaseInformation</summary>
	public sealed class ReadFromScriptDatabaseInformation : IEquatable<ReadFromScriptDatabaseInformation>
	{
		private string m_defaultCollation = "Latin1_General_CI_AS";
		private bool m_defaultCollationIsCS = false;
		private String m_defaultOwner = "dbo";
		private String m_defaultUser = "dbo";
		private SQLVersion m_databaseVersion = SQLVersion.Sql2005;
		private Version m_databaseVersionObj = null;
		private bool m_scriptFlag = false;
		private String m_defaultFilegroup = "PRIMARY";

		#region Properties

		internal bool ScriptFlag
		{
			get { return m_scriptFlag; }
			set { m_scriptFlag = value; }
		}

		/// <summary>DefaultCollation</summary>
		public string DefaultCollation
		{
			get
			{
				return m_defaultCollation;
			}
			set
			{
				m_defaultCollation = value;
				if (m_defaultCollation != null)
				{
					// Any collation name without "_CI_" counts as case sensitive, so
					// "Latin1_General_BIN" gives true. A null collation leaves the previous flag
					// unchanged.
					m_defaultCollationIsCS = (m_defaultCollation.IndexOf("_CI_") < 0);
				}
			}
		}

		/// <summary>CaseSensitive</summary>
		public bool CaseSensitive
		{
			get
			{
				return m_defaultCollationIsCS;
			}
		}

		/// <summary>DefaultOwner</summary>
		public string DefaultOwner
		{
			get
			{
				// For SQL Server 2000 and earlier the owner is the default user, so setting
				// DefaultOwner has no visible effect until the version is 2005 or later.
				if (m_databaseVersion <= SQLVersion.Sql2000) {
					return m_defaultUser;
				} else {
					return m_defaultOwner;
				}
			}
			set
			{
				m_defaultOwner = value;
			}
		}

		/// <summary>
		/// Gets or sets the default user.
		/// </summary>
		/// <value>The default user.</value>
		public string DefaultUser
		{
			get { return m_defaultUser; }
			set { m_defaultUser = value; }
		}

		/// <summary>
		/// Gets or sets the SQL server DB version.
		/// </summary>
		/// <value>The SQL server DB version.</value>
		public SQLVersion SQLServerDBVersion
		{
			get { return m_databaseVersion; }
			set
			{
				// Only 2000, 2005 and 2008 are accepted; any other value throws and leaves the
				// current version unchanged.
				if (value != SQLVersion.Sql2000 && value != SQLVersion.Sql2005 && value != ZalriLio.Shared.SQL.Server.SQLVersion.Sql2008) {
					throw new ArgumentException("The database version for scripts may be only SQL Server 2000, SQL Server 2005, or SQL Server 2008.");
				}
				m_databaseVersion = value;
			}
		}

		internal Version ScriptVersion
		{
			get { return m_databaseVersionObj; }
			set
			{
				// Maps the major version number onto SQLVersion by casting, so this accepts a
				// Version only when its Major equals the numeric value of one of the three allowed
				// members. A null value throws here before the check.
				SQLVersion v = ((SQLVersion)value.Major);

				if (v != SQLVersion.Sql2000 && v != SQLVersion.Sql2005 && v != ZalriLio.Shared.SQL.Server.SQLVersion.Sql2008) {
					throw new ArgumentException("The database version for scripts may be only SQL Server 2000, SQL Server 2005, or SQL Server 2008.");
				}
				m_databaseVersionObj = value;
			}
		}

		/// <summary>Name of the default filegroup</summary>
		public string DefaultFilegroup
		{
			get { return m_defaultFilegroup; }
			set { m_defaultFilegroup = value; }
		}
		#endregion

		#region IEquatable Members

		public bool Equals(ReadFromScriptDatabaseInformation other) {
			if (other == null) {
				return false;
			} else if (m_defaultCollation != other.DefaultCollation
					|| DefaultOwner != other.DefaultOwner
					|| DefaultUser != other.DefaultUser
					|| DefaultFilegroup != other.DefaultFilegroup
					|| SQLServerDBVersion != other.SQLServerDBVersion
					|| ScriptVersion != other.ScriptVersion) {
				return false;
			} else {
				return true;
			}
		}

		#endregion
	}

	/// <summary>
	/// Holds the per-object-type subfolder prefixes, indexed by the integer value of ObjectType,
	/// used when writing objects to script files.
	/// </summary>
	public class WriteToFileOptions
	{
		private string address = "";

		/// <summary>
		/// Sized 40 so every ObjectType value used below fits as an index; slots that are not
		/// assigned stay null.
		/// </summary>
		private string[] objectPrefixes = new String[40];

		private bool combineIntoOneFile = true;

		public WriteToFileOptions()
		{
			this.address = "";

			// note that None is 0
			objectPrefixes[(int)ObjectType.None] = "";
			objectPrefixes[(int)ObjectType.UserTable] = "Tables\\";
			objectPrefixes[(int)ObjectType.StoredProcedure] = "Stored Procedures\\";
			objectPrefixes[(int)ObjectType.View] = "Views\\";
			objectPrefixes[(int)ObjectType.DefaultOrRule] = "Defaults\\";
			objectPrefixes[(int)ObjectType.FullTextCatalog] = "Storage\\Full Text Catalogs\\";
			objectPrefixes[(int)ObjectType.UserDefinedFunction] = "Functions\\";
			objectPrefixes[(int)ObjectType.DBRole] = "Security\\Roles\\";
			objectPrefixes[(int)ObjectType.Rule] = "Rules\\";
			objectPrefixes[(int)ObjectType.DBUser] = "Security\\Users\\";
			objectPrefixes[(int)ObjectType.UserDefinedType] = "Types\\User-defined Data Types\\";
			// An empty prefix puts the script in the base folder with no subfolder.
			objectPrefixes[(int)ObjectType.ServerRole] = "";
			objectPrefixes[(int)ObjectType.DDLTrigger] = "Database Triggers\\";
			objectPrefixes[(int)ObjectType.CLRAssembly] = "Assemblies\\";
			objectPrefixes[(int)ObjectType.Synonym] = "Synonyms\\";
			objectPrefixes[(int)ObjectType.XMLSchemaCollection] = "Types\\XML Schema Collections\\";
			objectPrefixes[(int)ObjectType.MessageType] = "Service Broker\\Message Types\\";
			objectPrefixes[(int)ObjectType.Contract] = "Service Broker\\Contracts\\";
			objectPrefixes[(int)ObjectType.Queue] = "Service Broker\\Queues\\";
			objectPrefixes[(int)ObjectType.Service] = "Service Broker\\Services\\";
			objectPrefixes[(int)ObjectType.Route] = "Service Broker\\Routes\\";
			objectPrefixes[(int)ObjectType.EventNotification] = "Service Broker\\Event Notifications\\";
			objectPrefixes[(int)ObjectType.PartitionScheme] = "Storage\\Partition Schemes\\";
			objectPrefixes[(int)ObjectType.PartitionFunction] = "Storage\\Partition Functions\\";
			objectPrefixes[(int)ObjectType.ServerLogin] = "";
			objectPrefixes[(int)ObjectType.DatabaseUser] = "";
			objectPrefixes[(int)ObjectType.Schema] = "Security\\Schemas\\";
			objectPrefixes[(int)ObjectType.RemoteServiceBinding] = "Service Broker\\Remote Service Bindings\\";
			objectPrefixes[(int)ObjectType.Certificate] = "Security\\Certificates\\";
			objectPrefixes[(int)ObjectType.SymmetricKey] = "Security\\Symmetric Keys\\";
			objectPrefixes[(int)ObjectType.AsymmetricKey] = "Security\\Asymmetric Keys\\";
			objectPrefixes[(int)ObjectType.FullTextStoplist] = "Storage\\Full Text Stoplists\\";
		}

		public string[] ObjectPrefixes
		{
			get { return objectPrefixes; }
			// Replacing the array must keep it indexable by every ObjectType value written or read
			// below.
			internal set { objectPrefixes = value; }
		}

		internal string BaseFolder
		{
			get { return address; }
		}

		internal bool IncludeFolders
		{
			// This is the flag behind IncludeFolders despite the field name.
			get { return combineIntoOneFile; }
			set { combineIntoOneFile = value; }
		}

		#region writing and reading from XML

		/// <summary>
		/// Serialise this object as XML.
		/// </summary>
		/// <param name="stream">The stream to write the XML document to.</param>
		public void WriteXml(System.IO.Stream stream)
		{
			using (XmlWriter optionWriter = XmlWriter.Create(stream)) {
				WriteXml(optionWriter);
			}
		}

		/// <summary>
		/// Serialise this object as XML.
		/// </summary>
		/// <param name="optionWriter">A XmlWriter object to write the XML document to.</param>
		public void WriteXml(XmlWriter optionWriter)
		{
			optionWriter.WriteStartElement("WriteToFileOptions");

			// ObjectPrefixes
			optionWriter.WriteStartElement("Prefixes");
			// Writes types 1 to 30 only; None (0) and any value of 31 or more are neither saved
			// nor loaded. Element names are the ObjectType member names, so renaming a member
			// breaks reading older files.
			for (int i = (int)ObjectType.UserTable; i < 31; i++) {
				ObjectType o = (ObjectType)i;
				optionWriter.WriteStartElement(o.ToString());
				// A null slot in this range would be passed straight to WriteValue.
				optionWriter.WriteValue(objectPrefixes[i]);
				optionWriter.WriteEndElement();
			}
			optionWriter.WriteEndElement();  //  /Prefixes

			optionWriter.WriteEndElement();  //  /WriteToFileOptions
		}

		/// <summary>
		/// Loads an object from some text containing XML.
		/// </summary>
		/// <param name="xml">The text containing the xml.</param>
		/// <returns>The object represented by the XML, or null if the XML is not in the correct
		/// format.</returns>
		public static WriteToFileOptions FromXml(string xml)
		{
			// The reader is not disposed here or in the overloads below.
			return FromXml(XmlReader.Create(new System.IO.StringReader(xml)));
		}

		/// <summary>
		/// Loads an object from an XML document stream.
		/// </summary>
		/// <param name="xmlStream">The XML stream to parse.</param>
		/// <returns>The object represented by the XML, or null if the XML is not in the correct
		/// format.</returns>
		public static WriteToFileOptions FromXml(System.IO.Stream xmlStream)
		{
			return FromXml(XmlReader.Create(xmlStream));
		}

		/// <summary>
		/// Loads an object from an XML document held in a <see cref="System.IO.TextReader"/>.
		/// </summary>
		/// <param name="xmlText">The XML <see cref="System.IO.TextReader"/> to parse.</param>
		/// <returns>The object represented by the XML, or null if the XML is not in the correct
		/// format.</returns>
		public static WriteToFileOptions FromXml(System.IO.TextReader xmlText)
		{
			return FromXml(XmlReader.Create(xmlText));
		}

		/// <summary>
		/// Loads an object from an XML file.
		/// </summary>
		/// <param name="reader">The XML to parse.</param>
		/// <returns>The object represented by the XML, or null if the XML is not in the correct
		/// format.</returns>
		public static WriteToFileOptions FromXml(XmlReader reader)
		{
			try {
				XmlDocument optionDoc = new XmlDocument();
				optionDoc.Load(reader);

				// The root must be named WriteToFileOptions; otherwise the same null is returned
				// as for malformed XML.
				XmlNode rootNode = optionDoc["WriteToFileOptions"];

				if (rootNode == null) {
					throw new XmlException();
				}

				return FromXml(rootNode);
			} catch (XmlException) {
				return null;

			} catch (InvalidOperationException) {
				return null;
			} catch (UnauthorizedAccessException) {
				return null;
			} catch (NotSupportedException) {
				return null;
			} catch (System.IO.FileNotFoundException) {
				return null;
			} catch (System.IO.DirectoryNotFoundException) {
				return null;
			} catch (System.IO.IOException) {
				return null;
			}
		}

		/// <summary>
		/// Loads an object from an XML file.
		/// </summary>
		/// <param name="rootNode">The XML to parse.</param>
		/// <returns>The object represented by the XML, or null if the XML is not in the correct
		/// format.</returns>
		public static WriteToFileOptions FromXml(XmlNode rootNode)
		{
			try {
				// Starts from the defaults, so any type missing from the XML keeps its built-in
				// prefix.
				WriteToFileOptions options = new WriteToFileOptions();

				// load each of the prefixes
				XmlNode prefixNode = rootNode["Prefixes"];
				if (prefixNode != null) {
					Dictionary<string, int> typeNames = new Dictionary<string, int>();
					// Maps names for 0 to 30, so a None element is accepted on reading although it
					// is never written.
					for (int i = 0; i < 31; i++) {
						typeNames[((ObjectType)i).ToString()] = i;
					}

					foreach (XmlNode prefixN in prefixNode.ChildNodes) {
						// Skips elements with no text child, so an empty element such as
						// <ServerRole/> keeps the default rather than being set to an empty
						// string. Unknown element names are ignored.
						if (prefixN.NodeType == XmlNodeType.Element && prefixN.FirstChild != null && prefixN.FirstChild.NodeType == XmlNodeType.Text && typeNames.ContainsKey(prefixN.LocalName)) {
							int objectType = typeNames[prefixN.LocalName];
							// Only the first text child is used; with a later duplicate element
							// the last one wins.
							options.ObjectPrefixes[objectType] = prefixN.FirstChild.Value;
						}
					}
				}

				return options;

			} catch (XmlException) {
				return null;

			} catch (InvalidOperationException) {
				return null;
			} catch (UnauthorizedAccessException) {
				return null;
			} catch (NotSupportedException) {
				return null;
			} catch (System.IO.FileNotFoundException) {
				return null;
			} catch (System.IO.DirectoryNotFoundException) {
				return null;
			} catch (System.IO.IOException) {
				return null;
			}
		}
		#endregion
	}
}
