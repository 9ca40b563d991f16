/*
 * Converts table columns to and from XML. WriteObject writes a version-2 header and then one child
 * element per column property. It hands the datatype to private helpers, and hands nested check
 * constraints and identity sequences to serializers from SerializerFactory. ReadObject reads the
 * header, creates a Column under the given table and walks each child element through
 * ProcessColumnElement, which sets the matching property. The datatype subtree is skipped during
 * that walk and read afterwards: its "type" element decides whether a DatatypeBuilder or a
 * PLSQLDatatypePopulationHelper collects the remaining datatype elements.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using NestedTable = ZalriLio.Oracle.Common.Datatypes.NestedTable;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
	[Serializer(typeof(IColumn))]
	[Deserializer(typeof(IColumn), typeof(TableObject))]
	internal sealed class ColumnSerializer : ISerializer<IColumn>, IDeserializer<IColumn, TableObject>
	{
		#region ISerializer<IColumn> members

		public void WriteObject(XmlWriter writer, IColumn obj, SerializerState state)
		{
			// ReadObject reads the columnid element only when the header version is 2 or higher,
			// so the version written here controls whether the column id survives a round trip.
			DatabaseSerializer.WriteHeaderAttributes(writer, obj.Name, 2);

			writer.WriteElementString("columnid", obj.ColumnID.ToString());
			// Booleans are lowercased because ValueAsBoolean on the read side parses XML Schema
			// booleans, which accept "true" and "false" but not the "True" and "False" that
			// bool.ToString returns.
			writer.WriteElementString("nullable", obj.Nullable.ToString().ToLower());
			XmlUtils.WriteString(writer, "comment", obj.Comment);
			writer.WriteElementString("hidden", obj.Hidden.ToString().ToLower());
			writer.WriteElementString("userGenerated", obj.UserGenerated.ToString().ToLower());
			writer.WriteElementString("defaultOnNull", obj.DefaultOnNull.ToString().ToLower());
			// Optional strings are left out when null, so on read the matching property is never
			// assigned and keeps whatever value the Column constructor gave it.
			if (obj.EvaluateUsing != null)
			{
				writer.WriteElementString("evaluateUsing", obj.EvaluateUsing);
			}
			if (obj.UnusableBefore != null)
			{
				writer.WriteElementString("unusableBefore", obj.UnusableBefore);
			}
			if (obj.UnusableBeginningWith != null)
			{
				writer.WriteElementString("unusableBeginningWith", obj.UnusableBeginningWith);
			}
			if (obj.Datatype != null)
			{
				writer.WriteStartElement("datatype");
				WriteDatatype(writer, obj.Datatype, state);
				writer.WriteEndElement();
			}
			writer.WriteElementString("virtual", obj.Virtual.ToString().ToLower());
			if (obj.Expression != null)
			{
				XmlUtils.WriteString(writer, "expression", obj.Expression);
			}
			if (obj.NotNullConstraint != null)
			{
				writer.WriteStartElement("notNullConstraint");
				// The nested serializer writes inside the notNullConstraint wrapper. On read,
				// ProcessColumnElement hands that wrapper node to the check-constraint
				// deserializer.
				SerializerFactory.GetSerializer<ICheckConstraint>().WriteObject(writer, obj.NotNullConstraint, state);
				writer.WriteEndElement();
			}
			writer.WriteElementString("identityAlways", obj.IdentityAlways.ToString().ToLower());
			writer.WriteElementString("identityDefault", obj.IdentityDefault.ToString().ToLower());
			writer.WriteElementString("identityDefaultOnNull", obj.IdentityDefaultOnNull.ToString().ToLower());
			if (obj.IdentitySequence != null)
			{
				writer.WriteStartElement("identitySequence");
				SerializerFactory.GetSerializer<ISequence>().WriteObject(writer, obj.IdentitySequence, state);
				writer.WriteEndElement();
			}
			writer.WriteElementString("encrypt", obj.Encrypt.ToString().ToLower());
			writer.WriteElementString("salt", obj.Salt.ToString().ToLower());
			if (obj.EncryptAlgorithm != null)
			{
				XmlUtils.WriteString(writer, "encryptAlgorithm", obj.EncryptAlgorithm);
			}
			if (obj.IntegrityAlgorithm != null)
			{
				XmlUtils.WriteString(writer, "integrityAlgorithm", obj.IntegrityAlgorithm);
			}
			writer.WriteElementString("inMemoryDefault", obj.InMemoryDefault.ToString().ToLower());
			writer.WriteElementString("inMemory", obj.InMemory.ToString().ToLower());
			// Written as the lowercased enum text; ProcessColumnElement converts it back with
			// InMemoryMemCompress.Parse.
			writer.WriteElementString("inMemoryMemCompress", obj.InMemoryMemCompress.ToString().ToLower());
			if (obj.Collation != null)
			{
				XmlUtils.WriteString(writer, "collation", obj.Collation);
			}
		}

		/// <summary>
		/// Writes the type name and length, which every datatype has. Any OracleType other than
		/// Other is treated as a SQL type. Other must be an ObjectDatatype, otherwise the cast
		/// throws InvalidCastException.
		/// </summary>
		private static void WriteDatatype(XmlWriter writer, Datatype type, SerializerState state)
		{
			writer.WriteElementString("type", type.OracleType.ToString().ToLower());
			writer.WriteElementString("length", type.Length.ToString());
			if (type.OracleType != OracleType.Other)
			{
				WriteSQLDatatype(writer, type);
				return;
			}
			WritePLSQLDatatype(writer, (ObjectDatatype)type, state);
		}

		private static void WriteSQLDatatype(XmlWriter writer, Datatype type)
		{

			int? precision, scale;
			// Precision and scale come back null when the type does not use them, and null values
			// produce no element.
			GetSqlDtOpts(type, out precision, out scale);
			if (precision != null)
			{
				writer.WriteElementString("precision", precision.Value.ToString());
			}
			if (scale != null)
			{
				writer.WriteElementString("scale", scale.Value.ToString());
			}
			// Only character types write lengthInChars, which ProcessSQLDatatypeElement passes to
			// SetLengthInChars.
			Character charType = type as Character;
			if (charType != null)
			{
				writer.WriteElementString("lengthInChars", charType.CharLength.ToString().ToLower());
			}
		}

		/// <summary>
		/// Chooses precision and scale by runtime subclass; the first match of Number, Float,
		/// Timestamp, Interval wins. For example, a Timestamp sets only scale, so precision stays
		/// null and only a scale element is written. A type matching none of these leaves both
		/// values null.
		/// </summary>
		private static void GetSqlDtOpts(Datatype type, out int? precision, out int? scale)
		{
			scale = (precision = null);
			Number nType = type as Number;
			Float fType = type as Float;
			Timestamp tsType = type as Timestamp;
			Interval ivlType = type as Interval;
			if (nType != null)
			{
				precision = nType.Precision;
				scale = nType.Scale;
				return;
			}
			if (fType != null)
			{
				precision = fType.Precision;
				return;
			}
			if (tsType != null)
			{
				scale = tsType.Scale;
				return;
			}
			if (ivlType != null)
			{
				precision = ivlType.Precision;
				scale = ivlType.Scale;
			}
		}

		/// <summary>
		/// The objType text written here ("plsql", "nestedtable" or "varray") is what
		/// GetCollectionType parses back on read. A varray gets only the three shared elements. A
		/// nested table adds its table name, when that name is set, and its returnAsLocator flag.
		/// </summary>
		private static void WritePLSQLDatatype(XmlWriter writer, ObjectDatatype type, SerializerState state)
		{
			PLSQLType plsql = type as PLSQLType;
			NestedTable nestedTable = type as NestedTable;
			Varray varray = type as Varray;
			string objType;
			if (plsql != null)
			{
				objType = "plsql";
			}
			else if (nestedTable != null)
			{
				objType = "nestedtable";
			}
			else
			{
				if (varray == null)
				{
					// Throws ArgumentException for any ObjectDatatype subclass other than these
					// three, before anything about the type has been written.
					throw new ArgumentException("Unknown object datatype subclass: " + type.GetType().FullName, nameof(type));
				}
				objType = "varray";
			}
			writer.WriteElementString("objType", objType);
			writer.WriteElementString("typeSchema", type.TypeSchema);
			writer.WriteElementString("typeName", type.TypeName);
			if (plsql != null)
			{
				writer.WriteElementString("ref", plsql.Ref.ToString().ToLower());
				return;
			}
			if (nestedTable != null)
			{
				if (nestedTable.NestedTableName != null)
				{
					writer.WriteElementString("nestedTable", nestedTable.NestedTableName);
				}
				writer.WriteElementString("returnAsLocator", nestedTable.ReturnAsLocator.ToString().ToLower());
			}
		}

		#endregion ISerializer members

		#region IDeserializer<IColumn> Members

		public IColumn ReadObject(XPathNavigator n, TableObject parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			string name;
			string oldName;
			int version;
			DatabaseSerializer.ReadHeaderAttributes(n, out name, out oldName, out version);

			// Stays -1 for version-1 documents, which have no columnid element.
			int columnId = -1;
			if (version >= 2)
			{
				columnId = n.SelectSingleNode("columnid").ValueAsInt;
			}
			Column column = new Column(parent, oldName, columnId);
			// A new flag object is created for each call, so the userGenerated check below looks
			// only at this column's elements.
			ColumnDeserializationState colState = new ColumnDeserializationState();
			DatabaseSerializer.ReadElementChildrenList(n, column,
				ProcessColumnElement(colState), state, filteringDataSource);

			// When no userGenerated element was seen, the value is derived from Hidden. For
			// example, hidden=true gives UserGenerated=false. This has to run after the element
			// walk so that Hidden already holds the value read from the XML.
			if (!colState.UserGeneratedRead)
			{
				column.UserGenerated = !column.Hidden;
			}

			// Read only after the element walk, because ProcessColumnElement ignores the datatype
			// element.
			XPathNavigator dtNav = n.SelectSingleNode("datatype/type");
			if (dtNav != null)
			{
				// Any exception while building the datatype, such as an unknown type name or a
				// missing objType, typeSchema or typeName element, is swallowed. The column is
				// then returned with Datatype unassigned.
				try
				{
					// ignoreCase is true, so the lowercase names written by WriteDatatype parse
					// back to OracleType values.
					OracleType type = (OracleType)Enum.Parse(typeof(OracleType), dtNav.Value, true);
					Datatype datatype;
					if (type == OracleType.Other)
					{
						// Element is an object datatype
						ObjectCollectionType objType =
							GetCollectionType(n.SelectSingleNode("datatype/objType").Value);
						string schema = n.SelectSingleNode("datatype/typeSchema").Value;
						string typeName = n.SelectSingleNode("datatype/typeName").Value;
						PLSQLDatatypePopulationHelper helper =
							new PLSQLDatatypePopulationHelper(schema, typeName, objType);
						DatabaseSerializer.ReadElementList(
							dtNav.CreateNavigator(),
							helper,
							ProcessPLSQLDatatypeElement, state, filteringDataSource);
						datatype = helper.GetDatatype();
					}
					else
					{
						DatatypeBuilder builder = new DatatypeBuilder(type);
						DatabaseSerializer.ReadElementList(
							dtNav.CreateNavigator(),
							builder,
							ProcessSQLDatatypeElement, state, filteringDataSource);
						datatype = builder.GetDatatype();
					}
					column.Datatype = datatype;
				}
				catch
				{
					// Cannot read type - just ignore it
				}
			}

			return column;
		}

		#endregion IDeserializer<IColumn> Members

		#region Deserializer helpers

		/// <summary>
		/// Adapts the five-argument handler to the four-argument delegate that
		/// ReadElementChildrenList expects. It captures the per-call state so the handler can
		/// record that userGenerated was read.
		/// </summary>
		private static Action<XPathNavigator, Column, DeserializerState, IFilteringDataSource> ProcessColumnElement(ColumnDeserializationState columnState)
		{
			return (n, c, state, f) => ProcessColumnElement(n, c, state, columnState, f);
		}

		/// <summary>
		/// Element names not listed below fall through without effect, so unexpected tags do not
		/// fail the read.
		/// </summary>
		private static void ProcessColumnElement(XPathNavigator n, Column c, DeserializerState state, ColumnDeserializationState colState, IFilteringDataSource filteringDataSource)
		{
			switch (n.Name)
			{
				case "hidden":
					c.Hidden = n.ValueAsBoolean;
					break;
				case "userGenerated":
					c.UserGenerated = n.ValueAsBoolean;
					colState.UserGeneratedRead = true;
					break;
				case "nullable":
					c.Nullable = n.ValueAsBoolean;
					break;
				case "comment":
					c.Comment = XmlUtils.ReadString(n);
					break;
				case "evaluateUsing":
					c.EvaluateUsing = XmlUtils.ReadString(n);
					break;
				case "defaultOnNull":
					c.DefaultOnNull = n.ValueAsBoolean;
					break;
				case "unusableBefore":
					c.UnusableBefore = XmlUtils.ReadString(n);
					break;
				case "unusableBeginningWith":
					c.UnusableBeginningWith = XmlUtils.ReadString(n);
					break;
				case "datatype":
					break;
				case "virtual":
					c.Virtual = n.ValueAsBoolean;
					break;
				case "expression":
					c.Expression = XmlUtils.ReadString(n);
					break;
				case "notNullConstraint":
					// The constraint deserializer receives the column's parent cast to
					// IHasConstraints. The identity sequence below receives the database of the
					// parent cast to Table. Both casts depend on the parent that was passed to
					// ReadObject.
					c.NotNullConstraint = SerializerFactory.GetDeserializer<ICheckConstraint, IHasConstraints>().ReadObject(n, (IHasConstraints)c.Parent, state, filteringDataSource);
					break;
				case "identityAlways":
					c.IdentityAlways = n.ValueAsBoolean;
					break;
				case "identityDefault":
					c.IdentityDefault = n.ValueAsBoolean;
					break;
				case "identityDefaultOnNull":
					c.IdentityDefaultOnNull = n.ValueAsBoolean;
					break;
				case "identitySequence":
					c.IdentitySequence = SerializerFactory.GetDeserializer<ISequence, ILiveDatabase>().ReadObject(n, ((Table)c.Parent).Database, state, filteringDataSource);
					break;
				case "encrypt":
					c.Encrypt = n.ValueAsBoolean;
					break;
				case "salt":
					c.Salt = n.ValueAsBoolean;
					break;
				case "encryptAlgorithm":
					c.EncryptAlgorithm = XmlUtils.ReadString(n);
					break;
				case "integrityAlgorithm":
					c.IntegrityAlgorithm = XmlUtils.ReadString(n);
					break;
				case "inMemoryDefault":
					c.InMemoryDefault = n.ValueAsBoolean;
					break;
				case "inMemory":
					c.InMemory = n.ValueAsBoolean;
					break;
				case "inMemoryMemCompress":
					// Reverses the lowercased enum text written by WriteObject.
					c.InMemoryMemCompress = Interfaces.Enums.InMemoryMemCompress.Parse(XmlUtils.ReadString(n));
					break;
				case "collation":
					c.Collation = XmlUtils.ReadString(n);
					break;
			}
		}

		/// <summary>
		/// Sends SQL datatype options to the builder that was created from the already-parsed
		/// OracleType. Any element without a case here is ignored.
		/// </summary>
		private static void ProcessSQLDatatypeElement(XPathNavigator n, DatatypeBuilder dtb, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			switch (n.Name)
			{
				case "type":
					// Already read
					break;

				case "length":
					dtb.SetDataLength(n.ValueAsInt);
					break;
				case "precision":
					dtb.SetPrecision(n.ValueAsInt);
					break;
				case "scale":
					dtb.SetScale(n.ValueAsInt);
					break;
				case "lengthInChars":
					dtb.SetLengthInChars(n.ValueAsBoolean);
					break;
			}
		}

		private static void ProcessPLSQLDatatypeElement(XPathNavigator n, PLSQLDatatypePopulationHelper helper, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			switch (n.Name)
			{
				case "objType":
				case "typeSchema":
				case "typeName":
					// Handled before
					break;
				case "ref":
					helper.SetRef(n.ValueAsBoolean);
					break;
				case "nestedTable":
					helper.SetNestedTable(n.Value);
					break;
				case "returnAsLocator":
					helper.SetTableReturnAsLocator(n.ValueAsBoolean);
					break;
				case "length":
					helper.SetDataLength(n.ValueAsInt);
					break;
			}
		}

		/// <summary>
		/// Turns the objType text from WritePLSQLDatatype into an ObjectCollectionType. The boolean
		/// returned by TryParseEnumValue is not consulted.
		/// </summary>
		private static ObjectCollectionType GetCollectionType(string name)
		{
			ObjectCollectionType result;
			EnumUtils.TryParseEnumValue(name, out result);
			return result;
		}

		/// <summary>
		/// Wraps a DatatypeBuilder created for an object type. Only the setters that object
		/// datatypes use are exposed to ProcessPLSQLDatatypeElement.
		/// </summary>
		private sealed class PLSQLDatatypePopulationHelper
		{
			private readonly DatatypeBuilder m_Builder;

			public PLSQLDatatypePopulationHelper(string schema, string name, ObjectCollectionType objType)
			{
				m_Builder = new DatatypeBuilder(schema, name, objType);
			}

			public Datatype GetDatatype()
			{
				return m_Builder.GetDatatype();
			}

			public void SetRef(bool value)
			{
				m_Builder.SetRef(value);
			}

			public void SetTableReturnAsLocator(bool value)
			{
				m_Builder.SetTableReturnAsLocator(value);
			}

			public void SetNestedTable(string tableName)
			{
				m_Builder.SetNestedTable(tableName);
			}

			public void SetDataLength(int value)
			{
				m_Builder.SetDataLength(value);
			}
		}
		/// <summary>
		/// Per-read flag recording whether a userGenerated element was present, so ReadObject knows
		/// whether to derive the value from Hidden.
		/// </summary>
		private class ColumnDeserializationState
		{
			public ColumnDeserializationState()
			{
				UserGeneratedRead = false;
			}

			public bool UserGeneratedRead { get; set; }
		}

		#endregion Deserializer helpers
	}
}
