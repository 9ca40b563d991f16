/*
 * Defines the exceptions for failures while a command runs. FatalExecutionException derives from
 * ExecutionException, so a handler for the base type also catches fatal ones; catch the fatal type
 * first when the two need different handling. Every constructor passes its arguments to
 * CommandLineException unchanged and adds no state. The StrongNameIdentityPermission link demand
 * requires code that links directly to these types to carry the strong name with the given public
 * key.
 */
namespace ZalriLio.Shared.Utils.CommandLine
{
	#region Using Directives

	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	#endregion

	[ Serializable ]
	[ StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9") ]
	public class ExecutionException : CommandLineException
	{
		#region Constructors

		public ExecutionException() { }

		public ExecutionException(string message) : base(message) { }

		public ExecutionException(string message, Exception innerException) : base(message, innerException) { }
		
		/// <summary>
		/// Serialization constructor, needed so the Serializable exception can be rebuilt from
		/// SerializationInfo.
		/// </summary>
		protected ExecutionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		
		#endregion
	}

	[ Serializable ]
	[ StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9") ]
	public class FatalExecutionException : ExecutionException
	{
		
		#region Constructors

		public FatalExecutionException() {}
		
		public FatalExecutionException(string message) : base(message) {}
		
		public FatalExecutionException(string message, Exception innerException) : base(message, innerException) {}
		
		protected FatalExecutionException(SerializationInfo info, StreamingContext context) : base(info, context) {}
		
		#endregion
	}
}
