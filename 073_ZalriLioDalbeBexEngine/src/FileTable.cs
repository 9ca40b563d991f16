/*
 * Represents a FileTable as a Table whose system-defined child objects are hidden: the overridden
 * check constraint, index and foreign key collections drop any object whose SysobjectID is in
 * SystemDefinedObjectIDs, while the All* properties return the unfiltered base collections. It
 * also builds the CREATE TABLE ... AS FILETABLE statement and compares two FileTables on directory
 * name and filename collation before deferring to the base comparison.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine
{
    public class FileTable : Table
    {
        internal FileTable(string owner, string name, int sysobjectID, bool caseSensitive)
            : base(owner, name, sysobjectID, caseSensitive)
        {
            // Starts empty, so nothing is filtered out until IDs are added.
            SystemDefinedObjectIDs = new List<int>();
        }

        public const string UnknownDirName = "<unknown_dir_name>";
        internal string DirectoryName { get; set; }

        public const string UnknownFilenameCollation = "<unknown_filename_collation>";
        internal string FilenameCollationName { get; set; }

        internal List<int> SystemDefinedObjectIDs { get; set; }

        /// <summary>
        /// Copies the base items whose SysobjectID is not listed into the supplied new collection.
        /// The base collection is left untouched, so adding to the returned collection does not
        /// change the table.
        /// </summary>
        private TCollection GetNonSystemDefinedObjects<T, TCollection>(TCollection baseCollection,
                                                                       TCollection newCollection)
            where T : ISysobjectIdentifiable
            where TCollection : SerializableDatabaseObjectCollection<T>
        {
            foreach (var cc in baseCollection.Where(cc => !SystemDefinedObjectIDs.Contains(cc.SysobjectID)))
            {
                newCollection.Add(cc);
            }
            return newCollection;
        }

        public override CheckConstraints CheckConstraints
        {
            // A fresh filtered collection is built on every read, so repeated reads do not return
            // the same instance.
            get { return GetNonSystemDefinedObjects<CheckConstraint, CheckConstraints>(base.CheckConstraints, new CheckConstraints(this, CaseSensitive)); }
        }

        public CheckConstraints AllCheckConstraints
        {
            get { return base.CheckConstraints; }
        }

        public override Indexes Indexes
        {
            get { return GetNonSystemDefinedObjects<Index, Indexes>(base.Indexes, new Indexes(this, CaseSensitive)); }
        }

        public Indexes AllIndexes
        {
            get { return base.Indexes; }
        }

        public override ForeignKeys ForeignKeys
        {
            get
            {
                var dest = new ForeignKeys(this, CaseSensitive);
                foreach (var cc in base.ForeignKeys.Where(cc => !SystemDefinedObjectIDs.Contains(cc.SysobjectID)))
                {
                    dest.Add(cc);
                }
                return dest;
            }
        }

        public ForeignKeys AllForeignKeys
        {
            get { return base.ForeignKeys; }
        }

        public override Fields Fields
        {
            // The getter always returns a new empty collection, whatever the setter stored; the
            // stored fields are reachable only through AllFields.
            get { return new Fields(CaseSensitive); }
            protected internal set { base.Fields = value; }
        }

        public Fields AllFields
        {
            get { return base.Fields; }
        }

        /// <summary>
        /// The directory name goes inside N'' with quotes doubled, while the collation name is
        /// inserted bare.
        /// </summary>
        internal static string FileTableBodySQL(FileTable fileTable, string tableName)
        {
            return string.Format("CREATE TABLE {0} AS FILETABLE ON [{1}] FILESTREAM_ON [{2}]\r\n" +
                                  "WITH\r\n(\r\n\t" +
                                  "FILETABLE_DIRECTORY = N'{3}', FILETABLE_COLLATE_FILENAME = {4}\r\n)",
                                  tableName,
                                  QuoteIdentifierPart(fileTable.FileGroup),
                                  QuoteIdentifierPart(fileTable.FilestreamFileGroup),
                                  QuoteLiteralPart(fileTable.DirectoryName),
                                  fileTable.FilenameCollationName);
        }

        private static string QuoteIdentifierPart(string value)
        {
            // Doubles closing brackets because the value is placed inside [ ]; null passes through
            // as null.
            return value == null ? null : value.Replace("]", "]]");
        }

        private static string QuoteLiteralPart(string value)
        {
            // Doubles single quotes because the value is placed inside a quoted literal; null
            // passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }
        public override bool Equals(IDatabaseObject targetObject, ComparisonContext context)
        {
            var that = targetObject as FileTable;
            // A target that is not a FileTable is never equal.
            if (null == that) return false;
            return !CompareWith(that, context).Any();
        }

        internal IEnumerable<EqualityDifference> CompareWith(FileTable other, ComparisonContext context)
        {
            // Directory and collation names are compared with ordinal, case-sensitive string
            // inequality; the first mismatch is yielded and ends the comparison before any base
            // differences.
            if (other.DirectoryName != DirectoryName)
            {
                yield return Difference(@"Directory name", x => x.DirectoryName, other);
                yield break;
            }

            if (other.FilenameCollationName != FilenameCollationName)
            {
                yield return Difference(@"Filename collation", x => x.FilenameCollationName, other);
                yield break;
            }

            // Base table differences are passed through only when both FileTable-specific
            // properties match.
            foreach (var diff in base.CompareWith(other, context))
            {
                yield return diff;
            }
        }

        private EqualityDifference Difference<T>(string propertyName, System.Linq.Expressions.Expression<Func<FileTable, T>> expr, FileTable other)
        {
            return EqualityDifferenceFactory.Difference(propertyName, expr, this, other).AddContext(this, other);
        }
    }
}
