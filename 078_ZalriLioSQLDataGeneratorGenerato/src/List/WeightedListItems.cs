/*
 * Keeps the ordered weighted items in one List that backs both the Collection view and the
 * internal List property, and saves or loads that list as a single value under
 * WeightedListOfItems. DeriveCalcValues gives each item its slice of the running weight total.
 * ToString flattens the items to text.
 */
using ZalriLio.Legacy.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

// The list is a value in its generator's saved property bag: the project's formatter learns its name here.
[assembly: ZalriLio.SQLDataGenerator.Engine.Generators.Manager.RGSerializableClassName(typeof(ZalriLio.SQLDataGenerator.Generators.List.WeightedListItems), "WeightedListItems")]

namespace ZalriLio.SQLDataGenerator.Generators.List
{
    public class WeightedListItems :
        Collection<WeightedListItem>, IZalriLioSerializable
    {
        #region Constructors

        public WeightedListItems() : this(new List<WeightedListItem>())
        {}

        /// <summary>
        /// Passing the same list to the base constructor means Add, Clear and the indexer change
        /// the very storage that List returns.
        /// </summary>
        internal WeightedListItems(List<WeightedListItem> innerList) : base(innerList)
        {
            List = innerList;
        }

        #endregion


        internal List<WeightedListItem> List { get; private set; }

        #region IZalriLioSerializable Members

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            bool ret = false;

            // The names are registered before any read so the formatter can map saved names back
            // to these types.
            AddTypes(formatter);


            // Any other version keeps the current items and returns false.
            if (versionId == 1)
            {
                // The items go into the list the Collection base wraps, so the indexer, enumeration
                // and List all see them.
                Clear();
                foreach (WeightedListItem item in (List<WeightedListItem>)formatter.ReadList("WeightedListOfItems"))
                {
                    Add(item);
                }

                ret = true;
            }

            return ret;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);


            formatter.Write("WeightedListOfItems", (System.Collections.IList) List);
        }

        public int Version
        {
            get { return 1; }
        }

        #endregion

        public override string ToString()
        {
            string retVal = String.Empty;

            foreach (WeightedListItem item in List)
            {
                if (!String.IsNullOrEmpty(retVal))
                    retVal += "@";

                // Items ("a", 2) and ("b", 3) give "a$2@b$3"; the separator goes before every item
                // but the first.
                retVal += string.Format("{0}${1}", item.Item, item.Weight);
            }

            return retVal;
        }


        public int DeriveCalcValues()
        {
            int total = 0;

            foreach (WeightedListItem item in List)
            {
                // Weights 2 and 3 become ranges 0–2 and 2–5, and the method returns 5; an empty
                // list returns 0. The ranges are stored on the items, so they stay stale after an
                // edit until this runs again.
                item.RelativeWeightMin = total;
                total += item.Weight;
                item.RelativeWeightMax = total;
            }

            return total;
        }

        private static void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType("WeightedListOfItems", typeof(List<WeightedListItem>));
            formatter.AddType("WeightedListItem", typeof(WeightedListItem));
        }
    }
}
