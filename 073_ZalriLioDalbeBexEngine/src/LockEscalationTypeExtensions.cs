/*
 * Treats Table as the default lock escalation setting; every other value counts as non-default.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public static class LockEscalationTypeExtensions
    {
        internal static bool IsDefault(this LockEscalationType lockEscalationType)
        {
            return lockEscalationType == LockEscalationType.Table;
        }
    }
}
