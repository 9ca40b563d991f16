/*
 * Holds one weighted list entry, a string with its integer weight, saved under the keys Name and
 * Weight at version 1.
 */
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.SQLDataGenerator.Generators.List
{
    public class WeightedListItem : IZalriLioSerializable
    {
        public WeightedListItem()
        { }

        public WeightedListItem(string item, int wieght)
        {
            Item = item;
            Weight = wieght;
        }

        public string Item { get; set; }

        public int Weight { get; set; }

        /// <summary>
        /// Filled only by WeightedListItems.DeriveCalcValues and never saved, so a freshly loaded
        /// item has 0 here until that runs.
        /// </summary>
        public int RelativeWeightMin { get; internal set; }

        public int RelativeWeightMax { get; internal set; }

        #region IZalriLioSerializable Members

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            bool ret = false;

            // Any other version leaves the fields untouched and returns false.
            if (versionId == 1)
            {
                Item = formatter.ReadString("Name");
                Weight = formatter.ReadInt("Weight");

                ret = true;
            }

            return ret;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("Name", Item);
            formatter.Write("Weight", Weight);
        }

        public int Version
        {
            get { return 1; }
        }

        #endregion

    }
}
