/*
 * Holds the messages produced by a deployment and splits them by severity: entries with no warning
 * severity are plain messages, and all others are warnings.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    public class DeploymentResult
    {
        private readonly IEnumerable<IDeploymentMessage> m_AllMessages;
        private readonly bool m_CanRollBackOnFailure;

        internal DeploymentResult(IEnumerable<IDeploymentMessage> allMessages, bool canRollBackOnFailure)
        {
            m_AllMessages = allMessages;
            m_CanRollBackOnFailure = canRollBackOnFailure;
        }

        public IEnumerable<IDeploymentMessage> Messages
        {
            // Filtered lazily on each enumeration, so with Warnings every message lands in exactly
            // one of the two.
            get { return m_AllMessages.Where(x => x.WarningSeverity == WarningSeverity.None); }
        }

        public IEnumerable<IDeploymentMessage> Warnings
        {
            get { return m_AllMessages.Where(x => x.WarningSeverity != WarningSeverity.None); }
        }

        internal bool CanRollBackOnFailure { get { return m_CanRollBackOnFailure; } }
    }
}
