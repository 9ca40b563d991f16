namespace ZalriLio.Compare.CommonUI.Interfaces
{
    /// <summary>How the differences grid groups its rows. The grid takes it as an int.</summary>
    public enum GroupingStyle
    {
        None,
        DifferenceType,
        ObjectType
    }
}
