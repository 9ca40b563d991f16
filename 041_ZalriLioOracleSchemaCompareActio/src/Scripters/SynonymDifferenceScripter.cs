/*
 * Scripts a synonym difference as zero, one or two object-creation regions. One is an alter for
 * the editionable setting; the other is a full synonym body when the database link, target name or
 * target schema changed.
 */
using ZalriLio.Oracle.SchemaCompare.Actions;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Scripters
{
    internal static class SynonymDifferenceScripter
    {
        internal static RegionCollection ScriptAlterObject(SynonymDifference d, IScriptInformation scriptInfo)
        {
            var result = new RegionCollection();

            // On targets below 12c an editionable difference produces no region at all.
            if (scriptInfo.TargetDatabaseVersion >= Common.DatabaseVersion.TwelveC && d.EditionableDifferent)
            {
                result.Add(new Region(RegionNames.ObjectCreation,
                    SynonymScripter.GetAlterSynonymBody(d.ObjectInSource, scriptInfo)));
            }

            if (d.DatabaseLinkDifferent || d.TargetNameDifferent || d.TargetSchemaDifferent)
            {
                result.Add(new Region(RegionNames.ObjectCreation,
                    SynonymScripter.GetSynonymBody(d.ObjectInSource, scriptInfo)));
            }

            // Empty when none of the checked attributes apply, so callers can receive a collection
            // with no regions.
            return result;
        }
    }
}
