/*
 * A named difference holding the database object from each of the two compared sources.
 */
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IDifference
    {
        string Name { get; }

        IDatabaseObject ObjectIn1 { get; }
        IDatabaseObject ObjectIn2 { get; }
    }
}
