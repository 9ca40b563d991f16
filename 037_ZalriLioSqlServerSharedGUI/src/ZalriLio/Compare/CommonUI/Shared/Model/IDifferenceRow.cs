using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.Compare.CommonUI.Shared.Model
{
    /// <summary>
    /// One row of the differences grid: the object as it stands on the left (source) and on the
    /// right (target), and whether it is included in the deployment.
    /// </summary>
    public interface IDifferenceRow
    {
        bool LExists { get; }
        string LOwner { get; }
        string LName { get; }
        string LFullyQualifiedName { get; }
        ObjectType? LeftObjectType { get; }

        bool RExists { get; }
        string ROwner { get; }
        string RName { get; }
        string RFullyQualifiedName { get; }
        ObjectType? RightObjectType { get; }

        bool IsMigrations { get; }

        bool Include { get; set; }
    }
}
