using System;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// This enum specifies how to create the sql for the synchronization
	/// </summary>
	[Flags]
	public enum SqlSynchronization
	{		
		/// <summary>
		/// Does not create any sql
		/// </summary>
		None         = 0x0,
		/// <summary>
		/// Updates changed rows if their keys are the same but the data is different
		/// </summary>
		UpdateSql    = 0x1,
		/// <summary>
		/// Deletes rows that occur in one table but not the other
		/// </summary>
		DeleteSql    = 0x2,
		/// <summary>
		/// Adds rows that occur in one table but not the other
		/// </summary>
        AddSql = 4,
        /// <summary>
        /// AllSql is 0x7, the three single bits combined; test for one kind with a mask such as
        /// (value &amp; DeleteSql) != 0.
        /// </summary>
        AllSql = UpdateSql | DeleteSql | AddSql
    }
}
