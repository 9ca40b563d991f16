/*
 * Foreign key constraint whose column list holds pairs of strings, and which also records the
 * referenced index constraint and the delete action.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class ForeignKeyConstraint : Constraint<KeyValuePair<string, string>>, IForeignKeyConstraint
    {
        internal ForeignKeyConstraint(IHasConstraints parent, string name) : base(parent, name) { }

        #region IForeignKeyConstraint Members

        public IIndexConstraint ReferencedIndex { get; internal set; }

        public ForeignKeyOnDeleteAction OnDeleteAction { get; internal set; }
        #endregion
    }
}
