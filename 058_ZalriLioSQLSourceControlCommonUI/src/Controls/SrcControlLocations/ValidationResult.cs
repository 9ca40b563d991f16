namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    /// <summary>
    /// What a check of typed text found: whether the text can be used and, when not, the message
    /// shown beside the text box.
    /// </summary>
    internal sealed class ValidationResult
    {
        public ValidationResult(bool isValid, string message)
        {
            IsValid = isValid;
            Message = message;
        }

        public bool IsValid { get; }

        public string Message { get; }
    }
}
