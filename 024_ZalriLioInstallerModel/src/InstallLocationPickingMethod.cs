/*
 * One location for all products or one per product; the last two names are aliases of the first
 * two.
 */
namespace ZalriLio.Installer.Model
{
    public enum InstallLocationPickingMethod
    {
        AllProducts,
        IndividualProducts,
        DefaultApplicationDirectory = AllProducts,
        SpecifiedForEachProduct = IndividualProducts
    }
}
