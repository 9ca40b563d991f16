namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    /// <summary>
    /// An object read from a scripts folder whose schema is not among the requested ones; the
    /// folder populator lists them in its log.
    /// </summary>
    internal class IgnoredObject
    {
        public string Name { get; set; }
        public string Schema { get; set; }
        public string PathFolder { get; set; }
    }
}
