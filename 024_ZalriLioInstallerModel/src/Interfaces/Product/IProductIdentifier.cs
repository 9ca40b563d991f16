namespace ZalriLio.Installer.Model.Interfaces.Product
{
    /// <summary>
    /// Names one product; identifiers of one kind compare by their value (see
    /// GuidProductIdentifier).
    /// </summary>
    public interface IProductIdentifier
    {
    }
}
