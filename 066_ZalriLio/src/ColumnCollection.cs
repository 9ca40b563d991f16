using System;
using System.Collections;
using System.Text;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Scripting;

namespace ZalriLio.LogRescue.Scripting
{
/// <summary>
/// Two-way collection for storing columns in and referencing by ordinal or name - we don't allow mutation, because
/// it would require invalidating and regenerating backing store for hashtable, which wouldn't be worth it
/// 
/// hashtable maps column names, case-insensitively, onto column objects in this collection
/// </summary>
[System.Reflection.DefaultMemberAttribute("Item")]
internal class ColumnCollection : TypedArrayList, IDiffable, IColumn
{
    TableScript _parentTableDef;
    private IDictionary _colIndexHash;
    private bool _hasLOBs;

    public ColumnCollection(TableScript owner, 
        LogEntrySummary.Field[] fields
        )
        : base(new ArrayList())
    {
        this._parentTableDef = owner;
        this._colIndexHash = new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer());

        if (fields != null)
        {
            Column colDef;
            foreach (LogEntrySummary.Field field in fields)
            {
                if (field == null)
                    continue;

                colDef = new Column(owner, field);
                if (colDef.AllowNulls)
                    _hasLOBs = true;

                Add(colDef);

                //First field of id ensures unique column names, so don't bother to test old value
                _colIndexHash[colDef.FullColumnName] = colDef;
            }
        }

        MakeReadOnly();
    }

    protected override void CheckType(object value)
    {
        if (((value as Column) == null))
            throw new ArgumentException(Messages.GetString("ERR_NOTFIELD"));
    }

    public Column GetByName(string name)
    {
        return (Column)_colIndexHash[name];
    }

    public bool HasLOBs
    {
        get { return _hasLOBs; }
    }

    private string FullColumnName(Column self, IWarningSink warn, IErrorHandlerProvider err, bool forceSubType)
    {
        return self.GetDefinitionSQL(warn, err, forceSubType);
    }

    public IList GetCreateSQL(IWarningSink warn, IErrorHandlerProvider err)
    {
        var sb = new StringBuilder();

        Column self;
        bool hasAlternatives = false;
        for (int i = 0, c = this.Count; i < c; i++)
        {
            self = this[i] as Column;
            sb.Append("\t");
            sb.Append(FullColumnName(self, warn, err, false));

            if (i < c - 1)
                sb.Append(",");
            sb.Append("\n");

            if (self.IsUdt == true)
            {
                //produce alternative column definitions
                sb.Append("--\t");
                sb.Append(FullColumnName(self, warn, err, true));
                if (i < c - 1)
                    sb.Append(",");
                sb.Append("\n");
                hasAlternatives = true;
            }
        }

        if (hasAlternatives == true)
            warn.Warning(this._parentTableDef.QualifiedTableName, Messages.GetString("WARN_ALTERNATIVECOLUMNS"),
                WarningSeverity.Medium);

        if (sb.Length > 0)
        {
            string[] tablePortion = new string[1];
            tablePortion[0] = sb.ToString();
            return tablePortion;
        }
        else
            return new string[0];
    }

    /// <summary>
    /// Column collections don't really implement drop SQL in the sense intended by IDifferenceValue
    /// </summary>
    /// <param name="warn">Warning handlers if needed</param>
    /// <param name="err">T-SQL GO handlers if needed</param>
    /// <returns>No columns are actually altered here, so this method should not be called</returns>
    public IList GetDropSQL(IWarningSink warn, IErrorHandlerProvider err)
    {
        throw new InvalidOperationException();
    }

    public void Diff(IDiffable target, DifferenceList diff)
    {
        ColumnCollection backup = target as ColumnCollection;
        if (backup == null)
            throw new ArgumentException();

        Column backupDef;
        foreach (Column liveDef in this._colIndexHash.Values)
        {
            backupDef = backup.GetByName(liveDef.FullColumnName);
            if (backupDef == null || !liveDef.Equals(backupDef))
                diff.Append(new ColumnDifference(liveDef, backupDef));
        }
        foreach (Column backDef in backup._colIndexHash.Values)
        {
            if (this.GetByName(backDef.FullColumnName) == null)
                diff.Append(new ColumnDifference(null, backDef));
        }
    }
}
}
