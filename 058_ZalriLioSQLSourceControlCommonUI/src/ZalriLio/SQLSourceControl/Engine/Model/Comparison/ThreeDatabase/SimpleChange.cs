using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase
{
    /// <summary>
    /// One change as the changes page lists it: which object, what the change does to it and
    /// whether it is ticked (written from the callers).
    /// </summary>
    public sealed class SimpleChange
    {
        public SimpleChange(IDifference difference)
        {
            Id = IdOf(difference);
            Name = string.IsNullOrEmpty(difference.OwnerName) ? difference.ObjectName : difference.OwnerName + "." + difference.ObjectName;
            ChangeType = difference.ChangeType.ConvertToSimpleChangeType();
            Selected = difference.Selected;
        }

        /// <summary>Names the change in the selections the page sends back.</summary>
        public string Id { get; }

        public string Name { get; }

        public SimpleChangeType ChangeType { get; }

        public bool Selected { get; }

        public static string IdOf(IDifference difference) => difference.ObjectType + ":" + difference.OwnerName + "." + difference.ObjectName;
    }
}
