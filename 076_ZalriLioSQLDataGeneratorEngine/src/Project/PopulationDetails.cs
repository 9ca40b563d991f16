/*
 * Describes how a table is populated, in one of four modes: the mapped table's count, a fixed row
 * count, a proportion of another table, or a time budget. Each Populate overload switches
 * PopulationType and sets only the value for that mode, so values from an earlier mode stay in
 * place. ToString builds a display message for the current mode. Serialize always writes every
 * value whatever the mode, and Deserialize reads version 1 or version 2 data; the two versions
 * differ only in how the proportion text is parsed.
 */
using System;
using System.Globalization;
using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class PopulationDetails : IZalriLioSerializable
    {
        public PopulationDetails()
        {
        }

        public PopulationDetails(long rowCount)
        {
            // Same as calling Populate(rowCount) on a new instance, so the mode is RowCount.
            Populate(rowCount);
        }

        public PopulationDetails(PopulationDetails populationDetails)
        {
            PopulationType = populationDetails.PopulationType;
            RowCount = populationDetails.RowCount;
            // The reference is shared, not copied, so both instances point at the same
            // SDGTableReference object.
            ProportionTable = populationDetails.ProportionTable;
            Proportion = populationDetails.Proportion;
            TimeToPopulate = populationDetails.TimeToPopulate;
        }

        public PopulationType PopulationType { get; private set; }

        public long RowCount { get; private set; }

        public SDGTableReference ProportionTable { get; private set; }

        public double Proportion { get; private set; }

        public TimeSpan TimeToPopulate { get; private set; }

        /// <summary>
        /// Changes only the mode, so RowCount, ProportionTable, Proportion and TimeToPopulate keep
        /// their earlier values and are still serialized.
        /// </summary>
        public void Populate()
        {
            PopulationType = PopulationType.MappedTableCount;
        }

        public void Populate(long rowCount)
        {
            PopulationType = PopulationType.RowCount;
            RowCount = rowCount;
        }

        /// <summary>
        /// For example, passing a reference to another table and 0.5 selects the Proportion mode
        /// with half that table's count.
        /// </summary>
        public void Populate(SDGTableReference sdgTableReference, double proportion)
        {
            PopulationType = PopulationType.Proportion;
            ProportionTable = sdgTableReference;
            Proportion = proportion;
        }

        public void Populate(TimeSpan timeToPopulate)
        {
           PopulationType = PopulationType.Time;
           TimeToPopulate = timeToPopulate;
        }

        /// <summary>
        /// Returns an empty string for any mode the switch does not list. The Proportion case reads
        /// ProportionTable.FullyQualifiedName, so it expects the table that Populate(table,
        /// proportion) sets.
        /// </summary>
        public override string ToString()
        {
            string activityStr = string.Empty;

            switch(PopulationType)
            {
                case PopulationType.MappedTableCount:
                    activityStr = string.Format(Engine.Text.ActionPlanMessages.PopulationDetailsMapped);
                    break;
                case PopulationType.RowCount:
                    // Grouping uses the invariant culture, so 1500000 is shown as "1,500,000" on
                    // any machine.
                    activityStr = string.Format(Engine.Text.ActionPlanMessages.PopulationDetailsRowCount, RowCount.ToString("N0", CultureInfo.InvariantCulture));
                    break;
                case PopulationType.Proportion:
                    // The "p" format multiplies by 100 and uses the current culture, so 0.25 shows
                    // as 25.00 with a percent sign.
                    string proportion = Proportion.ToString("p");
                    activityStr = string.Format(Engine.Text.ActionPlanMessages.PopulationDetailsProportion, proportion, ProportionTable.FullyQualifiedName);
                    break;
                case PopulationType.Time:
                    activityStr = string.Format(Engine.Text.ActionPlanMessages.PopulationDetailsTime, TimeToPopulate);
                    break;
            }

            return activityStr;
        }

        /// <summary>
        /// Serialize always writes the version 2 layout. Deserialize still accepts version 1.
        /// </summary>
        public int Version
        {
            get { return 2; }
        }

        /// <summary>
        /// Registers the type name with the formatter so that the ProportionTable object can be
        /// written and read back as an SDGTableReference.
        /// </summary>
        private static void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType("SDGTableReference", typeof(SDGTableReference));
        }

        /// <summary>
        /// Returns false for any version other than 1 or 2, before reading anything, so the
        /// properties keep their current values.
        /// </summary>
        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            switch(nVersionId)
            {
                case 1:
                    // Enum.Parse throws if the stored name does not match a PopulationType member.
                    PopulationType = (PopulationType)Enum.Parse(typeof(PopulationType), formatter.ReadString("PopulationType"));
                    RowCount = formatter.ReadInt64("RowCount");
                    // The table is stored only when the flag is true. Otherwise ProportionTable
                    // keeps its current value, which is null on a new instance.
                    if(formatter.ReadBool("ProportionTableExists"))
                    {
                        ProportionTable = (SDGTableReference)formatter.ReadObject("ProportionTable");
                    }
                    string proportionStr = formatter.ReadString("Proportion");
                    double proportion;
                    // Group separators are not accepted, so with a comma-decimal culture an
                    // invariant "0.5" is rejected and the invariant fallback runs.
                    if(!double.TryParse(proportionStr, NumberStyles.Float, CultureInfo.CurrentCulture, out proportion))
                    {
                        // NumberStyles.Any also allows thousands separators, currency symbols and
                        // parentheses in the stored text.
                        proportion = double.Parse(proportionStr, NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                    Proportion = proportion;
                    // The value is rebuilt from ticks because Serialize writes
                    // TimeToPopulate.Ticks.
                    TimeToPopulate = new TimeSpan(formatter.ReadInt64("TimeToPopulate"));
                    break;
                case 2:
                    PopulationType = (PopulationType)Enum.Parse(typeof(PopulationType), formatter.ReadString("PopulationType"));
                    RowCount = formatter.ReadInt64("RowCount");
                    if(formatter.ReadBool("ProportionTableExists"))
                    {
                        ProportionTable = (SDGTableReference)formatter.ReadObject("ProportionTable");
                    }
                    // Version 2 text is always written with the invariant culture (see Serialize),
                    // so no fallback to the current culture is needed here.
                    Proportion = double.Parse(formatter.ReadString("Proportion"), NumberStyles.Any, CultureInfo.InvariantCulture);
                    TimeToPopulate = new TimeSpan(formatter.ReadInt64("TimeToPopulate"));
                    break;
                default:
                    return false;
            }

            return true;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            formatter.Write("PopulationType", PopulationType.ToString());
            formatter.Write("RowCount", RowCount);
            // The flag is written before the object so that Deserialize knows whether a
            // ProportionTable entry follows.
            formatter.Write("ProportionTableExists", ProportionTable != null);
            if(ProportionTable != null)
            {
                formatter.Write("ProportionTable", ProportionTable.GetType(), ProportionTable, ProportionTable.Version);
            }
            // Written with the invariant culture so it round-trips across cultures; for example,
            // 0.5 is always stored as "0.5".
            formatter.Write("Proportion", Proportion.ToString(CultureInfo.InvariantCulture));
            // Stored as ticks, which Deserialize turns back into a TimeSpan.
            formatter.Write("TimeToPopulate", TimeToPopulate.Ticks);
        }
    }
}
