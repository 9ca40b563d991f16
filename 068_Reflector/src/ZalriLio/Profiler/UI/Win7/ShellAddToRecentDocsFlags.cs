/*
 * The explicit values, Pidl = 1 and Path = 2, keep the numbers fixed whatever order the members
 * are in.
 */
namespace ZalriLio.Profiler.UI.Win7
{
    public enum ShellAddToRecentDocsFlags
    {
        Pidl = 1,
        Path = 2
    }
}
