namespace Reflector.CodeModel
{
    /// <summary>
    /// The select or group operation that ends a query body.
    /// </summary>
    public interface IQueryOperation
    {
    }
}
