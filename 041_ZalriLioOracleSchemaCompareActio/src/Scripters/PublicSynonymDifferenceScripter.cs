/*
 * Builds the script regions used to deploy a changed public synonym. An alter emits only the
 * source synonym's definition, while drop-and-recreate emits a drop of the target synonym followed
 * by the source definition. Both regions carry the ObjectCreation name. The nested
 * RegionCollection gives the collection initializers below an internal Add that forwards each
 * region to the base collection.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Scripters
{
    internal static class PublicSynonymDifferenceScripter
    {
        internal static RegionCollection ScriptAlterObject(PublicSynonymDifference d, IScriptInformation scriptInfo)
        {
            return new RegionCollection()
            {
                new Region(RegionNames.ObjectCreation, PublicSynonymScripter.GetSynonymBody(d.ObjectInSource, scriptInfo))
            };
        }

        internal static RegionCollection ScriptDropAndRecreateObject(PublicSynonymDifference d, IScriptInformation scriptInfo)
        {
            return new RegionCollection()
            {
                new Region(RegionNames.ObjectCreation, PublicSynonymScripter.GetDropSynonym(d.ObjectInTarget, scriptInfo)),
                new Region(RegionNames.ObjectCreation, PublicSynonymScripter.GetSynonymBody(d.ObjectInSource, scriptInfo))
            };
        }
    }
    public sealed class RegionCollection : ZalriLio.Oracle.SchemaCompare.Scripters.RegionCollection
    {
        internal RegionCollection() : base() { }

        internal new void Add(Region r)
        {
            base.Add(r);
        }
    }
}
