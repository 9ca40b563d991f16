/*
 * Exception for an aborted algorithm. ThrowIfAborted throws it when UtilityHelpers.IsDisabled
 * returns true, with an empty message unless one is given.
 */
using System;
using GraphLayout;

namespace zaldaNia.yFiles.Algorithms
{
	[Serializable]
	public class AlgorithmAbortedException : Exception
	{
		public AlgorithmAbortedException(string msg) : base(msg)
		{
		}

		public AlgorithmAbortedException() : this(string.Empty)
		{
		}

		public static void ThrowIfAborted()
		{
			AlgorithmAbortedException.ThrowIfAborted(string.Empty);
		}

		public static void ThrowIfAborted(string message)
		{
			if (UtilityHelpers.IsDisabled())
			{
				throw new AlgorithmAbortedException(message);
			}
		}
	}
}
