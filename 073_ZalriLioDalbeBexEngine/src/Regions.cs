/*
 * An ordered list of Region objects whose combined script is each region's SQL joined in insertion
 * order. The script is either returned as one string or written straight to a TextWriter.
 * Enumeration, Count and the indexer all read the same list.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;

    public class Regions : IEnumerable<Region>
    {
        private readonly List<Region> m_Regions = new List<Region>();
        public void Add(Region region)
        {
            this.m_Regions.Add(region);
        }

        public void AddRange(IEnumerable<Region> regions)
        {
            this.m_Regions.AddRange(regions);
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            foreach (Region region in this.m_Regions)
            {
                result.Append(region.SQL);
            }
            return result.ToString();
        }

        /// <summary>
        /// Writes each region's SQL in turn rather than building the whole script first; the writer
        /// is neither flushed nor closed here.
        /// </summary>
        public void WriteToStream(System.IO.TextWriter sw)
        {
            foreach (Region region in this.m_Regions)
            {
                sw.Write(region.SQL);
            }
        }

        /// <summary>
        /// The non-generic enumerator delegates to the generic one over the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<Region> GetEnumerator()
        {
            return this.m_Regions.GetEnumerator();
        }

        public int Count
        {
            get { return this.m_Regions.Count; }
        }

        /// <summary>
        /// An index outside 0 to Count-1 throws from the underlying List.
        /// </summary>
        public Region this[int i]
        {
            get { return this.m_Regions[i]; }
        }
    }
}
