using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.CommandLine
{
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
	internal class ConsoleCtrlHandler
	{
		/// <summary>
		/// These values must match the console control codes Windows passes to the handler. Values
		/// 3 and 4 are not used, so LOGOFF is explicitly 5.
		/// </summary>
		public enum CtrlTypes {
		  CTRL_C_EVENT = 0,
		  CTRL_BREAK_EVENT,
		  CTRL_CLOSE_EVENT,
		  CTRL_LOGOFF_EVENT = 5,
		  CTRL_SHUTDOWN_EVENT
		}
		// Delegate type to be used as the Handler Routine for SCCH
		public delegate bool HandlerRoutine(CtrlTypes CtrlType);

		// Set the specified routine as the control handler - or remove it
		[DllImport("Kernel32")]
		public static extern bool
		  SetConsoleCtrlHandler(HandlerRoutine Handler, bool Add);
	}
}
