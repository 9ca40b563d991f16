using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// An index of table one paired with an index of table two (either may be missing); the
    /// chosen one gives the comparison key of its TableMapping.
    /// </summary>
    public class IndexMapping : Mapping<RelationalIndex>
    {
        public IndexMapping(RelationalIndex obj1, RelationalIndex obj2)
            : base(obj1, obj2)
        {
        }

        protected IndexMapping(IndexMapping copy)
            : base(copy)
        {
        }

        public override Mapping<RelationalIndex> Clone()
        {
            return new IndexMapping(this);
        }
    }
}
