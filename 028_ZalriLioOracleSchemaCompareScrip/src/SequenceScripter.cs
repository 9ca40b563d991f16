/*
 * Builds CREATE SEQUENCE text and the option clauses used to change an existing sequence. Both
 * option builders treat a positive IncrementBy as ascending and emit a clause only when its value
 * departs from the implied default for that direction. GetModifySequenceOptions also emits any
 * clause whose difference flag is set, and writes the negative keywords NOCYCLE, NOORDER, NOKEEP
 * and GLOBAL only in that case. KEEP and SESSION clauses appear only when the target version is
 * TwelveC or later. ScriptObject wraps the finished statement, ending in a semicolon, in one
 * object-creation region.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.Utils;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	/// <summary>
	/// Class for creating scripts out of Sequence objects.
	/// </summary>
	public static class SequenceScripter
	{
		/// <summary>
		/// Implied MAXVALUE of an ascending sequence and MINVALUE of a descending one; a sequence
		/// whose bound matches is scripted without that clause.
		/// </summary>
		private const decimal DefaultAscendingMaxValue = 999999999999999999999999999m;
		private const decimal DefaultDescendingMinValue = -99999999999999999999999999m;

		/// <summary>
		/// The single creation region holds the full statement, including START WITH when
		/// applicable and the closing semicolon.
		/// </summary>
		public static RegionCollection ScriptObject(ISequence s, IScriptInformation scriptInfo)
        {
			return new RegionCollection
			       	{
						new Region(RegionNames.ObjectCreation, GetCreateSequenceBody(s, scriptInfo)),
			       	};
	    }

        /// <summary>
        /// Produces CREATE SEQUENCE plus options without START WITH or a terminating semicolon;
        /// GetCreateSequenceBody adds both.
        /// </summary>
        public static string GetSequenceBody(ISequence s, IScriptInformation scriptInfo)
        {
            var sw = new StringWriter();
            sw.AppendFormat("CREATE SEQUENCE {0}", scriptInfo.GetMappedFQN(s));

            GetSequenceOptions(s, scriptInfo, false, sw);
            
            return sw.ToString();
        }

        /// <summary>
        /// Writes only clauses, with no statement prefix. Any set difference flag forces its clause
        /// even when the source value equals the default, so a setting changed back to its default
        /// still appears in the script.
        /// </summary>
        public static void GetModifySequenceOptions(SequenceDifference sequenceDifference, IScriptInformation scriptInfo, bool includeStartWithValue, StringWriter sw)
        {
            var source = sequenceDifference.ObjectInSource;
            // An IncrementBy of zero or below counts as descending for every default check below.
            bool increasingSequence = source.IncrementBy > 0;
            if (sequenceDifference.IncrementByDifferent || source.IncrementBy != 1)
            {
                sw.AppendFormat(" INCREMENT BY {0}", source.IncrementBy);
            }

            // A cycling ascending sequence always states MAXVALUE, even the default. For a
            // descending sequence the implied maximum is -1, so IncrementBy -1 with MaxValue -1
            // writes nothing here.
            if (sequenceDifference.MaxValueDifferent || (increasingSequence && source.MaxValue != DefaultAscendingMaxValue) || (!increasingSequence && source.MaxValue != -1) || (source.Cycle && increasingSequence))
            {
                sw.AppendFormat(" MAXVALUE {0}", source.MaxValue);
            }

            // Mirrors the MAXVALUE rule. The ascending default minimum is 1 and the descending
            // default is DefaultDescendingMinValue, and a cycling descending sequence always
            // states MINVALUE.
            if (sequenceDifference.MinValueDifferent || (increasingSequence && source.MinValue != 1) || (!increasingSequence && source.MinValue != DefaultDescendingMinValue) || (source.Cycle && !increasingSequence))
            {
                sw.AppendFormat(" MINVALUE {0}", source.MinValue);
            }

            if (source.Cycle)
            {
                sw.Append(" CYCLE");
            }
            else if (sequenceDifference.CycleDifferent)
            {
                sw.Append(" NOCYCLE");
            }

            // A cache size of 0 becomes NOCACHE, and 20 is treated as the default. For example,
            // CacheSize 50 writes " CACHE 50", while 20 writes nothing unless the cache size
            // differs.
            if (source.CacheSize == 0)
            {
                sw.Append(" NOCACHE");
            }
            else if (sequenceDifference.CacheSizeDifferent || source.CacheSize != 20)
            {
                sw.AppendFormat(" CACHE {0}", source.CacheSize);
            }

            if (source.Order)
            {
                sw.Append(" ORDER");
            }
            else if (sequenceDifference.OrderDifferent)
            {
                sw.Append(" NOORDER");
            }

            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
            {
                if (source.Keep)
                {
                    sw.Append(" KEEP");
                }
                else if (sequenceDifference.KeepDifferent)
                {
                    sw.Append(" NOKEEP");
                }

                if (source.Session)
                {
                    sw.Append(" SESSION");
                }
                else if (sequenceDifference.SessionDifferent)
                {
                    sw.Append(" GLOBAL");
                }
            }

            // START WITH uses LastNumber and is left out when it equals the first value of the
            // range: MinValue when ascending, MaxValue when descending.
            if (includeStartWithValue)
            {
                if ((increasingSequence && source.LastNumber != source.MinValue) || (!increasingSequence && source.LastNumber != source.MaxValue))
                {
                    sw.AppendFormat(" START WITH {0}", source.LastNumber);
                }
            }
        }

        /// <summary>
        /// Uses the same defaults as GetModifySequenceOptions but without difference flags, so only
        /// non-default settings appear and no negative keywords are written. Example: IncrementBy
        /// 5, default maximum, MinValue 1, no cycle, CacheSize 20 and no order give " INCREMENT BY
        /// 5" only. Turning Cycle on also adds MAXVALUE with the default maximum, then " CYCLE".
        /// </summary>
        public static void GetSequenceOptions(ISequence s, IScriptInformation scriptInfo, bool includeStartWithValue, StringWriter sw)
        {
            bool increasingSequence = s.IncrementBy > 0;
            if (s.IncrementBy != 1)
            {
                sw.AppendFormat(" INCREMENT BY {0}", s.IncrementBy);
            }

            if ((increasingSequence && s.MaxValue != DefaultAscendingMaxValue) || (!increasingSequence && s.MaxValue != -1) || (s.Cycle && increasingSequence))
            {
                sw.AppendFormat(" MAXVALUE {0}", s.MaxValue);
            }

            if ((increasingSequence && s.MinValue!= 1) || (!increasingSequence && s.MinValue != DefaultDescendingMinValue) || (s.Cycle && !increasingSequence))
            {
                sw.AppendFormat(" MINVALUE {0}", s.MinValue);
            }

            if (s.Cycle)
            {
                sw.Append(" CYCLE");
            }

            if (s.CacheSize == 0)
            {
                sw.Append(" NOCACHE");
            }
            else if (s.CacheSize != 20)
            {
                sw.AppendFormat(" CACHE {0}", s.CacheSize);
            }

            if (s.Order)
            {
                sw.Append(" ORDER");
            }

            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
            {
                if (s.Keep)
                {
                    sw.Append(" KEEP");
                }

                if (s.Session)
                {
                    sw.Append(" SESSION");
                }
            }
            
            if (includeStartWithValue)
            {
                if ((increasingSequence && s.LastNumber != s.MinValue) || (!increasingSequence && s.LastNumber != s.MaxValue)) 
                {
					sw.AppendFormat(" START WITH {0}", s.LastNumber);
                }
            }
        }

        /// <summary>
        /// Here START WITH is governed by the IgnoreSequenceCurrentValue option rather than a
        /// parameter. With the option off, an ascending sequence with MinValue 1 and LastNumber 41
        /// gets " START WITH 41" before the closing semicolon.
        /// </summary>
        private static string GetCreateSequenceBody(ISequence s, IScriptInformation scriptInfo)
        {
            var sw = new StringWriter();
            sw.Append(GetSequenceBody(s, scriptInfo));

            bool increasingSequence = s.IncrementBy > 0;
            if (!scriptInfo.Options[Option.IgnoreSequenceCurrentValue])
            {
                if ((increasingSequence && s.LastNumber != s.MinValue) || (!increasingSequence && s.LastNumber != s.MaxValue))
                {
                    sw.AppendFormat(" START WITH {0}", s.LastNumber);
                }
            }

            sw.Append(';');
            return sw.ToString();
        }
	}
}
