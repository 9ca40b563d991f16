using System.Windows.Input;

namespace ZalriLio.Compare.CommonUI.Interfaces.LicensingService
{
    /// <summary>The product's licence as the screens see it, and the licence management window.</summary>
    public interface ILicensingService
    {
        bool Activated { get; }

        bool InTrial { get; }

        bool IsProEdition { get; }

        string SerialNumber { get; }

        /// <summary>Sent with requests to the vendor's services to identify the licence.</summary>
        string AuthorisationToken { get; }

        ICommand ShowManagementUi { get; }
    }
}
