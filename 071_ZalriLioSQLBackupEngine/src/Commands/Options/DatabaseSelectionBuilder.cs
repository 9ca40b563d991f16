/*
 * Mutable copy of a DatabaseSelection's settings, edited and then passed back to the
 * DatabaseSelection constructor. ReportAndMaybeFixErrors adds an error for each broken rule. When
 * asked to fix, it also resets the offending settings.
 */
using System;
using ZalriLio.SQLBackup.Engine.Functional;
using ZalriLio.SQLBackup.Engine.Properties;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class DatabaseSelectionBuilder : Builder
    {
        /// <summary>
        /// Starts from an existing selection, so edits apply on top of its values.
        /// </summary>
        public DatabaseSelectionBuilder(DatabaseSelection databaseSelection)
        {
            DatabaseNames = databaseSelection.DatabaseNames;
            SelectAll = databaseSelection.SelectAll;
            Exclude = databaseSelection.Exclude;
            DatabaseFiles = databaseSelection.DatabaseFiles;
            DatabaseFilegroups = databaseSelection.DatabaseFilegroups;
            DatabasePages = databaseSelection.DatabasePages;
            DatabaseReadWriteFilegroups = databaseSelection.DatabaseReadWriteFilegroups;
        }

        public FList<String> DatabaseNames { get; set; }

        public Boolean SelectAll { get; set; }

        public Boolean Exclude { get; set; }

        public FList<String> DatabaseFiles { get; set; }

        public FList<String> DatabaseFilegroups { get; set; }

        public FList<String> DatabasePages { get; set; }

        public Boolean DatabaseReadWriteFilegroups { get; set; }

        public Boolean IsMultipleSelection
        {
            get { return Exclude || SelectAll || (DatabaseNames != null && DatabaseNames.Length > 1); }
        }

        internal override void ReportAndMaybeFixErrors(
            ref FList<BuilderError> builderErrors,
            Boolean buildIsComplete,
            Boolean fixBuilderErrors)
        {
            // Any non-null name list, even an empty one, conflicts with SelectAll; fixing keeps
            // the names and drops SelectAll.
            if (DatabaseNames != null && SelectAll)
            {
                builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_SelectAllWithDatabaseNames));

                if (fixBuilderErrors)
                    SelectAll = false;
            }

            // Checked after the first rule, so that rule's fix can change the outcome. Take names
            // {A} with SelectAll and files {f}: without fixing, both errors are reported. With
            // fixing, SelectAll is cleared first, the selection becomes single, and the files
            // stay.
            if (IsMultipleSelection)
            {
                // Here a non-null list counts even when it is empty, unlike in
                // IsFileOrFilegroupOrPageSelection.
                if (DatabaseReadWriteFilegroups
                    || DatabaseFiles != null
                    || DatabaseFilegroups != null
                    || DatabasePages != null)
                {
                    builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_FileOrFilegroupOrPageWithMultipleDatabases));
                    if (fixBuilderErrors)
                    {
                        DatabasePages = null;
                        DatabaseFilegroups = DatabaseFiles = null;
                        DatabaseReadWriteFilegroups = false;
                    }
                }
            }
        }
    }
}
