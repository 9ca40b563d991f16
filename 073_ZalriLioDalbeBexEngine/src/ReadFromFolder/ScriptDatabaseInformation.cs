/*
 * Holds the database-wide settings kept with a scripts folder and moves them to and from XML.
 * These are collation, default schema, user and filegroup, SQL Server version, script encoding,
 * SET options, per-object properties, the list of data files written, and the folder name for each
 * object type. ReadFromXml builds an instance from a loaded document, reporting missing or bad
 * parts through a flags value instead of throwing, and keeps the document so GetMergedXml can
 * later write over it. GetXml and its obsolete overload write the settings back in a fixed order
 * that ReadFromXml expects to read, so the two sides must change together. The nested
 * WriteToFileOptions keeps the per-type folder names in an array indexed by the numeric ObjectType
 * value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	[Serializable]
	public sealed class ScriptDatabaseInformation : IEquatable<ScriptDatabaseInformation>
	{
		/// <summary>
		/// Field initializers skip the DefaultCollation setter, so CaseSensitive starts false; this
		/// initial value contains "_CI_", which keeps the two consistent until the setter runs.
		/// </summary>
		private string m_DefaultCollation = "Latin1_General_CI_AS";
		private string m_DefaultUser = "dbo";
		private string m_DefaultSchema = "dbo";
		private SQLVersion m_SQLServerDBVersion = SQLVersion.SQL2017;
		private Version m_ServerVersionNumber;
		private string m_DefaultFilegroup = "PRIMARY";
		private ScriptEncodingType m_ScriptEncodingType = ScriptEncodingType.UTF8;
		private WriteToFileOptions m_Wtf = WriteToFileOptions.NewWriteToFileOptions();
		/// <summary>
		/// Default used until ReadFromXml finds a MaxDataFileSize element.
		/// </summary>
		private int m_MaxDataFileSize = 10485760;
		/// <summary>
		/// Order matters: Equals compares entries by position and GetMergedXml writes them in this
		/// order.
		/// </summary>
		private IList<string> m_DataFilesWritten = new List<string>();

		private const string c_DatabaseInfoFilenameOldest = "DalbeBexDatabaseInfo.xml";
		private const string c_DatabaseInfoFilenameOld = "ZalriLioDatabaseInfo.xml";
		private const string c_DatabaseInfoFilename = "ZalriLioDatabaseProperties.xml";
		/// <summary>
		/// Written as the Version attribute, though ChooseVersion keeps a higher value when one is
		/// already present.
		/// </summary>
		private const int c_CurrentInfoVersion = 2;

		internal static string ScriptDatabaseInfoFilenameOldest { get {return c_DatabaseInfoFilenameOldest;}}
		internal static string ScriptDatabaseInfoFilenameOld { get {return c_DatabaseInfoFilenameOld;}}
		internal static string ScriptDatabaseInfoFilename { get {return c_DatabaseInfoFilename;}}

		/// <summary>
		/// Neither persisted nor compared in Equals; Clone copies it.
		/// </summary>
		public bool HasChanged { get; set;}

		/// <summary>
		/// Matches sct against the enum names exactly, case included, so "UTF8" selects UTF8 but
		/// "utf8" matches nothing; a name that matches no member leaves the current encoding
		/// unchanged.
		/// </summary>
		public void SetScriptEncodingType(string sct)
		{
			foreach (ScriptEncodingType e in Enum.GetValues(typeof(ScriptEncodingType)))
			{
				if (Enum.GetName(typeof(ScriptEncodingType), e) == sct)
				{
					m_ScriptEncodingType = e;
					return;
				}
			}
		}

		public IEnumerable<string> DataFilesWritten { get { return m_DataFilesWritten; } }

		/// <summary>
		/// A name already in the list is ignored, so each file appears once, in the order it was
		/// first added.
		/// </summary>
		public void AddDataFileWritten(string fileName)
		{
			if (!m_DataFilesWritten.Contains(fileName))
			{
				m_DataFilesWritten.Add(fileName);
			}
		}

		public WriteToFileOptions DBWriteToFileOptions { get { return m_Wtf; } }
		public int MaxDataFileSize { get { return m_MaxDataFileSize; } set { m_MaxDataFileSize = value; } }

		public string GetScriptEncodingType()
		{
			return Enum.GetName(typeof(ScriptEncodingType), m_ScriptEncodingType);
		}

		public ScriptEncodingType ScriptEncodingType
		{
			get { return m_ScriptEncodingType; }
			set { m_ScriptEncodingType = value; }
		}

		public Encoding TextEncoder
		{
			get { return ScriptEncoder.GetEncoding(ScriptEncodingType); }
		}

		public string DefaultCollation
		{
			get { return m_DefaultCollation; }
			set
			{
				m_DefaultCollation = value;
				// A null collation leaves CaseSensitive as it was.
				if(m_DefaultCollation != null)
				{
					// A collation counts as case-sensitive unless its name contains "_CI_":
					// "Latin1_General_CI_AS" gives false, "Latin1_General_CS_AS" gives true.
					CaseSensitive = m_DefaultCollation.IndexOf("_CI_") < 0;
				}
			}
		}

		public bool CaseSensitive { get; private set; }

		public string DefaultOwner
		{
			[DebuggerStepThrough]
			get { return m_DefaultSchema; }
			set { m_DefaultSchema = Utils.Intern(value); }
		}

		public string DefaultUser
		{
			get { return m_DefaultUser; }
			set { m_DefaultUser = Utils.Intern(value); }
		}

		public SQLVersion SQLServerDBVersion
		{
			[DebuggerStepThrough]
			get { return m_SQLServerDBVersion; }
			set { m_SQLServerDBVersion = value; }
		}

		public Version ServerVersionNumber
		{
			get { return m_ServerVersionNumber; }
			set { m_ServerVersionNumber = value; }
		}

		public bool IsAzure { get; set; }

		public string DefaultFilegroup
		{
			get { return m_DefaultFilegroup; }
			set { m_DefaultFilegroup = Utils.Intern(value); }
		}

		/// <summary>
		/// Builds the name the table's data file would have and looks for that exact string, case
		/// included, among the recorded files; owner "dbo" and name "Orders" give
		/// "dbo.Orders_Data.sql". A null table gives false.
		/// </summary>
		public bool TableHasDataFile(Table table)
		{
			if (table == null)
				return false;
			string dataFile = table.Owner + "." + table.Name + "_Data.sql";
			return m_DataFilesWritten.Contains(dataFile);
		}

		/// <summary>
		/// Fixed folder name, neither stored nor persisted.
		/// </summary>
		public string CustomScriptFolder { get { return "Custom Scripts"; } }

		/// <summary>
		/// Starts at info version 2 with ANSI_NULLS and QUOTED_IDENTIFIER on and an empty persisted
		/// document; DefinesSetStatements stays false, so these two values are only written out
		/// once something sets it.
		/// </summary>
		[DebuggerStepThrough]
		public ScriptDatabaseInformation()
		{
			DatabaseObjectProperties = new Dictionary<string, DatabaseObjectProperty>();
			PersistedXml = new XmlDocument();
			InfoVersion = c_CurrentInfoVersion;
			AnsiNulls = true;
			QuotedIdentifier = true;
		}

		/// <summary>
		/// Copies the data file list, the property dictionary and the WriteToFileOptions into new
		/// containers and deep-imports the persisted XML, so adding to or removing from those
		/// containers on the copy leaves the original alone. DefaultCollation goes through its
		/// setter, which recomputes CaseSensitive on the copy.
		/// </summary>
		public ScriptDatabaseInformation Clone()
		{
			List<string> dataFilesWritten = new List<string>(m_DataFilesWritten.Count);
			dataFilesWritten.AddRange(m_DataFilesWritten);

			ScriptDatabaseInformation sdi = new ScriptDatabaseInformation
			{
				AnsiNulls = AnsiNulls,
				DefaultCollation = DefaultCollation,
				DefaultUser = DefaultUser,
				DefinesSetStatements = DefinesSetStatements,
				SQLServerDBVersion = SQLServerDBVersion,
				DefaultOwner = DefaultOwner,
				DefaultFilegroup = DefaultFilegroup,
				IsAzure = IsAzure,
				HasChanged = HasChanged,
				ScriptEncodingType = m_ScriptEncodingType,
				MaxDataFileSize = MaxDataFileSize,
				DatabaseObjectProperties = DatabaseObjectProperties.ToDictionary(p => p.Key, p => p.Value),
				m_Wtf = m_Wtf.Clone(),
				m_DataFilesWritten = dataFilesWritten,
				QuotedIdentifier = QuotedIdentifier,
				InfoVersion = InfoVersion
			};

			// Each top-level node is imported into the copy's own document because
			// XmlDocument.AppendChild rejects a node owned by a different document.
			foreach(XmlNode n in PersistedXml)
			{
				sdi.PersistedXml.AppendChild(sdi.PersistedXml.ImportNode(n, true));
			}

			if (ServerVersionNumber != null)
				sdi.ServerVersionNumber = ServerVersionNumber;

			return sdi;
		}

		/// <summary>
		/// Counts are compared first; with equal counts, checking that every key of other exists
		/// here with a value equal by object.Equals is enough to prove both dictionaries hold the
		/// same entries.
		/// </summary>
		public bool HasMatchingDatabaseObjectProperties(ScriptDatabaseInformation other)
		{
			IDictionary<string, DatabaseObjectProperty> otherProps = other.DatabaseObjectProperties;
			IDictionary<string, DatabaseObjectProperty> thisProps = DatabaseObjectProperties;
			if (otherProps.Count != thisProps.Count)
				return false;
			return otherProps.Keys.All(k => thisProps.ContainsKey(k) && Equals(thisProps[k], otherProps[k]));
		}

		/// <summary>
		/// Compares the persisted settings plus InfoVersion; HasChanged, DefinesSetStatements,
		/// CaseSensitive and the persisted XML are not compared. Version's != operator compares by
		/// value, with null equal only to null.
		/// </summary>
		public bool Equals(ScriptDatabaseInformation other)
		{
			if (other == null)
				return false;

			if (m_DefaultCollation != other.DefaultCollation ||
				DefaultOwner != other.DefaultOwner ||
				DefaultUser != other.DefaultUser ||
				DefaultFilegroup != other.DefaultFilegroup ||
				SQLServerDBVersion != other.SQLServerDBVersion ||
				ServerVersionNumber != other.ServerVersionNumber ||
				IsAzure != other.IsAzure ||
				m_ScriptEncodingType != other.m_ScriptEncodingType ||
				MaxDataFileSize != other.MaxDataFileSize ||
				m_DataFilesWritten.Count != other.m_DataFilesWritten.Count ||
				!m_Wtf.Equals(other.m_Wtf) ||
				!HasMatchingDatabaseObjectProperties(other) ||
				InfoVersion != other.InfoVersion ||
				AnsiNulls != other.AnsiNulls ||
				QuotedIdentifier != other.QuotedIdentifier)
				return false;

			// The counts are already known equal, so names are compared by position; the same
			// files recorded in another order make the objects unequal.
			for (int i = 0; i < m_DataFilesWritten.Count; i++)
			{
				if (m_DataFilesWritten[i] != other.m_DataFilesWritten[i])
				{
					return false;
				}
			}

			return true;
		}

		public override bool Equals(object obj)
		{
			// Null or any other type gives false.
			var other = obj as ScriptDatabaseInformation;
			return other != null && Equals(other);
		}

		public override int GetHashCode()
		{
			// Hashes a subset of the fields Equals compares, so objects that are equal always hash
			// alike.
			return m_DefaultCollation.GetHashCode() ^
					DefaultOwner.GetHashCode() ^
					DefaultUser.GetHashCode() ^
					DefaultFilegroup.GetHashCode() ^
					SQLServerDBVersion.GetHashCode() ^
					(ServerVersionNumber == null ? 0 : ServerVersionNumber.GetHashCode()) ^
					IsAzure.GetHashCode();
		}

		/// <summary>
		/// Parses a DatabaseInformation document into a new instance. Problems found while parsing
		/// are ORed into errors, keeping any flags the caller passed in. An exception of one of the
		/// caught kinds instead replaces errors with a single flag and returns a fresh default
		/// instance, discarding what was read so far.
		/// </summary>
		public static ScriptDatabaseInformation ReadFromXml(XmlDocument doc, ref FolderInformationErrors errors)
		{
			try
			{
				ScriptDatabaseInformation sdi = new ScriptDatabaseInformation
				{
					PersistedXml = doc
				};

				var rootElement = doc["DatabaseInformation"];
				if (rootElement == null)
				{
					// pre-versioned xml persistence. just get the write to file options from here.
					var wtfOld = WriteToFileOptions.FromXml(doc);
					// With neither root present, the thrown XmlException reaches the catch below
					// and yields DatabaseInformationBadFormat.
					if (wtfOld == null)
					{
						throw new XmlException();
					}
					sdi.m_Wtf = wtfOld;
					return sdi;
				}

				var infoVersionAttribute = rootElement.Attributes["Version"];
				// A missing Version attribute means version 1; non-numeric text throws
				// FormatException and fails the whole read as bad format.
				int infoVersion = 1;
				if (infoVersionAttribute != null)
				{
					infoVersion = int.Parse(infoVersionAttribute.InnerText);
				}

				sdi.InfoVersion = infoVersion;

				var defaultCollationNode = rootElement["DefaultCollation"];
				var defaultSchemaNode = rootElement["DefaultSchema"];
				var defaultUserNode = rootElement["DefaultUser"];
				var defaultFilegroupNode = rootElement["DefaultFilegroup"];
				var databaseVersionNode = rootElement["DatabaseVersion"];
				var serverVersionNode = rootElement["ServerVersion"];
				var isAzureNode = rootElement["IsAzure"];
				var scriptFileEncoding = rootElement["ScriptFileEncoding"];
				var maxDataFileSize = rootElement["MaxDataFileSize"];
				var dataFileSetNode = rootElement["DataFileSet"];
				var ansiNullsNode = rootElement["AnsiNulls"];
				var quotedIdentifierNode = rootElement["QuotedIdentifier"];

				// SET options are read only for version 2 or later; for version 1 they keep their
				// defaults of on. Any text other than "on" in some casing reads as off, so "Off"
				// and "false" both give false.
				if (infoVersion > 1)
				{
					if (ansiNullsNode != null)
					{
						sdi.AnsiNulls = ansiNullsNode.InnerText.ToLowerInvariant() == "on";
					}
					if (quotedIdentifierNode != null)
					{
						sdi.QuotedIdentifier = quotedIdentifierNode.InnerText.ToLowerInvariant() == "on";
					}
					// Either element alone marks the settings as defining SET statements, which
					// later decides whether DatabaseObjectProperties are read.
					if (ansiNullsNode != null || quotedIdentifierNode != null)
					{
						sdi.DefinesSetStatements = true;
					}
				}

				// A missing DataFileSet flags the file as partial and leaves the list empty.
				if (dataFileSetNode != null)
				{
					var countNode = dataFileSetNode["Count"];
					// Count gates the list: with Count missing or 0, no DataFile entries load even
					// if present. A positive Count only sizes the list and every DataFile child is
					// read, so Count 1 with three DataFile children loads three.
					int count = 0;
					if (countNode != null)
						count = Convert.ToInt32(countNode.InnerText);

					if (count > 0)
					{
						sdi.m_DataFilesWritten = new List<string>(count);
						foreach (XmlNode child in dataFileSetNode.ChildNodes)
						{
							if (child.Name == "DataFile")
							{
								sdi.m_DataFilesWritten.Add(child.InnerText);
							}
						}
					}
				}
				else
					errors |= FolderInformationErrors.DatabaseInformationPartialFile;

				// Starts from the default version so that a missing DatabaseVersion element still
				// passes through the range check below.
				var sv = sdi.SQLServerDBVersion;
				if (scriptFileEncoding != null)
				{
					sdi.SetScriptEncodingType(scriptFileEncoding.InnerText);
				}
				else
					errors |= FolderInformationErrors.DatabaseInformationPartialFile;

				if (maxDataFileSize != null)
				{
					// Non-numeric text throws FormatException and fails the whole read.
					sdi.MaxDataFileSize = Convert.ToInt32(maxDataFileSize.InnerText);
				}
				else
					errors |= FolderInformationErrors.DatabaseInformationPartialFile;

				// Unlike the other settings, a missing DefaultCollation is not reported as
				// partial.
				if (defaultCollationNode != null)
				{
					sdi.DefaultCollation = defaultCollationNode.InnerText;
				}
				if (defaultSchemaNode != null)
				{
					sdi.DefaultOwner = defaultSchemaNode.InnerText;
				}
				else
					errors |= FolderInformationErrors.DatabaseInformationPartialFile;

				if (defaultUserNode != null)
				{
					sdi.DefaultUser = defaultUserNode.InnerText;
				}
				else
					errors |= FolderInformationErrors.DatabaseInformationPartialFile;

				if (defaultFilegroupNode != null)
				{
					sdi.DefaultFilegroup = defaultFilegroupNode.InnerText;
				}
				else
					errors |= FolderInformationErrors.DatabaseInformationPartialFile;

				if (databaseVersionNode != null)
				{
					int sqlServerDbVersion;
					// An unparsable number gives SQLVersion.Unknown; a parsable one is cast
					// straight to the enum, so any integer reaches the range check.
					if (!Int32.TryParse(databaseVersionNode.InnerText, out sqlServerDbVersion))
					{
						errors |= FolderInformationErrors.DatabaseInformationPartialFile;
						sv = SQLVersion.Unknown;
					}
					else
						sv = (SQLVersion)sqlServerDbVersion;
				}
				else
					errors |= FolderInformationErrors.DatabaseInformationPartialFile;

				// Out-of-range versions are clamped into SQL2005 to SQL2017 and flagged, so the
				// read still succeeds with the nearest supported version.
				if (sv < SQLVersion.SQL2005)
				{
					sv = SQLVersion.SQL2005;
					errors |= FolderInformationErrors.UnsupportedSqlServerVersion;
				}
				else if (sv > SQLVersion.SQL2017)
				{
					sv = SQLVersion.SQL2017;
					errors |= FolderInformationErrors.UnsupportedSqlServerVersion;
				}

				sdi.SQLServerDBVersion = sv;

				if (serverVersionNode != null)
				{
					// Text that Version cannot parse, such as "abc" or a lone "12", flags bad
					// format here but keeps everything else that was read, unlike the outer
					// catches.
					try
					{
						sdi.ServerVersionNumber = new Version(serverVersionNode.InnerText);
					}
					catch
					{
						errors |= FolderInformationErrors.DatabaseInformationBadFormat;
					}
				}

				if (isAzureNode != null)
				{
					bool isAzure;
					// bool.TryParse accepts "True" or "false" in any casing, which covers what
					// GetMergedXml writes.
					if (bool.TryParse(isAzureNode.InnerText, out isAzure))
					{
						sdi.IsAzure = isAzure;
					}
					else
					{
						// old and incorrect approach to persisting bool values, so try this for backwards compatibility
						int number;
						// Any nonzero integer counts as true: "1" or "5" gives true, "0" gives
						// false.
						if (Int32.TryParse(isAzureNode.InnerText, out number))
						{
							sdi.IsAzure = Convert.ToBoolean(number);
						}
						else
							errors |= FolderInformationErrors.DatabaseInformationPartialFile;
					}
				}

				// Null when the element is absent; defaults are substituted below.
				WriteToFileOptions wtf = WriteToFileOptions.FromXml(rootElement);

				var doNode = rootElement["DatabaseObjectProperties"];
				// Object properties are only read when SET options were found, matching
				// GetMergedXml, which writes them only in that case; otherwise any stored ones are
				// not loaded.
				sdi.DatabaseObjectProperties = sdi.DefinesSetStatements ? DatabaseObjectProperty.FromXml(doNode) : new Dictionary<string, DatabaseObjectProperty>();
				sdi.m_Wtf = wtf ?? WriteToFileOptions.NewWriteToFileOptions();
				return sdi;
			}
			catch (XmlException)
			{
				errors = FolderInformationErrors.DatabaseInformationBadFormat;
			}
			catch (InvalidOperationException)
			{
				errors = FolderInformationErrors.DatabaseInformationBadFormat;
			}
			catch (FormatException)
			{
				errors = FolderInformationErrors.DatabaseInformationBadFormat;
			}
			catch (UnauthorizedAccessException)
			{
				errors = FolderInformationErrors.Unauthorized;
			}
			catch (NotSupportedException)
			{
				errors = FolderInformationErrors.NotSupported;
			}
			catch (FileNotFoundException)
			{
				errors = FolderInformationErrors.PathNotFound;
			}
			catch (DirectoryNotFoundException)
			{
				errors = FolderInformationErrors.PathNotFound;
			}
			catch (IOException)
			{
				errors = FolderInformationErrors.IOException;
			}

			// Reached only after a caught exception: default settings with an empty persisted
			// document.
			return new ScriptDatabaseInformation();
		}

		/// <summary>
		/// Version read from the file, or 2 for new instances; compared in Equals.
		/// </summary>
		private int InfoVersion { get; set; }
		/// <summary>
		/// The document the settings were loaded from; GetMergedXml hands it to the builder so
		/// output is written over it.
		/// </summary>
		private XmlDocument PersistedXml { get; set; }

		public bool ShouldOverrideSessionSets { get { return DefinesSetStatements; } }
		public bool DefinesSetStatements { get; set; }
		public bool QuotedIdentifier { get; set; }
		public bool AnsiNulls { get; set; }
		/// <summary>
		/// Set only by the constructor, ReadFromXml and Clone, since the setter is private.
		/// </summary>
		public IDictionary<string, DatabaseObjectProperty> DatabaseObjectProperties { get; private set; }

		[Obsolete("Replaced by public string GetXml()")]
		public void GetXml(XmlWriter xmlWriter)
		{
			var mergedXml = GetMergedXml();
			mergedXml.SaveTo(xmlWriter);
			xmlWriter.Flush();
		}

		public string GetXml()
		{
			var mergedXml = GetMergedXml();
			return mergedXml.GetXmlString();
		}

		/// <summary>
		/// Writes the settings inside DatabaseInformation in a fixed order through a builder seeded
		/// with PersistedXml, followed by the write-to-file options, the object properties and the
		/// data file list. String settings that are null get no element.
		/// </summary>
		private DataPreservingXmlStringBuilder GetMergedXml()
		{
			var xmlWriter = new DataPreservingXmlStringBuilder(PersistedXml);
			xmlWriter.WriteStartElement("DatabaseInformation");

			// update the version attribute - we could have loaded an old version, but we're writing what we have

			xmlWriter.WriteAttributeString("Version", c_CurrentInfoVersion.ToString(), ChooseVersion);

			xmlWriter.WriteStartElement("ScriptFileEncoding");
			xmlWriter.WriteValue(GetScriptEncodingType());
			xmlWriter.WriteEndElement();

			if (DefaultCollation != null)
			{
				xmlWriter.WriteStartElement("DefaultCollation");
				xmlWriter.WriteValue(DefaultCollation);
				xmlWriter.WriteEndElement();
			}

			if (DefaultOwner != null)
			{
				xmlWriter.WriteStartElement("DefaultSchema");
				xmlWriter.WriteValue(DefaultOwner);
				xmlWriter.WriteEndElement();
			}

			if (DefaultUser != null)
			{
				xmlWriter.WriteStartElement("DefaultUser");
				xmlWriter.WriteValue(DefaultUser);
				xmlWriter.WriteEndElement();
			}

			if (DefaultFilegroup != null)
			{
				xmlWriter.WriteStartElement("DefaultFilegroup");
				xmlWriter.WriteValue(DefaultFilegroup);
				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteStartElement("DatabaseVersion");
			// Written as the enum's number, which ReadFromXml parses with Int32.TryParse.
			xmlWriter.WriteValue((int)SQLServerDBVersion);
			xmlWriter.WriteEndElement();

			if (ServerVersionNumber != null)
			{
				xmlWriter.WriteStartElement("ServerVersion");
				xmlWriter.WriteValue(ServerVersionNumber.ToString());
				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteStartElement("IsAzure");
			// bool.ToString gives "True" or "False", which bool.TryParse reads back.
			xmlWriter.WriteValue(IsAzure.ToString());
			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("MaxDataFileSize");
			xmlWriter.WriteValue(MaxDataFileSize);
			xmlWriter.WriteEndElement();

			// Written only when DefinesSetStatements is set, so reading these elements sets it
			// again; "On" and "Off" match ReadFromXml's lower-cased comparison with "on".
			if (DefinesSetStatements)
			{
				xmlWriter.WriteStartElement("AnsiNulls");
				xmlWriter.WriteValue(AnsiNulls ? "On" : "Off");
				xmlWriter.WriteEndElement();

				xmlWriter.WriteStartElement("QuotedIdentifier");
				xmlWriter.WriteValue(QuotedIdentifier ? "On" : "Off");
				xmlWriter.WriteEndElement();
			}

			DBWriteToFileOptions.WriteXml(xmlWriter);

			if (DefinesSetStatements)
			{
				xmlWriter.WriteListStartElement("DatabaseObjectProperties");
				foreach (DatabaseObjectProperty dop in DatabaseObjectProperties.Values)
				{
					dop.WriteXml(xmlWriter);
				}

				xmlWriter.WriteListEndElement();
			}

			// Count goes first and must be positive for ReadFromXml to load the DataFile entries
			// that follow.
			xmlWriter.WriteListStartElement("DataFileSet");
			xmlWriter.WriteStartElement("Count");
			xmlWriter.WriteValue(DataFilesWritten.Count());
			xmlWriter.WriteEndElement();

			for (int i = 0; i < DataFilesWritten.Count(); i++)
			{
				xmlWriter.WriteStartElement("DataFile");
				xmlWriter.WriteValue(DataFilesWritten.ElementAt(i));
				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteListEndElement();

			xmlWriter.WriteEndElement();
			return xmlWriter;
		}

		private string ChooseVersion(string oldValue, string newValue)
		{
			// Parses both values as integers and keeps the larger, so an existing "3" against the
			// current "2" stays "3"; non-numeric text throws FormatException.
			var old = int.Parse(oldValue);
			var @new = int.Parse(newValue);
			return Math.Max(old, @new).ToString();
		}

		/// <summary>
		/// After clearing, TableHasDataFile returns false for every table and the next write
		/// records a Count of 0.
		/// </summary>
		public void ClearDataFiles()
		{
			m_DataFilesWritten.Clear();
		}

		/// <summary>
		/// Folder name for each object type, stored in an array indexed by the numeric ObjectType
		/// value; slots never assigned stay null.
		/// </summary>
		[Serializable]
		public class WriteToFileOptions
		{
			/// <summary>
			/// Sized 40 to hold every value PrefixedObjectTypes yields.
			/// </summary>
			private string[] m_ObjectPrefixes = new string[40];

			protected WriteToFileOptions()
			{
				m_ObjectPrefixes[0] = "";
				m_ObjectPrefixes[(int)ObjectType.UserTable] = "Tables";
				m_ObjectPrefixes[(int)ObjectType.StoredProcedure] = "Stored Procedures";
				m_ObjectPrefixes[(int)ObjectType.View] = "Views";
				m_ObjectPrefixes[(int)ObjectType.DefaultConstraint] = "Defaults";
				m_ObjectPrefixes[(int)ObjectType.FTCatalog] = "Storage\\Full Text Catalogs";
				m_ObjectPrefixes[(int)ObjectType.Function] = "Functions";
				m_ObjectPrefixes[(int)ObjectType.DatabaseRole] = "Security\\Roles";
				m_ObjectPrefixes[(int)ObjectType.Rule] = "Rules";
				m_ObjectPrefixes[(int)ObjectType.DatabaseUser] = "Security\\Users";
				m_ObjectPrefixes[(int)ObjectType.UserDataType] = "Types\\User-defined Data Types";
				// System data types, system tables and filegroups get empty names rather than
				// null.
				m_ObjectPrefixes[(int)ObjectType.SystemDataType] = "";
				m_ObjectPrefixes[(int)ObjectType.DatabaseTrigger] = "Database Triggers";
				m_ObjectPrefixes[(int)ObjectType.Assembly] = "Assemblies";
				m_ObjectPrefixes[(int)ObjectType.Synonym] = "Synonyms";
				m_ObjectPrefixes[(int)ObjectType.XmlSchemaCollection] = "Types\\XML Schema Collections";
				m_ObjectPrefixes[(int)ObjectType.MessageType] = "Service Broker\\Message Types";
				m_ObjectPrefixes[(int)ObjectType.Contract] = "Service Broker\\Contracts";
				m_ObjectPrefixes[(int)ObjectType.Queue] = "Service Broker\\Queues";
				m_ObjectPrefixes[(int)ObjectType.Service] = "Service Broker\\Services";
				m_ObjectPrefixes[(int)ObjectType.Route] = "Service Broker\\Routes";
				m_ObjectPrefixes[(int)ObjectType.EventNotification] = "Service Broker\\Event Notifications";
				m_ObjectPrefixes[(int)ObjectType.PartitionScheme] = "Storage\\Partition Schemes";
				m_ObjectPrefixes[(int)ObjectType.PartitionFunction] = "Storage\\Partition Functions";
				m_ObjectPrefixes[(int)ObjectType.SystemTable] = "";
				m_ObjectPrefixes[(int)ObjectType.Filegroup] = "";
				m_ObjectPrefixes[(int)ObjectType.Schema] = "Security\\Schemas";
				m_ObjectPrefixes[(int)ObjectType.RemoteServiceBinding] = "Service Broker\\Remote Service Bindings";
				m_ObjectPrefixes[(int)ObjectType.Certificate] = "Security\\Certificates";
				m_ObjectPrefixes[(int)ObjectType.SymmetricKey] = "Security\\Symmetric Keys";
				m_ObjectPrefixes[(int)ObjectType.AsymmetricKey] = "Security\\Asymmetric Keys";
				m_ObjectPrefixes[(int)ObjectType.FullTextStopList] = "Storage\\Full Text Stoplists";
				m_ObjectPrefixes[(int)ObjectType.TableData] = "Data";
				m_ObjectPrefixes[(int)ObjectType.ExtendedProperty] = "Extended Properties";
				m_ObjectPrefixes[(int)ObjectType.Sequence] = "Sequences";
				m_ObjectPrefixes[(int)ObjectType.SearchPropertyList] = "Search Property Lists";
				m_ObjectPrefixes[(int)ObjectType.SecurityPolicy] = "Security Policies";
			}

			/// <summary>
			/// The kinds that have a slot in the prefix array; the kinds after it (columns, indexes
			/// and such) are written inside their parents' files.
			/// </summary>
			private static IEnumerable<ObjectType> PrefixedObjectTypes
			{
				// Filtering on the array size keeps every index used by WriteXml, Clone, Equals
				// and FromXmlEx in range.
				get { return ObjectTypeHelper.ObjectTypes.Where(ot => (int)ot < 40); }
			}

			public static WriteToFileOptions NewWriteToFileOptions()
			{
				return new WriteToFileOptions();
			}

			/// <summary>
			/// The getter hands out the live array, so writes through it change these options.
			/// </summary>
			public string[] ObjectPrefixes { get { return m_ObjectPrefixes; } internal set { m_ObjectPrefixes = value; } }

			[Obsolete("Only the value of true is supported for this property.", true /* Makes usage a compiler error, rather than a warning - it's not safe to continue using it */)]
			public bool WriteDataFilesInOneDirectory
			{
				get { return true; }
				set { throw new NotSupportedException("Data files will always be written into one directory."); }
			}

			/// <summary>
			/// Builds the element with a builder that has no earlier document, then saves it
			/// through an XmlWriter on the stream; disposing the writer flushes it.
			/// </summary>
			public void WriteXml(Stream stream)
			{
				using (XmlWriter xmlWriter = XmlWriter.Create(stream))
				{
					var dataPreservingXmlStringBuilder = new DataPreservingXmlStringBuilder(null);
					WriteXml(dataPreservingXmlStringBuilder);
					dataPreservingXmlStringBuilder.SaveTo(xmlWriter);
				}
			}

			/// <summary>
			/// Writes one child per prefixed type, named by the enum's ToString, with a null slot
			/// written as empty text; the one-directory flag is always written as true.
			/// </summary>
			public void WriteXml(DataPreservingXmlStringBuilder optionXmlStringBuilder)
			{
				optionXmlStringBuilder.WriteStartElement("WriteToFileOptions");

				optionXmlStringBuilder.WriteStartElement("Prefixes");
				foreach (ObjectType ot in PrefixedObjectTypes)
				{
					optionXmlStringBuilder.WriteStartElement(ot.ToString());
					if (m_ObjectPrefixes[(int)ot] != null)
					{
						optionXmlStringBuilder.WriteValue(m_ObjectPrefixes[(int)ot]);
					}
					else
					{
						optionXmlStringBuilder.WriteValue(String.Empty);
					}
					optionXmlStringBuilder.WriteEndElement();
				}
				optionXmlStringBuilder.WriteEndElement();

				optionXmlStringBuilder.WriteStartElement("DataWriteAllFilesInOneDirectory");
				optionXmlStringBuilder.WriteValue(true);
				optionXmlStringBuilder.WriteEndElement();

				optionXmlStringBuilder.WriteEndElement();
			}

			/// <summary>
			/// The string, stream and text reader overloads all go through the XmlReader overload.
			/// </summary>
			public static WriteToFileOptions FromXml(string xml)
			{
				return FromXml(XmlReader.Create(new StringReader(xml)));
			}

			public static WriteToFileOptions FromXml(Stream xmlStream)
			{
				return FromXml(XmlReader.Create(xmlStream));
			}

			public static WriteToFileOptions FromXml(TextReader xmlText)
			{
				return FromXml(XmlReader.Create(xmlText));
			}

			/// <summary>
			/// Loads a whole document and looks for WriteToFileOptions at its top; malformed or
			/// unreadable input gives null instead of an exception.
			/// </summary>
			public static WriteToFileOptions FromXml(XmlReader reader)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(reader);
					return FromXml(doc);
				}
				catch (XmlException)
				{
				}
				catch (InvalidOperationException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
				catch (NotSupportedException)
				{
				}
				catch (FileNotFoundException)
				{
				}
				catch (DirectoryNotFoundException)
				{
				}
				catch (IOException)
				{
				}
				return null;
			}

			public static WriteToFileOptions FromXml(XmlDocument doc)
			{
				// Only the document's top-level element is checked; null when it is not
				// WriteToFileOptions.
				XmlNode rootNode = doc["WriteToFileOptions"];

				return rootNode != null ? FromXmlEx(rootNode) : null;
			}

			public static WriteToFileOptions FromXml(XmlNode doc)
			{
				// Looks for the element as a direct child of the given node, which is how
				// ReadFromXml finds it under DatabaseInformation.
				XmlNode rootNode = doc["WriteToFileOptions"];

				return rootNode != null ? FromXmlEx(rootNode) : null;
			}

			/// <summary>
			/// Starts from the constructor defaults and overwrites one slot per recognised element,
			/// so a missing Prefixes element or a missing entry keeps the default name.
			/// </summary>
			private static WriteToFileOptions FromXmlEx(XmlNode rootNode)
			{
				try
				{
					var o = new WriteToFileOptions();

					var prefixNodes = rootNode["Prefixes"];
					if (prefixNodes != null)
					{
						var typeNames = new Dictionary<string, int>();
						// Every name is read, so a type written under another of its names reads back.
						foreach (string name in Enum.GetNames(typeof(ObjectType)))
						{
							var ot = (ObjectType)Enum.Parse(typeof(ObjectType), name);
							if (PrefixedObjectTypes.Contains(ot))
								typeNames[name] = (int)ot;
						}
						foreach (XmlNode n in prefixNodes.ChildNodes)
						{
							// Only an element whose first child is text and whose local name is a
							// prefixed type is used; unknown names and elements with no text, such
							// as an empty Views element, are skipped.
							if (n.NodeType == XmlNodeType.Element && n.FirstChild != null && n.FirstChild.NodeType == XmlNodeType.Text &&
								typeNames.ContainsKey(n.LocalName))
							{
								int ot = typeNames[n.LocalName];
								string pref = n.FirstChild.Value;
								// A lone backslash is stored as an empty folder name.
								if (pref == "\\")
									pref = "";
								o.ObjectPrefixes[ot] = pref;
							}
						}
					}
					return o;
				}
				catch (XmlException)
				{
				}
				catch (InvalidOperationException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
				catch (NotSupportedException)
				{
				}
				catch (FileNotFoundException)
				{
				}
				catch (DirectoryNotFoundException)
				{
				}
				catch (IOException)
				{
				}
				return null;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			internal WriteToFileOptions Clone()
			{
				// Starts from defaults and copies each prefixed slot into the new array, so
				// changing names on the copy leaves this instance alone.
				WriteToFileOptions n = new WriteToFileOptions();
				foreach (ObjectType ot in PrefixedObjectTypes)
				{
					n.ObjectPrefixes[(int)ot] = ObjectPrefixes[(int)ot];
				}
				return n;
			}

			public override bool Equals(object obj)
			{
				if (!(obj is WriteToFileOptions))
					return false;
				WriteToFileOptions other = (WriteToFileOptions)obj;

				// Equal when every prefixed slot holds the same string by ordinal comparison, with
				// null matching only null; slots outside the prefixed types are not compared.
				return PrefixedObjectTypes.All(ot => (other.m_ObjectPrefixes[(int)ot] == m_ObjectPrefixes[(int)ot]));
			}
		}
	}
}
