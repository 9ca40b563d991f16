/*
 * Wraps a fetched page in a PageEntryCollection and exposes it as Entries. The collection is
 * created once, in the constructor, and reads from the page each time an entry is accessed.
 */
using ZalriLio.Memory.Engine;
public class PageEntryView : IPageEntryContainer
{
    #region External: Constructors (1)

    public PageEntryView ( IPageBuffer page, MemoryAddress targetAddress, IMemoryConfiguration memoryConfig )
    {
        m_Entries = new PageEntryCollection ( page, targetAddress, memoryConfig );
    }
    #endregion External: Constructors

    #region External: Properties (1)

    public IPageEntryCollection Entries
    {
        get
        {
            return m_Entries;
        }
    }
    #endregion External: Properties

    #region Internal: Properties (1)

    private PageEntryCollection m_Entries;

    #endregion Internal: Properties
}
