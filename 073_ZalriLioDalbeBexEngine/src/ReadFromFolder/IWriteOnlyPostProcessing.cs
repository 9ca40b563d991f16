/*
 * Collects items met while reading scripts so they can be post-processed later: parser messages,
 * queue event notifications, assembly references, default and rule bindings, role members, trigger
 * order, extended properties, indexes, statistics, XML collection names, primary keys with
 * unspecified clustering, and table partition schemes. Every member only adds an item, and nothing
 * here reads one back.
 */
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.Engine.ClrMetaData;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;
using ExecuteProcedureStatement = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.ExecuteProcedureStatement;
using CreateOrAlterStatement = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlterStatement;
using StatisticsStatement = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Statistics;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    internal interface IWriteOnlyPostProcessing
    {
        void AddParserMessage(ParserMessage parserMessage);
        void AddQueueEventNotificationsToPostprocess(EventNotification eventNotification, string fullyQualifiedName);
        void AddClrAssemblyDependenciesToPostprocess(ClrAssembly assembly, ClrAssemblyStrongName[] assemblyReferences);
        /// <summary>
        /// Each statement-and-file pair keeps the FileInfo of the script that the statement was
        /// read from.
        /// </summary>
        void AddDefaultAndRuleBindingsToPostprocess(KeyValuePair<ExecuteProcedureStatement, FileInfo> defaultBindingsAndRule);
        void AddRoleMembersToPostprocess(AddRoleMemberScriptInfo addRoleMemberStatement);
        void AddTriggerOrderToPostprocess(KeyValuePair<ExecuteProcedureStatement, FileInfo> triggerStatement);
        void AddExtendedPropertiesToPostprocess(ExtendedProperty ep);
        void AddIndexes(KeyValuePair<CreateOrAlterStatement, FileInfo> indexStatement);
        void AddStatisticsToPostprocess(KeyValuePair<StatisticsStatement, FileInfo> statistics);
        /// <summary>
        /// The XML collection is given only as a name string, not as an object.
        /// </summary>
        void AddXmlCollectionNameForField(Field field, string xmlCollectionName);
        void AddPrimaryKeyWithUnspecifiedClustering(RelationalIndex primaryKey);
        /// <summary>
        /// The partition scheme is likewise given only by its name.
        /// </summary>
        void AddTablePartitionSchemeToPostProcess(Table table, string partitionSchemeName);
    }
}
