namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// An object that carries a comment (COMMENT ON ...).
    /// </summary>
    public interface IHasComment
    {
        [Comparison(ComparisonType.Parent)] string Comment { get; }
    }
}
