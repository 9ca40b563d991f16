/*
 * Produces readers for Oracle tables on top of the generic query-building factory. A table
 * reporting no data gets an EmptyTableReader without touching the database. Otherwise the base
 * class applies this class's session changes, builds and runs the SELECT, and the reader is
 * wrapped so values come back as comparable objects whenever comparison settings are given. Oracle
 * errors from running the query are turned into messages about the WHERE clause or an unsupported
 * datatype. EmptyTableReader reports no rows, zero fields and an empty enumeration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Devart.Data.Oracle;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// This class is usesed to get a OracleDataReader for a table from the database.
	/// </summary>
	public class OracleDbDataReaderFactory : DbDataReaderFactory
	{
		// Oracle SQL Compilation Error Code for Missing column name or number in above query.
		private const int c_MissingExpressionCode = 936;

		// Oracle RunTime Error Code for Invalid relational operator Error.
		private const int c_InvalidRelationalOperatorCode = 920;

		// The save point should succeed if table has only BLOB column(s) since custom export SPs are not created for it.
		private const int c_UnsupportedType = 3115;

		/// <summary>
		/// Passes the adapter to the base class, which keeps it in DbConnection;
		/// AlterSessionSettings issues session commands through it, and Dispose disposes it.
		/// </summary>
		public OracleDbDataReaderFactory( IDatabaseAdapter dbConnection )
			: base(dbConnection) {}

		/// <summary>
		/// Returns a DBDataReader give a table name and list of columns to select.
		/// </summary>
		/// <param name="table">Table for which the reader is to be generated.</param>
		/// <param name="columns">List of columns to select.</param>
		/// <param name="dataReaderType">Type of the reader.</param>
		/// <param name="comparisonSettings">The comparison settings</param>
		/// <param name="indexColumns">Index columns on which the order by is to be performed.</param>
		/// <param name="extraColumns">List of extra columns to be selected.</param>
		/// <param name="whereClause">The filter clause to be used</param>
		/// <returns>DBDataReader</returns>
		public override DbDataReader CreateDataReader( IHasConstraints table,
		                                               IList<string> columns,
		                                               out DataReaderType dataReaderType,
		                                               IComparisonOptions comparisonSettings = null,
		                                               IList<string> indexColumns = null,
		                                               IList<string> extraColumns = null,
		                                               string whereClause = null )
		{
			try
			{
				// A table without data returns before any SQL is built, so session settings are
				// not applied and the column list, filter and ordering are ignored; the reader
				// type is still reported as Live.
				if (!table.HasData)
				{
					dataReaderType = DataReaderType.Live;
					return new EmptyTableReader();
				}

				// The base call alters the session, assembles SELECT columns FROM table with an
				// optional WHERE and ORDER BY, and executes it. Any execution failure is wrapped
				// in an Exception whose InnerException is the provider error examined below.
				DbDataReader odr = base.CreateDataReader(table, columns, out dataReaderType, comparisonSettings, indexColumns, extraColumns, whereClause);
				// Without comparison settings the raw provider reader is returned, so callers
				// receive provider values rather than the comparable wrappers.
				return comparisonSettings != null
				       	? new OracleDbDataReaderWrapper(odr, comparisonSettings)
				       	: odr;
			}
			catch ( Exception ex )
			{
				// Only failures whose direct inner exception is an OracleException are translated.
				// The outer message carrying the statement text is then replaced by the mapped
				// message.
				var oracleEx = ex.InnerException as OracleException;
				if ( oracleEx != null )
				{
					if (oracleEx.Code == c_MissingExpressionCode || oracleEx.Code == c_InvalidRelationalOperatorCode)
					{
						// The filter text travels in the message and again in a
						// WhereClauseException set as the inner exception, for callers that test
						// the inner type.
						throw new Exception("The WHERE clause '" + whereClause + "' is not well formed.", new WhereClauseException(whereClause));
					}
					if (oracleEx.Code == c_UnsupportedType)
					{
						throw new Exception("The datatype is not supported.");
					}
					// Other Oracle errors rethrow the provider exception itself, with a new stack
					// trace starting here.
					throw ex.InnerException;
				}
				// Anything else propagates unchanged, including the ArgumentNullException the base
				// raises for a null column list; a null table fails earlier, on table.HasData.
				throw;
			}
		}

		/// <summary>
		/// Alter the settings for the session.
		/// </summary>
		protected override void AlterSessionSettings()
		{
			// The sort and time-zone session changes run on every reader creation, before the
			// SELECT executes, so they apply to the ORDER BY and to the values read.
			Common.DatabaseConnection.SetNlsSortToBinary(DbConnection);
			Common.DatabaseConnection.SetDbTimeZone(DbConnection);
		}
	}

	/// <summary>
	/// An empty DbReader.  Reading yields no rows; most other members throw NotImplementedExceptions.
	/// </summary>
	public class EmptyTableReader : DbDataReader
	{
		public override void Close()
		{
		}

		public override DataTable GetSchemaTable()
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetSchemaTable");
		}

		public override bool NextResult()
		{
			return false;
		}

		/// <summary>
		/// Read always returns false, so a reading loop sees zero rows and never reaches the
		/// per-column getters, which throw.
		/// </summary>
		public override bool Read()
		{
			return false;
		}

		public override int Depth
		{
			get { throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.Depth"); }
		}

		public override bool IsClosed
		{
			get { throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.IsClosed"); }
		}

		public override int RecordsAffected
		{
			get { throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.RecordsAffected"); }
		}

		public override bool GetBoolean( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetBoolean");
		}

		public override byte GetByte( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetByte");
		}

		public override long GetBytes( int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetBytes");
		}

		public override char GetChar( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetChar");
		}

		public override long GetChars( int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetChars");
		}

		public override Guid GetGuid( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetGuid");
		}

		public override short GetInt16( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetInt16");
		}

		public override int GetInt32( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetInt32");
		}

		public override long GetInt64( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetInt64");
		}

		public override DateTime GetDateTime( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetDateTime");
		}

		public override string GetString( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetString");
		}

		public override object GetValue( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetValue");
		}

		public override int GetValues( object[] values )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetValues");
		}

		public override bool IsDBNull( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.IsDBNull");
		}

		/// <summary>
		/// Only Close, Read, NextResult, FieldCount and enumeration are usable; HasRows, IsClosed
		/// and every getter throw NotImplementedException.
		/// </summary>
		public override int FieldCount
		{
			get { return 0; }
		}

		public override object this[int ordinal]
		{
			get { throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader[int]"); }
		}

		public override object this[string name]
		{
			get { throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader[int]"); }
		}

		public override bool HasRows
		{
			get { throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.HasRows"); }
		}

		public override decimal GetDecimal( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetDecimal");
		}

		public override double GetDouble( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetDouble");
		}

		public override float GetFloat( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetFloat");
		}

		public override string GetName( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetName");
		}

		public override int GetOrdinal( string name )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetOrdinal");
		}

		public override string GetDataTypeName( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetDataTypeName");
		}

		public override Type GetFieldType( int ordinal )
		{
			throw new NotImplementedException("OracleDBDataReaderFactory.EmptyTableReader.GetFieldType");
		}

		/// <summary>
		/// The iterator yields nothing, so a foreach over the reader ends at once.
		/// </summary>
		public override System.Collections.IEnumerator GetEnumerator()
		{
			yield break;
		}
	}
}
