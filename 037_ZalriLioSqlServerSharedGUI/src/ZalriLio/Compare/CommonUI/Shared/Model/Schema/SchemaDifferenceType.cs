namespace ZalriLio.Compare.CommonUI.Shared.Model.Schema
{
    /// <summary>
    /// How one object compares between the left (source) and the right (target). The other names
    /// are what the image and tab callers pass for the same four groups.
    /// </summary>
    public enum SchemaDifferenceType
    {
        Equal,
        LeftOnly,
        RightOnly,
        Different,

        Identical = Equal,
        Both = Equal,
        OnlyInLeft = LeftOnly,
        Left = LeftOnly,
        Source = LeftOnly,
        OnlyInRight = RightOnly,
        Right = RightOnly,
        Target = RightOnly,
        NotEqual = Different
    }
}
