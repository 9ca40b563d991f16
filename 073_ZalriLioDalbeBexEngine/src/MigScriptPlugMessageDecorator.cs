using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Wraps a deployment message that a migration script can solve, and appends the migration
    /// script suggestion (SqlScriptWarnings.PlugForMigrations) to its text on a line of its own.
    /// Everything else, the message type id included, is the wrapped message's.
    /// </summary>
    internal sealed class MigScriptPlugMessageDecorator : IDeploymentMessage
    {
        private readonly IDeploymentMessage m_Message;

        public MigScriptPlugMessageDecorator(IDeploymentMessage message)
        {
            m_Message = message;
        }

        public string MessageTypeID => m_Message.MessageTypeID;

        public string Title => m_Message.Title;

        public string Text => m_Message.Text + Environment.NewLine + SqlScriptWarnings.PlugForMigrations;

        public WarningSeverity WarningSeverity => m_Message.WarningSeverity;

        public ITSqlObject DatabaseObject => m_Message.DatabaseObject;
    }
}
