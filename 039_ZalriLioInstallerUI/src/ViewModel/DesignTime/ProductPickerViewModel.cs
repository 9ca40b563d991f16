/*
 * Gives the designer a product picker filled with the sample product list and an empty
 * close-blocked message.
 */
using ZalriLio.Installer.Model;

namespace ZalriLio.Installer.UI.ViewModel.DesignTime
{
    public class ProductPickerViewModel : global::ZalriLio.Installer.UI.ViewModel.ProductPickerViewModel
    {
        public ProductPickerViewModel() : base(new AvailableProductViewModelCollection(), false, applicationCloseBlockedMessage:"") { }
    }
}
