/*
 * Paired On/Off flags, where both bits clear means not given; for example, PadIndexOn | OnlineOff
 * = 32769.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region IndexOptions
	/// <summary>
	/// Index Option Flags
	/// </summary>
	[Flags]
	public enum IndexOptions : long
	{
		None						= 0L,
		PadIndexOn					= 1L,
		PadIndexOff					= 2L,
		FillFactorSpecified			= 4L,
		SortInTempDbOn				= 8L,
		SortInTempDbOff				= 16L,
		StatisticsNoRecomputeOn		= 32L,
		StatisticsNoRecomputeOff	= 64L,
		DropExistingOn				= 256L,
		DropExistingOff				= 512L,
		AllowRowLocksOn				= 1024L,
		AllowRowLocksOff			= 2048L,
		IgnoreDupKeyOn				= 4096L,
		IgnoreDupKeyOff				= 8192L,
		OnlineOn					= 16384L,
		OnlineOff					= 32768L,
		AllowPageLocksOn			= 65536L,
		AllowPageLocksOff			= 131072L,
		MaxDopSpecified				= 262144L,
		DataCompression				= 524288L,
		StatisticsIncrementalOn		= 1048576L,
		StatisticsIncrementalOff	= 2097152L,
		OptimizeForSequentialKeyOn	= 4194304L,
		OptimizeForSequentialKeyOff	= 8388608L,
		/// <summary>
		/// The int 0x80000000 widens to a long with bits 31 to 63 set, all above the highest named
		/// option (bit 23).
		/// </summary>
		InvalidOption = unchecked((int) 0x80000000)
	}

	#endregion
}
