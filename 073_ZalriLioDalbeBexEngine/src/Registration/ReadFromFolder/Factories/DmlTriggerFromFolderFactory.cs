using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Interfaces;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using AstTrigger = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Trigger;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// Builds the model of a DML trigger from its CREATE TRIGGER statement. The table or view it is
    /// on may be read from a later file, so the trigger keeps the parent's name
    /// (ParentFromDeserialization) and is attached in post-processing.
    /// </summary>
    internal sealed class DmlTriggerFromFolderFactory
    {
        private readonly Database m_Database;
        private readonly ScriptFileReader m_ScriptFileReader;
        private readonly FileInfo m_FileInfo;

        public DmlTriggerFromFolderFactory(Database database, ScriptFileReader scriptFileReader, FileInfo fileInfo)
        {
            m_Database = database;
            m_ScriptFileReader = scriptFileReader;
            m_FileInfo = fileInfo;
        }

        /// <summary>
        /// As DdlTriggerFromFolderFactory.CreateTrigger: the text (from the end of the previous
        /// statement) is stored as the trigger's comment blob and searched for dependencies.
        /// </summary>
        public Trigger CreateTrigger(IParserNode node, AstTrigger triggerStatement, out KeyValuePair<IDatabaseObject, Stack<string[]>> objectDependencyOnSysComments, out KeyValuePair<int, string> commentBlob, int id, int endOfPreviousStatement)
        {
            var parentName = triggerStatement.TriggerTable;
            var trigger = new Trigger(null, triggerStatement.NewObjectNode.Schema ?? parentName.Schema, triggerStatement.NewObjectNode.Object, id, m_Database.CaseSensitive)
            {
                Database = m_Database,
                ParentFromDeserialization = parentName,
                LastModified = m_FileInfo.LastWriteTime,
                QuotedIdentifierOn = triggerStatement.QuotedIdentifiers,
                AnsiNullsOn = triggerStatement.AnsiNulls
            };
            int numberOfTrailingCrLfs;
            string text = m_ScriptFileReader.ReadFromScriptFile(triggerStatement, endOfPreviousStatement, true, out numberOfTrailingCrLfs);
            text = ObjectNameUtils.FixTextualObjectName(text, trigger.Owner, trigger.Name, trigger.QuotedIdentifierOn);
            trigger.TextID = id;
            Stack<string[]> dependencies = DependenciesHelper.GetDependencies(text, trigger.QuotedIdentifierOn, false);
            if (dependencies.Count > 0)
                dependencies.Pop();
            objectDependencyOnSysComments = new KeyValuePair<IDatabaseObject, Stack<string[]>>(trigger, dependencies);
            commentBlob = new KeyValuePair<int, string>(id, text);
            trigger.ScriptSource = new ScriptSource(m_FileInfo, endOfPreviousStatement, node.TreeEnd + numberOfTrailingCrLfs);
            return trigger;
        }
    }
}
