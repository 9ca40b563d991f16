/*
 * Adds a Version to the basic product description.
 */
using System;

namespace ZalriLio.Installer.Model.Interfaces.Product
{
    public interface IVersionedProduct : IProduct
    {
        Version Version { get; }
    }
}
