/*
 * Base for database objects, adding an owner and a description and deciding whether an object
 * counts as user-defined.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public abstract class DbObjectBase : CandidateBase, IDbObject
    {
        protected DbObjectBase(string name) : base(name)
        {
        }

        public abstract IDbObject Owner { get; }
        public virtual bool HasSystemObjectFlag => false;

        public string Description { get; set; }

        /// <summary>
        /// An object is system-defined only when it is flagged, or when it sits in the sys, dbo or
        /// INFORMATION_SCHEMA schema of the master database. Example: master.dbo.T gives false,
        /// while sales.dbo.T or an object without a schema owner gives true.
        /// </summary>
        public bool IsUserDefinedObject
        {
            get
            {
                if (HasSystemObjectFlag)
                    return false;

                var schemaOwner = Owner as ISchemaCandidate;
                if (schemaOwner == null)
                    return true;

                if (schemaOwner.Name != "sys" && schemaOwner.Name != "dbo" && schemaOwner.Name != "INFORMATION_SCHEMA")
                    return true;

                var databaseOwner = Owner.Owner as IDatabaseCandidate;
                if (databaseOwner == null)
                    return true;

                if (databaseOwner.Name == "master")
                    return false;

                return true;
            }
        }
    }
}
