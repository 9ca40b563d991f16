/*
 * Produces SQL text for changing a sequence in one of two ways. One is an ALTER SEQUENCE that
 * lists only the clauses whose attributes differ. The other is a rebuild that reuses the full
 * create body and adds a START WITH value. Each entry point wraps its text in a single
 * object-creation region. KEEP and SESSION settings that a pre-12c target cannot take are reported
 * as warnings, but only when the script information is a SyncScriptInformation.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Scripters
{
    internal static class SequenceDifferenceScripter
    {
        internal static RegionCollection ScriptRebuildObject(SequenceDifference d, IScriptInformation scriptInfo)
        {
            return new RegionCollection { new Region(RegionNames.ObjectCreation, GetRebuildSequenceBody(d, scriptInfo))};
        }

        internal static RegionCollection ScriptAlterObject(SequenceDifference d, IScriptInformation scriptInfo)
        {
            return new RegionCollection { new Region(RegionNames.ObjectCreation, GetAlterSequenceBody(d, scriptInfo)) };
        }

        /// <summary>
        /// Clauses are appended to a single line in a fixed order. A sequence with only the
        /// increment changed yields just "ALTER SEQUENCE &lt;name&gt; INCREMENT BY n".
        /// </summary>
        private static string GetAlterSequenceBody(SequenceDifference d, IScriptInformation scriptInfo)
        {
            var result = new StringWriter();
            result.AppendFormat("ALTER SEQUENCE {0}", scriptInfo.GetMappedFQN(d.ObjectInSource));

            var source = d.ObjectInSource;

            if (d.IncrementByDifferent)
            {
                result.AppendFormat(" INCREMENT BY {0}", source.IncrementBy);
            }
            
            if (d.MaxValueDifferent)
            {
                result.AppendFormat(" MAXVALUE {0}", source.MaxValue);
            }
        
            if (d.MinValueDifferent)
            {
                result.AppendFormat(" MINVALUE {0}", source.MinValue);
            }

            if (d.CycleDifferent)
            {
                result.Append(source.Cycle ? " CYCLE" : " NOCYCLE");
            }

            if (d.CacheSizeDifferent)
            {
                // A cache size of zero is written as NOCACHE. A size of 20 gives " CACHE 20".
                if (source.CacheSize == 0)
                {
                    result.Append(" NOCACHE");
                }
                else
                {
                    result.AppendFormat(" CACHE {0}", source.CacheSize);
                }
            }
            
            if (d.OrderDifferent)
            {
                result.Append(source.Order ? " ORDER" : " NOORDER");
            }

            // Before 12c, KEEP and SESSION are never written. The warning depends on the source
            // having either flag set, not on whether those flags differ. Without
            // SyncScriptInformation they are dropped silently.
            if (scriptInfo.TargetDatabaseVersion < Common.DatabaseVersion.TwelveC)
            {
                if (source.Keep || source.Session)
                {
                    var sync = scriptInfo as SyncScriptInformation;
                    sync?.Warnings.Add(Warnings.WarningType.SequenceUnsupported, d, source.Keep, source.Session);
                }
            }
            else
            {
                if (d.KeepDifferent)
                {
                    result.Append(source.Keep ? " KEEP" : " NOKEEP");
                }
            
                if (d.SessionDifferent)
                {
                    // A false Session flag is written as GLOBAL.
                    result.Append(source.Session ? " SESSION" : " GLOBAL");
                }
            }
            
            return result.ToString();
        }

        /// <summary>
        /// Starts from SequenceScripter's full create body and then appends at most one START WITH
        /// clause.
        /// </summary>
        private static string GetRebuildSequenceBody(SchemaObjectDifference<ISequence> d, IScriptInformation scriptInfo)
        {
            var result = new StringWriter();
            var source = d.ObjectInSource;
            var target = d.ObjectInTarget;

            result.Append(SequenceScripter.GetSequenceBody(source, scriptInfo));
            
            // Check if the source and target sequences have compatible MinValue and MaxValue
            if (scriptInfo.Options[Option.IgnoreSequenceCurrentValue])
            {
                // Worked example: source MINVALUE 1 and MAXVALUE 1000 with target LastNumber 500
                // gives START WITH 500. LastNumber 2000 gives no START WITH clause, only a reset
                // warning.
                var isNumberCompatible = (source.MaxValue >= target.LastNumber && source.MinValue <= target.LastNumber);
                if (isNumberCompatible)
                {
                    result.AppendFormat(" START WITH {0}", target.LastNumber);
                }
                else
                {
                    var sync = scriptInfo as SyncScriptInformation;
                    sync?.Warnings.Add(Warnings.WarningType.SequenceNumberReset, d, target.LastNumber, source.MinValue, source.MaxValue);
                }
            }
            else
            {
                // When the option is off, the rebuilt sequence restarts at the source's LastNumber
                // instead.
                result.AppendFormat(" START WITH {0}", source.LastNumber);
            }
            return result.ToString();
        }
    }
}
