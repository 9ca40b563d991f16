namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    /// <summary>
    /// The Visual Studio edition the add-in runs inside (written from the callers: LicensingWrapper
    /// tags the product information with it); null when the host is not Visual Studio.
    /// </summary>
    public static class VisualStudioEditionProvider
    {
        public static string EditionId { get; set; }
    }
}
