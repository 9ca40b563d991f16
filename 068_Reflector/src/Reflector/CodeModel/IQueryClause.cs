namespace Reflector.CodeModel
{
    /// <summary>
    /// One clause of a query body (from, let, join, where, order by).
    /// </summary>
    public interface IQueryClause
    {
    }
}
