using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories;
using AstIndex = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Index;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// The second pass over a script folder, once every file is read: what was kept because it
    /// names objects that may be in later files is joined to them. DML triggers go to their tables
    /// and views, CREATE INDEX statements become indexes, foreign keys meet the tables they name, queued permissions and role members are
    /// set, and the text dependencies of each object become the database's dependency graph.
    /// </summary>
    internal sealed class DatabaseModelPostProcessor
    {
        private readonly Database m_Database;
        private readonly ScriptDatabaseInformation m_DBInfo;
        private readonly Options m_Options;
        private readonly ObjectsToPostProcess m_ObjectsToPostProcess;
        private readonly IndexFilter m_IndexFilter;
        private readonly PermissionsProcessor m_PermissionsProcessor;
        private readonly IndexFromFolderFactory m_IndexFromFolderFactory;
        private readonly UserFromFolderFactory m_UserFromFolderFactory;
        private readonly FullTextFromFolderFactory m_FullTextFromFolderFactory;
        private readonly List<Trigger> m_TriggersToPostprocess;
        private readonly Dictionary<IDatabaseObject, Stack<string[]>> m_ObjectDependenciesOnSysComments;

        public DatabaseModelPostProcessor(Database database, ScriptDatabaseInformation dbInfo, Options options,
            ObjectsToPostProcess objectsToPostProcess, IndexFilter indexFilter, PermissionsProcessor permissionsProcessor,
            IndexFromFolderFactory indexFromFolderFactory, UserFromFolderFactory userFromFolderFactory,
            FullTextFromFolderFactory fullTextFromFolderFactory, List<Trigger> triggersToPostprocess,
            Dictionary<IDatabaseObject, Stack<string[]>> objectDependenciesOnSysComments)
        {
            m_Database = database;
            m_DBInfo = dbInfo;
            m_Options = options;
            m_ObjectsToPostProcess = objectsToPostProcess;
            m_IndexFilter = indexFilter;
            m_PermissionsProcessor = permissionsProcessor;
            m_IndexFromFolderFactory = indexFromFolderFactory;
            m_UserFromFolderFactory = userFromFolderFactory;
            m_FullTextFromFolderFactory = fullTextFromFolderFactory;
            m_TriggersToPostprocess = triggersToPostprocess;
            m_ObjectDependenciesOnSysComments = objectDependenciesOnSysComments;
        }

        public void FinalizeDatabase()
        {
            AttachTriggers();
            foreach (var statement in m_ObjectsToPostProcess.Indexes)
            {
                var indexAst = statement.Key as AstIndex;
                if (indexAst != null)
                    m_IndexFromFolderFactory.CreateIndex(indexAst, statement.Value);
            }
            m_Database.ForeignKeys.ParseFields();
            m_PermissionsProcessor.ProcessPermissions();
            AddRoleMembers();
            SetXmlSchemaCollections();
            SetPartitionSchemes();
            SetFullTextIndexes();
            AddContractMessages();
            BuildDependencies();
        }

        /// <summary>
        /// A typed xml column gets its collection; one not read leaves the column untyped.
        /// </summary>
        private void SetXmlSchemaCollections()
        {
            foreach (var entry in m_ObjectsToPostProcess.XmlCollectionNamesForFields)
                entry.Key.XmlSchemaCollection = m_Database.XmlSchemaCollections[entry.Value];
        }

        private void SetPartitionSchemes()
        {
            foreach (var entry in m_ObjectsToPostProcess.PartitionSchemeNamesForTables)
                entry.Key.PartitionScheme = m_Database.PartitionSchemes[Utils.EncloseInSquareBrackets(entry.Value)];
        }

        /// <summary>
        /// CREATE and ALTER FULLTEXT INDEX, then the older sp_fulltext_table and sp_fulltext_column
        /// calls, once the key indexes and catalogs are read.
        /// </summary>
        private void SetFullTextIndexes()
        {
            m_FullTextFromFolderFactory.Process();
            m_FullTextFromFolderFactory.ProcessFulltextTables();
            m_FullTextFromFolderFactory.ProcessFulltextColumns();
        }

        /// <summary>
        /// Each "message SENT BY INITIATOR|TARGET|ANY" of a contract, once the message types are read;
        /// a message type not read is left out.
        /// </summary>
        private void AddContractMessages()
        {
            foreach (var contract in m_Database.Contracts.Where(c => c.ContractMessagesFromReadFromScripts != null))
            {
                foreach (var message in contract.ContractMessagesFromReadFromScripts)
                {
                    var words = message.GetChildren().ToList();
                    var messageType = words.Count == 0 ? null : m_Database.MessageTypes[Utils.EncloseInSquareBrackets(ASTParser.Syntax.Name.RemoveQuotesFromIdentifier(words[0].getText()))];
                    if (messageType == null || contract.Usages.ContainsKey(messageType.FullyQualifiedName))
                        continue;
                    var sentBy = words.Last().getText().ToUpperInvariant();
                    contract.Usages.Add(new MessageUsage { MessageType = messageType, SentByInitiator = sentBy != "TARGET", SentByTarget = sentBy != "INITIATOR" });
                }
                contract.ContractMessagesFromReadFromScripts = null;
            }
        }

        /// <summary>
        /// A trigger whose table or view was not read is dropped.
        /// </summary>
        private void AttachTriggers()
        {
            foreach (var trigger in m_TriggersToPostprocess)
            {
                var parentName = trigger.ParentFromDeserialization;
                var owner = parentName.Schema ?? m_DBInfo.DefaultOwner;
                ViewTableSuperClass parent = (ViewTableSuperClass) m_Database.Tables[owner, parentName.Object] ?? m_Database.Views[owner, parentName.Object];
                if (parent == null)
                    continue;
                trigger.Parent = parent;
                if (trigger.Owner == null)
                    trigger.Owner = parent.Owner;
                parent.Triggers.Add(trigger);
            }
        }

        private void AddRoleMembers()
        {
            foreach (var member in m_ObjectsToPostProcess.RoleMembersToPostprocess)
            {
                var role = m_Database.Roles[member.RoleName];
                IOwner owner = (IOwner) m_Database.Users[member.MemberName] ?? m_Database.Roles[member.MemberName];
                if (role != null && owner != null && !role.Members.ContainsKey(member.MemberName))
                    role.Members.Add(owner);
            }
        }

        /// <summary>
        /// Each object's referenced names ({name, schema, ...}) are looked up among the tables,
        /// views, procedures and functions read; names of objects not in the folder are left out.
        /// </summary>
        private void BuildDependencies()
        {
            foreach (var entry in m_ObjectDependenciesOnSysComments)
            {
                var referencing = entry.Key as ISysobjectIdentifiable;
                if (referencing == null)
                    continue;
                foreach (var name in entry.Value.Where(n => n != null && n.Length > 0))
                {
                    var owner = name.Length > 1 && !string.IsNullOrEmpty(name[1]) ? name[1] : m_DBInfo.DefaultOwner;
                    var referenced = (ISysobjectIdentifiable) m_Database.Tables[owner, name[0]]
                                     ?? (ISysobjectIdentifiable) m_Database.Views[owner, name[0]]
                                     ?? (ISysobjectIdentifiable) m_Database.StoredProcedures[owner, name[0]]
                                     ?? m_Database.Functions[owner, name[0]];
                    if (referenced != null && referenced != referencing)
                        m_Database.DependenciesBuilder.Add(referencing.SysobjectID, referenced.SysobjectID);
                }
            }
            m_Database.DependenciesGraph = m_Database.DependenciesBuilder.CreateGraph(m_Database);
        }
    }
}
