using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	/*
	 * STATS STREAM = stats_stream,    --Reserved for Microsoft SQL Server internal use only.
	 * 
	 */

	#region StatisticsOptions
	[Flags]
	public enum StatisticsOptions
	{
		Nothing			= 0,
		FullScan		= 1,
		/// <summary>
		/// Sample = SampleRows | SamplePercent = 6; test it with AND, because either bit alone
		/// means the statistics were sampled.
		/// </summary>
		Sample			= SampleRows|SamplePercent,
		SampleRows		= 2,
		SamplePercent	= 4,
		StatsStream		= 8,
		NoRecompute		= 16,
		Incremental		= 32,
		Unknown			= unchecked((int) 0x80000000)
	}
	#endregion
}
