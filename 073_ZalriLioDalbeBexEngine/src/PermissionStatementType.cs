namespace ZalriLio.DalbeBex.Engine
{
    public enum PermissionStatementType : byte
    {
        /// <summary>
        /// Indicates that this permission has no statements granting, denying, or revoking it.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Values are fixed and not contiguous, so the byte stored for each state must stay as
        /// written; None means no statement at all.
        /// </summary>
        GrantWithGrant = 1,
        Grant = 205,
        Deny = 206,
        Revoke = 231,
        RevokeGrantOption = 232
    }
}
