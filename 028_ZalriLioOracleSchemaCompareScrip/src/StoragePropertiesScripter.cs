/*
 * Builds the in-memory and ILM clauses for a table's storage, each at most once per instance.
 * Flags record what has been written, so repeated requests from several storage wrappers do not
 * duplicate a clause. Whether each clause applies is fixed at construction from the parent table.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters.Clauses;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public class StoragePropertiesScripter
    {
        public bool IsInMemoryScripted { get; private set; }
        public bool IsIlmScripted { get; private set; }

        private readonly IScriptInformation m_ScriptInfo;
        private readonly ITableStoredObject m_ParentObject;

        private readonly bool m_ActiveInMemory;
        private readonly bool m_ActiveIlm;

        public StoragePropertiesScripter()
        {
        }

        public StoragePropertiesScripter(ITableStoredObject parentObject, IScriptInformation scriptInfo)
        {
            m_ParentObject = parentObject;
            m_ScriptInfo = scriptInfo;

            // Parents that are not tables leave both active flags false, so no clause is produced.
            var table = parentObject as ITable;
            if (table != null)
            {
                m_ActiveInMemory = table.InMemory;
                m_ActiveIlm = table.IlmPolicies.Count > 0;
            }
        }

        public void GetInMemoryClause(StringWriter sw)
        {
            // Requires a target version with column-level in-memory support, an in-memory table,
            // and no earlier output.
            if (m_ScriptInfo.TargetDatabaseVersion.SupportsColumnLevelInMemory() && m_ActiveInMemory && !IsInMemoryScripted)
            {
                InMemoryClauseScripter.AppendCreateInMemoryClause(sw, (ITable)m_ParentObject);
                IsInMemoryScripted = true;
            }
        }

        public void GetIlmClause(StringWriter sw)
        {
            // Requires at least 12c, the ILM storage option, and one or more ILM policies on the
            // table.
            if (m_ScriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC && m_ScriptInfo.Options.HasStorageOption(Option.IncludeStorageIlmPolicies) && m_ActiveIlm && !IsIlmScripted)
            {
                IlmClauseScripter.AppendInlineIlmClause(sw, (ITable) m_ParentObject, m_ScriptInfo);
                IsIlmScripted = true;
            }
        }

        public string GetStorageClauses()
        {
            var sw = new StringWriter();

            // Writes in-memory first, then ILM; a second call returns only the clauses not yet
            // written.
            GetInMemoryClause((StringWriter)sw);
            GetIlmClause((StringWriter)sw);

            return sw.ToString();
        }
    }
}
