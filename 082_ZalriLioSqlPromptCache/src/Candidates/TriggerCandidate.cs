/*
 * Represents a trigger in the metadata cache and ties it to one owner: a table, a view or a
 * database candidate. The constructor registers the trigger with that owner. For a table or view
 * it also adds the trigger by name to the candidates of the owner's schema. CreationSQL and Script
 * are both filled lazily under one shared lock. CreationSQL comes from the database candidate
 * above the owner. Script comes from scripting over a fresh SqlConnection when the database is on
 * a server, with base.Script as the fallback.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using ZalriLio.SqlPrompt.Cache.Scripting;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format;
using ZalriLio.SqlPrompt.Format.ReformatReplacerSupport;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Formats;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "It's not that big a class.")]
    public class TriggerCandidate : AlterCandidateBase, ITriggerCandidate
    {
        /// <summary>
        /// The constructor sets exactly one of these three owner fields, depending on the owner's
        /// type; this one holds a table owner.
        /// </summary>
        private readonly ITableCandidate m_tableCandidate;
        /// <summary>
        /// Holds a view owner, still typed as a table candidate.
        /// </summary>
        private readonly ITableCandidate m_tableCandidateExtra;
        /// <summary>
        /// Holds a database candidate owner; CreationSQL and Script use their database-trigger
        /// calls for it.
        /// </summary>
        private readonly IDatabaseCandidate m_fabricatedDatabaseCandidate;

        /// <summary>
        /// Guards both m_script and m_creationSQL; C# locks are re-entrant, so a read of one
        /// property from inside the other on the same thread does not block.
        /// </summary>
        private readonly object m_scriptLockObject = new object();
        private string m_script;
        /// <summary>
        /// An empty string means not yet loaded; if the lookup also returns empty, it is tried
        /// again on the next read.
        /// </summary>
        private string m_creationSQL = string.Empty;
        private string m_description;
        private readonly int m_triggerId;

        public TriggerCandidate(int id, string name, IDbObject owner) : base(id, name, owner)
        {
            m_triggerId = id;
            // Any other owner type throws ArgumentException carrying the owner's name, so a
            // constructed trigger has one owner field set.
            if (((ICandidate) owner).ObjectType == SqlPromptObjectType.Table)
            {
                m_tableCandidate = (ITableCandidate) owner;
                m_tableCandidate.AddTrigger(this);
                ((ISchemaCandidate) ((IDbObject) m_tableCandidate).Owner).Candidates.Add(Name, this);
            }
            else if (((ICandidate) owner).ObjectType == SqlPromptObjectType.DatabaseCandidate)
            {
                m_fabricatedDatabaseCandidate = (IDatabaseCandidate) owner;
                m_fabricatedDatabaseCandidate.AddTrigger(this);
            }
            else if (((ICandidate) owner).ObjectType == SqlPromptObjectType.View)
            {
                m_tableCandidateExtra = (ITableCandidate) owner;
                m_tableCandidateExtra.AddTrigger(this);
                ((ISchemaCandidate) ((IDbObject) m_tableCandidateExtra).Owner).Candidates.Add(Name, this);
            }
            else
            {
                throw new ArgumentException(((ICandidate) owner).Name);
            }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Trigger; }
        }

        public IDbObject Owner 
        {
            get
            {
                // Since the constructor sets just one field, one branch matches; the final throw
                // is reached only if none is set.
                if (m_fabricatedDatabaseCandidate != null)
                {
                    return m_fabricatedDatabaseCandidate;
                }
                if(m_tableCandidate!= null)
                {
                    return m_tableCandidate;
                }
                if(m_tableCandidateExtra != null)
                {
                    return m_tableCandidateExtra;
                }
                else
                    throw new Exception("Object is not init");
            }
        }

        public string Description { get { return  m_description; } set { m_description = value; } }

        protected override string AlterNodeName
        {
            get { return "altertrigger"; }
        }

        protected override string IdentifierNodeName
        {
            get { return "triggername"; }
        }

        protected override string CreationSQL
        {
            get
            {
                lock (m_scriptLockObject)
                {
                    if (m_creationSQL == string.Empty)
                    {
                        // For table and view triggers Owner.Owner is the schema, so
                        // Owner.Owner.Owner is the level above it; the text is loaded only if that
                        // is an IDatabaseCandidate, otherwise m_creationSQL stays empty.
                        if((m_tableCandidate != null || m_tableCandidateExtra != null) && Owner.Owner.Owner != null)
                        {
                            var owner = Owner.Owner.Owner as IDatabaseCandidate;
                            if(owner != null)
                                m_creationSQL = owner.GetScript(m_triggerId);
                        }
                        else if (m_fabricatedDatabaseCandidate != null)
                        {
                            m_creationSQL = m_fabricatedDatabaseCandidate.GetScriptForDatabaseTrigger(m_triggerId);
                        }
                    }
                    return m_creationSQL;
                }
            }
        }

        public override string Script
        {
            get
            {
                lock (m_scriptLockObject)
                {
                    // Null or empty means not yet scripted; a failed attempt leaves it empty, so
                    // the next read tries again.
                    if (string.IsNullOrEmpty(m_script))
                    {
                        IDatabaseConnectionProvider connectProvider = null;
                        // For a table or view trigger this reaches past the schema for a
                        // connection provider; for a database trigger it looks two levels above
                        // the database candidate.
                        if (Owner != null && Owner.Owner != null)
                        {
                            connectProvider = Owner.Owner.Owner as IDatabaseConnectionProvider;
                        }

                        if (connectProvider != null && connectProvider.IsDatabaseOnServer)
                        {
                            using (var connection = new SqlConnection(connectProvider.ConnectionString))
                            {
                                connection.Open();
                                // A new connection is opened and disposed for each scripting call;
                                // base.Script is passed as a delegate and is evaluated only if
                                // Scripter invokes it.
                                m_script = Scripter.ScriptTrigger(connection, connectProvider.DatabaseName, m_triggerId,
                                                                  () => base.Script);
                            }
                        }

                        // The database owner itself is tried as a provider only when no provider
                        // was found above the owner; if one was found but its database is not on a
                        // server, this branch is skipped.
                        if (connectProvider == null)
                        {
                            connectProvider = m_fabricatedDatabaseCandidate as IDatabaseConnectionProvider;
                            if (connectProvider != null && connectProvider.IsDatabaseOnServer)
                            {
                                using (var connection = new SqlConnection(connectProvider.ConnectionString))
                                {
                                    connection.Open();
                                    m_script = Scripter.ScriptDdlTrigger(connection, connectProvider.DatabaseName,
                                                                         m_triggerId, () => base.Script);
                                }
                            }
                        }

                        // The last resort applies when no server provider was available or when
                        // the scripters returned nothing.
                        if (string.IsNullOrEmpty(m_script))
                        {
                            m_script = base.Script;
                        }
                    }
                    return m_script;
                }
            }
        }

        public override Image GetImage()
        {
            return Icons.TriggerNormal;
        }

        protected override ICandidate CandidateToQualifyWith
        {
            get
            {
                // Qualifies with the owner's owner when both levels exist, otherwise defers to the
                // base class.
                if (OwnerCandidate != null && OwnerCandidate.OwnerCandidate != null)
                    return OwnerCandidate.OwnerCandidate;
                return base.CandidateToQualifyWith;
            }
        }
    }
}
