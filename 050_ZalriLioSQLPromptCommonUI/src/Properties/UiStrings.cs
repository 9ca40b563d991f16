namespace ZalriLio.SQLPrompt.CommonUI.Properties
{
    /// <summary>
    /// The add-in's own interface text (written from the callers: LicensingWrapper). Its resource
    /// file is in no file, so the text is plain here.
    /// </summary>
    internal static class UiStrings
    {
        public const string ExpiredTrial = "Trial expired";
    }
}
