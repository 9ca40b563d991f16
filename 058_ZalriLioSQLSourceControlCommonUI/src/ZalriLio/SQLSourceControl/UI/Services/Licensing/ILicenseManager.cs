namespace ZalriLio.SQLSourceControl.UI.Services.Licensing
{
    /// <summary>What the product info area's "Manage license" item asks for: the licensing window.</summary>
    public interface ILicenseManager
    {
        void ShowUi();
    }
}
