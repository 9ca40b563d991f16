using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Grid;

/// <summary>
/// The rest of ResultsForm (in no file: written from ResultsForm.cs and its designer code): the
/// results grid's columns and the handlers that answer the grid from the shown log entries.
/// </summary>
internal partial class ResultsForm
{
	/// <summary>
	/// Gives the grid its columns, once: operation, table, user, time and the entry's transaction.
	/// </summary>
	private void ResetGridColumns()
	{
		if (mTableColumn != null)
			return;
		mOperationColumn = new Column("Operation", 110);
		mTableColumn = new Column("Table", 160);
		mUserColumn = new Column("User", 100);
		mTimeColumn = new Column("Time", 150);
		mSourceColumn = new Column("Transaction", 110);
		mTableColumn.CanFilter = true;
		mUserColumn.CanFilter = true;
		lightweightGrid1.AddColumn(mOperationColumn, new OperationCellRenderer());
		lightweightGrid1.AddColumn(mTableColumn, new TextOrDashCellRenderer());
		lightweightGrid1.AddColumn(mUserColumn, new TextOrDashCellRenderer());
		lightweightGrid1.AddColumn(mTimeColumn, new TextOrDashCellRenderer());
		lightweightGrid1.AddColumn(mSourceColumn, new TextOrDashCellRenderer());
	}

	/// <summary>
	/// Shows the current list: columns, the count of ticked entries, then the rows.
	/// </summary>
	private void SetUpGrids()
	{
		ResetGridColumns();
		DoRecountSelectedRows();
		lightweightGrid1.Start(false, false);
	}

	private void lightweightGrid1_GetData(object sender, GetDataEventArgs e)
	{
		e.GridRegions.Add(new GridRegion(0, mLogEntryEntractList == null ? 0 : mLogEntryEntractList.Count));
	}

	private void lightweightGrid1_GetCell(object sender, GetCellEventArgs e)
	{
		LogEntryExtract extract = mLogEntryEntractList[e.Row];
		if (e.Column == mOperationColumn)
			e.Value = extract;
		else if (e.Column == mTableColumn)
			e.Value = mEngine.TableIDToName(extract.TableID);
		else if (e.Column == mUserColumn)
			e.Value = mEngine.UserIDToName(extract.UserID);
		else if (e.Column == mTimeColumn)
			e.Value = extract.Time.ToString("yyyy-MM-dd HH:mm:ss");
		else if (e.Column == mSourceColumn)
			e.Value = extract.TransactionID.ToString();
	}

	/// <summary>
	/// A table or user was chosen in (or cleared from) a column's filter box: the engine's filter
	/// takes it and the filtered entries are shown again (a search shows its own list).
	/// </summary>
	private void lightweightGrid1_Filter(object sender, FilterEventArgs e)
	{
		NamedValue chosen = e.Value as NamedValue;
		if (e.Column == mTableColumn)
		{
			mFilter.Tables.Clear();
			if (chosen != null)
				mFilter.Tables.Add(new TableConstraint((int)chosen.Value));
		}
		else if (e.Column == mUserColumn)
		{
			mFilter.Users.Clear();
			if (chosen != null)
				mFilter.Users.Add(new UserConstraint(chosen.Value, (short)chosen.Value));
		}
		if (!mDoingSearch)
			ReapplyFilteredResults();
		OnFilterApplied();
	}

	/// <summary>
	/// The filter box of the table or user column lists the engine's tables or users.
	/// </summary>
	private void lightweightGrid1_DropDown(object sender, DropDownEventArgs e)
	{
		e.Values = e.Column == mTableColumn ? mTableNameList : e.Column == mUserColumn ? mUserNameList : null;
	}
}
