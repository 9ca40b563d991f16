using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.Shared.ComparisonInterfaces.Deployment
{
    /// <summary>
    /// A warning or note raised while a deployment is planned, optionally about one object.
    /// </summary>
    public interface IDeploymentMessage
    {
        string MessageTypeID { get; }
        string Title { get; }
        string Text { get; }
        WarningSeverity WarningSeverity { get; }
        ITSqlObject DatabaseObject { get; }
    }
}
