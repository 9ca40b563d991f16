/*
 * Public two-state switch: Off is 0, the default value, and On is 1.
 */
namespace AppSupport
{
    public enum Switch2
    {
        Off,
        On
    }
}
