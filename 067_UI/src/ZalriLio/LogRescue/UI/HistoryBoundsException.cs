using System;

namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// Thrown when the navigation history is moved back or forward past its first or last item.
	/// </summary>
	internal class HistoryBoundsException : Exception
	{
		public HistoryBoundsException()
		{
		}
	}
}
