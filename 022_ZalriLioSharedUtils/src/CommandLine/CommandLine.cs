/*
 * Static entry point that loads the XML argument definition, parses args into Parameters and
 * applies the common switches: output width, forced overwrite, redirection of Console output to a
 * file, and help. ParseCommandLine returns null when the program should stop, after logging the
 * reason and setting ExitCode.Value. Errors in the definition map to Software and usage errors map
 * to Usage. Process-wide state lives in static members: the mode, the force flag, the redirect
 * writer and the timer. Dispose closes the writer opened by SetConsoleOut.
 */
using System;
using System.IO;
using System.Security.Permissions;
using System.Resources;

namespace ZalriLio.Shared.Utils.CommandLine
{
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
	public static class CommandLine
	{
		private static StreamWriter s_NewConsoleOut;
		private static ExecutionTimer s_Timer;

		public static OperationMode OperationMode
		{
			get; set;
		}

		/// <summary>
		/// Returns true if neither QuietMode nor VerboseMode are set.
		/// </summary>
		public static bool IsNormalMode
		{
			get { return OperationMode.Normal == OperationMode; }
		}
		/// <summary>
		/// Returns true if QuietMode is set and VerboseMode is not set.
		/// </summary>
		public static bool IsQuietMode
		{
			get { return OperationMode.Quiet == OperationMode; }
		}
		/// <summary>
		/// Returns true if VerboseMode is set and QuietMode is not set.
		/// </summary>
		public static bool IsVerboseMode
		{
			get { return OperationMode.Verbose == OperationMode; }
		}
		public static bool IsFileWriteForced
		{
			get;
			private set;
		}
		/// <summary>
		/// Reports elapsed seconds from its finalizer, so the line is printed only when the garbage
		/// collector finalizes the instance, not at a chosen point. The line goes to whatever
		/// Console.Out is at that moment.
		/// </summary>
		private sealed class ExecutionTimer
		{
			private readonly DateTime m_Start;

			internal ExecutionTimer()
			{
				m_Start = DateTime.Now;
			}

			~ExecutionTimer()
			{
				TimeSpan delta = DateTime.Now - m_Start;
				Console.WriteLine("Total execution time: " + delta.TotalSeconds + " seconds");
			}
		}

		public static Parameters ParseCommandLine(Stream metaDefinitionIn, string[] args)
		{
			return ParseCommandLine(metaDefinitionIn, args, true);
		}

		public static Parameters ParseCommandLine(Stream metaDefinitionIn, string[] args, bool useCommon)
		{
			return ParseCommandLine(metaDefinitionIn, args, useCommon, true);
		}

		public static Parameters ParseCommandLine(Stream metaDefinitionIn, string[] args, bool useCommon, bool schemaValidate)
		{
			// Records whether the title line has been printed, so the CommandLineException handler
			// prints it at most once.
			bool parametersInitialized = false;
			
			try
			{
				CommandLineMetaDefinition definition = new CommandLineMetaDefinition(metaDefinitionIn, useCommon, schemaValidate);

				try
				{
					// With no arguments, a definition that has required arguments fails early with
					// the list of missing names instead of going through Parameters.
					if ((null == args) || (0 == args.Length))
					{
						if (definition.HasRequiredArguments)
						{
							definition.PrintProductTitleLine(false);
							parametersInitialized = true;
							ExitCode.Value = ExitCodes.Usage;
							throw new CommandLineException(string.Format(Strings.ERR_MISSINGREQUIRED, StringUtils.GetDisplayableList(definition.RequiredArguments, ", ")));
						}
					}
					Parameters parameters = null;

					try
					{
						parameters = new Parameters(definition, args);
					}
					finally
					{
						// Storing that the parameters have been initialized or not
						// Needed in order to determine the value passed to PrintProductTitleLine
						// Do not return a meaningful value, if no parameters have been passed in explicitly

						parametersInitialized = true;

						// A null here means the Parameters constructor threw. The title is printed
						// without HTML, and the exception continues to the handler below.
						if (parameters == null)
						{
							definition.PrintProductTitleLine(false);
						} else
						{
							definition.PrintProductTitleLine(parameters["html"] != null);
						}
					}

					// The unboxing cast relies on the stored outputwidth value being a boxed int.
					if (parameters["outputwidth"] != null)
					{
						ConsoleHelper.Columns = (int)parameters["outputwidth"];
					}

					// The force flag is read before out, so SetConsoleOut already sees
					// IsFileWriteForced.
					if (null != parameters["force"])
					{
						IsFileWriteForced = true;
					}
					if (null != parameters["out"])
					{
						var outputFile = parameters["out"] as string;
						try
						{
							SetConsoleOut(outputFile);
						}
						catch (Exception ex)
						{
							ExitCode.Value = ExitCodes.IOError;
							Logger.FatalError(string.Format(Strings.ERR_REDIRECTING, outputFile, ex.Message));
							return null;
						}
					}
					// Help is checked after redirection, so help combined with out writes the help
					// text into the file.
					if (null != parameters["help"])
					{
						definition.PrintHelpMessage(null != parameters["html"]);
						return null;
					}
					return parameters;
				}
				catch (CommandLineException cle)
				{
					// Makes sure the title line appears before the error message even when the
					// failure came before any title output.
					if (!parametersInitialized)
					{
						definition.PrintProductTitleLine(false);
					}
					Logger.Log(StringUtils.FormatFixedWidth(cle.Message, ConsoleHelper.Columns) + Environment.NewLine +
							   StringUtils.FormatFixedWidth(string.Format(Strings.PROMPT_MOREINFO, definition.Command), ConsoleHelper.Columns), cle);
					ExitCode.Value = ExitCodes.Usage;
					return null;
				}
			}
			catch (CommandLineMetaDefinitionException clde)
			{
				Logger.Log(clde.Message, clde);
				ExitCode.Value = ExitCodes.Software;
				return null;
			}
		}

		private static void SetConsoleOut(string fileName)
		{
			// Without force, an existing file is refused; with force, StreamWriter overwrites it.
			// The writer stays in s_NewConsoleOut until Dispose closes it, and closing also
			// flushes its buffered output.
			if (!IsFileWriteForced)
			{
				if (File.Exists(fileName))
				{
					ExitCode.Value = ExitCodes.IOError;
					throw new CommandLineException(string.Format(Strings.ERR_OUTPUTFILEEXISTS, fileName));
				}
			}
			Logger.Verbose(string.Format(Strings.LOG_REDIRECTING, fileName));
			s_NewConsoleOut = new StreamWriter(fileName);
			Console.SetOut(s_NewConsoleOut);
		}

		/// <summary>
		/// Only the first call creates a timer, so the reported time is measured from that call.
		/// </summary>
		public static void StartExecutionTimer()
		{
			if (null != s_Timer)
			{
				// There is alreay an instance
				// but for some reason, the method got invoked 
				
				// just perform a no-op, because we must not 
				// overwrite the old timer instance
			}
			else
			{
				s_Timer = new ExecutionTimer();
			}			
		}

		public static void Dispose()

		{
			// Close failures are reported on Console.Error and set IOError instead of propagating.
			if (null != s_NewConsoleOut)
			{
				try
				{
					s_NewConsoleOut.Close();
				}
				catch (IOException ex)
				{
					ExitCode.Value = ExitCodes.IOError;
					Console.Error.WriteLine(ex.Message);
				}
			}
		}
	}
}
