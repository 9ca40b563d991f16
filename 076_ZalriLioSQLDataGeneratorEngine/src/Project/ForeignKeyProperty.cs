/*
 * Holds how generated rows fill one foreign key: the fill method, seed, bucket and repeat limits,
 * and the null settings. The internal constructor copies field names from the key's group. It
 * turns nulls off for a non-nullable key and replaces a repeating fill method with Unique when the
 * key has unique columns. Serialize writes the version 2 layout, and Deserialize reads that layout
 * as well as version 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class ForeignKeyProperty : IZalriLioSerializable, INullableGenerator
    {
        bool m_NullsAllowed = true;

        public ForeignKeyProperty()
        {
        }

        /// <summary>
        /// Property initializers run before this body, so the fill method is still RepeatForever
        /// when it is tested below.
        /// </summary>
        internal ForeignKeyProperty(ForeignKeyGroup foreignKeyGroup)
        {
            ForeignKeyGroup = foreignKeyGroup;
            //Populate the fields
            Fields = new List<string>();
            foreach (DalbeBex.Engine.Field field in ForeignKeyGroup.Fields)
            {
                Fields.Add(field.Name);
            }
            if (!foreignKeyGroup.Nullable)
            {
                if (m_NullsAllowed)        // this can be overriden behind the scences for certain objects, so only do this
                    m_NullsAllowed = false;               // if we are going to disable it and it's currently enabled.
            }

            // Repeated values cannot go into unique columns, so either repeating method is
            // replaced by Unique here; any other method is kept as it is.
            if (foreignKeyGroup.HasUniqueColumns)
            {
                if (ForeignKeyFillMethod == ForeignKeyFillMethod.RepeatBetweenMinandMax ||
                    ForeignKeyFillMethod == ForeignKeyFillMethod.RepeatForever)
                {
                    ForeignKeyFillMethod = ForeignKeyFillMethod.Unique;
                    // this is a shame, but we should avoid configurations that cause exceptions in DataGenerator.
                }
            }
        }

        public ForeignKeyFillMethod ForeignKeyFillMethod { get; set; } = ForeignKeyFillMethod.RepeatForever;

        public int Seed { get; set; }

        public int MaxBuckets { get; set; } = 1000;

        public int MinRepeats { get; set; } = 1;

        public int MaxRepeats { get; set; } = 10;

        /// <summary>
        /// Reads the group's own nullability, not m_NullsAllowed; a property made with the
        /// parameterless constructor has no group and reports true.
        /// </summary>
        public bool AreNullsAllowed
        {
            get
            {
                return ForeignKeyGroup?.Nullable ?? true; // when ForeignKeyGroup = null use true
            }
        }
        /// <summary>
        /// This is the field name/# of sharing tables only.
        /// </summary>
        internal List<string> Fields { get; private set; }
        internal ForeignKeyGroup ForeignKeyGroup { get; set; }

        public float NullProportion { get; set; } = 0.01f;

        /// <summary>
        /// Setting false is always accepted; setting true throws ArgumentException only when a
        /// group is attached and that group is not nullable.
        /// </summary>
        public bool NullsAllowed
        {
            get
            {
                return m_NullsAllowed;
            }
            set
            {
                if (value)
                {
                    if (ForeignKeyGroup != null)
                    {
                        if (!ForeignKeyGroup.Nullable)
                        {
                            throw new ArgumentException(ExceptionErrorMessages.NullsNotAllowed);
                        }
                    }
                }
                m_NullsAllowed = value;
            }
        }

        /// <summary>
        /// The layout number Serialize writes; Deserialize accepts 1 and 2.
        /// </summary>
        public int Version
        {
            get { return 2; }
        }

        /// <summary>
        /// Registers the name under which the Fields list type is written and read, so it must run
        /// before Fields is serialized or deserialized.
        /// </summary>
        private static void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType("List<string>", typeof(List<string>));
        }

        /// <summary>
        /// Each version's fields are read by name; any other version returns false before anything
        /// is read, and Enum.Parse throws if the stored fill method name is not a member.
        /// </summary>
        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            AddTypes(formatter);
            // version identifier may be older
            switch (nVersionId)
            {
                case 1:
                    Fields = (List<string>)formatter.ReadList("Fields");
                    ForeignKeyFillMethod =
                        (ForeignKeyFillMethod)Enum.Parse(typeof(ForeignKeyFillMethod),
                        formatter.ReadString("ForeignKeyFillMethod"));
                    MaxBuckets = formatter.ReadInt("MaxBuckets");
                    Seed = formatter.ReadInt("Seed");
                    MinRepeats = formatter.ReadInt("MinRepeats");
                    MaxRepeats = formatter.ReadInt("MaxRepeats");
                    // Written straight to the backing field, so the stored value is restored
                    // without the group check in NullsAllowed.
                    m_NullsAllowed = formatter.ReadBool("NullsAllowed");
                    string nullProportion = formatter.ReadString("NullProportion");
                    float result;
                    // Version 1 may have written the number in the user's culture, so that culture
                    // is tried first and invariant culture is the fallback; for example, under a
                    // culture with a comma decimal separator "0,05" parses directly, while "0.05"
                    // is rejected there and then parses as invariant 0.05.
                    if (!float.TryParse(nullProportion, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                    {
                        result = float.Parse(nullProportion, NumberStyles.Any,
                                             CultureInfo.InvariantCulture);
                    }
                    NullProportion = result;
                    break;
                case 2:
                    Fields = (List<string>)formatter.ReadList("Fields");
                    ForeignKeyFillMethod =
                        (ForeignKeyFillMethod)Enum.Parse(typeof(ForeignKeyFillMethod),
                                                         formatter.ReadString("ForeignKeyFillMethod"));
                    MaxBuckets = formatter.ReadInt("MaxBuckets");
                    Seed = formatter.ReadInt("Seed");
                    MinRepeats = formatter.ReadInt("MinRepeats");
                    MaxRepeats = formatter.ReadInt("MaxRepeats");
                    m_NullsAllowed = formatter.ReadBool("NullsAllowed");
                    NullProportion = float.Parse(formatter.ReadString("NullProportion"), NumberStyles.Any,
                                                 CultureInfo.InvariantCulture);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes every setting in the version 2 layout; NullProportion is written as invariant
        /// text so it reads back the same under any culture.
        /// </summary>
        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);
            formatter.Write("Fields", (System.Collections.IList) Fields);
            formatter.Write("ForeignKeyFillMethod", ForeignKeyFillMethod.ToString());
            formatter.Write("MaxBuckets", MaxBuckets);
            formatter.Write("Seed", Seed);
            formatter.Write("MinRepeats", MinRepeats);
            formatter.Write("MaxRepeats", MaxRepeats);
            formatter.Write("NullsAllowed", m_NullsAllowed);
            formatter.Write("NullProportion", NullProportion.ToString(CultureInfo.InvariantCulture));
        }
    }
}
