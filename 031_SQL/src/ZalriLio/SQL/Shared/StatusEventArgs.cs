/*
 * Carries a status message, a percentage or both to event handlers; neither can change after
 * construction.
 */
using System;

namespace ZalriLio.SQL.Shared
{
	public class StatusEventArgs : EventArgs
	{
		private string message;
		/// <summary>
		/// Stays -1 when no percentage is given, as with the message-only constructor.
		/// </summary>
		private int percentage = -1;

		public StatusEventArgs(string message)
		{
			this.message = message;
		}

		public StatusEventArgs(int percentage)
		{
			this.percentage = percentage;
		}

		public StatusEventArgs(string message, int percentage)
		{
			this.percentage = percentage;
			this.message = message;
		}

		public string Message
		{
			get { return this.message; }
		}

		public int Percentage
		{
			get { return this.percentage; }
		}
	}
}
