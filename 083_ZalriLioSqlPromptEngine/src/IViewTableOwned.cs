/*
 * Exposes the metadata view or table that owns an item.
 */
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine
{
    public interface IViewTableOwned
    {
        ViewTableSuperClass OwningViewTable { get; }
    }
}
