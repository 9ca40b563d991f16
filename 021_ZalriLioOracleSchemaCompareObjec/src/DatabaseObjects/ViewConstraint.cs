/*
 * A named constraint whose parent is a View, built on Constraint<string> and adding only its
 * ViewConstraintType.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class ViewConstraint : Constraint<string>, IViewConstraint
    {
        internal ViewConstraint(View parent, string name) : base(parent, name) { }

        public ViewConstraintType ViewConstraintType { get; internal set; }
    }
}
