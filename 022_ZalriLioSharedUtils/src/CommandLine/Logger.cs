/*
 * Writes leveled messages to the console, filtered by CommandLine.OperationMode. Lower level
 * numbers are more severe, and a message prints when its level is at or below the threshold for
 * the current mode. Every public method ends in Log(message, exception, level), which fixes only
 * the level. That method adds a level prefix and wraps the text for some levels, sends unhandled,
 * fatal and error messages to standard error and the rest to standard output. It prints an
 * exception chain only at the unhandled-exception level.
 */
namespace ZalriLio.Shared.Utils.CommandLine
{
	#region Using Directives

	using System;
	using System.Security.Permissions;

	#endregion

	[ CLSCompliant (false) ]
	[ StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9") ]
	public static class Logger
	{
		#region Constants

		/// <summary>
		/// Ordered by severity, with -1 the most severe; ShouldLog compares these numerically.
		/// </summary>
		public const int UNHANDLEDEXCEPTION = -1;
		public const int FATALERROR = 0;
		public const int ERROR = 1;
		public const int WARNING = 2;
		public const int NORMAL = 3;
		public const int VERBOSE = 4;
		public const int DEBUGGING = 5;

		#endregion
		#region Methods

        /// <summary>
        /// Quiet lets through levels up to 1, so unhandled, fatal and error messages print but
        /// warnings do not. Normal allows up to 3 and Verbose up to 4, so Debug at level 5 prints
        /// in none of these modes. Any other mode suppresses everything.
        /// </summary>
        private static bool ShouldLog(int level)
        {
            switch (CommandLine.OperationMode)
            {
                case OperationMode.Quiet:
                    return 1 >= level;
                case OperationMode.Normal:
                    return NORMAL >= level;
                case OperationMode.Verbose:
                    return VERBOSE >= level;
                default:
                    return false;
            }
        }

		public static void Log( string message, int level )
		{
			Log(message,null,level);
		}

		/// <summary>
		/// Prints the message, type and stack trace of each exception in the inner-exception chain,
		/// outermost first. A caused-by line separates each pair.
		/// </summary>
		static void RecursiveStackTrace(Exception e)
		{
			Console.Error.WriteLine (e.Message);
			Console.Error.WriteLine (e.GetType ());
			Console.Error.WriteLine (e.StackTrace);
			if (e.InnerException != null)
			{
				Console.Error.WriteLine (Strings.TEXT_CAUSEDBY);
				RecursiveStackTrace (e.InnerException);
			}
		}

		public static void Log( string message, Exception exception, int level )
		{
			if( ShouldLog(level) )
			{
				// NORMAL and VERBOSE have no case here, so their text prints as given, without a
				// prefix or wrapping; so does any level outside the constants.
				switch (level)
				{
					case UNHANDLEDEXCEPTION:
						message = StringUtils.FormatFixedWidth(string.Format(Strings.FORMAT_UNHANDLEDEXCEPTION, message), ConsoleHelper.Columns, 0);
						break;
					case FATALERROR:
						message = StringUtils.FormatFixedWidth(string.Format(Strings.FORMAT_FATALERROR, message), ConsoleHelper.Columns, 0);
						break;
					case ERROR:
						message = StringUtils.FormatFixedWidth(string.Format(Strings.FORMAT_ERROR, message), ConsoleHelper.Columns, 0);
						break;
					case WARNING:
						message = StringUtils.FormatFixedWidth(string.Format(Strings.FORMAT_WARNING, message), ConsoleHelper.Columns, 0);
						break;
					case DEBUGGING:
						message = StringUtils.FormatFixedWidth(string.Format(Strings.FORMAT_DEBUG, message), ConsoleHelper.Columns, 0);
						break;
				}
				switch (level)
				{
					case UNHANDLEDEXCEPTION:
					case FATALERROR:
					case ERROR:
						Console.Error.WriteLine( message );
						break;
					default:
						Console.WriteLine( message );
						break;
				}
				// At every other level the exception argument adds nothing to the output. For
				// example, Error(msg, ex) prints only msg.
				if ((UNHANDLEDEXCEPTION == level) && (exception != null))
				{
					RecursiveStackTrace (exception);
				}
			}
		}

		public static void Log( string message )
		{
			Log( message, NORMAL );
		}

		public static void Log( string message, Exception exception )
		{
			Log( message, exception, NORMAL );
		}

		public static void Verbose( string message )
		{
			Log( message, VERBOSE );
		}

		public static void Verbose( string message, Exception exception )
		{
			Log( message, exception, VERBOSE );
		}

		public static void Debug( string message )
		{
			Log( message, DEBUGGING );
		}

		public static void Debug( string message, Exception exception )
		{
			Log( message, exception, DEBUGGING );
		}
		
		public static void Warn( string message )
		{
			Log( message, WARNING );
		}

		public static void Warn( string message, Exception exception )
		{
			Log( message, exception, WARNING );
		}
		
		public static void Error( string message )
		{
			Log( message, ERROR );
		}

		public static void Error( string message, Exception exception )
		{
			Log( message, exception, ERROR );
		}

		public static void FatalError( string message )
		{
			Log( message, FATALERROR );
		}

		public static void FatalError( string message, Exception exception )
		{
			Log( message, exception, FATALERROR );
		}

		public static void UnhandledException( Exception exception )
		{
			// Uses the exception's own message as the text, so a null exception throws here.
			Log( exception.Message, exception, UNHANDLEDEXCEPTION );
		}

		public static void UnhandledException( string message, Exception exception )
		{
			Log( message, exception, UNHANDLEDEXCEPTION );
		}
		
		#endregion
	}
}
