/*
 * Comparison's -1, 0 and 1 match CompareTo sign results; LayoutStage numbers five stages from 0.
 */
namespace Genealogy
{
    internal enum Comparison
    {
        Less = -1,
        Equal = 0,
        Greater = 1,
    }

    internal enum LayoutStage
    {
        Initial = 0,
        Started = 1,
        Running = 2,
        Paused = 3,
        Finished = 4,
    }
}
