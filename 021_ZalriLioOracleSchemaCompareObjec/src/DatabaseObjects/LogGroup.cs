/*
 * Supplemental log group on a table, keeping its name, type, an always flag and an optional list
 * of column entries, each a string paired with a bool. Database is read through Parent, and
 * MakeReadOnly wraps the column list once it is filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    [System.Diagnostics.DebuggerDisplay("{GetType().Name}: {FullyQualifiedName}")]
    internal sealed class LogGroup : ILogGroup
    {
        private readonly string m_Name;
        private readonly ITable m_Parent;

        internal LogGroup(ITable parent, string name)
        {
            m_Parent = parent;
            m_Name = name;
        }

        #region ILogGroup-Members

        public string Name
        {
            get { return m_Name; }
        }

        public ITable Parent { get { return m_Parent; } }

        public LogGroupType LogGroupType { get; internal set; }

        public bool Always { get; internal set; }

        /// <summary>
        /// May be null, and MakeReadOnly leaves a null list as it is.
        /// </summary>
        public IList<Tuple<string, bool>> UserLogGroupColumns { get; internal set; }

        public bool SystemName { get; internal set; }
        #endregion

        #region IDatabaseObject-Members

        public ISchemaCompareDatabase Database
        {
            get { return Parent.Database; }
        }

        public string FullyQualifiedName
        {
            get { return Utils.StringUtils.QualifyName(Name); }
        }

        #endregion

        /// <summary>
        /// Wraps rather than copies, so Add on the list then throws NotSupportedException; the
        /// internal setter can still replace the whole list afterwards.
        /// </summary>
        public void MakeReadOnly()
        {
            if (UserLogGroupColumns != null)
            {
                UserLogGroupColumns = new ReadOnlyCollection<Tuple<string, bool>>(UserLogGroupColumns);
            }
        }
    }
}
