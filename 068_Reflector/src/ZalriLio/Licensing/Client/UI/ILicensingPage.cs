/*
 * A page exposes a title and is started with its LicensingForm.
 */
namespace ZalriLio.Licensing.Client.UI
{
    public interface ILicensingPage
    {
        string Title { get; }

        void StartPage(LicensingForm form);
    }
}
