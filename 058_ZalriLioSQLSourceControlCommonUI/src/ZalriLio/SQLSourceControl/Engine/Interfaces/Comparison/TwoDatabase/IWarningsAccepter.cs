using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// Decides whether a change script that raised these warnings goes ahead.
    /// </summary>
    public interface IWarningsAccepter
    {
        bool AcceptWarnings(ICollection<IWarning> warnings);
    }
}
