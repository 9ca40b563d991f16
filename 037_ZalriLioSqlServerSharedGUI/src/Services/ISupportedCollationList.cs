/*
 * Supplies the known collation names as strings.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface ISupportedCollationList
    {
        IEnumerable<string> GetKnownCollations();
    }
}
