/*
 * Constraint backed by an index, with column names as strings, a PrimaryKey flag, and a test of
 * whether a given index covers its columns.
 */
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class IndexConstraint : Constraint<string>, IIndexConstraint
    {
        internal IndexConstraint(IHasConstraints parent, string name) : base(parent, name) { }

        #region IIndexConstraint Members

        public IIndex Index { get; internal set; }

        public string DependencyIndexName { get; internal set; }

        public string DependencyIndexSchema { get; internal set; }

        public bool PrimaryKey { get; internal set; }

        #endregion

        /// <summary>
        /// True when the index belongs to a parent with the same name and schema and every
        /// constraint column equals some index column's Column value; order and extra index columns
        /// are ignored. Example: columns A,B against index B,A,C gives true, but against A,C gives
        /// false. An empty column list gives true.
        /// </summary>
        internal bool IsSubIndex(IIndex index)
        {
            if (index == null || Parent == null || index.Parent == null)
            {
                return false;
            }

            if (Parent.Name != index.Parent.Name || Parent.Schema != index.Parent.Schema)
            {
                return false;
            }

            for (var i = 0; i < Columns.Count; i++)
            {
                if (index.Columns.All(column => column.Item1.Column != Columns[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
