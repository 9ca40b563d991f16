/*
 * Gives the designer a product list of four non-upgrade entries followed by one upgrade entry, so
 * both layouts appear side by side.
 */
using System.Collections.Generic;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Actions;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Actions;
using ZalriLio.Installer.Model.Interfaces.Product;
using ZalriLio.Installer.Model.Product;
using ZalriLio.Installer.ProductParsing;
using ZalriLio.Installer.UI.Model;

namespace ZalriLio.Installer.UI.ViewModel.DesignTime
{
    /// <summary>
    /// The base is named with global:: because an unqualified AvailableProductViewModelCollection
    /// here would resolve to this design-time class itself.
    /// </summary>
    internal class AvailableProductViewModelCollection : global::ZalriLio.Installer.UI.ViewModel.AvailableProductViewModelCollection
    {
        public AvailableProductViewModelCollection() : base(
            new List<IAvailableProductViewModel>()
            {
                new AvailableProductViewModel(false),
                new AvailableProductViewModel(false),
                new AvailableProductViewModel(false),
                new AvailableProductViewModel(false),
                new AvailableProductViewModel( true),
            })
        {

        }
    }
}
