/*
 * Indextype schema object holding its implementation type, a list of operators each paired with an
 * int, and several options. The operator list accepts additions until MakeReadOnly wraps it, and
 * ImplementationTypeSchema goes through StringUtils.Intern on set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Indextype : SchemaObject, IHasComment
    {
        private IList<Tuple<Operator, int>> m_Operators = new List<Tuple<Operator, int>>();
        private string m_ImplementationTypeSchema;

        internal Indextype(string schema, string name, ILiveDatabase database) : base(schema, name, database) { }

        #region IndexType-Members

        public string ImplementationTypeSchema
        {
            get { return m_ImplementationTypeSchema; }
            internal set { m_ImplementationTypeSchema = StringUtils.Intern(value); }
        }

        public string ImplementationTypeName { get; internal set; }

        public IList<Tuple<Operator, int>> Operators { get { return m_Operators; } private set { m_Operators = value; } }

        public bool ArrayDML { get; internal set; }

        public IndextypePartitioning Partitioning { get; internal set; }

        public bool SystemManaged { get; internal set; }
        #endregion

        /// <summary>
        /// Wraps the list instead of copying it, so later Add calls throw NotSupportedException.
        /// </summary>
        internal void MakeReadOnly()
        {
            Operators = new ReadOnlyCollection<Tuple<Operator, int>>(Operators);
        }

        #region IHasComment

        /// <summary>
        /// Comment has a public setter, unlike the other properties, and stays null until set.
        /// </summary>
        public string Comment { get; set; }

        #endregion
    }
}
