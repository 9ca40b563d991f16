namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    // RegionNames (in RegionCollection.cs) reads its texts from RegionNames.resx; this companion
    // names the class the build embeds that resource under.
    public partial class RegionNames
    {
    }
}
