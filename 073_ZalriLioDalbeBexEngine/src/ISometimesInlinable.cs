/*
 * Marks script-sourced objects whose inlining depends on the index-inlining setting.
 */
using ZalriLio.DalbeBex.Engine.DatabaseObjects;

namespace ZalriLio.DalbeBex.Engine
{
    public interface ISometimesInlinable : IHasScriptSource
    {
        bool IsInlined(bool inlineIndexesWherePossible);
    }
}
