/*
 * Wraps another command block source and splits its SQL into new blocks. NextBlock joins every
 * inner block into one text, ends each with CRLF, runs OffsetAnalyser over it and yields the
 * slices between consecutive offsets. RepeatingCommands is passed through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLPackager.Engine {
class BlockReader : ICommandBlockSource
{
	private readonly ICommandBlockSource source;

	public BlockReader(ICommandBlockSource sqlReader)
	{
		source = sqlReader;
	}
	
	#region ICommandBlockSource Members

	public IEnumerable<string> NextBlock
	{
		get 
		{
			var sb = new StringBuilder(32000);
			foreach (string block in source.NextBlock)
			{
				sb.Append(block).Append("\r\n");
			}

		    var analyser = new OffsetAnalyser();
			analyser.Analyse(sb.ToString());
			int first = 0;
		    foreach (int t in analyser.Offsets)
		    {
		        // Both clamps keep the slice inside the text. For example, with length 50 and
		        // offsets 20 and 60, the slices are (0,20) and then (20,30).
		        int start = Math.Min(first, sb.Length);
				int length = Math.Min(t - start, sb.Length - start);

				yield return sb.ToString(start, length);

				first = t;
			}
		}
	}

	#endregion
	

	#region ICommandBlockSource Members

	public IList<string> RepeatingCommands
	{
		get { return source.RepeatingCommands; }
	}

	#endregion
}
}
