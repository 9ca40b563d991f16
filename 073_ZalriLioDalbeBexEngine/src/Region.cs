/*
 * A named piece of SQL script built from ordered sub-regions, whose SQL is their texts joined in
 * order. The name is looked up through RegionStrings.GetString and falls back to the given name
 * when that returns null. Add appends a named sub-region and marks that a GO separator is owed.
 * AddGOStatement then appends it once to the last sub-region and clears the mark.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using System.Collections.Generic;
    using System.Text;

    public class Region
    {
        private readonly string m_Name;
        /// <summary>
        /// Set by Add and cleared by AddGOStatement, so repeated AddGOStatement calls append at
        /// most one GO after each run of additions.
        /// </summary>
        private bool m_GONeedsWriting = false;
        /// <summary>
        /// Key is the sub-region name and Value its SQL text; list order is output order.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> m_SubRegions = new List<KeyValuePair<string, string>>(2);

        internal Region(string name)
        {
            this.m_Name = RegionStrings.GetString(name);
            if (this.m_Name == null)
            {
                this.m_Name = name;
            }
        }

        public Region(string name, string sql) : this(name)
        {
            // Replaces the list with one unnamed entry, and the GO flag stays false, so
            // AddGOStatement does nothing until Add is called.
            this.m_SubRegions = new List<KeyValuePair<string, string>>(1) { new KeyValuePair<string, string>("", sql) };
        }

        internal void Add(string subRegionName, string subRegion)
        {
            this.m_SubRegions.Add(new KeyValuePair<string, string>(subRegionName, subRegion));
            this.m_GONeedsWriting = true;
        }

        public override string ToString()
        {
            return this.SQL;
        }

        public string SQL
        {
            get
            {
                StringBuilder result = new StringBuilder();
                // Joins values in insertion order with no separator; an empty list gives an empty
                // string.
                foreach (KeyValuePair<string, string> subRegion in this.m_SubRegions)
                {
                    result.Append(subRegion.Value);
                }
                return result.ToString();
            }
        }

        public string Name
        {
            get
            {
                return this.m_Name;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made through it change SQL.
        /// </summary>
        public List<KeyValuePair<string, string>> SubRegions
        {
            get
            {
                return this.m_SubRegions;
            }
        }

        public void AddGOStatement()
        {
            if (this.m_GONeedsWriting)
            {
                // The flag is only set by Add after appending, so the last index exists here.
                var lastRegion = this.m_SubRegions[this.m_SubRegions.Count - 1];
                // KeyValuePair is immutable, so the entry is replaced; "SELECT 1" becomes "SELECT
                // 1\r\nGO\r\n".
                this.m_SubRegions[this.m_SubRegions.Count - 1] = new KeyValuePair<string, string>(lastRegion.Key, lastRegion.Value + "\r\nGO\r\n");
                this.m_GONeedsWriting = false;
            }
        }
    }
}
