namespace ZalriLio.Installer.Model.Interfaces.Product
{
    /// <summary>
    ///     A very basic product interface. Basically tells the minimum information we need to know about a product to be able
    ///     to start processing dependencies and
    ///     downloading a product.
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        /// Identifies the product when resolving dependencies and downloads.
        /// </summary>
        IProductIdentifier ProductIdentifier { get; }
        string Name { get; }
        string Description { get; }
    }
}
