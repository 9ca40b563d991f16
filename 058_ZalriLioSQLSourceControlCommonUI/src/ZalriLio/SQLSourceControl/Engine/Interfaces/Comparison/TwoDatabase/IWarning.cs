using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// A warning the comparison engine raised while it built a change script, optionally about one
    /// database object.
    /// </summary>
    public interface IWarning
    {
        WarningSeverity WarningSeverity { get; }
        string MessageTypeID { get; }
        string Title { get; }
        string Text { get; }
        bool HasDatabaseObject { get; }
        PresentableObjectType DatabaseObjectType { get; }
        string DatabaseObjectName { get; }
        string DatabaseObjectFullyQualifiedName { get; }
    }
}
