using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Parser.Parser_Candidates
{
	/// <summary>
	/// A column of one object shown as a column of another (a table type's column under a
	/// table-valued parameter): same name, type and flags, another owner and index. InnerObject
	/// leads back to the original column.
	/// </summary>
	internal class ScriptedColumnCandidate : ColumnCandidate, IScriptedColumnCandidate
	{
		public ScriptedColumnCandidate(IColumnCandidate innerObject, ITableDataType owner, int colIndex)
			: base(((ICandidate)innerObject).Name, owner, innerObject.DataType, colIndex, innerObject.IsIdentityColumn,
				   innerObject.IsComputedColumn, innerObject.IsNullable, innerObject.ScalarDataTypeSize)
		{
			InnerObject = innerObject;
		}

		public IColumnCandidate InnerObject { get; }

		/// <summary>
		/// The wrapper always keeps the inner column's name.
		/// </summary>
		public bool HasNameOverride => false;
	}
}
