/*
 * Public verbosity levels in rising order; Quiet is 0 and so the default value.
 */
namespace Options
{
    public enum Verbosity
    {
        Quiet,
        Normal,
        Detailed
    }
}
