using System;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// This class represents an SQL where clause, that will be appended either 
    /// to a select statement e.g. SELECT * FROM TABLE1 WHERE ID>100
    /// or to the where clause sections in an UPDATE or DELETE statement
    /// </summary>
    public class WhereClause
    {
        /// <summary>
        /// Both sides start empty rather than null, so callers can append without null checks.
        /// </summary>
        public WhereClause()
        {
            Clause1 = string.Empty;
            Clause2 = string.Empty;
        }

        /// <summary>
        /// Uses the same clause text for both databases.
        /// </summary>
        public WhereClause(string clause)
        {
            Clause1 = clause;
            Clause2 = clause;
        }

        public WhereClause(string clause1, string clause2)
        {
            Clause1 = clause1;
            Clause2 = clause2;
        }

        public WhereClause(WhereClause source)
        {
            if (source == null)
                throw new ArgumentNullException("source", "WhereClause argument must not be null");
            Clause1 = source.Clause1;
            Clause2 = source.Clause2;
        }

        private string m_Clause1 = "";
        private string m_Clause2 = "";

        /// <summary>
        /// Picks the clause for the second database when onTwo is true, otherwise the first.
        /// </summary>
        public string Clause(bool onTwo)
        {
            return (onTwo) ? m_Clause2 : m_Clause1;
        }

        public string Clause1
        {
            get { return m_Clause1; }
            set { m_Clause1 = value; }
        }

        public string Clause2
        {
            get { return m_Clause2; }
            set { m_Clause2 = value; }
        }
    }
}
