namespace ZalriLio.SQLPrompt.CommonUI
{
    /// <summary>
    /// Help addresses linked from the add-in's messages. Written from the caller (ErrorMessageWriter);
    /// the product's help site is in no file, so the address is a blank placeholder.
    /// </summary>
    internal static partial class URLResources
    {
        public const string SqlPromptFormattingActions = "about:blank";
    }
}
