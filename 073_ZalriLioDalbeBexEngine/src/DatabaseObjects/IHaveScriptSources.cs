/*
 * Exposes the script sources behind an object as an enumerable sequence.
 */
namespace ZalriLio.DalbeBex.Engine.DatabaseObjects
{
    using System.Collections.Generic;

    public interface IHaveScriptSources
    {
        IEnumerable<ScriptSource> ScriptSources { get; }
    }
}
