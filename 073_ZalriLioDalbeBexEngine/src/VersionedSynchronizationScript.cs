/*
 * Carries the result of building a versioned synchronization script, all fixed at construction:
 * the execution block, messages and warnings, whether a failure can be rolled back, object
 * dependencies, implicitly selected objects and a static data insert position.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Migrations;

namespace ZalriLio.DalbeBex.Engine
{
	internal class VersionedSynchronizationScript
	{
		private readonly IExecutionBlock m_ExecutionBlock;
		private readonly Messages m_Messages;
		private readonly Messages m_Warnings;
		private readonly bool m_CanRollBackOnFailure;
		/// <summary>
		/// Keys are ObjectIdentifier structs, which define no equality of their own, so lookups use
		/// the default field-by-field value-type equality on name and type.
		/// </summary>
		private readonly Dictionary<ObjectIdentifier, HashSet<ObjectIdentifier>> m_Dependencies;

		private readonly HashSet<ObjectIdentifier> m_ImplicitSelections;
		private readonly long m_StaticDataInsertPosition;

		public VersionedSynchronizationScript(IExecutionBlock executionBlock, Messages messages, Messages warnings,
											  bool canRollBackOnFailure,
											  Dictionary<ObjectIdentifier, HashSet<ObjectIdentifier>> dependencies,
											  HashSet<ObjectIdentifier> implicitSelections, long staticDataInsertPosition)
		{
			m_ExecutionBlock = executionBlock;
			m_Messages = messages;
			m_Warnings = warnings;
			m_CanRollBackOnFailure = canRollBackOnFailure;
			m_Dependencies = dependencies;
			m_ImplicitSelections = implicitSelections;
			m_StaticDataInsertPosition = staticDataInsertPosition;
		}

		public IExecutionBlock ExecutionBlock
		{
			get { return m_ExecutionBlock; }
		}

		public Messages Messages
		{
			get { return m_Messages; }
		}

		public Messages Warnings
		{
			get { return m_Warnings; }
		}

		public bool CanRollBackOnFailure
		{
			get { return m_CanRollBackOnFailure; }
		}

		/// <summary>
		/// Returned directly rather than copied, so any change a caller makes reaches the
		/// collection held here.
		/// </summary>
		public Dictionary<ObjectIdentifier, HashSet<ObjectIdentifier>> Dependencies
		{
			get { return m_Dependencies; }
		}

		public HashSet<ObjectIdentifier> ImplicitSelections
		{
			get { return m_ImplicitSelections; }
		}

		public long StaticDataInsertPosition { get { return m_StaticDataInsertPosition; } }
	}
}
