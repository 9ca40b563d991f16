namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    /// <summary>
    /// The sign-in side of the licensing state, served by the one LicensingWrapper (CommonUIModule).
    /// Nothing reads it through this interface yet, so it declares no members.
    /// </summary>
    public interface IAuthorizationInformation
    {
    }
}
