/*
 * Two-state toggle in which Disabled is 0, the default value.
 */
namespace Rules
{
    internal enum Toggle
    {
        Disabled,
        Enabled
    }
}
