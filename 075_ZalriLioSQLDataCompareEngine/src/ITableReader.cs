using System;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// ITableReader provides access to the raw data in a table. The underlying connection should not be changed
	/// while ITableReader object is open in read state. The ITableReader object should be disposed and created when there
	/// is a need to read data from a table (such as between two connections).
	/// </summary>
	public interface ITableReader:ZalriLio.SQL.Shared.ICancellable
	{
		/// <summary>
		/// Closes the TableReader.
		/// </summary>
		void Close();

		/// <summary>
		/// Advances the ITableReader to the next row. Returns false is there are no more rows, otherwise true.
		/// </summary>
		bool Read();

		/// <summary>
		/// The current row
		/// </summary>
		object[] CurrentRow{get;}

		/// <summary>
		/// If Read or Open methods encountered an exception during execution, this property will be populated with it.
		/// Note: Read will return false on any exception.
		/// </summary>
		Exception LastException{get;}

		/// <summary>
		/// The order of parameters in the array will match the order of Columns in the TableGetColumnInfoMethod response
		/// Accessing this array or other methods of this class requires a opened call to Open()
		/// </summary>
		Fields Fields{get;}

        /// <summary>
        /// Must be called before Fields or Read; failures are reported through LastException.
        /// </summary>
        void Open();
	} //end of interface ITableReader
}
