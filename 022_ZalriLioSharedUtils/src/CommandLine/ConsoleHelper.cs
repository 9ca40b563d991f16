/*
 * Reports console settings by running cmd.exe /C mode con once, on the first use of any property,
 * and parsing the Name: value lines it prints. The parsed values give the line count, column
 * count, keyboard rate and delay, and code page. Fixed defaults apply until then, for any value
 * the output lacks, and when the process cannot be started. A flag checked before and inside a
 * lock keeps concurrent first callers from running the query twice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Security.Permissions;
using System.Text.RegularExpressions;

namespace ZalriLio.Shared.Utils.CommandLine
{
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
	public static class ConsoleHelper
	{
		private static readonly Regex PARM_MATCHER;
		
		static ConsoleHelper() {
			// Matches a run containing a colon up to the end of its line, such as "Columns:
			// 120"; CR and LF are excluded, so a match never spans two lines.
			PARM_MATCHER = new Regex(@"[^:^\r^\n]+:[^\r^\n]+");
		}
		
		private static String CaptureModeOutput() {
			using (Process process = new Process()) {
			process.StartInfo.FileName = "cmd.exe";
			process.StartInfo.Arguments = "/C mode con";
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.UseShellExecute = false;
	
			process.Start();
			// Output is read to the end before waiting, so the child process cannot stall on a
			// full output pipe.
			String output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
			}
		}
		
		private static IDictionary<String, Int32> CaptureParameters() {
			IDictionary<String, Int32> parms = new Dictionary<String, Int32>();
			String output = CaptureModeOutput();
			MatchCollection matches = PARM_MATCHER.Matches(output);
		
			foreach (Match match in matches) {
				try {
					String sMatch = match.Value;
					Int32 colonPos = sMatch.IndexOf(':');
					// Skips matches with no name before the first colon or nothing after it.
					if (colonPos < 1 || colonPos == (sMatch.Length - 1)) {
						continue;
					}
					// Example: "Columns: 120" stores 120 under Columns, and a later match with the
					// same name overwrites it. Values that are not integers throw FormatException
					// and are skipped.
					parms[sMatch.Substring(0, colonPos).Trim()] = Int32.Parse(sMatch.Substring(colonPos + 1).Trim(), CultureInfo.CurrentCulture);
				} catch (FormatException) {
				} 
			}
			return parms;
		}
		
		private static Int32 s_Lines = 300;
			
		private static Int32 s_Columns = 80;
		
		private static Int32 s_KeyboardRate = 31;
		
		private static Int32 s_KeyboardDelay = 1;
		
		private static Int32 s_CodePage = 850;
              
		static bool s_Init;
                    
        /// <summary>
        /// Keys must match the names in the mode output exactly, including case; a missing key
        /// keeps the current value.
        /// </summary>
        private static void InitModeParameters() {
			try {
				IDictionary<String, Int32> parms = CaptureParameters();
			
				Int32 lines;
				s_Lines = parms.TryGetValue("Lines", out lines) ? lines : s_Lines;
			
				Int32 columns;
				s_Columns = parms.TryGetValue("Columns", out columns) ? columns : s_Columns;
			
				Int32 rate;
				s_KeyboardRate = parms.TryGetValue("Keyboard rate", out rate) ? rate : s_KeyboardRate;
				
				Int32 delay;
				s_KeyboardDelay = parms.TryGetValue("Keyboard delay", out delay) ? delay : s_KeyboardDelay;
				
				Int32 codepage;
				s_CodePage = parms.TryGetValue("Code page", out codepage) ? codepage : s_CodePage;
				
			} catch (InvalidOperationException) {
			} catch (Win32Exception) {
			}
        }

        /// <summary>
        /// Checks the flag, takes the lock and checks again, so only the first caller runs the
        /// query.
        /// </summary>
        private static void CheckInit() {
        	if (s_Init) {
        		return;
        	}
        	lock (typeof(ConsoleHelper)) {
        		if (s_Init) {
        			return;
        		}
        		InitModeParameters();
        		s_Init = true;
        	}
        }
               
        public static Int32 Lines {
            get {
            	CheckInit();
                return s_Lines;
            }
        }
        
        public static Int32 Columns {
            get {
            	CheckInit();
                return s_Columns;
            }
            // CheckInit runs first so that a later lazy query cannot overwrite the value set here.
            set {
            	CheckInit();
                s_Columns = value;
            }
        }
        
        public static Int32 KeyboardRate {
            get {
            	CheckInit();
            	return s_KeyboardRate;
            }
        }
        
        public static Int32 KeyboardDelay {
            get {
            	CheckInit();
            	return s_KeyboardDelay;
            }
        }
        
        public static Int32 CodePage {
            get {
            	CheckInit();
            	return s_CodePage;
            }
        }
	}
}
