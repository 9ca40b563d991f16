namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    /// <summary>
    /// Catalog query text for the 2016 release, the base of the 2017 queries (which add the graph
    /// columns). It reads with the 2014 queries: the temporal, masking and remote data archive
    /// columns, which the 2017 queries read next to the graph ones, are not read for 2016.
    /// </summary>
    internal class DMVQueryTextProvider2016 : DMVQueryTextProvider2014
    {
    }
}
