/*
 * Queue option flags.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region QueueOptions
	[Flags]
	public enum QueueOptions
	{
		/// <summary>
		/// This value is Status | ActivationStatus = 1 | 4 = 5, so it overlaps both flags rather
		/// than owning a bit.
		/// </summary>
		Default							= 5, // Status | Activation_Status (this is the default if not specified)
		/// <summary>
		/// The int sign bit, kept apart from every named option.
		/// </summary>
		Unknown = unchecked((int) 0x80000000),
		Status							= 1,
		Retention						= 2,
		ActivationStatus				= 4,
		ActivationProcedureName			= 8,
		ActivationMaxQueueReaders		= 16,
		ActivationExecuteAsUser			= 32,
		ActivationExecuteAsSelf			= 64,
		ActivationExecuteAsOwner		= 128,
		PoisonMessageHandlingStatusOn	= 256,
		PoisonMessageHandlingStatusOff	= 512,
	}
	#endregion
}
