/*
 * Carries the exit code and full error text of an authentication attempt, plus a shorter
 * ErrorMessage built from the last line of that text.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
	public class HostedAuthorisationResponse : EventArgs
	{
		public HostedAuthorisationResponse(int exitCode, string errorMessage)
		{
			ExitCode = exitCode;
			FullErrorMessage = errorMessage;
			if (!string.IsNullOrEmpty(FullErrorMessage))
			{
				var individualLines = FullErrorMessage.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
				if (individualLines.Length > 0)
				{
					// Takes the last non-empty CRLF line and breaks it after each colon and full
					// stop, e.g. "x\r\nBad key: try again." becomes "Bad key:\r\n try again.\r\n";
					// ErrorMessage stays null when the text is null or empty.
					ErrorMessage = individualLines[individualLines.Length - 1];
					ErrorMessage = ErrorMessage.Replace(":", ":\r\n");
					ErrorMessage = ErrorMessage.Replace(".", ".\r\n");
				}
			}
		}

		public int ExitCode { get; }
		public string FullErrorMessage { get; }

		public string ErrorMessage { get; }

	}
}
