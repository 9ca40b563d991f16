/*
 * The SET options a statement can require, numbered 0 to 7 in declaration order.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public enum SqlSetOption
    {
        NUMERIC_ROUNDABORT,
        ANSI_PADDING,
        ANSI_WARNINGS,
        CONCAT_NULL_YIELDS_NULL,
        ARITHABORT,
        QUOTED_IDENTIFIER,
        ANSI_NULLS,
        XACT_ABORT
    }
}
