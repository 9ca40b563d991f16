/*
 * Collects deployment messages and warnings in two separate Messages lists, which are created at
 * construction and never replaced.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
	using System.Collections.Generic;
	using System.Linq;
	using ZalriLio.Shared.ComparisonInterfaces.Deployment;

	internal sealed class WorkResult
	{
		internal WorkResult()
		{
			m_Messages = new Messages();
			m_Warnings = new Messages();
		}

		internal Messages Messages
		{
			get { return m_Messages; }
		}

		internal Messages Warnings
		{
			get { return m_Warnings; }
		}

		/// <summary>
		/// Returns a new list with the messages first and the warnings after them. Later additions
		/// to either list do not change it.
		/// </summary>
		internal IEnumerable<IDeploymentMessage> GetAllMessagesSnapshot()
		{
			return Messages.Concat(Warnings).ToList();
		}

		private readonly Messages m_Messages;
		private readonly Messages m_Warnings;
	}
}
