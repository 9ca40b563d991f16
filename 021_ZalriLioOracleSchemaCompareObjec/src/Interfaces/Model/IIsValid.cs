namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// An object the database may mark invalid (views, PL/SQL units).
    /// </summary>
    public interface IIsValid
    {
        [Comparison(ComparisonType.None)] bool Valid { get; }
    }
}
