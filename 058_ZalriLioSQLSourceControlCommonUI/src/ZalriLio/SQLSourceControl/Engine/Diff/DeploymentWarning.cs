using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A warning of the compare engine's deployment as the warnings dialog lists it (written from
    /// the callers: the review page reads the object's members only where there is an object).
    /// </summary>
    internal sealed class DeploymentWarning : IWarning
    {
        private readonly IDeploymentMessage m_Message;

        public DeploymentWarning(IDeploymentMessage message)
        {
            m_Message = message;
        }

        public WarningSeverity WarningSeverity => m_Message.WarningSeverity;

        public string MessageTypeID => m_Message.MessageTypeID;

        public string Title => m_Message.Title;

        public string Text => m_Message.Text;

        public bool HasDatabaseObject => m_Message.DatabaseObject != null;

        public PresentableObjectType DatabaseObjectType => ObjectTypeUtils.ConvertObjectType(m_Message.DatabaseObject.ObjectType);

        public string DatabaseObjectName => m_Message.DatabaseObject.Name;

        public string DatabaseObjectFullyQualifiedName => m_Message.DatabaseObject.FullyQualifiedName;
    }
}
