/*
 * Shared base for constraints whose column list holds an element type chosen by each subclass,
 * keeping the name, the parent and the common state flags. The list is writable while the
 * constraint is built. MakeReadOnly then replaces it with a read-only wrapper, so every column
 * must be added before that call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal abstract class Constraint<TCol> : IConstraint
    {
        private readonly string m_Name;
        private readonly IHasConstraints m_Parent;
        private IList<TCol> m_Columns = new List<TCol>();

        internal Constraint(IHasConstraints parent, string name)
        {
            m_Name = name;
            m_Parent = parent;
        }

        #region IConstraint Members

        public string Name
        {
            get { return m_Name; }
        }

        public IHasConstraints Parent
        {
            get { return m_Parent; }
        }

        public string FullyQualifiedName
        {
            get { return Utils.StringUtils.QualifyName(Name); }
        }

        public bool Deferrable { get; internal set; }

        public bool Deferred { get; internal set; }

        public bool Rely { get; internal set; }

        public bool Validated { get; internal set; }

        public bool Enabled { get; internal set; }

        public bool SystemName { get; internal set; }

        #endregion

        public IList<TCol> Columns { get { return m_Columns; } private set { m_Columns = value; } }

        /// <summary>
        /// Wraps the current list rather than copying it; after this, Add or Remove on Columns
        /// throws NotSupportedException.
        /// </summary>
        internal void MakeReadOnly()
        {
            Columns = new ReadOnlyCollection<TCol>(Columns);
        }

        #region IDatabaseObject-Members

        /// <summary>
        /// Delegates to the parent, so a constraint without a parent cannot report its database.
        /// </summary>
        ISchemaCompareDatabase IDatabaseObject.Database
        {
            get { return Parent.Database; }
        }

        #endregion
    }
}
