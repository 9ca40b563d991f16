/*
 * Reads the rows of one side of a table mapping through a single SELECT that Open builds, for
 * row-by-row comparison. Open handles the key mappings first and then the other included mappings.
 * It turns each mapping into a FieldPair and its select-list text via FieldNameToSql, builds an
 * ORDER BY from the keys and runs the command. Failures are kept in LastException rather than
 * thrown. Read advances the data reader, and CurrentRow converts the current record through
 * TableReaderHelper using the type data gathered in Open. CancelOperation stops a running command
 * and makes the next CurrentRow throw.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader;

namespace ZalriLio.SQLDataCompare.Engine
{
	using DBSqlType = ZalriLio.DalbeBex.Engine.SqlType;

	[EditorBrowsable(EditorBrowsableState.Never)]
	sealed class SqlTableReader : SQLProvider.ITableReader, ICancellable
	{
		/// <summary>
		/// Set only when Open's query ran. Read and CurrentRow use it, and Close disposes and
		/// clears it.
		/// </summary>
		private DCDataReader m_Reader;
		/// <summary>
		/// Every selected field pair, in select order with the keys first. Its ordinal count sizes
		/// each row array.
		/// </summary>
		private readonly FieldPairs m_AllPairs = new FieldPairs();
		/// <summary>
		/// Only the key pairs, the subset of m_AllPairs that feeds the ORDER BY.
		/// </summary>
		private readonly FieldPairs m_MatchingFields = new FieldPairs();
		private readonly TableMapping m_TableMapping;
		private readonly SQLVersion m_Version;
		private TableReaderHelper.TypeData m_TypeData;
		private IDbCommand m_Command;
		/// <summary>
		/// When true the reader queries the mapping's Obj2 and uses each pair's second-side names,
		/// types and where clause; otherwise it uses the first side.
		/// </summary>
		private readonly bool m_RunonTwo;
		private readonly IDbConnection m_Connection;
		/// <summary>
		/// Holds any exception thrown while Open built or ran the query; Open itself does not
		/// rethrow.
		/// </summary>
		private Exception m_LastException;
		private readonly ComparisonOptions m_ComparisonOptions;
		private readonly bool m_BinaryNewDataTypes;
		/// <summary>
		/// Set by CancelOperation and checked each time CurrentRow is read.
		/// </summary>
		private bool m_Cancel;
		/// <summary>
		/// Keeps SetCulture from resetting the thread culture on every row.
		/// </summary>
		private bool m_CultureSet;

		/// <summary>
		/// Holds nothing to release; the data reader is freed by Close instead.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Has the EventHandler shape so cancellation can be wired to an event; both arguments are
		/// ignored.
		/// </summary>
		internal void DoCancel(object sender, EventArgs e)
		{
			CancelOperation();
		}

		/// <summary>
		/// Cancels the query if a command has been created, then flags the reader so the next
		/// CurrentRow throws OperationCanceledException.
		/// </summary>
		public void CancelOperation()
		{
			if (m_Command != null)
			{
				m_Command.Cancel();
			}
			m_Cancel = true;
		}

		public StatusEventHandler Status { get; set; }

		internal SqlTableReader(SQLVersion version, bool binaryNewDataTypes, IDbConnection connection, TableMapping mapping, ComparisonOptions options, bool runOnTwo)
		{
			m_Version = version;
			m_BinaryNewDataTypes = binaryNewDataTypes;
			m_Connection = connection;
			m_TableMapping = mapping;
			m_RunonTwo = runOnTwo;
			m_ComparisonOptions = options;
		}

	    /// <summary>
	    /// This is a prefix test, so any suffixed form of a listed name counts; for example
	    /// "Korean_100_CI_AS" matches "Korean_100". A true result makes FieldNameToSql wrap the
	    /// column in a convert to Latin1_General_BIN.
	    /// </summary>
	    private static bool UnsupportedCollation(string collation)
	    {
	        // The following is a list of Colations that is supported in SQL2016 and not lower, when querying a
	        // SQL2008 or SQL2005 database comparing SQL will throw an error, the user then cannot compare data in this table.
	        // So we need to work via this by checking the Collation and converting it to a different collation that'll work in SQL2000/5/8.
	        // Note that this trick is used to get around binary sorting which is not supported by the comparisons
            return collation.StartsWith("Indic_General_100")
                  || collation.StartsWith("Azeri_Latin_100")
                  || collation.StartsWith("Kazakh_100")
                  || collation.StartsWith("Uzbek_Latin_100")
                  || collation.StartsWith("Tatar_100")
                  || collation.StartsWith("Macedonian_FYROM_100")
                  || collation.StartsWith("Syriac_100")
                  || collation.StartsWith("Divehi_100")
                  || collation.StartsWith("Azeri_Cyrillic_100")
                  || collation.StartsWith("Chinese_Hong_Kong_Stroke_100")
                  || collation.StartsWith("Mohawk_100")
                  || collation.StartsWith("Korean_100")
                  || collation.StartsWith("Chinese_Traditional_Stroke_Count_100")
                  || collation.StartsWith("Chinese_Traditional_Bopomofo_100")
                  || collation.StartsWith("Chinese_Simplified_Pinyin_100")
                  || collation.StartsWith("Chinese_Simplified_Stroke_Order_100")
                  || collation.StartsWith("Chinese_Traditional_Pinyin_100")
                  || collation.StartsWith("Chinese_Traditional_Stroke_Order_100")
                  || collation.StartsWith("Danish_Greenlandic_100")
                  || collation.StartsWith("Japanese_XJIS_100")
                  || collation.StartsWith("Japanese_Bushu_Kakusu_100")
                  || collation.StartsWith("Norwegian_100")
                  || collation.StartsWith("Romansh_100")
                  || collation.StartsWith("Serbian_Latin_100")
                  || collation.StartsWith("Serbian_Cyrillic_100")
                  || collation.StartsWith("Bosnian_Latin_100")
                  || collation.StartsWith("Bosnian_Cyrillic_100")
                  || collation.StartsWith("Urdu_100")
                  || collation.StartsWith("Persian_100")
                  || collation.StartsWith("Mapudungan_100")
                  || collation.StartsWith("Upper_Sorbian_100")
                  || collation.StartsWith("Bashkir_100")
                  || collation.StartsWith("Maltese_100")
                  || collation.StartsWith("Sami_Norway_100")
                  || collation.StartsWith("Sami_Sweden_Finland_100")
                  || collation.StartsWith("Turkmen_100")
                  || collation.StartsWith("Bengali_100")
                  || collation.StartsWith("Assamese_100")
                  || collation.StartsWith("Pashto_100")
                  || collation.StartsWith("Tibetan_100")
                  || collation.StartsWith("Welsh_100")
                  || collation.StartsWith("Khmer_100")
                  || collation.StartsWith("Lao_100")
                  || collation.StartsWith("Frisian_100")
                  || collation.StartsWith("Tamazight_100")
                  || collation.StartsWith("Nepali_100")
                  || collation.StartsWith("Azeri_Latin_100")
                  || collation.StartsWith("Azeri_Cyrillic_100")
                  || collation.StartsWith("Breton_100")
                  || collation.StartsWith("Corsican_100")
                  || collation.StartsWith("Dari_100")
                  || collation.StartsWith("Maori_100")
                  || collation.StartsWith("Uighur_100")
                  || collation.StartsWith("Yakut_100");
	    }


        /// <summary>
        /// Returns the select-list text for one field on the side being read. On a backup
        /// connection this is always the plain escaped name. Some types expand to several columns.
        /// A CLR type gives the value plus its string form. A variant gives the value plus five
        /// sql_variant_property columns, and from SQL 2008 onward one more varbinary cast.
        /// </summary>
        private string FieldNameToSql(FieldPair fieldPair, bool onTwo, bool backupConnection)
		{
			string name = fieldPair.EscapedFieldName(onTwo);
            // There are a couple of data types where we don't cast them properly - hence we get more comparisons than 
            // the original data.  Uniqueidentifiers and bits have been confirmed ok so far.  Identity columns are not ok.
			if (!backupConnection)
			{
				switch (fieldPair.SqlType(onTwo))
				{
					case DBSqlType.NChar:
					case DBSqlType.NVarchar:
					case DBSqlType.NText:
						{
							string collation;
							int definedSize;
							if (!onTwo)
							{
								collation = fieldPair.Field1.Field.Collation;
								definedSize = fieldPair.Field1.Field.DefinedSize;
							}
							else
							{
								collation = fieldPair.Field2.Field.Collation;
								definedSize = fieldPair.Field2.Field.DefinedSize;
							}
							// Check collation and perform conversion via Latin1_General_BIN
							if (UnsupportedCollation(collation))
							{
								switch (fieldPair.SqlType(onTwo))
								{
									case DBSqlType.NVarchar:
										// A definedSize of zero or below is written as max. For
										// example, size 50 gives convert(nvarchar(50),name)
										// COLLATE Latin1_General_BIN, and size -1 gives
										// nvarchar(max).
										return "convert(nvarchar(" + (definedSize <= 0 ? "max" : definedSize.ToString()) + ")," + name + ") COLLATE Latin1_General_BIN ";
									case DBSqlType.NText:
										return "convert(ntext," + name + ") COLLATE Latin1_General_BIN ";
									case DBSqlType.NChar:
										// Fixed-length char types use definedSize directly, with
										// no max fallback.
										return "convert(nchar(" + definedSize + ")," + name + ") COLLATE Latin1_General_BIN ";
								}
							}

							// Unicode columns whose collation is not on the list are selected
							// unchanged.
							return name;
						}
					case DBSqlType.Char:
					case DBSqlType.Varchar:
					case DBSqlType.Text:
						{
							string collation;
							int definedSize;
							if (!onTwo)
							{
								collation = fieldPair.Field1.Field.Collation;
								definedSize = fieldPair.Field1.Field.DefinedSize;
							}
							else
							{
								collation = fieldPair.Field2.Field.Collation;
								definedSize = fieldPair.Field2.Field.DefinedSize;
							}
							// Non-unicode collations on the list above are converted to a
							// binary collation.
							if (UnsupportedCollation(collation))
							{
								switch (fieldPair.SqlType(onTwo))
								{
									case DBSqlType.Varchar:
										return "convert(varchar(" + (definedSize <= 0 ? "max" : definedSize.ToString()) + ")," + name + ") COLLATE Latin1_General_BIN ";
									case DBSqlType.Text:
										return "convert(text," + name + ") COLLATE Latin1_General_BIN ";
									case DBSqlType.Char:
										return "convert(char(" + definedSize + ")," + name + ") COLLATE Latin1_General_BIN ";
								}
							}

							// Non-Unicode columns whose collation is not on the list are selected
							// unchanged.
							return name;
						}
					case DBSqlType.ClrType:
						// This gives two columns, the raw value and its string form. The string is
						// null when the value is null, so ToString is never called on a null
						// instance.
						return name + ", case when " + name + " is null then null else " + name + ".ToString() end";
					case DBSqlType.Variant:
						string res = name + ", sql_variant_property(" + name + ",'BaseType'), sql_variant_property(" + name + ",'Precision'), sql_variant_property(" + name + ",'Scale'), isnull(sql_variant_property(" + name + ",'Collation'),''), sql_variant_property(" + name + ",'MaxLength')";
						// In SQL Server 2008 we have a problem where old style binary fields don't return their data as regular varbinary.
						// We'll try casting to get around this issue.
						if (m_Version >= SQLVersion.SQL2008)
						{
							res += ",CAST(" + name + " AS varbinary(MAX))";
						}
						return res;
					// CR 17095, CR 21109
					// we need to make sure that we have a constant length when we have unicode data
					// because DataCompare code path does not create a unicode comparer for variable length types
					case DBSqlType.Xml:
						// Xml is read as nvarchar(max), so the reader receives Unicode text rather
						// than an xml value.
						return "convert(nvarchar(max)," + name + ",1)";
                    case DBSqlType.Image:
					case DBSqlType.Varbinary:
						// Image and varbinary are both read as varbinary(max), so they come back
						// as the same binary type.
						return "cast (" + name + " as varbinary(max))";
					default:
						return name;
				}
			}

			return name;
		}

		/// <summary>
		/// Builds and runs the query, and must run before Read or CurrentRow. Select items are
		/// numbered in the order they are appended, and that number becomes each FieldPair's field
		/// number. Any exception, including those thrown here for an unknown type or an empty
		/// column list, ends up in LastException and leaves m_Reader null.
		/// </summary>
		public void Open()
		{
			// iterate thru the field mappings, select the appropriate destTable field names from the table reference and
			// add them as a column part of the sql command:
			StringBuilder selectPart = new StringBuilder();
			// Backup connections get no casts or collation converts, and no WITH (NOLOCK) hint.
			bool backupConnection = m_Connection is IBackupConnection;
			try
			{
				int fieldcount = 0;
				bool first = true;

				// Key columns come first, and they are the only pairs marked as matching (the true
				// argument).
				foreach (FieldMapping entry in m_TableMapping.MatchingMappings.Where(m => m.FieldsAreNotNull()))
				{
					if (!first)
					{
						selectPart.Append(", ");
					}
					else
					{
						first = false;
					}

					FieldPair fieldPair = new FieldPair(entry.Obj1, entry.Obj2, fieldcount, fieldcount, true, fieldcount);
					m_AllPairs.Add(fieldPair);
					m_MatchingFields.Add(fieldPair);
					selectPart.Append(FieldNameToSql(fieldPair, m_RunonTwo, backupConnection));
					fieldcount++;
				}
				// This second pass adds included non-key fields. A field absent on the side being
				// read becomes a typed NULL placeholder, and any other field becomes a real column
				// unless it is already a key.
				foreach (FieldMapping entry in m_TableMapping.FieldMappings)
				{
					if (entry.Include)
					{
						// One and two can't be missing
						bool fieldMissingForOne = (!m_RunonTwo && entry.Obj1 == null);
						bool fieldMissingForTwo = (m_RunonTwo && entry.Obj2 == null);

						if (fieldMissingForOne || fieldMissingForTwo)
						{
							Aver.False(fieldMissingForOne && fieldMissingForTwo, "The field can't be missing on both one and two");
							// The type comes from the field on the other side, since this side has
							// no field. Both halves of the pair point at that one field.
							IndexField field = fieldMissingForTwo ? entry.Obj1 : entry.Obj2;
							Aver.NotNull(field, "Must have found field");
							if (!first)
							{
								selectPart.Append(", ");
							}
							else
							{
								first = false;
							}
							FieldPair fieldPair = new FieldPair(field, field, fieldcount, fieldcount, false, fieldcount);
							m_AllPairs.Add(fieldPair);
							// .NET Wants to work out the type for the column as part of the FBCursor::DescribeColumn
							// method.  As we don't select from these columns, use this trick to inform .NET of the type upon
							// creating the column, thus avoiding the method to flounder with an invalid column index.
							selectPart.Append("CAST(NULL AS ");
							// A user-defined type is cast to its base type, looked up by schema
							// and name in the field's database.
							if (field.Field.SqlType != DBSqlType.Other)
							{
								selectPart.Append(field.Field.TypeName);
							}
							else
							{
								UserDefinedType udt = field.Database.UserDefinedTypes[field.Field.TypeSchemaName, field.Field.TypeName];
								if (udt == null)
								{
									throw new SqlProviderException(string.Format(CultureInfo.InvariantCulture, "Unknown new type - {0}.{1}", field.Field.TypeSchemaName, field.Field.TypeName));
								}
								selectPart.Append(udt.BaseTypeName);
							}
							selectPart.Append(")");
							fieldcount++;
						}
						else
						{
							// Skips fields already selected as keys in the first loop, judged by
							// fully qualified name on the side being read.
							if ((m_RunonTwo && !m_TableMapping.IsMatching(entry.Obj2.FullyQualifiedName, true)) || (!m_RunonTwo && !m_TableMapping.IsMatching(entry.Obj1.FullyQualifiedName, false)))
							{
								if (!first)
								{
									selectPart.Append(", ");
								}
								else
								{
									first = false;
								}

								FieldPair fieldPair = new FieldPair(entry.Obj1, entry.Obj2, fieldcount, fieldcount, false, fieldcount);
								m_AllPairs.Add(fieldPair);
								selectPart.Append(FieldNameToSql(fieldPair, m_RunonTwo, backupConnection));
								fieldcount++;
							}
						}
					}
				}

				// Thrown inside the try, so it reaches callers through LastException rather than
				// as an exception.
				if (fieldcount == 0)
				{
					throw new ComparisonSessionException(string.Format(CultureInfo.InvariantCulture, "No columns to select on the table {0}.",
					    m_RunonTwo ? m_TableMapping.Obj2.FullyQualifiedName : m_TableMapping.Obj1.FullyQualifiedName));
				}

				// Built after every pair is known. The ORDER BY loop below reads its type names by
				// field number, and CurrentRow passes it to ProcessRowData.
				m_TypeData = TableReaderHelper.GetTypeInfo(m_AllPairs, m_RunonTwo);

				StringBuilder sortPart = new StringBuilder();
				bool sortpartadded = false;
				// Only key columns are sorted on, each with its own direction.
				if (m_MatchingFields.Count > 0)
				{
					sortPart.Append("ORDER BY ");

					first = true;
					foreach (FieldPair fieldPair in m_MatchingFields)
					{
						DBSqlType sqlType = fieldPair.SqlType(m_RunonTwo);

                        // Skip spatial type columns in clause ORDER BY
					    if (sqlType == DBSqlType.ClrType)
					    {
                            // geography and geometry columns are left out of the ORDER BY. If
                            // every key is spatial, sortpartadded stays false and the partial
                            // "ORDER BY " text is never appended.
                            bool isGeography = (m_TypeData.typeNames[fieldPair.FieldNumber] == "geography");
                            bool isGeometry = (m_TypeData.typeNames[fieldPair.FieldNumber] == "geometry");
					        if (isGeography || isGeometry)
					        {
					            continue;
					        }
					    }


						if (!first)
						{
							sortPart.Append(", ");
						}
						else
						{
							first = false;
						}

						sortPart.Append(fieldPair.EscapedFieldName(m_RunonTwo));
						// With ForceBinaryCollation only char, nchar, varchar and nvarchar get a
						// binary sort; text and ntext keys get no collation here.
						if ((m_ComparisonOptions & ComparisonOptions.ForceBinaryCollation) != 0)
						{
							sqlType = fieldPair.SqlType(m_RunonTwo);
							switch (sqlType)
							{
								case DBSqlType.Char:
								case DBSqlType.NChar:
								case DBSqlType.Varchar:
								case DBSqlType.NVarchar:
									sortPart.Append(" COLLATE Latin1_General_BIN");
									break;
							}
						}
						// Follows each key field's Descending flag on the side being read.
						sortPart.Append(fieldPair.Field(m_RunonTwo).Descending ? " DESC" : "");

						sortpartadded = true;
					}
				}

				// construct SQL command string
				StringBuilder sqlsb = new StringBuilder();
				sqlsb.Append("SELECT ");
				sqlsb.Append(selectPart);
				// The resulting shape is SELECT cols, a CRLF, FROM table WITH (NOLOCK), then an
				// optional CRLF WHERE clause and a space-separated ORDER BY.
				sqlsb.Append("\r\nFROM ");
				if (m_RunonTwo)
				{
					sqlsb.Append(m_TableMapping.Obj2.FullyQualifiedName);
					if (!backupConnection)
					{
						sqlsb.Append(" WITH (NOLOCK) ");
					}
					// The user clause is trimmed. One that already starts with "where" in any case
					// is appended as is, and anything else gets WHERE in front; for example "id >
					// 5" becomes WHERE id > 5. A blank or whitespace-only clause adds nothing.
					if (!String.IsNullOrEmpty(m_TableMapping.Where.Clause2) && (m_TableMapping.Where.Clause2.Trim().Length > 0))
					{
						string clause2 = m_TableMapping.Where.Clause2.Trim();
						if (clause2.StartsWith("where", StringComparison.InvariantCultureIgnoreCase))
						{
							sqlsb.Append("\r\n");
							sqlsb.Append(clause2);
						}
						else
						{
							sqlsb.Append("\r\nWHERE ");
							sqlsb.Append(clause2);
						}
					}
				}
				else
				{
					// Same build for the first side, using Obj1 and Clause1.
					sqlsb.Append(m_TableMapping.Obj1.FullyQualifiedName);
					if (!backupConnection)
					{
						sqlsb.Append(" WITH (NOLOCK) ");
					}
					if (!String.IsNullOrEmpty(m_TableMapping.Where.Clause1) && (m_TableMapping.Where.Clause1.Trim().Length > 0))
					{
						string clause1 = m_TableMapping.Where.Clause1.Trim();
						if (clause1.StartsWith("where", StringComparison.InvariantCultureIgnoreCase))
						{
							sqlsb.Append("\r\n");
							sqlsb.Append(clause1);
						}
						else
						{
							sqlsb.Append("\r\nWHERE ");
							sqlsb.Append(clause1);
						}
					}
				}

				if (sortpartadded)
				{
					sqlsb.Append(" " + sortPart);
				}

				// IDbCommand.CommandTimeout counts seconds, so 6000 means one hundred minutes.
				m_Command = m_Connection.CreateCommand();
				m_Command.CommandText = sqlsb.ToString();
                // set the DataReader timeout to 100 minutes to allow for very large tables
                m_Command.CommandTimeout = 6000;
				// The query runs here. m_Command stays set, so LastCommand can report the text and
				// CancelOperation can cancel it.
				m_Reader = new DCDataReader(m_Command.ExecuteReader());
			}
			catch (Exception e)
			{
				m_LastException = e;
			}
		}

		/// <summary>
		/// Empty until Open has created the command; after that it is the query text, even if
		/// executing the query failed.
		/// </summary>
		public string LastCommand
		{
			get
			{
				return m_Command == null ? "" : m_Command.CommandText;
			}
		}

		public Exception LastException
		{
			get { return m_LastException; }
		}

		/// <summary>
		/// Can be called more than once or after a failed Open, because m_Reader is checked and
		/// then cleared.
		/// </summary>
		public void Close()
		{
			if (m_Reader != null)
			{
				m_Reader.Dispose();
			}

			m_Reader = null;
		}

		/// <summary>
		/// Always true for this reader.
		/// </summary>
		public bool HasBackingStore
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Requires a successful Open; after Close or a failed Open, m_Reader is null.
		/// </summary>
		public bool Read()
		{
			return m_Reader.Read();
		}

		/// <summary>
		/// Each access builds a new array sized by the pairs' ordinal count and fills it from the
		/// current record. A pending cancel throws before any work is done.
		/// </summary>
		public object[] CurrentRow
		{
			get
			{
				if (m_Cancel)
				{
					throw new OperationCanceledException();
				}

				SetCulture();

				object[] res = new object[m_AllPairs.OrdinalCount];
				TableReaderHelper.ProcessRowData(m_Reader, m_TypeData, m_ComparisonOptions, m_Version, m_BinaryNewDataTypes, m_AllPairs, m_RunonTwo, res);

				return res;
			}
		}

		/// <summary>
		/// Switches the calling thread to the invariant culture on first use, and the change stays
		/// on that thread after reading ends.
		/// </summary>
		private void SetCulture()
		{
			if (!m_CultureSet)
			{
				Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
				m_CultureSet = true;
			}
		}

		public FieldPairs AllPairs
		{
			get { return m_AllPairs; }
		}

		/// <summary>
		/// Key pairs only, in select order; a subset of AllPairs.
		/// </summary>
		public FieldPairs MatchingFields
		{
			get { return m_MatchingFields; }
		}

		public TableMapping TableMapping
		{
			get { return m_TableMapping; }
		}
	}
}
