/*
 * Holds project settings for batch size, insert and delete trigger firing, constraint checking,
 * shuffle block size and automatic previews. Serialize writes all six values under their version 2
 * names. Deserialize maps older version 1 data onto them, and in version 2 it tolerates the two
 * newest settings being absent.
 */
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.Utils.IO.Serialization;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class ProjectOptions : IZalriLioSerializable
    {
        /// <summary>
        /// These two defaults come from initializers, not from ResetToDefaults, so a reset leaves
        /// their current values untouched.
        /// </summary>
        public int ShuffleBlockSize { get; set; } = 1000;
        public bool AutoGeneratePreviews { get; set; } = true;

        /// <summary>
        /// Sets the four reset-managed settings: batch size 1000, insert triggers on, delete
        /// triggers off, constraints checked.
        /// </summary>
        public ProjectOptions()
        {
            ResetToDefaults();
        }

        public int BatchSize { get; set; }

        public bool FireInsertTriggers { get; set; }

        public bool FireDeleteTriggers { get; set; }

        public bool CheckConstraints { get; set; }

        public void ResetToDefaults()
        {
            BatchSize = 1000;
            FireInsertTriggers = true;
            FireDeleteTriggers = false;
            CheckConstraints = true;
        }

        public int Version
        {
            get { return 2; }
        }

        private static void AddTypes(ISerializeFormatter formatter)
        {
        }

        /// <summary>
        /// Returns false for any version other than 1 or 2 and leaves every setting unchanged.
        /// </summary>
        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            bool result = false;

            AddTypes(formatter);

            if(nVersionId == 1)
            {
                BatchSize = formatter.ReadInt("BatchSize");
                // Version 1 had a single "FireTriggers" flag. It maps to insert triggers, and
                // delete triggers are forced off.
                FireInsertTriggers = formatter.ReadBool("FireTriggers");
                FireDeleteTriggers = false;
                CheckConstraints = formatter.ReadBool("CheckConstraints");

                result = true;
            }
            else if(nVersionId == 2)
            {
                BatchSize = formatter.ReadInt("BatchSize");
                FireInsertTriggers = formatter.ReadBool("FireInsertTriggers");
                FireDeleteTriggers = formatter.ReadBool("FireDeleteTriggers");
                CheckConstraints = formatter.ReadBool("CheckConstraints");

                // Version 2 data may lack these two entries. The missing-parameter exception is
                // swallowed, so the current values (1000 and true on a new instance) stay.
                try { ShuffleBlockSize = formatter.ReadInt("ShuffleBlockSize"); }
                catch (SerializationParameterMissingException) { }

                try { AutoGeneratePreviews = formatter.ReadBool("AutoGeneratePreviews"); }
                catch (SerializationParameterMissingException) { }

                result = true;
            }

            return result;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            formatter.Write("BatchSize", BatchSize);
            formatter.Write("FireInsertTriggers", FireInsertTriggers);
            formatter.Write("FireDeleteTriggers", FireDeleteTriggers);
            formatter.Write("CheckConstraints", CheckConstraints);
            formatter.Write("ShuffleBlockSize", ShuffleBlockSize);
            formatter.Write("AutoGeneratePreviews", AutoGeneratePreviews);
        }
    }
}
