/*
 * Starts a process from a file name or a ProcessStartInfo, retrying on failure. The public
 * overloads default to 5 attempts without throwing, and all of them reach TryStart with a 200 ms
 * delay. Win32, invalid-operation and file-not-found errors are retried. Only after the last
 * attempt are they wrapped in ProcessStartException, and only when throwOnFailure is set.
 */
namespace AppSupport
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Threading;
	using ZalriLio.Reflector.Tools;

	internal static class ProcessLauncher
	{
		/// <summary>
		/// With attempts of zero or less, the loop never runs and the method returns true without
		/// starting anything.
		/// </summary>
		private static bool TryStart(string fileName, ProcessStartInfo startInfo, int attempts, int retryDelay, bool throwOnFailure)
		{
			int remaining = attempts;
			bool started = attempts <= 0;
			while (remaining > 0)
			{
				remaining--;
				try
				{
					if (startInfo == null)
					{
						Process.Start(fileName);
					}
					else
					{
						Process.Start(startInfo);
					}
					// Setting remaining to zero ends the loop; started marks success.
					started = true;
					remaining = 0;
				}
				catch (Win32Exception exception)
				{
					// Only the final failed attempt can throw; earlier failures fall through to
					// the delay and the next try.
					if (remaining <= 0 && throwOnFailure)
					{
						throw new ProcessStartException(string.Format(ProcessMessages.GetWin32ErrorMessage(), exception.Message), exception);
					}
				}
				catch (InvalidOperationException exception)
				{
					if (remaining <= 0 && throwOnFailure)
					{
						throw new ProcessStartException(string.Format(ProcessMessages.GetInvalidOperationMessage(), exception.Message), exception);
					}
				}
				catch (FileNotFoundException exception)
				{
					if (remaining <= 0 && throwOnFailure)
					{
						// A start by file name alone uses a message template with no slot for the
						// file name.
						if (startInfo == null)
						{
							throw new ProcessStartException(string.Format(ProcessMessages.GetFileNotFoundNoNameMessage(), exception.Message), exception);
						}
						throw new ProcessStartException(string.Format(ProcessMessages.GetFileNotFoundMessage(), startInfo.FileName, exception.Message), exception);
					}
				}
				// The delay runs only when another attempt follows, so 5 failed attempts sleep 4
				// times, 800 ms in all.
				if (remaining > 0)
				{
					Thread.Sleep(retryDelay);
				}
			}
			// Returns true when a start succeeded, or when no attempts were asked for; with
			// throwOnFailure false a failed start reports false.
			return started;
		}

		private static bool TryStart(string fileName, ProcessStartInfo startInfo, int attempts, bool throwOnFailure)
		{
			// Fixes the delay between attempts at 200 ms.
			return ProcessLauncher.TryStart(fileName, startInfo, attempts, 200, throwOnFailure);
		}

		public static bool Start(ProcessStartInfo startInfo, int attempts, bool throwOnFailure)
		{
			return ProcessLauncher.TryStart(null, startInfo, attempts, throwOnFailure);
		}

		public static bool Start(ProcessStartInfo startInfo, int attempts)
		{
			return ProcessLauncher.Start(startInfo, attempts, false);
		}

		public static bool Start(ProcessStartInfo startInfo)
		{
			return ProcessLauncher.Start(startInfo, 5);
		}

		public static bool Start(string fileName, int attempts, bool throwOnFailure)
		{
			return ProcessLauncher.TryStart(fileName, null, attempts, throwOnFailure);
		}

		public static bool Start(string fileName, int attempts)
		{
			return ProcessLauncher.Start(fileName, attempts, false);
		}

		public static bool Start(string fileName)
		{
			return ProcessLauncher.Start(fileName, 5);
		}
	}
}
