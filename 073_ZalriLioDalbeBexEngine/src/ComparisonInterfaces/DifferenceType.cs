namespace ZalriLio.Shared.ComparisonInterfaces
{
    /// <summary>
    /// How an object (or script) in the first set stands against its counterpart in the second.
    /// Added and Removed name the one-sided kinds from the first set's point of view.
    /// </summary>
    public enum DifferenceType
    {
        Equal,
        Different,
        OnlyIn1,
        OnlyIn2,
        Added = OnlyIn1,
        Removed = OnlyIn2
    }
}
