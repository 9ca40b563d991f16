/*
 * Runs a read-only query against backup data. ExecuteReader parses CommandText into a Statement,
 * resolves its schema and table to an object ID, and picks an index from the statement's ORDER BY
 * columns. It then returns a data reader over that index. Subclasses supply the access check, name
 * lookup, index choice, reader creation and connection validation through the abstract members.
 * When no index matches, a reader without an index is returned only if the constructor allowed it.
 * Otherwise an error is thrown. Any exception during execution is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.BackupReader.MTFReader;
using ZalriLio.BackupReader.Parser;

namespace ZalriLio.BackupReader
{
    public abstract class BackupReaderCommandBase : IDbCommand
    {
        internal IDbConnection m_Connection;

        /// <summary>
        /// Set only by the constructor; decides whether a missing index falls back to
        /// GetDataReaderNoIndex or raises an error.
        /// </summary>
        private readonly bool m_AllowNoIndex;

        protected BackupReaderCommandBase(bool allowNoIndex)
        {
            m_AllowNoIndex = allowNoIndex;
        }
        internal abstract void CheckAccessRights();
        /// <returns>0 if no object was found with that name</returns>
        internal abstract uint GetObjectID(string schema, string table);
        /// <summary>
        /// ExecuteReader treats a null result as no matching index.
        /// </summary>
        internal abstract Index GetIndex(uint objectID, IndexKeyColumn[] keyColumns);
        internal abstract IDataReader GetDataReader(Index index, uint objectID, List<string> columns,List<string> statementColumns);

        internal abstract IDataReader GetDataReaderNoIndex(uint objectID, List<string> statementColumns);

        public BackupDataReader ExecuteReader()
        {
            CheckAccessRights();
            
            // The `as` cast gives null if the reader returned through the interface is not a
            // BackupDataReader.
            return ((IDbCommand) this).ExecuteReader() as BackupDataReader;
        }

        IDataReader IDbCommand.ExecuteReader()
        {
            CheckAccessRights();

            try
            {
                if (m_CommandType != CommandType.Text)
                    throw new ArgumentException("Only Text CommandType is supported");

                Statement statement = new Statement(CommandText);

                uint objectID = GetObjectID(statement.Schema, statement.Table);
                if (objectID == 0)
                {
                    // Builds the name for the message: schema "dbo" and table "T" give "dbo.T",
                    // while an empty schema gives just "T".
                    string table = statement.Schema;
                    if (table.Length > 0)
                        table += ".";
                    table += statement.Table;
                    throw new BackupReaderException(string.Format("No object found with name '{0}'", table));
                }

                // The ORDER BY columns become the key columns the chosen index must match.
                Index index = GetIndex(objectID, statement.OrderBys.ToArray());
                if (index == null)
                {
                    if (m_AllowNoIndex)
                        return GetDataReaderNoIndex(objectID, statement.Columns);
                    throw new BackupReaderException(string.Format(Strings.Error_NoMatchingIndex, statement.Table));
                    
                }

                // A "*" anywhere in the select list passes null as the column filter, while the
                // full column list is still passed as the second list; for example "a, *" gives
                // null and ["a", "*"].
                var columns = statement.Columns.Contains("*") ? null : statement.Columns;

                return GetDataReader(index, objectID, columns, statement.Columns);
            }
            catch (Exception e)
            {
                Logger.Default.Log(e);
                // A bare throw keeps the original exception and stack trace after logging.
                throw;
            }
        }

        public void Cancel()
        {
        }

        #region IDbCommand Members

	/// <summary>
	/// Gets and sets the text command to run against the data source.
	/// </summary>
	private string m_CommandText = "";
	public string CommandText
	{
		get {return m_CommandText;}
		set {m_CommandText = value;}
	}

	/// <summary>
	/// Gets and sets a Value indicating how the CommandText property is to be interpreted.
	/// </summary>
	private CommandType m_CommandType = CommandType.Text;
	public CommandType CommandType
	{
		get {return m_CommandType;}
		set {m_CommandType = value;}
	}

	public IDbConnection Connection
	{
		get { return m_Connection; }
		set { m_Connection = value; }
	}

	/// <summary>
	/// Through the interface, a connection is stored only if the subclass's CheckConnection accepts
	/// it; the public Connection property does not run this check.
	/// </summary>
	IDbConnection IDbCommand.Connection
	{
		get { return m_Connection; }
		set { 
			if (!CheckConnection(value)) 
				throw new ArgumentException("Wrong connection type!");

			m_Connection = value;
		}
	}

        internal abstract bool CheckConnection(IDbConnection conn);

	public void Prepare()
	{
	}

	public void Dispose()
	{
	}

	public int ExecuteNonQuery()
	{
	    throw new Exception("The method or operation is not implemented.");
	}

	public IDataReader ExecuteReader(CommandBehavior behavior)
	{
	    throw new Exception("The method or operation is not implemented.");
	}

	public object ExecuteScalar()
	{
	    throw new Exception("The method or operation is not implemented.");
	}

	public IDataParameterCollection Parameters
	{
	    get { throw new Exception("The method or operation is not implemented."); }
	}

	public IDbTransaction Transaction
	{
	    get
	    {
	        throw new Exception("The method or operation is not implemented.");
	    }
	    set
	    {
            throw new Exception("The method or operation is not implemented.");
	    }
	}

	public UpdateRowSource UpdatedRowSource
	{
	    get
	    {
	        throw new Exception("The method or operation is not implemented.");
	    }
	    set
	    {
	        throw new Exception("The method or operation is not implemented.");
	    }
	}

	public int CommandTimeout
	{
            // Always reports zero and discards any value that is set.
            get { return 0; }
            set {}
	}

	public IDbDataParameter CreateParameter()
	{
		throw new Exception("The method or operation is not implemented.");
	}

	#endregion
    }

}
