/*
 * Saves a schema-compare database model as gzip-compressed XML and loads it back into a
 * SchemaCompareDatabase. Writing goes through each object collection in a fixed order. Every item
 * goes to a per-type serializer from SerializerFactory, under a SerializerState that carries the
 * object count and object IDs, and the output ends with a dependencies section that refers to
 * objects by numeric ID. Reading decompresses the data, takes the root attributes, then streams
 * each top-level section through per-type deserializers that share a DeserializerState. After all
 * sections are read, it runs queued post-process actions, repairs constraints, triggers and
 * indexes, applies ignore rules and only then marks the database populated. Static helpers read
 * just the identifier, schema list or database version without loading the whole model, and
 * progress text is raised as status events and logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.Logging;
using StatusEventArgs=ZalriLio.Legacy.ProgressTasks.StatusEventArgs;
using Type = System.Type;
using StringCache = ZalriLio.Oracle.Utils.StringCache;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
	/// <summary>
	/// Status messages and cancellation checks go through the inherited Cancellable members
	/// OnStatus and CheckCancel. An instance keeps the schema selection used while reading, so
	/// Schemas should be set before calling Read.
	/// </summary>
	public sealed class DatabaseSerializer : Cancellable
	{
		/// <summary>
		/// Names of the schemas the caller selected. After reading, a schema from the file is
		/// marked populated only if it appears here; its flag in the file is not used.
		/// </summary>
		private List<string> m_Schemas = new List<string>();
		/// <summary>
		/// Logger shared with the other serializer classes; status text passed to StatusMessage is
		/// written here as well.
		/// </summary>
		internal static IMessageLogger Log
		{
			get { return s_Log; }
		}

		#region writing

		/// <summary>
		/// Creates or truncates the file and writes compressed XML through the stream overload. The
		/// file stream is closed when writing ends, even on failure.
		/// </summary>
		public void Write(string filename, ISchemaCompareDatabase database)
		{
			if (filename == null)
			{
				throw new ArgumentNullException("filename");
			}
			if (database == null)
			{
				throw new ArgumentNullException("database");
			}

			Log.Info("Serializing database " + database.Identifier + " to file " + filename);

			using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
			{
				Write(fs, database);
			}
		}

		/// <summary>
		/// The caller's stream stays open afterwards because the GZipStream is built with
		/// leaveOpen. CloseOutput makes disposing the XmlWriter also dispose the GZipStream, which
		/// flushes the last compressed block. Entitized newlines keep line breaks in text from
		/// being normalized when the XML is read back.
		/// </summary>
		public void Write(Stream stream, ISchemaCompareDatabase database)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if (database == null)
			{
				throw new ArgumentNullException("database");
			}
			
			Log.Info("Serializing database " + database.Identifier + " to stream");

			XmlWriterSettings settings = new XmlWriterSettings { CloseOutput = true, NewLineHandling = NewLineHandling.Entitize };
			var gzip = new GZipStream(stream, CompressionMode.Compress, true);
			using(var xw = XmlWriter.Create(gzip, settings))
			{
				xw.WriteStartDocument();
				Write(xw, database);
			}
		}

		/// <summary>
		/// Counts the objects the file is said to hold: the listed collections, each privilege
		/// inside the privilege holders, and the enabled index constraints of all tables and views.
		/// For example, two user object privilege entries with two MyPrivileges and one
		/// OthersPrivileges each add 6. The int sum is cast to uint and stored both as the
		/// objectCount root attribute and in SerializerState.
		/// </summary>
		private static uint GetTotalObjectCount(ISchemaCompareDatabase database)
		{
			var totalObjectCount = (uint)(database.Tables.Count + 
								 database.Indexes.Count +
								 database.Views.Count +
								 database.MaterializedViews.Count +
								 database.MaterializedViewLogs.Count +
								 database.Functions.Count +
								 database.Procedures.Count +
								 database.Types.Count +
								 database.Packages.Count +
								 database.PackageBodies.Count +
								 database.Sequences.Count +
								 database.Synonyms.Count +
								 database.PublicSynonyms.Count +
								 database.Triggers.Count +
								 GetNestedObjectCount(
									 database.UserObjectPrivileges,
									 (Expression<Func<IUserObjectPrivileges, IEnumerable<IObjectPrivilege>>>)(x => x.MyPrivileges),
									 (Expression<Func<IUserObjectPrivileges, IEnumerable<IObjectPrivilege>>>)(x => x.OthersPrivileges)) +
								 GetNestedObjectCount(
									 database.UserSystemPrivileges,
									 (Expression<Func<IPrivCollection<ISystemPrivilege>, IEnumerable<ISystemPrivilege>>>)(x => x.Privileges)) +
								 GetNestedObjectCount(
									 database.UserRolesPrivileges,
									 (Expression<Func<IPrivCollection<IRolePrivilege>, IEnumerable<IRolePrivilege>>>)(x => x.Privileges)) +
								 GetNestedObjectCount(
									 database.UserProgUnitPrivileges,
									 (Expression<Func<IPrivCollection<IProgUnitPrivilege>, IEnumerable<IProgUnitPrivilege>>>)(
										 x => x.Privileges)) +
								 database.QueueTables.Count +
								 database.Queues.Count +
								 database.Jobs.Count +
								 database.Schedules.Count +
								 database.Tables.Concat<IHasConstraints>(database.Views.Cast<IHasConstraints>()).Sum(o => o.IndexConstraints.Count(c => c.Enabled)));

			return totalObjectCount;
		}

		/// <summary>
		/// Builds and compiles one lambda that adds up Count() over every getter, then sums that
		/// lambda over the collection. With getters x =&gt; x.MyPrivileges and y =&gt;
		/// y.OthersPrivileges the result is x =&gt; x.MyPrivileges.Count() +
		/// x.OthersPrivileges.Count(). At least one getter is required, because getter[0] and an
		/// unseeded Aggregate both fail on an empty array.
		/// </summary>
		private static int GetNestedObjectCount<T, TResult>(IEnumerable<T> enumerable, params Expression<Func<T, IEnumerable<TResult>>>[] getter)
		{
			//First, obtain a reference to the Count<TResult> method
			var enumerableCountMethod = ((MethodCallExpression)((Expression<Func<IEnumerable<TResult>, int>>)(x => x.Count())).Body).Method;

			// Every getter body is rewritten to use the first getter's parameter. The combined
			// lambda declares only this one parameter, while each getter has its own.
			var parameter = getter[0].Parameters[0];

			var replacer = new ReplaceExpressionArgsVisitor(parameter);
			var countFunc = Expression.Lambda<Func<T, int>>(
				getter.Select(x => (Expression)Expression.Call(enumerableCountMethod, replacer.Visit(x.Body)))
						.Aggregate(Expression.Add),
				parameter);

			return enumerable.Sum(countFunc.Compile());
		}

		/// <summary>
		/// Replaces every parameter node it visits with the given expression, so getter bodies
		/// written against different parameters can be joined into one lambda.
		/// </summary>
		private class ReplaceExpressionArgsVisitor : ExpressionVisitor
		{
			private readonly Expression m_NewValue;

			public ReplaceExpressionArgsVisitor(Expression newValue)
			{
				m_NewValue = newValue;
			}

			protected override Expression VisitParameter(ParameterExpression node)
			{
				return m_NewValue;
			}
		}

		/// <summary>
		/// Writes the root element and its sections in a fixed order. Dependencies come last, so
		/// any object IDs recorded in the shared state while objects were written are already
		/// there. The root element is left open and gets closed when the caller disposes the
		/// writer.
		/// </summary>
		private void Write(XmlWriter writer, ISchemaCompareDatabase database)
		{
			SerializeMessage(StatusMessages.DatabaseInformation);

			writer.WriteStartElement("oracleCompareDatabase");

			// The same count goes into the root attribute and into the state handed to every
			// serializer.
			uint totalObjectCount = GetTotalObjectCount(database);
			SerializerState state = new SerializerState(this, database, totalObjectCount);

			WriteDatabaseAttributes(writer, database, totalObjectCount);
			WriteSchemas(writer, database.Schemas);

			// Cancellation is checked here, before any object section is written.
			CheckCancel();
			SerializeMessage(StatusMessages.TablesIndexes);
			WriteDatabaseObjects(writer, "tables", database.Tables, state);

			SerializeMessage(StatusMessages.Views);
			WriteDatabaseObjects(writer, "views", database.Views, state);

			SerializeMessage(StatusMessages.MaterializedViewsIndexes);
			WriteDatabaseObjects(writer, "mviews", database.MaterializedViews, state);

			SerializeMessage(StatusMessages.MaterializedViewLogs);
			WriteDatabaseObjects(writer, "mviewLogs", database.MaterializedViewLogs, state);

			SerializeMessage(StatusMessages.Functions);
			WriteDatabaseObjects(writer, "functions", database.Functions, state);

			SerializeMessage(StatusMessages.Procedures);
			WriteDatabaseObjects(writer, "procedures", database.Procedures, state);

			SerializeMessage(StatusMessages.Types);
			WriteDatabaseObjects(writer, "types", database.Types, state);

			SerializeMessage(StatusMessages.Packages);
			WriteDatabaseObjects(writer, "packages", database.Packages, state);

			SerializeMessage(StatusMessages.PackageBodies);
			WriteDatabaseObjects(writer, "packageBodies", database.PackageBodies, state);

			SerializeMessage(StatusMessages.Triggers);
			WriteDatabaseObjects(writer, "triggers", database.Triggers, state);

			SerializeMessage(StatusMessages.Synonyms);
			WriteDatabaseObjects(writer, "synonyms", database.Synonyms, state);

			SerializeMessage(StatusMessages.PublicSynonyms);
			WriteDatabaseObjects(writer, "publicsynonyms", database.PublicSynonyms, state);

			SerializeMessage(StatusMessages.Sequences);
			WriteDatabaseObjects(writer, "sequences", database.Sequences, state);

			SerializeMessage(StatusMessages.UserObjectPrivileges);
			WriteDatabaseObjects(writer, "userObjectPrivileges", database.UserObjectPrivileges, state);
			
			SerializeMessage(StatusMessages.UserSystemPrivileges);
			WriteDatabaseObjects(writer, "userSystemPrivileges", database.UserSystemPrivileges, state);


			SerializeMessage(StatusMessages.UserRolePrivileges);
			WriteDatabaseObjects(writer, "userRolePrivileges", database.UserRolesPrivileges, state);
			
			SerializeMessage(StatusMessages.UserProgUnitPrivileges);
			WriteDatabaseObjects(writer, "userProgUnitPrivileges", database.UserProgUnitPrivileges, state);

			SerializeMessage(StatusMessages.Clusters);
			WriteDatabaseObjects(writer, "clusters", database.Clusters, state);

			SerializeMessage(StatusMessages.QueueTables);
			WriteDatabaseObjects(writer, "queueTables", database.QueueTables, state);

			SerializeMessage(StatusMessages.Queues);
			WriteDatabaseObjects(writer, "queues", database.Queues, state);

			SerializeMessage(StatusMessages.Jobs);
			WriteDatabaseObjects(writer, "jobs", database.Jobs, state);

			SerializeMessage(StatusMessages.Schedules);
			WriteDatabaseObjects(writer, "schedules", database.Schedules, state);

			SerializeMessage(StatusMessages.Dependencies);
			WriteDependencies(writer, database.Dependencies, state);
		}

		/// <summary>
		/// Root attributes are format version 1, the identifier's own attributes, the database
		/// version as its integer value, and the object count. GetDatabaseIdentifier and Read look
		/// these names up on the root element.
		/// </summary>
		private static void WriteDatabaseAttributes(XmlWriter writer, ISchemaCompareDatabase database, uint objectCount)
		{
			writer.WriteAttributeString("version", "1");
			database.Identifier.Serialize(writer);
			writer.WriteAttributeString("dbversion", ((int)database.DatabaseVersion).ToString());
			writer.WriteAttributeString("objectCount", objectCount.ToString());
		}

		/// <summary>
		/// Writes one schema element per entry, with the schema name as its text. populated="True"
		/// appears only for true entries, and a missing attribute reads back as false.
		/// </summary>
		private static void WriteSchemas(XmlWriter writer, IEnumerable<KeyValuePair<string, bool>> schemas)
		{
			writer.WriteStartElement("schemas");
			foreach (var schema in schemas)
			{
				writer.WriteStartElement("schema");

				if (schema.Value)
				{
					writer.WriteAttributeString("populated", bool.TrueString);
				}

				writer.WriteValue(schema.Key);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Wraps a collection in an element named for its section. Reading dispatches on these
		/// names, so they must match the case labels in ReadDatabaseElement.
		/// </summary>
		private static void WriteDatabaseObjects<T>(XmlWriter writer, string nodeName, IEnumerable<T> collection, SerializerState state)
		{
			writer.WriteStartElement(nodeName);
			Write(writer, collection, state);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes an objectIds table, then dependency pairs that use numeric IDs. References
		/// already in state.ObjectIDs are left out of the table. The rest get an ID from
		/// state.GetObjectID and are listed with type, schema and name, so the reader can rebuild
		/// each ObjectReference from its ID.
		/// </summary>
		private void WriteDependencies(XmlWriter writer, IEnumerable<Dependency> deps, SerializerState state)
		{
			writer.WriteStartElement("dependencies");

			var obs =
				new Dictionary<ObjectReference, uint/*id*/>();

			foreach (Dependency dep in deps)
			{
				if (!state.ObjectIDs.ContainsKey(dep.Referencing))
					obs.Add(dep.Referencing, state.GetObjectID(dep.Referencing));

				if (!state.ObjectIDs.ContainsKey(dep.Referenced))
					obs.Add(dep.Referenced, state.GetObjectID(dep.Referenced));
			}

			writer.WriteStartElement("objectIds");

			foreach (var o in obs)
			{
				writer.WriteStartElement("id");

				writer.WriteElementString("type", o.Key.ObjectType.ToString());
				writer.WriteElementString("schema", o.Key.Schema);
				writer.WriteElementString("name", o.Key.Name);
				writer.WriteElementString("id", o.Value.ToString());

				writer.WriteEndElement();
			}

			writer.WriteEndElement();

			// This second pass over the same dependencies looks up each side by indexer, so both
			// ends must be in state.ObjectIDs by now.
			foreach (Dependency dep in deps)
			{
				uint referencing = state.ObjectIDs[dep.Referencing];
				uint referenced = state.ObjectIDs[dep.Referenced];

				writer.WriteStartElement("dependency");
				writer.WriteElementString("referencing", referencing.ToString());
				writer.WriteElementString("referenced", referenced.ToString());
				writer.WriteEndElement();

				CheckCancel();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one element per item, named from T by GetTypeName, with the content written by
		/// the serializer SerializerFactory returns for T. For ITable, each item becomes a table
		/// element.
		/// </summary>
		internal static void Write<T>(XmlWriter writer, IEnumerable<T> collection, SerializerState state)
		{
			ISerializer<T> sz = SerializerFactory.GetSerializer<T>();
			string n = GetTypeName(typeof(T));

			foreach (T item in collection)
			{
				writer.WriteStartElement(n);
				sz.WriteObject(writer, item, state);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// StatusMessages entries are format strings; {0} is filled with "Serializing" here and
		/// with "Deserializing" in DeserializeMessage.
		/// </summary>
		private void SerializeMessage(string message)
		{
			StatusMessage(string.Format(message, "Serializing"));
		}

		private static string GetTypeName(Type t)
		{
			Func<string, Type, string> removeI = (a, b) =>
			{
				StringBuilder bd = new StringBuilder(a);
				if (b.IsInterface && bd[0].Equals('I'))
				{
					bd.Remove(0, 1);
				}
				bd[0] = Char.ToLower(bd[0]);
				return bd.ToString();
			};

			string name = t.Name;
			if (t.IsGenericType)
			{
				int inx = name.IndexOf('`');
				if (inx > 0)
				{
					name = name.Remove(inx);
				}
			}

			name = removeI(name, t);

			if (t.IsGenericType)
			{
				var args = t.GetGenericArguments();

				name = name + "_" + String.Join("_", args.Select(a => removeI(a.Name, a)));
			}

			return name;
		}

		/// <summary>
		/// Returns the lower-cased ToString of a value; a null reference value throws.
		/// </summary>
		internal static string ToStringLower<T>(T value)
		{
			return value.ToString().ToLower();
		}

		/// <summary>
		/// Header without schema or object ID; objectID 0 means no objectID attribute is written.
		/// </summary>
		internal static void WriteHeaderAttributes(XmlWriter writer, string name, uint version)
		{
			WriteHeaderAttributes(writer, name, version, 0);
		}

		/// <summary>
		/// Adds the schema attribute before name and version. ReadHeaderAttributes treats schema as
		/// optional and returns null when it is absent.
		/// </summary>
		internal static void WriteHeaderAttributes(XmlWriter writer, ISchemaObject obj, uint version, uint objectID)
		{
			writer.WriteAttributeString("schema", obj.Schema);
			WriteHeaderAttributes(writer, obj.Name, version, objectID);
		}

		internal static void WriteHeaderAttributes(XmlWriter writer, IDatabaseObject obj, uint version, uint objectID)
		{
			WriteHeaderAttributes(writer, obj.Name, version, objectID);
		}

		/// <summary>
		/// The name is encoded with XmlConvert.EncodeName so characters not allowed in XML names
		/// are escaped; a space, for example, becomes _x0020_. An objectID of 0 is omitted, and the
		/// reader returns 0 when the attribute is absent.
		/// </summary>
		private static void WriteHeaderAttributes(XmlWriter writer, string name, uint version, uint objectID)
		{
			string encodedName = XmlConvert.EncodeName(name);

			writer.WriteAttributeString("name", encodedName);
			writer.WriteAttributeString("version", version.ToString());

			if (objectID > 0)
			{
				writer.WriteAttributeString("objectID", objectID.ToString());
			}
		}

		#endregion

		#region reading

		/// <summary>
		/// The setter copies the given sequence into a new list, so later changes to the caller's
		/// collection are not seen; a null value throws.
		/// </summary>
		public IEnumerable<string> Schemas
		{
			get { return m_Schemas; }
			set { m_Schemas = new List<string>(value); }
		}

		/// <summary>
		/// Opens the file read-only while letting other readers open the same file at the same
		/// time.
		/// </summary>
		private static FileStream GetReadFileStream(string filename)
		{
			return new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		public static IDatabaseIdentifier GetDatabaseIdentifier(string filename)
		{
			using (var fs = GetReadFileStream(filename))
			{
				return GetDatabaseIdentifier(fs);
			}
		}
		
		/// <summary>
		/// Only the root element is inspected; the reader stops there, so the rest of the data is
		/// not read. leaveOpen keeps the caller's stream open, while CloseInput disposes the
		/// GZipStream together with the reader.
		/// </summary>
		public static IDatabaseIdentifier GetDatabaseIdentifier(Stream s)
		{
			GZipStream gz = new GZipStream(s, CompressionMode.Decompress, true);

			XmlReaderSettings settings = new XmlReaderSettings();

			settings.CloseInput = true;

			using (XmlReader reader = XmlReader.Create(gz, settings))
			{
				return GetDatabaseIdentifier(reader);
			}
		}

		/// <summary>
		/// Picks the identifier kind from root attributes in priority order. scriptsFolder gives a
		/// scripts-folder identifier; otherwise identifier plus host gives a manual identifier, and
		/// identifier alone a TNS one. With none of these attributes an EmptyIdentifier is
		/// returned, and any failure is rethrown as a SerializationException.
		/// </summary>
		private static IDatabaseIdentifier GetDatabaseIdentifier(XmlReader reader)
		{
			try
			{
				reader.ReadToFollowing("oracleCompareDatabase");

				if (reader.MoveToAttribute("scriptsFolder"))
				{
					return new DatabaseIdentifierScriptsFolder(reader.Value, true);
				}
				else if (reader.MoveToAttribute("identifier"))
				{
					string id = reader.Value;

					if (reader.MoveToAttribute("host"))
					{
						return new DatabaseIdentifierManual(reader.Value, id, true);
					}
					else
					{
						return new DatabaseIdentifierTNS(id, true);
					}
				}

				return new EmptyIdentifier();
			}
			catch (Exception ex)
			{
				throw XmlFormatException("Error reading database identifier: " + ex.Message, ex);
			}
		}

		/// <summary>
		/// Returns only the schema names flagged populated="True" in the file; entries without the
		/// flag are skipped. Here the GZipStream owns the file stream, so disposing the reader
		/// closes the file.
		/// </summary>
		public static string[] GetSchemas(string filename)
		{
			var stream = new GZipStream(GetReadFileStream(filename), CompressionMode.Decompress);

			XmlReaderSettings settings = new XmlReaderSettings { CloseInput = true };

			using (XmlReader reader = XmlReader.Create(stream, settings))
			{
				List<string> result = new List<string>();

				try
				{
					reader.ReadToFollowing("schemas");
					reader.ReadStartElement("schemas");
					while (reader.Name == "schema")
					{
						// The attribute has to be read before ReadStartElement, which moves the
						// reader off the schema element onto its text.
						string populated = reader.GetAttribute("populated");
						reader.ReadStartElement();
						if (!string.IsNullOrEmpty(populated) && Boolean.Parse(populated))
						{
							result.Add(reader.Value);
						}
						// Read steps from the text to the end tag, and ReadEndElement consumes
						// that tag. This leaves the reader on the next schema or on the closing
						// schemas tag, which ends the loop.
						reader.Read();
						reader.ReadEndElement();
					}
				}
				catch (Exception ex)
				{
					throw XmlFormatException("Error reading schemas: " + ex.Message, ex);
				}
			
				return result.ToArray();
			}
		}

		/// <summary>
		/// Decompresses the snapshot to a temporary file and reads only the dbversion root
		/// attribute. The temporary file is deleted whether or not reading succeeds.
		/// </summary>
		public static DatabaseVersion GetDatabaseVersionFromDataSource(ISnapshotDataSource snapshot)
		{
			if (snapshot == null || snapshot.Filename == null)
			{
				throw new ArgumentNullException("snapshot");
			}

			string tempFile = DecompressToFile(snapshot.Filename);

			try
			{
				using (FileStream fileStream = GetReadFileStream(tempFile))
				{
					XmlReader reader = XmlReader.Create(fileStream);
					return ReadDatabaseVersion(reader);
				}
			}
			finally
			{
				File.Delete(tempFile);
			}
		}

		/// <summary>
		/// Reads the data twice. A first pass takes the identifier from the root element; then the
		/// position is restored and the data is decompressed again for the full load, so the stream
		/// must support seeking. The stream stays open afterwards.
		/// </summary>
		public SchemaCompareDatabase Read(Stream stream, IFilteringDataSource filteringDataSource)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			long originalPosition = stream.Position;
			IDatabaseIdentifier dbid = GetDatabaseIdentifier(stream);
			stream.Position = originalPosition;
			using (var gz = new GZipStream(stream, CompressionMode.Decompress, true))
			{
				return Read(gz, dbid, filteringDataSource);
			}
		}

		/// <summary>
		/// Creates the database with the identifier already read and fills it through the public
		/// stream overload, which expects uncompressed XML.
		/// </summary>
		private SchemaCompareDatabase Read(Stream stream, IDatabaseIdentifier dbid, IFilteringDataSource filteringDataSource)
		{
			var result = new SchemaCompareDatabase(dbid);

			Read(stream, result, filteringDataSource);

			return result;
		}

		/// <summary>
		/// Decompresses the whole file to a temporary file first and reads plain XML from it, so
		/// the stream overload sees uncompressed data. The temporary file is deleted afterwards
		/// even if reading fails.
		/// </summary>
		public void Read(string filename, SchemaCompareDatabase db, IFilteringDataSource filteringDataSource)
		{
			if (filename == null)
			{
				throw new ArgumentNullException("filename");
			}

			StatusMessage(StatusMessages.DecompressingFile);

			string tempFile = DecompressToFile(filename);

			try
			{
				using (FileStream fs = GetReadFileStream(tempFile))
				{
					Read(fs, db, filteringDataSource);
				}
			}
			finally
			{
				File.Delete(tempFile);
			}
		}

		/// <summary>
		/// Expects uncompressed XML. A database can be filled only once: Populated is set at the
		/// end of a successful read, and a later call on the same object is rejected.
		/// </summary>
		public void Read(Stream stream, SchemaCompareDatabase db, IFilteringDataSource filteringDataSource)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			if (db == null)
			{
				throw new ArgumentNullException("db", "Please provide a database object to populate");
			}

			if (db.Populated)
			{
				throw new ArgumentException("This database object is already populated", "db");
			}

			XmlReader reader = XmlReader.Create(stream);

			Read(reader, db, filteringDataSource);
		}

		/// <summary>
		/// dbversion is written as the enum's integer value, and Enum.Parse accepts that numeric
		/// string as well as a member name. A missing attribute and any parse failure both end in a
		/// SerializationException.
		/// </summary>
		private static DatabaseVersion ReadDatabaseVersion(XmlReader nav)
		{
			try
			{
				nav.ReadToFollowing("oracleCompareDatabase");


				string databaseVersion;
				var attributes = GetElementAttributes(nav);
				if (!attributes.TryGetValue("dbversion", out databaseVersion) || databaseVersion == null)
				{
					throw XmlFormatException("Expected database version to be specified but was not");
				}

				return (DatabaseVersion)Enum.Parse(typeof(DatabaseVersion), databaseVersion, true);
			}
			catch (Exception ex)
			{
				throw XmlFormatException("Error reading database version: " + ex.Message, ex);
			}
		}

		/// <summary>
		/// Fills db in a fixed sequence: root attributes, every section, the post-process actions
		/// that deserializers added to the shared list, then FixUpDatabase and the ignore rules.
		/// Populated is set only after all of these succeed. Any exception is wrapped in a
		/// SerializationException and can leave db partly filled with Populated still false.
		/// </summary>
		private void Read(XmlReader nav, SchemaCompareDatabase db, IFilteringDataSource filteringDataSource)
		{
			try
			{
				nav.ReadToFollowing("oracleCompareDatabase");

				string databaseVersion;
				string objectCount;

				var attributes = GetElementAttributes(nav);
				if (!attributes.TryGetValue("dbversion", out databaseVersion) ||
					!attributes.TryGetValue("objectCount", out objectCount))
				{
					throw XmlFormatException("Expected database version and objectCount to be specified");
				}

				db.DatabaseVersion = (DatabaseVersion)Enum.Parse(typeof(DatabaseVersion), databaseVersion, true);

				var actions = new List<IPostProcessAction>();

				var state = new DeserializerState(this, actions, uint.Parse(objectCount));

				ReadDatabaseElement(nav, db, state, filteringDataSource);
				
				// Actions run only after every section has been read, in the order they were
				// added.
				actions.ForEach(a => a.DoAction(db));

				FixUpDatabase(db);

				ApplyIgnoreRules(db, filteringDataSource);

				db.Populated = true;
			}
			catch (Exception ex)
			{
				throw XmlFormatException("Error reading database: " + ex.Message, ex);
			}
		}

		/// <summary>
		/// Runs the ignore rules, then keeps a materialized view log only if some dependency with a
		/// materialized view as its referencing object has the same name as the log. For example, a
		/// log named X stays when a dependency has a referencing materialized view named X. Only
		/// names are compared, not schemas.
		/// </summary>
		private static void ApplyIgnoreRules(SchemaCompareDatabase db, IFilteringDataSource filteringDataSource)
		{
			{
				new LaunchIgnoreRules().ApplyIgnoreRules(db, filteringDataSource);
				var materializedViewDependencies = db.Dependencies.Where(x => x.Referencing.ObjectType == ObjectType.MaterializedView);
				foreach (var dbMaterializedViewLogs in db.MaterializedViewLogs)
				{
					if (!materializedViewDependencies.Any(dependency => dependency.Referencing.Name == dbMaterializedViewLogs.Name))
						((KeyedCollection<IMaterializedViewLog>)db.MaterializedViewLogs).Remove(dbMaterializedViewLogs);
				}
			}
		}
				
		/// <summary>
		/// Decompress file to temp and return the filename
		/// </summary>
		/// 
		/// <param name="filename">
		/// A <see cref="System.String"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		private static string DecompressToFile(string filename)
		{
			string tempFile = Path.GetTempFileName();
			try
			{
				using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					using (var decomp = new GZipStream(fs, CompressionMode.Decompress))
					{
						using (FileStream tempFileStream = new FileStream(tempFile, FileMode.Create, FileAccess.Write))
						{
							byte[] buf = new byte[4096];

							int numRead;

							// Copies in 4096-byte blocks until the decompressing stream reports 0
							// bytes read, which marks the end of the data.
							while ((numRead = decomp.Read(buf, 0, buf.Length)) != 0)
							{
								tempFileStream.Write(buf, 0, numRead);
							}
						}
					}
				}
			}
			catch
			{
				// On failure the temporary file is removed before rethrowing. On success the
				// caller owns the file and deletes it, as Read and
				// GetDatabaseVersionFromDataSource do.
				File.Delete(tempFile);
				throw;
			}

			return tempFile;
		}

		/// <summary>
		/// Repairs the loaded model in passes: adds missing NOT NULL check constraints, gives such
		/// constraints their column, refreshes trigger text, and re-pairs index constraints with
		/// indexes. Only Table, Column, Trigger and IndexConstraint instances are touched.
		/// </summary>
		private static void FixUpDatabase(SchemaCompareDatabase db)
		{
			foreach (Table t in db.Tables.OfType<Table>())
			{
				foreach (Column c in t.Columns.OfType<Column>())
				{
					// A non-nullable column without a NOT NULL constraint gets an enabled,
					// validated, system-named check constraint with an empty name. Its expression
					// is the column's fully qualified name followed by IS NOT NULL.
					if (!c.Nullable && c.NotNullConstraint == null)
					{
						CheckConstraint by = new CheckConstraint(t, "")
						{
							Expression = string.Format("{0} IS NOT NULL", c.FullyQualifiedName),
							Enabled = true,
							SystemName = true,
							Deferrable = false,
							Deferred = false,
							Validated = true,
							Rely = false
						};
						by.Columns.Add(c.Name);


						c.NotNullConstraint = by;
					}
				}
			}


			// NOT NULL constraints read with an empty column list are given their column's name.
			foreach (Table t in db.Tables.OfType<Table>())
				foreach (Column c in t.Columns.OfType<Column>())
					if (c.NotNullConstraint != null && c.NotNullConstraint.Columns.Count == 0)
					{
						c.NotNullConstraint.Columns.Add(c.Name);
					}

			// Trigger text goes through FixUpTriggerSchemas. Only when the text changes is the new
			// text added to the text store and TextID pointed at it.
			foreach (Trigger t in db.Triggers.OfType<Trigger>())
			{
				string text = t.Text;
				string newText = DatabaseFactory.FixUpTriggerSchemas(t, text);
				if (text != newText)
					t.TextID = db.TextStore.AddText(newText);
			}

			// Pairs indexes with constraints in two passes. First, every index that fails
			// IsSubIndex against its own constraint is detached into a pool. Then each constraint
			// with no index, including ones that had none before, takes the first pooled index
			// that passes IsSubIndex for it, and that index leaves the pool. Indexes still pooled
			// at the end are added to db.Indexes as standalone indexes.
			List<Index> indexes = new List<Index>();

			foreach (ITable t in db.Tables)
				foreach (IndexConstraint i in t.IndexConstraints.OfType<IndexConstraint>())
					if (i.Index != null && !i.IsSubIndex(i.Index))
					{
						indexes.Add((Index)i.Index);
						i.Index = null;
					}

			foreach (ITable t in db.Tables)
				foreach (IndexConstraint ic in t.IndexConstraints.OfType<IndexConstraint>())
					if (ic.Index == null)
					{
						Index ix = indexes.FirstOrDefault(index => ic.IsSubIndex(index));
						if (ix != null)
						{
							ic.Index = ix;
							indexes.Remove(ix);
						}
					}

			//also add the indexes from the temp collection
			db.Indexes.AddRange(indexes);
		}

		/// <summary>
		/// Copies every attribute of the current element into a dictionary keyed by name; an
		/// element without attributes gives an empty dictionary. The reader is left on the last
		/// attribute, and the next Read moves past the element's start tag.
		/// </summary>
		private static Dictionary<string, string> GetElementAttributes(XmlReader nav)
		{
			var result = new Dictionary<string, string>();
			if (nav.MoveToFirstAttribute())
			{
				do
				{
					result.Add(nav.Name, nav.Value);
				} while (nav.MoveToNextAttribute());
			}
			return result;
		}

		/// <summary>
		/// Each non-empty start element under the root is handed over as a subtree reader and
		/// dispatched by name. Disposing the subtree leaves the main reader on that element's end
		/// tag, so the next Read reaches the following section. Empty or unknown sections are
		/// skipped.
		/// </summary>
		private void ReadDatabaseElement(XmlReader reader, SchemaCompareDatabase db, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			// read the oracleCompareDatabase element
			while (reader.Read())
			{
				// be careful, we are just reading the root node -
				// the nested nodes are not touched and will be loaded
				// as needed
				if (reader.IsStartElement() && !reader.IsEmptyElement)
				{
					using (XmlReader subtree = reader.ReadSubtree())
					{
						switch (reader.Name)
						{
							case "schemas":
								// The populated flags stored in the file are replaced by
								// membership in Schemas, so a schema counts as populated only if
								// the caller selected it.
								var schemaRead = ReadSchemas(subtree);
								for (int index = 0; index < schemaRead.Count; index++)
									schemaRead[index] = new KeyValuePair<string, bool>(schemaRead[index].Key, m_Schemas.Contains(schemaRead[index].Key));
								db.Schemas = schemaRead;
								break;
							
							case "tables":
								DeserializeMessage(StatusMessages.TablesIndexes);
								ReadCollection<ITable, ILiveDatabase>(subtree, "table", db, db.Tables, state, filteringDataSource);
								break;

							case "views":
								DeserializeMessage(StatusMessages.Views);
								ReadCollection<IView, ILiveDatabase>(subtree, "view", db, db.Views, state, filteringDataSource);
								break;

							case "mviews":
								DeserializeMessage(StatusMessages.MaterializedViewsIndexes);
								ReadCollection<IMaterializedView, ILiveDatabase>(subtree, "mview", db, db.MaterializedViews, state, filteringDataSource);
								break;

							case "mviewLogs":
								DeserializeMessage(StatusMessages.MaterializedViewLogs);
								ReadCollection<IMaterializedViewLog, ILiveDatabase>(subtree, "mviewLog", db, db.MaterializedViewLogs, state, filteringDataSource);
								break;

							case "functions":
								DeserializeMessage(StatusMessages.Functions);
								ReadCollection<IFunction, ILiveDatabase>(subtree, "function", db, db.Functions, state, filteringDataSource);
								break;

							case "procedures":
								DeserializeMessage(StatusMessages.Procedures);
								ReadCollection<IProcedure, ILiveDatabase>(subtree, "procedure", db, db.Procedures, state, filteringDataSource);
								break;

							case "types":
								DeserializeMessage(StatusMessages.Types);
								ReadCollection<IType, ILiveDatabase>(subtree, "type", db, db.Types, state, filteringDataSource);
								break;
							
							case "packages":
								DeserializeMessage(StatusMessages.Packages);
								ReadCollection<IPackage, ILiveDatabase>(subtree, "package", db, db.Packages, state, filteringDataSource);
								break;

							case "packageBodies":
								DeserializeMessage(StatusMessages.PackageBodies);
								ReadCollection<IPackageBody, ILiveDatabase>(subtree, "packageBodie", db, db.PackageBodies, state, filteringDataSource);
								break;

							case "triggers":
								DeserializeMessage(StatusMessages.Triggers);
								ReadCollection<ITrigger, ILiveDatabase>(subtree, "trigger", db, db.Triggers, state, filteringDataSource);
								break;

							case "synonyms":
								DeserializeMessage(StatusMessages.Synonyms);
								ReadCollection<ISynonym, ILiveDatabase>(subtree, "synonym", db, db.Synonyms, state, filteringDataSource);
								break;
								
							case "publicsynonyms":
								DeserializeMessage(StatusMessages.PublicSynonyms);
								ReadCollection<IPublicSynonym, ILiveDatabase>(subtree, "synonym", db, db.PublicSynonyms, state, filteringDataSource);
								break;

							case "sequences":
								DeserializeMessage(StatusMessages.Sequences);
								ReadCollection<ISequence, ILiveDatabase>(subtree, "sequence", db, db.Sequences, state, filteringDataSource);
								break;

							case "userObjectPrivileges":
								DeserializeMessage(StatusMessages.UserObjectPrivileges);
								ReadCollection<IUserObjectPrivileges, ILiveDatabase>(subtree, "userObjectPrivilege", db, db.UserObjectPrivileges, state, filteringDataSource);
								break;
							
							case "userSystemPrivileges":
								DeserializeMessage(StatusMessages.UserSystemPrivileges);
								// The privilege collections, clusters, queue tables and queues
								// pass null instead of the filtering source.
								ReadCollection<IPrivCollection<ISystemPrivilege>, ILiveDatabase>(subtree, "userSystemPrivileges", db, db.UserSystemPrivileges, state, null);
								break;
							
							case "userRolePrivileges":
								DeserializeMessage(StatusMessages.UserRolePrivileges);
								ReadCollection<IPrivCollection<IRolePrivilege>, ILiveDatabase>(subtree, "userRolePrivileges", db, db.UserRolesPrivileges, state, null);
								break;
							
							case "userProgUnitPrivileges":
								DeserializeMessage(StatusMessages.UserProgUnitPrivileges);
								ReadCollection<IPrivCollection<IProgUnitPrivilege>, ILiveDatabase>(subtree, "userProgUnitPrivileges", db, db.UserProgUnitPrivileges, state, null);
								break;

							case "dependencies":
								{
									DeserializeMessage(StatusMessages.Dependencies);
									db.Dependencies = new Dependencies();
									// The dependencies element is copied as text into an
									// XPathDocument so it can be navigated freely. Read moves the
									// subtree reader onto the element, ReadOuterXml takes it
									// whole, and MoveToFirstChild steps from the document root
									// onto it. Object IDs are read before the dependency list
									// because each dependency refers to them.
									subtree.Read();
									XPathNavigator nav = new XPathDocument(new StringReader(subtree.ReadOuterXml())).CreateNavigator();
									nav.MoveToFirstChild();
									ReadDependencyObjectIds(nav, state, filteringDataSource);
									ReadElementChildrenList(nav, db.Dependencies, ReadDependency, state, filteringDataSource);
									break;
								}

							case "clusters":
								DeserializeMessage(StatusMessages.Clusters);
								ReadCollection<ICluster, ILiveDatabase>(subtree, "cluster", db, db.Clusters, state, null);
								break;

							case "queueTables":
								DeserializeMessage(StatusMessages.QueueTables);
								ReadCollection<IQueueTable, ILiveDatabase>(subtree, "queueTables", db, db.QueueTables, state, null);
								break;

							case "queues":
								DeserializeMessage(StatusMessages.Queues);
								ReadCollection<IQueue, ILiveDatabase>(subtree, "queues", db, db.Queues, state, null);
								break;

							case "jobs":
								DeserializeMessage(StatusMessages.Jobs);
								ReadCollection<IJob, ILiveDatabase>(subtree, "jobs", db, db.Jobs, state, filteringDataSource);
								break;

							case "schedules":
								DeserializeMessage(StatusMessages.Schedules);
								// Schedules use SchemaCompareDatabase as the parent type, so their
								// deserializer is looked up for that parent type rather than
								// ILiveDatabase.
								ReadCollection<ISchedule, SchemaCompareDatabase>(subtree, "schedules", db, db.Schedules, state, filteringDataSource);
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects every schema element with its populated flag; a missing or blank attribute
		/// means false. The name is taken from the text node one Read past the start tag.
		/// </summary>
		private static List<KeyValuePair<string, bool>> ReadSchemas(XmlReader reader)
		{
			var schemas = new List<KeyValuePair<string, bool>>();
			while (reader.Read())
			{
				if (reader.IsStartElement() && reader.Name == "schema")
				{
					bool populated = !String.IsNullOrWhiteSpace(reader["populated"]) && Convert.ToBoolean(reader["populated"]);
					reader.Read();
					schemas.Add(new KeyValuePair<string, bool>(reader.Value, populated));
				}
			}
			return schemas;
		}

		/// <summary>
		/// The objectIds child is required. Its entries fill state.ObjectIDs, mapping each numeric
		/// ID to an ObjectReference, and the navigator then moves back to the dependencies element.
		/// </summary>
		private static void ReadDependencyObjectIds(XPathNavigator nav, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			if (!nav.MoveToChild("objectIds", String.Empty))
			{
				throw XmlFormatException("Expected to find objectIds element");
			}

			ReadElementChildrenList(nav, state.ObjectIDs, ReadDependencyObjectId, state, filteringDataSource);
			nav.MoveToParent();
		}

		/// <summary>
		/// An id element must have id, type, schema and name children, and any missing one fails
		/// the read. An ID already present fails on Dictionary.Add.
		/// </summary>
		private static void ReadDependencyObjectId(XPathNavigator nav, Dictionary<uint, ObjectReference> refs, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			const string id = "id";

			if (nav.Name != id)
			{
				throw XmlFormatException("Xml contained element with name " + nav.Name + " but expected " + id);
			}

			var h = new DependencyObjectHolder();
			ReadElementChildrenList(nav, h, ReadDepObject, state, filteringDataSource);
			if (!h.ID.HasValue || h.Type == null || h.Schema == null || h.Name == null)
			{
				throw XmlFormatException("One of id, type, schema, or name not specified for dependency object holder");
			}

			refs.Add(h.ID.Value, new ObjectReference(h.Type, h.Schema, h.Name));
		}

		private sealed class DependencyObjectHolder
		{
			public uint? ID { get; set; }
			public string Type { get; set; }
			public string Schema { get; set; }
			public string Name { get; set; }
		}

		/// <summary>
		/// Unknown child names are ignored; a non-numeric id throws from uint.Parse.
		/// </summary>
		private static void ReadDepObject(XPathNavigator nav, DependencyObjectHolder holder, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			switch (nav.Name)
			{
				case "type":
					holder.Type = nav.Value;
					break;
				case "schema":
					holder.Schema = nav.Value;
					break;
				case "name":
					holder.Name = nav.Value;
					break;
				case "id":
					holder.ID = uint.Parse(nav.Value);
					break;
			}
		}

		/// <summary>
		/// A dependency whose referencing or referenced ID has no entry in state.ObjectIDs is
		/// dropped without error; only pairs with both ends known are added.
		/// </summary>
		private static void ReadDependency(XPathNavigator nav, Dependencies deps, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			if (nav.Name == "objectIds")
			{
				/*
				 * The object id section has already been read, so we don't have to do it
				 * over again.
				 */
				return;
			}

			if (nav.Name != "dependency")
			{
				throw XmlFormatException("Xml contained element with name " + nav.Name + " but expected dependency");
			}

			var refs =
				state.ObjectIDs;


			if (!nav.MoveToChild("referencing", String.Empty))
			{
				throw XmlFormatException("Expected dependency element to contain referencing child");
			}

			if (refs.ContainsKey(uint.Parse(nav.Value)))
			{
				var r1 = refs[uint.Parse(nav.Value)];

				if (!nav.MoveToNext("referenced", String.Empty))
				{
					throw XmlFormatException("Expected to find referenced element");
				}

				uint vl = uint.Parse(nav.Value);
				if (refs.ContainsKey(vl))
				{
					var r2 = refs[vl];

					deps.Add(r1, r2);
				}
			}
		}

		/// <summary>
		/// Moves the given navigator onto the first child and then across its siblings, giving the
		/// deserializer a clone each time so it can move freely. Nothing is read when there are no
		/// children, and null results are not added.
		/// </summary>
		internal static void ReadCollection<T, TParent>(XPathNavigator n, TParent parent, IKeyedCollection<T> coll, DeserializerState state, IFilteringDataSource filteringDataSource) where T : IDatabaseObject
		{
			IDeserializer<T, TParent> deserializer = SerializerFactory.GetDeserializer<T, TParent>();

			if (!n.MoveToFirstChild())
				return;
			
			do
			{
				T item = deserializer.ReadObject(n.CreateNavigator(), parent, state, filteringDataSource);

				if (item != null)
					((KeyedCollection<T>)coll).Add(item);
			} while (n.MoveToNext());
		}

		/// <summary>
		/// One string cache shared by every ReadCollection call and the tasks it starts.
		/// </summary>
		private static readonly StringCache s_StringCache = new StringCache();

		/// <summary>
		/// Streams a section: each child element is copied out as a string with ReadOuterXml. One
		/// element is parsed and deserialized in a task while the next element is being read. The
		/// previous task is waited on before a new one starts, so at most one runs at a time and
		/// items are added one at a time, in file order.
		/// </summary>
		internal static void ReadCollection<T, TParent>(XmlReader n, string objName, TParent parent, IKeyedCollection<T> coll, DeserializerState state, IFilteringDataSource filteringDataSource) where T : IDatabaseObject
		{
			IDeserializer<T, TParent> deserializer = SerializerFactory.GetDeserializer<T, TParent>();
			// The first Read puts the subtree reader on the section element, and the second on its
			// first child.
			n.Read();
			n.Read();

			Task task = null;
			do
			{
				string xmlData = n.ReadOuterXml();
				if (task != null)
				{
					task.Wait();
					task.Dispose();
					task = null;
				}
				// ReadOuterXml returns an empty string once the reader is no longer on an element,
				// such as at the section's end tag, and that ends the loop.
				if(string.IsNullOrWhiteSpace(xmlData))
					break;

				task = Task.Factory.StartNew((o) => {
						// Each element gets its own XPathDocument, wrapped with the shared string
						// cache. MoveToFirstChild steps from the document root onto the element.
						var xpathNavigator = new StringCacheXPathNavigator(new XPathDocument(new StringReader((string)o)).CreateNavigator(), s_StringCache);
						
						xpathNavigator.MoveToFirstChild();
						T item = deserializer.ReadObject(xpathNavigator, parent, state, filteringDataSource);
						if (item != null)
							((KeyedCollection<T>)coll).Add(item);
						
						xpathNavigator = null;
				}, xmlData);
			} while (!n.EOF);
			
			if (task != null)
			{
				task.Wait();
				task.Dispose();
			}

			// Requests a full garbage collection, up to generation 2, after each section.
			GC.Collect(2);
		}

		/// <summary>
		/// Works on a fresh navigator from xpn, so the caller's position is unchanged; with no
		/// children the action is never called.
		/// </summary>
		internal static void ReadElementChildrenList<TState>(IXPathNavigable xpn, TState state, Action<XPathNavigator, TState, DeserializerState, IFilteringDataSource> action, DeserializerState serState, IFilteringDataSource filteringDataSource)
		{
			XPathNavigator n = xpn.CreateNavigator();

			if (!n.MoveToFirstChild())
				return;
			
			ReadElementList(n, state, action, serState, filteringDataSource);
		}
		/// <summary>
		/// Calls the action for n and then for each following sibling, passing a clone each time so
		/// the action's moves do not disturb the iteration.
		/// </summary>
		internal static void ReadElementList<TState>(XPathNavigator n, TState state, Action<XPathNavigator, TState, DeserializerState, IFilteringDataSource> action, DeserializerState serState, IFilteringDataSource filteringDataSource)
		{
			do
			{
				action(n.CreateNavigator(), state, serState, filteringDataSource);
			} while (n.MoveToNext());
		}

		private void DeserializeMessage(string message)
		{
			StatusMessage(string.Format(message, "Deserializing"));
		}

		/// <summary>
		/// Both overloads return a SerializationException rather than throw it, so callers write
		/// throw XmlFormatException(...). The overload with an inner exception keeps the original
		/// cause.
		/// </summary>
		internal static Exception XmlFormatException(string messageDetail)
		{
			return new SerializationException("File is not a valid snapshot file: " + messageDetail);
		}
		private static Exception XmlFormatException(string messageDetail, Exception e)
		{
			return new SerializationException("File is not a valid snapshot file " + messageDetail, e);
		}

		/// <summary>
		/// Reads one attribute from a clone of the navigator. If the attribute is absent,
		/// MoveToAttribute fails and the clone stays on the element, so Value returns the element's
		/// text instead of null.
		/// </summary>
		internal static string ReadAttribute(IXPathNavigable n, string attrName)
		{
			XPathNavigator nav = n.CreateNavigator();

			nav.MoveToAttribute(attrName, string.Empty);

			return nav.Value;
		}

		/// <summary>
		/// Overload for callers that do not need the object ID.
		/// </summary>
		internal static void ReadHeaderAttributes(XPathNavigator n, out string schema, out string name, out int version)
		{
			uint objectID;
			ReadHeaderAttributes(n, out schema, out name, out version, out objectID);
		}

		/// <summary>
		/// Reads the header written by WriteHeaderAttributes on a clone of the navigator. After
		/// each attribute found, MoveToParent returns to the element before the next lookup. schema
		/// is optional and null when absent, name and version are required, and a missing objectID
		/// gives 0.
		/// </summary>
		internal static void ReadHeaderAttributes(XPathNavigator n, out string schema, out string name, out int version, out uint objectID)
		{
			n = n.CreateNavigator();

			schema = null;

			if (n.MoveToAttribute("schema", String.Empty))
			{
				schema = n.Value;
				n.MoveToParent();
			}

			if (!n.MoveToAttribute("name", String.Empty))
			{
				throw XmlFormatException("Expected header to contain name attribute");
			}

			// DecodeName undoes EncodeName, so _x0020_ becomes a space again.
			name = XmlConvert.DecodeName(n.Value);
			n.MoveToParent();
			if (!n.MoveToAttribute("version", String.Empty))
			{
				throw XmlFormatException("Expected header to contain version attribute");
			}


			// ValueAsInt throws if version is not an integer.
			version = n.ValueAsInt;
			n.MoveToParent();
			if (!n.MoveToAttribute("objectID", String.Empty))
				objectID = 0;
			else
				objectID = uint.Parse(n.Value);
		}
		#endregion

		/// <summary>
		/// Raises a status event with the text and writes the same text to the log.
		/// </summary>
		private void StatusMessage(string message)
		{
			OnStatus(new StatusEventArgs(message));
			s_Log.Info(message);
		}

		/// <summary>
		/// The progress percentage goes only to the status event, not to the log.
		/// </summary>
		internal void StatusMessage(int percent)
		{
			OnStatus(new StatusEventArgs(percent));
		}

		/// <summary>
		/// Logger shared by all instances and exposed to other serializer classes through Log.
		/// </summary>
		private static readonly IMessageLogger s_Log = LogManager.GetLogger("DBSerializer");
	}
}
