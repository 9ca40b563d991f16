/*
 * Serves as the base for candidates owned by a table or view, and stores the required owner.
 * Sorting uses the base ordering first, then the owner's fully qualified name, then puts
 * table-owned entries before view-owned ones.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates {
    using System;
    using ZalriLio.DalbeBex.Engine;

    public abstract class ViewTableOwnedCandidate : DatabaseObjectCandidate, IViewTableOwned {
        private readonly ViewTableSuperClass owningViewTable;

        protected ViewTableOwnedCandidate(ViewTableSuperClass owningViewTable, IDatabaseObject wrapped) : base(wrapped) {
            if (owningViewTable == null) {
                throw new ArgumentNullException("owningViewTable");
            }
            this.owningViewTable = owningViewTable;
        }

        public ViewTableSuperClass OwningViewTable {
            get {
                return owningViewTable;
            }
        }
        public bool IsPartOfTable {
            get {
                // Checks the owner's runtime type, so an owner that is neither a Table nor a View
                // makes this and IsPartOfView both false.
                return (OwningViewTable is Table);
            }
        }
        public bool IsPartOfView {
            get {
                return (OwningViewTable is View);
            }
        }

        public override int CompareTo(ICandidate other) {
            int result = base.CompareTo(other);
            if (result == 0) {
                ViewTableOwnedCandidate otherColumn = other as ViewTableOwnedCandidate;
                // A tie is broken only when the other candidate is also owned. Otherwise the base
                // result of zero stands.
                if (otherColumn != null) {
                    result = 
                        OwningViewTable.FullyQualifiedName.CompareTo(otherColumn.OwningViewTable.FullyQualifiedName);

                    // For example, with equal base order and equal qualified owner names, a
                    // table-owned candidate compared with a view-owned one yields -1.
                    if (result == 0 && this.IsPartOfTable != otherColumn.IsPartOfTable)
                    {
                        // The column that is part of a table should appear first in the completion list
                        return IsPartOfTable ? -1 : 1;
                    }
                }
            }
            return result;
        }

    }
}
