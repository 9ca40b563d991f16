/*
 * Collects items found while reading scripts from a folder that are left for a later pass: parser
 * messages, index and statistics statements, default and rule bindings, trigger orders, role
 * memberships, extended properties, CLR assembly references, queue event notifications, XML
 * collection names for fields, partition scheme names for tables and primary keys whose clustering
 * was not given. The Add methods only store what they are given and do not resolve or validate
 * anything. The getters return the stored collections themselves, not copies, so any change a
 * caller makes through one is seen by every other reader of this instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.ClrMetaData;
using ZalriLio.DalbeBex.Engine.Registration;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    using Statistics = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Statistics;

    internal sealed class ObjectsToPostProcess : IWriteOnlyPostProcessing
    {
        /// <summary>
        /// Unlike the other getters, this one is typed as IEnumerable and offers no Add, so new
        /// entries go through AddPrimaryKeyWithUnspecifiedClustering.
        /// </summary>
        public IEnumerable<RelationalIndex> PrimaryKeysWithUnspecifiedClustering { get { return m_PrimaryKeysWithUnspecifiedClustering; } }

        public void AddParserMessage(ParserMessage parserMessage)
        {
            m_ParserMessages.Add(parserMessage);
        }

        public void AddQueueEventNotificationsToPostprocess(EventNotification eventNotification, string fullyQualifiedName)
        {
            // The indexer assignment does not throw on a duplicate key: a second call with the
            // same notification replaces the earlier name, so only the last name per notification
            // is kept.
            m_QueueEventNotificationsToPostprocess[eventNotification] = fullyQualifiedName;
        }

        public void AddClrAssemblyDependenciesToPostprocess(ClrAssembly assembly, ClrAssemblyStrongName[] assemblyReferences)
        {
            // A repeated assembly overwrites its earlier reference array instead of throwing. The
            // array is stored as passed, so later changes the caller makes to it show up here.
            m_ClrAssemblyDependenciesToPostprocess[assembly] = assemblyReferences;
        }

        public void AddDefaultAndRuleBindingsToPostprocess(KeyValuePair<ExecuteProcedureStatement, FileInfo> defaultBindingsAndRule)
        {
            // The list keeps calls in insertion order and accepts duplicates, and each statement
            // stays paired with its FileInfo.
            m_DefaultAndRuleBindingsToPostprocess.Add(defaultBindingsAndRule);
        }

        public void AddRoleMembersToPostprocess(AddRoleMemberScriptInfo addRoleMemberStatement)
        {
            m_RoleMembersToPostprocess.Add(addRoleMemberStatement);
        }

        public void AddTriggerOrderToPostprocess(KeyValuePair<ExecuteProcedureStatement, FileInfo> triggerStatement)
        {
            m_TriggerOrderToPostprocess.Add(triggerStatement);
        }

        public void AddExtendedPropertiesToPostprocess(ExtendedProperty ep)
        {
            m_ExtendedPropertiesToPostprocess.Add(ep);
        }

        public void AddIndexes(KeyValuePair<CreateOrAlterStatement, FileInfo> indexStatement)
        {
            m_Indexes.Add(indexStatement);
        }

        public void AddStatisticsToPostprocess(KeyValuePair<Statistics, FileInfo> statistics)
        {
            m_StatisticsToPostprocess.Add(statistics);
        }

        public void AddXmlCollectionNameForField(Field field, string xmlCollectionName)
        {
            // This uses Dictionary.Add rather than the indexer, so a field that already has a name
            // throws ArgumentException and each field can be registered only once. The Field is
            // stored under the IField key type.
            XmlCollectionNamesForFields.Add(field, xmlCollectionName);
        }

        public void AddPrimaryKeyWithUnspecifiedClustering(RelationalIndex primaryKey) { m_PrimaryKeysWithUnspecifiedClustering.Add(primaryKey); }

        private readonly List<KeyValuePair<CreateOrAlterStatement, FileInfo>> m_Indexes = new List<KeyValuePair<CreateOrAlterStatement, FileInfo>>();
        private readonly List<KeyValuePair<Statistics, FileInfo>> m_StatisticsToPostprocess = new List<KeyValuePair<Statistics, FileInfo>>();
        private readonly List<ExtendedProperty> m_ExtendedPropertiesToPostprocess = new List<ExtendedProperty>();

        private readonly List<KeyValuePair<ExecuteProcedureStatement, FileInfo>>
            m_DefaultAndRuleBindingsToPostprocess = new List<KeyValuePair<ExecuteProcedureStatement, FileInfo>>();

        private readonly List<AddRoleMemberScriptInfo> m_RoleMembersToPostprocess = new List<AddRoleMemberScriptInfo>();

        private readonly List<KeyValuePair<ExecuteProcedureStatement, FileInfo>> m_TriggerOrderToPostprocess = new List<KeyValuePair<ExecuteProcedureStatement, FileInfo>>();

        private readonly Dictionary<ClrAssembly, ClrAssemblyStrongName[]>
            m_ClrAssemblyDependenciesToPostprocess = new Dictionary<ClrAssembly, ClrAssemblyStrongName[]>();

        private readonly Dictionary<EventNotification, string> m_QueueEventNotificationsToPostprocess = new Dictionary<EventNotification, string>();

        /// <summary>
        /// Lookups in this dictionary use the equality and hash code of the IField key type.
        /// </summary>
        private readonly Dictionary<IField, string> m_XmlCollectionNamesForFields = new Dictionary<IField, string>();

        /// <summary>
        /// Parser messages are only gathered here, and nothing in this class reports or filters
        /// them.
        /// </summary>
        private readonly List<ParserMessage> m_ParserMessages = new List<ParserMessage>();
        private readonly List<RelationalIndex> m_PrimaryKeysWithUnspecifiedClustering = new List<RelationalIndex>();
        public Dictionary<IField, string> XmlCollectionNamesForFields { get { return m_XmlCollectionNamesForFields; } }

        public Dictionary<EventNotification, string> QueueEventNotificationsToPostprocess { get { return m_QueueEventNotificationsToPostprocess;} }
        public List<ExtendedProperty> ExtendedPropertiesToPostprocess { get { return m_ExtendedPropertiesToPostprocess;} }
        public List<KeyValuePair<Statistics, FileInfo>> StatisticsToPostprocess { get { return m_StatisticsToPostprocess;} }
        public List<KeyValuePair<ExecuteProcedureStatement, FileInfo>> DefaultAndRuleBindingsToPostprocess { get { return m_DefaultAndRuleBindingsToPostprocess; } }
        public Dictionary<ClrAssembly, ClrAssemblyStrongName[]> ClrAssemblyDependenciesToPostprocess { get { return m_ClrAssemblyDependenciesToPostprocess; } }
        public List<KeyValuePair<ExecuteProcedureStatement, FileInfo>> TriggerOrderToPostprocess { get { return m_TriggerOrderToPostprocess; } }
        public List<KeyValuePair<CreateOrAlterStatement, FileInfo>> Indexes { get { return m_Indexes; } }

        public List<AddRoleMemberScriptInfo> RoleMembersToPostprocess { get { return m_RoleMembersToPostprocess; } }
        public List<ParserMessage> ParserMessages { get { return m_ParserMessages; } }

        private readonly Dictionary<Table, string> m_PartitionSchemeNamesForTables = new Dictionary<Table, string>();
        public Dictionary<Table, string> PartitionSchemeNamesForTables { get { return m_PartitionSchemeNamesForTables; } }

        public void AddTablePartitionSchemeToPostProcess(Table table, string partitionSchemeName)
        {
            // Dictionary.Add again, so giving the same table a partition scheme twice throws
            // ArgumentException instead of keeping either name.
            PartitionSchemeNamesForTables.Add(table, partitionSchemeName);
        }
    }
}
