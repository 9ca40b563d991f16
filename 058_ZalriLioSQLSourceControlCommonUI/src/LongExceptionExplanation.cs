namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// A failure put in words the user can follow (written from the callers: the text to show, the
    /// details beneath it and, where there is one, a help page).
    /// </summary>
    internal class LongExceptionExplanation
    {
        public string Explanation { get; set; }

        public string Details { get; set; }

        public string HelpUri { get; set; }
    }
}
