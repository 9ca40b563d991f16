/*
 * Unset comes first, so it is the zero default of any unassigned field of this type.
 */
namespace ZalriLio.Reflector.DevPathTools
{
    public enum DevPathState
    {
        Unset,
        Active,
        Inactive
    }
}
