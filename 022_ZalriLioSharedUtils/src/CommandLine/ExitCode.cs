/*
 * Exposes the process exit code as an ExitCodes value and keeps the first nonzero code set. A
 * later write is ignored until ResetLock sets the code back to zero.
 */
namespace ZalriLio.Shared.Utils.CommandLine
{
	#region Using Directives

	using System;
	using System.Security.Permissions;

	#endregion

	[ StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9") ]
	public struct ExitCode
	{
		#region Methods

		[ CLSCompliant (false) ]
		public static ExitCodes Value
		{
			get { return (ExitCodes) Environment.ExitCode; }
			set
			{
				lock (typeof (ExitCode))
				{
					// Only the first failure sticks. For example, setting the duplication code and
					// then another code leaves the duplication code.
					if (Environment.ExitCode == 0)
					{
						Environment.ExitCode = (int) value;
					}
				}
			}
		}

		public static void ResetLock()
		{
			// Clears the code to zero so the next Value assignment takes effect again.
			Environment.ExitCode = 0;
		}
		
		#endregion
	}
}
