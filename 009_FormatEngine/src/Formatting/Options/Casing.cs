/*
 * Casing choices numbered 1 to 5; LeaveAsIs is 1, not the zero default.
 */
namespace Format.Engine.Formatting.Options
{
    public enum Casing
    {
        LeaveAsIs = 1,
        Lowercase,
        Uppercase,
        LowerCamelCase,
        UpperCamelCase
    }
}
