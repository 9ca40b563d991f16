using System.Collections;
using System.Text;

namespace ZalriLio.LogRescue.Scripting
{
	// The recovery script's object model (in no file: written from its users, TableScript, Column,
	// TableIndex and their collections): what a scripted object is, how two versions of a table are
	// compared, and the statements a table's change of schema needs.

	/// <summary>
	/// What kind of object a scripted object is.
	/// </summary>
	internal enum ObjectType
	{
		Table,
		Column,
		Index
	}

	/// <summary>
	/// A scripted table, column or index, as a migration compares them.
	/// </summary>
	internal abstract class ColumnBase
	{
	}

	/// <summary>
	/// An object that can write the statements that create and drop it.
	/// </summary>
	internal interface IColumn
	{
		IList GetCreateSQL(IWarningSink warn, IErrorHandlerProvider err);

		IList GetDropSQL(IWarningSink warn, IErrorHandlerProvider err);
	}

	/// <summary>
	/// An object that can list how another version of it differs.
	/// </summary>
	internal interface IDiffable
	{
		void Diff(IDiffable target, DifferenceList differences);
	}

	/// <summary>
	/// One object that differs between two versions: only in the first (Target null), only in the
	/// second (Source null), or in both but changed.
	/// </summary>
	internal class ColumnDifference
	{
		private readonly ColumnBase m_Source;
		private readonly ColumnBase m_Target;

		public ColumnDifference(ColumnBase source, ColumnBase target)
		{
			m_Source = source;
			m_Target = target;
		}

		public ColumnBase Source
		{
			get { return m_Source; }
		}

		public ColumnBase Target
		{
			get { return m_Target; }
		}
	}

	internal class DifferenceList : CollectionBase
	{
		public void Append(ColumnDifference difference)
		{
			InnerList.Add(difference);
		}

		public ColumnDifference this[int index]
		{
			get { return (ColumnDifference)InnerList[index]; }
		}
	}

	/// <summary>
	/// Splits a long batched statement's text into lines of at most 4000 characters, so a large
	/// UPDATETEXT value stays within a script line.
	/// </summary>
	internal static class ScriptFormatter
	{
		private const int MaxLineLength = 4000;

		public static StringBuilder SplitBatchedStatement(StringBuilder statement)
		{
			StringBuilder result = new StringBuilder(statement.Length);
			int lineLength = 0;
			for (int i = 0; i < statement.Length; i++)
			{
				char c = statement[i];
				if (c == '\n')
				{
					lineLength = 0;
				}
				else if (lineLength == MaxLineLength)
				{
					result.Append("\\\r\n");
					lineLength = 0;
				}
				result.Append(c);
				if (c != '\n')
					lineLength++;
			}
			return result;
		}
	}

	/// <summary>
	/// Writes from one shortcut script the SQL to undo or redo one log entry.
	/// </summary>
	public interface IShortcuts
	{
		ZalriLio.SQL.Shared.ExecutionBlock GetSQL(ZalriLio.LogRescue.Engine.IEngine engine, ConnectionOptions options, ZalriLio.LogRescue.Engine.LogEntryExtract lex, ScriptType type);
	}
}
