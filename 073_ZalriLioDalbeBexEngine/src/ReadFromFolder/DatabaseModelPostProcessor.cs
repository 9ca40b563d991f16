using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories;
using AstIndex = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Index;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// The second pass over a script folder, once every file is read: what was kept because it
    /// names objects that may be in later files is joined to them. DML triggers go to their tables
    /// and views, CREATE INDEX and CREATE STATISTICS statements become indexes and statistics (a primary key
    /// without CLUSTERED is then nonclustered beside another clustered index), foreign keys meet the tables they name, queued permissions and role members are
    /// set, typed xml columns, partitioned tables, full-text indexes, contract messages, extended properties and bound rules and
    /// defaults meet what they name, event notifications meet their queues, CLR assemblies those they reference, and the
    /// text dependencies of each object become the database's dependency graph.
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
            SetTriggerOrders();
            foreach (var statement in m_ObjectsToPostProcess.Indexes)
            {
                var indexAst = statement.Key as AstIndex;
                if (indexAst != null)
                    m_IndexFromFolderFactory.CreateIndex(indexAst, statement.Value);
            }
            foreach (var key in m_ObjectsToPostProcess.PrimaryKeysWithUnspecifiedClustering.Where(k => k.Parent.Indexes.Relational.Any(i => i != k && i.Clustered)))
                key.Clustered = false;
            AddStatistics();
            m_Database.ForeignKeys.ParseFields();
            m_PermissionsProcessor.ProcessPermissions();
            AddRoleMembers();
            SetXmlSchemaCollections();
            SetPartitionSchemes();
            SetFullTextIndexes();
            AddContractMessages();
            AddExtendedProperties();
            BindDefaultsAndRules();
            AddQueueEventNotifications();
            AddClrAssemblyDependencies();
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

        /// <summary>
        /// Each scheme gets its function, and each partitioned table its scheme.
        /// </summary>
        private void SetPartitionSchemes()
        {
            foreach (var scheme in m_Database.PartitionSchemes)
                scheme.PatchUpAfterDeserialization(m_Database);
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
        /// Each CREATE STATISTICS becomes statistics of the table or view it names, on the columns
        /// it lists; statistics on an object not read are dropped.
        /// </summary>
        private void AddStatistics()
        {
            foreach (var statement in m_ObjectsToPostProcess.StatisticsToPostprocess.Where(s => s.Key?.Table != null && s.Key.NewObjectNode != null))
            {
                var on = statement.Key.Table;
                var owner = on.Schema ?? m_DBInfo.DefaultOwner;
                var parent = (ViewTableSuperClass) m_Database.Tables[owner, on.Object] ?? m_Database.Views[owner, on.Object];
                var name = statement.Key.NewObjectNode.Object;
                if (parent == null || parent.Indexes[name] != null)
                    continue;
                var statistics = new Statistics(parent, name, m_Database.CaseSensitive) { Database = m_Database, ScriptSource = new ScriptSource(statement.Value, statement.Key.TreeStart, statement.Key.TreeEnd) };
                var columns = statement.Key.ChildElementNamed(ASTParser.StructureParserTokenTypes.StatisticsColumns, ASTParser.StructureParserTokenTypes.ColumnList);
                foreach (Element column in columns == null ? Enumerable.Empty<Element>() : columns.GetChildren())
                {
                    var columnName = column is ASTParser.Syntax.Name columnNode ? columnNode.ColumnName ?? columnNode.Object : ASTParser.Syntax.Name.RemoveQuotesFromIdentifier(column.getText());
                    var field = parent.FieldOrViewColumn(columnName);
                    if (field != null && !statistics.Fields.ContainsKey(columnName))
                        statistics.Fields.Add(new Model.IndexField(field));
                }
                parent.Indexes.Add(statistics);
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

        /// <summary>
        /// sp_settriggerorder 'trigger', 'first|last|none', 'insert|update|delete' on a trigger read;
        /// 'none' clears the statement type's order. The trigger records where the statement stands.
        /// </summary>
        private void SetTriggerOrders()
        {
            foreach (var entry in m_ObjectsToPostProcess.TriggerOrderToPostprocess)
            {
                var statement = entry.Key;
                var arguments = statement.Parameters.OfType<ExecuteProcedureParameter>()
                    .Select(p => p.ConstantValue != null ? p.ConstantValue.StringValue : p.IdentifierValue).ToArray();
                if (arguments.Length < 3 || arguments.Take(3).Any(a => a == null))
                    continue;
                var name = Utils.RetrieveNames(arguments[0]);
                var fullName = Utils.BuildFullyQualifiedName(name.Count > 1 ? name[name.Count - 2] : m_DBInfo.DefaultOwner, name[name.Count - 1]);
                var trigger = m_TriggersToPostprocess.FirstOrDefault(t => t.Parent != null && Utils.IdenticalStrings(t.FullyQualifiedName, fullName, m_Options));
                if (trigger == null)
                    continue;
                trigger.AddOrderScriptSource(new ScriptSource(entry.Value, statement.TreeStart, statement.TreeEnd));
                if (arguments[1].Equals("none", System.StringComparison.OrdinalIgnoreCase))
                    trigger.Order.Remove(arguments[2]);
                else
                    trigger.Order[arguments[2]] = arguments[1];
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
        /// Each sp_addextendedproperty goes to the object it addresses (a column's to its table),
        /// one addressing no object to the database; one whose object was not read is dropped.
        /// Each kind of object keeps its own ExtendedProperties member.
        /// </summary>
        private void AddExtendedProperties()
        {
            foreach (var property in m_ObjectsToPostProcess.ExtendedPropertiesToPostprocess)
            {
                object parent;
                try
                {
                    parent = (object) property.GetObjectFromTypeAndName() ?? m_Database;
                }
                catch (ObjectNotInDatabaseException)
                {
                    continue;
                }
                var properties = parent.GetType().GetProperty("ExtendedProperties")?.GetValue(parent) as ExtendedProperties;
                if (properties != null && !properties.Contains(property))
                    properties.Add(property);
            }
        }

        /// <summary>
        /// sp_bindrule and sp_bindefault on a column ('table.column'): the rule or default read is
        /// bound to the column, and the statement is the column's source for it.
        /// </summary>
        private void BindDefaultsAndRules()
        {
            foreach (var binding in m_ObjectsToPostProcess.DefaultAndRuleBindingsToPostprocess)
            {
                var statement = binding.Key;
                var arguments = statement.Parameters.OfType<ExecuteProcedureParameter>()
                    .Select(p => p.ConstantValue != null ? p.ConstantValue.StringValue : p.IdentifierValue).ToArray();
                if (arguments.Length < 2 || arguments[0] == null || arguments[1] == null)
                    continue;
                var bound = Utils.RetrieveNames(arguments[0]);
                var column = Utils.RetrieveNames(arguments[1]);
                if (column.Count < 2)
                    continue;
                var tableOwner = column.Count > 2 ? column[column.Count - 3] : m_DBInfo.DefaultOwner;
                var table = (ViewTableSuperClass) m_Database.Tables[tableOwner, column[column.Count - 2]] ?? m_Database.Views[tableOwner, column[column.Count - 2]];
                var field = table?.Fields[column[column.Count - 1]];
                if (field == null)
                    continue;
                var boundOwner = bound.Count > 1 ? bound[bound.Count - 2] : m_DBInfo.DefaultOwner;
                var source = new ScriptSource(binding.Value, statement.TreeStart, statement.TreeEnd);
                if (statement.Name.Object.Equals("sp_bindrule", System.StringComparison.OrdinalIgnoreCase))
                {
                    field.Rule = m_Database.Rules[boundOwner, bound[bound.Count - 1]];
                    field.ScriptSourceForRule = source;
                }
                else
                {
                    field.Default = m_Database.Defaults[boundOwner, bound[bound.Count - 1]];
                    field.ScriptSourceForDefault = source;
                }
            }
        }

        /// <summary>
        /// A notification ON QUEUE goes to its queue, and with the queue as its parent to the
        /// database's notifications; one whose queue was not read is dropped.
        /// </summary>
        private void AddQueueEventNotifications()
        {
            foreach (var entry in m_ObjectsToPostProcess.QueueEventNotificationsToPostprocess)
            {
                var queue = m_Database.Queues[entry.Value];
                if (queue == null)
                    continue;
                entry.Key.Parent = queue;
                queue.EventNotifications.Add(entry.Key);
                m_Database.EventNotifications.Add(entry.Key);
            }
        }

        /// <summary>
        /// Each assembly depends on the assemblies read that its binary references (by assembly
        /// name); the assemblies are then ordered so that each comes after those it references.
        /// </summary>
        private void AddClrAssemblyDependencies()
        {
            foreach (var entry in m_ObjectsToPostProcess.ClrAssemblyDependenciesToPostprocess)
            {
                foreach (var reference in entry.Value)
                {
                    var referenced = m_Database.Assemblies.FirstOrDefault(a => string.Equals(a.StrongName, reference.Name, System.StringComparison.OrdinalIgnoreCase));
                    if (referenced != null)
                        m_Database.ClrAssemblyDependenciesBuilder.Add(entry.Key.ID, referenced.ID);
                }
            }
            m_Database.ExpandClrAssemblyDependencies();
            m_Database.Assemblies.SortByDependency(m_Database.ClrAssemblyDependenciesGraph);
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
