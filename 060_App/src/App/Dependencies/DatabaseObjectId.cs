/*
 * Builds and compares string identities for dependency objects. FromDatabaseObject joins the
 * server, database, object type, owner and short name into one ID, using '!' between parts. If
 * building that text throws, it logs an error and returns an ID holding an empty string. IsValid
 * treats only the empty string as invalid. Equals and GetHashCode both go by the ID string, so two
 * instances built from the same object match in lists and hashed collections.
 */
using System;
using ZalriLio.Shared.SQL;
using App.Core;
using Dependencies;

namespace App.Dependencies
{
    internal class DatabaseObjectId
    {
        #region Private properties
        /// <summary>
        /// Resource strings for the error text written when an ID cannot be built, loaded once for
        /// the class.
        /// </summary>
        private static readonly ResourceStrings strings = AppHost.CreateResourceStrings("Data.DatabaseObjectID");

        private string id;
        #endregion // Private properties
        #region Constructors
        /// <summary>
        /// Starts with an empty ID, so IsValid stays false until ID is set.
        /// </summary>
        public DatabaseObjectId()
        {
            this.id = string.Empty;
        }

        public DatabaseObjectId(string ID)
        {
            this.id = ID;
        }
        #endregion // Constructors
        #region Public properties
        public string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        /// <summary>
        /// False only for the empty string, which the default constructor and a failed
        /// FromDatabaseObject both produce.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.id != string.Empty;
            }
        }
        #endregion // Public properties
        #region Public methods
        /// <summary>
        /// Returns null for a null object. Otherwise it always returns an instance, even when
        /// building the text throws.
        /// </summary>
        public static DatabaseObjectId FromDatabaseObject(IDependencyObject databaseObject)
        {
            if (databaseObject == null)
            {
                return null;
            }
            string text = string.Empty;
            try
            {
                // Null name parts become empty strings, so the five parts and their separators
                // still line up.
                string serverName = (databaseObject.ServerName == null) ? string.Empty : databaseObject.ServerName;
                string databaseName = (databaseObject.DatabaseName == null) ? string.Empty : databaseObject.DatabaseName;
                string objectType = AppHost.GetObjectType(databaseObject).ToString();
                string owner = string.Empty;
                // Owner stays empty when the object has no owner or the owner is null, which
                // leaves two separators side by side.
                if (databaseObject.HasOwner && databaseObject.Owner != null)
                {
                    owner = databaseObject.Owner;
                }
                string shortName = (databaseObject.ShortName == null) ? string.Empty : databaseObject.ShortName;
                // For example, server "srv", database "db", type text "X", no owner and short name
                // "t" give "srv!db!X!!t".
                text = string.Format("{0}!{1}!{2}!{3}!{4}", new object[]
                {
                    serverName,
                    databaseName,
                    objectType,
                    owner,
                    shortName
                });
            }
            catch (Exception ex)
            {
                // The error names the object by its viewer ID and short name. The ID returned
                // below keeps the empty text and so is invalid.
                string description = string.Format("{0}: {1}", databaseObject.DependencyViewerID, databaseObject.ShortName);
                AppHost.AddErrorMessage(string.Format(strings["FromDatabaseObject.InvalidValue"], description), null, ex);
            }
            return new DatabaseObjectId(text);
        }

        public override bool Equals(object @object)
        {
            return @object is DatabaseObjectId && this.Equals((DatabaseObjectId)@object);
        }

        public bool Equals(DatabaseObjectId other)
        {
            return this.ID.Equals(other.ID);
        }

        /// <summary>
        /// The hash comes from the same string that Equals compares, so equal IDs fall in the same
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
        #endregion // Public methods
    }
}
