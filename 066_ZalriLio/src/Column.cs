using System;
using System.Data;
using System.Collections;
using System.Text;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Scripting;
using SysDebug = System.Diagnostics.Debug;

namespace ZalriLio.LogRescue.Scripting
{
/// <summary>
/// Column definition built from a field of a log entry.
/// </summary>
internal partial class Column : ColumnBase, IColumn
{
    private TableScript _parent;
    private LogEntrySummary.Field _schemaRow;


    public Column(
        TableScript owner,
        LogEntrySummary.Field field
    )
    {
        _parent = owner;
        _schemaRow = field;
    }

    /// <summary>
    /// Definition of the table that owns this column
    /// </summary>
    public TableScript Table
    {
        get { return _parent; }
    }

    public string FullColumnName
    {
        get
        {
            return "[" + SqlValueHelper
                .EscapeTSQLIdentifierProblematicCharacters(_schemaRow.Name) + "]";
        }
    }
    /// <summary>
    /// Return true iff this column may have a null value on a per-row
    /// basis.
    /// </summary>
    public bool AllowNulls
    {
        get { return _schemaRow.Unknown; }
    }

    /// <summary>
    /// Column is a LOB
    /// </summary>
    public bool IsLob
    {
        get { return _schemaRow.IsLOB; }
    }

    /// <summary>
    /// Actual length (in bytes/characters) of the given LOB column
    /// </summary>
    /// <param name="useNewValue">Whether to query the old or new value</param>
    /// <returns>number of bytes/characters required to store the complete LOB value</returns>
    /// <exception cref="InvalidLobColumnException">Column is not a LOB (thrown if <c>IsLob</c> returns <c>false</c>)</exception>
    public int GetLobLength(bool useNewValue)
    {
        if (!IsLob)
            throw new InvalidLobColumnException(this);

        object colObj = useNewValue ? _schemaRow.NewValue : _schemaRow.OldValue;
        if (colObj == null)
        {
            return 0;
        }

        if (colObj is byte[])
            return (colObj as byte[]).Length;
        if (colObj is string)
            return (colObj as string).Length;
        else
            return (int)(colObj as LOBExtract).Length;
    }

    /// <summary>
    /// Image column test.
    /// </summary>
    /// <returns><code>true</code> if the column has type "image". <br/>
    /// Otherwise <code>false</code>.</returns>
    public bool IsImage
    {
        get { return _schemaRow.BaseDataType == SqlDataTypeExtract.BaseSqlDataTypes.Image; }
    }

    /// <summary>
    /// Identity column test.
    /// </summary>
    public bool IsIdentity
    {
        get { return _schemaRow.IsIdentity == true; }
    }

    /// <summary>
    /// Column does not have type "timestamp".
    /// </summary>
    public bool IsNotTimestamp
    {
        get { return _schemaRow.BaseDataType != SqlDataTypeExtract.BaseSqlDataTypes.Timestamp; }
    }

    /// <summary>
    /// Base data type of the column.
    /// </summary>
    public SqlDataTypeExtract.BaseSqlDataTypes BaseDataType
    {
        get { return _schemaRow.BaseDataType; }
    }

    /// <summary>
    /// Column is a user-defined type?
    /// </summary>
    public bool IsUdt => _schemaRow.IsUdt;

    /// <summary>
    /// Returns true if this string column has a Unicode data type.
    /// </summary>
    public bool IsUnicode => _schemaRow.IsUnicode;

    public bool IsDifferent
    {
        get { return !_schemaRow.Same; }
    }

    /// <summary>
    /// The log entry field this column was built from.
    /// </summary>
    public LogEntrySummary.Field LogEntryField
    {
        get { return _schemaRow; }
    }

    public override bool Equals(object obj)
    {
        Column other = obj as Column;
        if (null == other)
            return false;

        return _schemaRow.BaseDataType == other._schemaRow.BaseDataType
            && _schemaRow.IsClustering == other._schemaRow.IsClustering
            && _schemaRow.IsIdentity == other._schemaRow.IsIdentity
            && _schemaRow.IsUnicode == other._schemaRow.IsUnicode
            && _schemaRow.IsUniqueButNotPrimaryKey == other._schemaRow.IsUniqueButNotPrimaryKey
            && _schemaRow.Name == other._schemaRow.Name
            && _schemaRow.PrimaryKeyColumn == other._schemaRow.PrimaryKeyColumn
            && _schemaRow.SqlType == other._schemaRow.SqlType;
    }

    public override int GetHashCode()
    {
        return FullColumnName.GetHashCode();
    }

    public static bool operator ==(Column left, Column right)
    {
        object leftObj = left;
        object rightObj = right;
        return leftObj == rightObj || leftObj != null && left.Equals(right);
    }

    public static bool operator !=(Column left, Column right)
    {
        return !(left == right);
    }

    internal string GetDefinitionSQL(IWarningSink warn, IErrorHandlerProvider err, bool forceSubType)
    {
        var sb = new StringBuilder();

        sb.Append(FullColumnName);
        sb.Append(" ");

        if (forceSubType == true)
            sb.Append(SqlValueHelper.GetBaseDataTypeString(_schemaRow));
        else
        {
            string sqlType = _schemaRow.SqlType;
            sb.Append(sqlType ?? SqlValueHelper.GetBaseDataTypeString(_schemaRow));
        }

        sb.Append(" ");

        if (_schemaRow.IsIdentity)
        {
            sb.Append("identity ");
            if (forceSubType == false)
                warn.Warning(this.Table.QualifiedTableName, string.Format(Messages.GetString("WARN_IDENTITY"), this.FullColumnName),
                    WarningSeverity.Medium);
        }

        if (_schemaRow.IsIdentity || _schemaRow.PrimaryKeyColumn)
        {
            sb.Append("NOT NULL");
        }
        else
        {
            if (forceSubType == false)
                warn.Warning(this.Table.QualifiedTableName, 
                    string.Format(Messages.GetString("WARN_ALLOWSNULLS"), _schemaRow.Name, this.Table.QualifiedTableName),
                    WarningSeverity.Low
                    );
            sb.Append("NULL");
        }
        return sb.ToString();
    }

    //generates a warning based on this column's type, if it's necessary
    private void GenerateTypeWarning(IWarningSink warn)
    {
        if (_schemaRow.IsUdt == false)
            return;

        warn.Warning(this.Table.QualifiedTableName, string.Format(Messages.GetString("WARN_USERDEFINEDTYPES"),
                   _schemaRow.SqlType, this.FullColumnName, this.Table.QualifiedTableName), WarningSeverity.Low);
    }

    /// <summary>
    /// Return a list of SQL statements which will be passed to the
    /// SQL server to add this column to its table definition.
    /// </summary>
    /// <param name="warn">Writer interface for non-critical warnings</param>
    /// <param name="err">Provides error handlers to tack on the end of statements</param>
    /// <returns>List of SQL statements</returns>
    public IList GetCreateSQL(IWarningSink warn, IErrorHandlerProvider err)
    {
        return GetAddSQL(warn, err, false);
    }

    /// <summary>
    /// Return a list of SQL statements which will be passed to the
    /// SQL server to add this column to its table definition.
    /// </summary>
    /// <param name="warn">Writer interface for non-critical warnings</param>
    /// <param name="err">Provides error handlers to tack on the end of statements</param>
    /// <param name="forceSubType">Use sub primitive type (means it's used for comments)</param>
    /// <returns>List of SQL statements</returns>
    public IList GetAddSQL(IWarningSink warn, IErrorHandlerProvider err, bool forceSubType)
    {
        GenerateTypeWarning(warn);

        //do not store warnings in an array, otherwise we get several warnings printed out for a single table
        //i.e. if the table requires alteration then GetCreateSQL adds the warnings again.
        IList result = new ArrayList();

        var buf = new StringBuilder();

        buf.Append("ALTER TABLE ");
        buf.Append(this.Table.QualifiedTableName);
        buf.Append(" ADD ");

        buf.Append(GetDefinitionSQL(warn, err, forceSubType));

        result.Add(buf.ToString());

        //tack error handling code on the end of the entire dataset recovery as a whole
        buf.Length = 0;
        buf.Append(err.GetErrorHandlerSQL());
        if (buf.Length > 0)
            result.Add(buf.ToString());

        return result;
    }

    /// <summary>
    /// Return a list of SQL statements which will be passed to the
    /// SQL server to drop this column from its table definition.
    /// </summary>
    /// <param name="warn">Writer interface for non-critical warnings</param>
    /// <param name="err">Provides error handlers to tack on the end of statements</param>
    /// <returns>List of SQL statements</returns>
    public IList GetDropSQL(IWarningSink warn, IErrorHandlerProvider err)
    {
        IList result = new ArrayList();

        var buf = new StringBuilder();

        buf.Append("ALTER TABLE ");
        buf.Append(this.Table.QualifiedTableName);
        buf.Append(" DROP COLUMN ");
        buf.Append(FullColumnName);

        result.Add(buf.ToString());

        //tack error handling code on the end of the entire dataset recovery as a whole
        buf.Length = 0;
        buf.Append(err.GetErrorHandlerSQL());
        if (buf.Length > 0)
            result.Add(buf.ToString());

        return result;
    }

    private IList AlterColumnSQL(Column defNew, IWarningSink warn,
        IErrorHandlerProvider err)
    {
        GenerateTypeWarning(warn);

        IList result = new ArrayList();

        var buf = new StringBuilder();

        buf.Append("ALTER TABLE ");
        buf.Append(this.Table.QualifiedTableName);
        buf.Append(" ALTER COLUMN ");

        buf.Append(defNew.GetDefinitionSQL(warn, err, false));
        buf.Append("\n-- ALTER TABLE ");
        buf.Append(this.Table.QualifiedTableName);
        buf.Append(" ALTER COLUMN ");
        buf.Append(defNew.GetDefinitionSQL(warn, err, true));


        result.Add(buf.ToString());

        //tack error handling code on the end of the entire dataset recovery as a whole
        buf.Length = 0;
        buf.Append(err.GetErrorHandlerSQL());
        if (buf.Length > 0)
            result.Add(buf.ToString());

        return result;
    }

    /// <summary>
    /// Return a list of SQL statements which will be passed to the
    /// SQL server to make this column's type match another column's
    /// as specified in the target parameter.
    /// </summary>
    /// <param name="target">The target column object</param>
    /// <param name="warn">Interface for outputting warnings</param>
    /// <param name="err">Interface for retrieving error handlers to tack
    /// on the ends of statements</param>
    /// <returns>Array of strings which must be passed to the SQL server</returns>
    public IList GetMigrateSQL(ColumnBase target, IWarningSink warn, IErrorHandlerProvider err)
    {
        Column targetDef = target as Column;
        if (targetDef == null)
            throw new ArgumentException();

        return AlterColumnSQL(targetDef, warn, err);
    }


    /// <summary>
    /// Differencing type.
    /// </summary>
    public ObjectType Type
    {
        get { return ObjectType.Column; }
    }
}
}
