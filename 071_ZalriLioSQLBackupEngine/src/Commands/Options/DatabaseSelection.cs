/*
 * Immutable description of which databases a command targets and, within one database, which
 * files, filegroups or pages. It is built from a name, a name list, or a DatabaseSelectionBuilder
 * whose rules are checked first. The query properties then decide, per database name and with a
 * caller-supplied comparer, whether a database is selected. They combine an explicit name list or
 * select-all with an exclude flag.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLBackup.Engine.Functional;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class DatabaseSelection
    {
        readonly FList<String> m_DatabaseFilegroups;
        readonly FList<String> m_DatabaseFiles;
        readonly FList<String> m_DatabaseNames;
        readonly FList<String> m_DatabasePages;
        readonly Boolean m_DatabaseReadWriteFilegroups;
        readonly Boolean m_Exclude;
        readonly Boolean m_SelectAll;

        /// <summary>
        /// Leaves every field null or false, so Default names no database and IsSelected is false
        /// for any name.
        /// </summary>
        DatabaseSelection()
        {
        }

        public DatabaseSelection(String databaseName)
        {
            m_DatabaseNames = FList<String>.Empty.Cons(databaseName);
        }

        public DatabaseSelection(FList<String> databaseNames)
        {
            m_DatabaseNames = databaseNames;
        }

        /// <summary>
        /// Builder rules are asserted before any field is copied.
        /// </summary>
        public DatabaseSelection(DatabaseSelectionBuilder builder)
        {
            builder.AssertNoErrors();

            m_DatabaseNames = builder.DatabaseNames;
            m_SelectAll = builder.SelectAll;
            m_Exclude = builder.Exclude;

            m_DatabaseFiles = builder.DatabaseFiles;
            m_DatabaseFilegroups = builder.DatabaseFilegroups;
            m_DatabasePages = builder.DatabasePages;
            m_DatabaseReadWriteFilegroups = builder.DatabaseReadWriteFilegroups;
        }

        public static DatabaseSelection Default
        {
            get { return s_Default; }
        }

        public FList<String> DatabaseNames
        {
            get { return m_DatabaseNames; }
        }

        public Boolean SelectAll
        {
            get { return m_SelectAll; }
        }

        public Boolean Exclude
        {
            get { return m_Exclude; }
        }

        public FList<String> DatabaseFiles
        {
            get { return m_DatabaseFiles; }
        }

        public FList<String> DatabaseFilegroups
        {
            get { return m_DatabaseFilegroups; }
        }

        public FList<String> DatabasePages
        {
            get { return m_DatabasePages; }
        }

        public Boolean DatabaseReadWriteFilegroups
        {
            get { return m_DatabaseReadWriteFilegroups; }
        }

        /// <summary>
        /// Null and empty lists both count as no selection; the read-write filegroups flag is
        /// enough on its own.
        /// </summary>
        public Boolean IsFileOrFilegroupOrPageSelection
        {
            get
            {
                return (DatabaseReadWriteFilegroups
                        || (DatabaseFiles != null && !DatabaseFiles.IsEmpty)
                        || (DatabaseFilegroups != null && !DatabaseFilegroups.IsEmpty)
                        || (DatabasePages != null && !DatabasePages.IsEmpty));
            }
        }

        /// <summary>
        /// True for exclude or select-all even with no names, and for two or more names; a single
        /// name or no names is not multiple.
        /// </summary>
        public Boolean IsMultipleSelection
        {
            get { return Exclude || SelectAll || (DatabaseNames != null && DatabaseNames.Length > 1); }
        }

        /// <summary>
        /// XOR with Exclude inverts the match: with Exclude and names {A}, A is not selected and B
        /// is; without Exclude, only A is selected.
        /// </summary>
        public Boolean IsSelected(String particularDatabaseName, IEqualityComparer<string> comparer)
        {
            return IsReferenced(particularDatabaseName, comparer) ^ Exclude;
        }

        /// <summary>
        /// Select-all references every name without consulting the list.
        /// </summary>
        public Boolean IsReferenced(String particularDatabaseName, IEqualityComparer<string> comparer)
        {
            return SelectAll || IsExplicitlyReferenced(particularDatabaseName, comparer);
        }

        /// <summary>
        /// Linear scan that returns false for a null list; the comparer decides whether names match
        /// case-sensitively.
        /// </summary>
        public Boolean IsExplicitlyReferenced(String particularDatabaseName, IEqualityComparer<string> comparer)
        {
            if (DatabaseNames != null)
                foreach (String databaseName in DatabaseNames)
                {
                    if (comparer.Equals(particularDatabaseName, databaseName))
                        return true;
                }

            return false;
        }

        static readonly DatabaseSelection s_Default = new DatabaseSelection();
    }
}
