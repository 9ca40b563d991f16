namespace ZalriLio.Shared.ComparisonInterfaces
{
    /// <summary>
    /// A difference between two compared sets of objects that the user can select for deployment.
    /// </summary>
    public interface IDifference
    {
        bool Selected { get; set; }
    }

    /// <summary>
    /// A difference between the object in the first set and the object in the second; a side is
    /// null when the object exists only in the other set.
    /// </summary>
    public interface IDatabaseObjectDifference<out T>
    {
        T ObjectIn1 { get; }
        T ObjectIn2 { get; }
    }
}
