/*
 * Keeps stored procedures in a serializable database-object collection and also indexes them by
 * SysobjectID for lookup by number. The index is filled only through Add. After loading,
 * PostprocessScriptObjects turns the EXECUTE AS text read from scripts into a resolved kind and
 * user, and it makes the numbered script sources read-only.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Collection of stored procedures
    /// </summary>

    public sealed class StoredProcedures : SerializableDatabaseObjectCollection<StoredProcedure>, IPatchUpAfterDeserialization
    {

        /// <summary>
        /// Filled only in Add. A later procedure with the same SysobjectID replaces the earlier
        /// entry.
        /// </summary>
        readonly Dictionary<int, StoredProcedure> m_ProceduresById = new Dictionary<int, StoredProcedure>();

        internal StoredProcedures(NullableBinaryReader reader)
            : base(reader)
        {
        }

        protected internal override void SerializeItem(StoredProcedure value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override StoredProcedure DeserializeItem(NullableBinaryReader reader)
        {
            return new StoredProcedure(reader);
        }

        internal StoredProcedures(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        internal StoredProcedures(bool caseSensitive, int count)
            : base(caseSensitive, count)
        {
        }

        /// <summary>
        /// Each procedure is patched against the database first, and then the collection's own
        /// parameterless patch-up runs.
        /// </summary>
        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (var proc in this)
            {
                proc.PatchUpAfterDeserialization(database);
            }
            PatchUpAfterDeserialization();
        }

        public override void Add(StoredProcedure value)
        {
            base.Add(value);
            m_ProceduresById[value.SysobjectID] = value;
        }

        /// <summary>
        /// Returns null when no procedure was added with that ID.
        /// </summary>
        internal StoredProcedure GetProcedureFromID(int id)
        {
            StoredProcedure value;
            if (m_ProceduresById.TryGetValue(id, out value))
            {
                return value;
            }
            return null;
        }

        internal void PostprocessScriptObjects(Users users)
        {
            EngineLogger.Engine.LogInformation("Populate Folder postprocessing stored procs.");
            foreach (var proc in this)
            {
                if (proc.ExecuteAsFromScripts != null)
                {
                    // The literals "dbo" and "guest" map directly to fixed kinds without a user
                    // lookup. Any other text is looked up in users, and the result is Invalid when
                    // the lookup gives null.
                    switch (proc.ExecuteAsFromScripts)
                    {
                        case "dbo":
                            proc.ExecuteAsType = ExecuteAs.Dbo;
                            break;
                        case "guest":
                            proc.ExecuteAsType =  ExecuteAs.Guest;
                            break;
                        default:
                            proc.ExecuteAs = users[proc.ExecuteAsFromScripts];
                            proc.ExecuteAsType = (proc.ExecuteAs != null) ? ExecuteAs.User : ExecuteAs.Invalid;
                            break;
                    }
                    
                    // Clearing the text means a second call skips this procedure's resolution.
                    proc.ExecuteAsFromScripts = null;
                }

                // Convert any list of "patched-up-on-save" (numbered) source scripts
                // to a read only collection.
                if (proc.NumberedProcScriptSources != null)
                {
                    proc.NumberedProcScriptSources = new System.Collections.ObjectModel.ReadOnlyCollection<ScriptSource>(proc.NumberedProcScriptSources);
                }
            }
        }
    }
}
