/*
 * Builds a DdlTrigger model object from a parsed CREATE TRIGGER statement on DDL events read from
 * a script file. For a T-SQL trigger, the body text is read back from the file and its object name
 * is fixed up. That text is handed back through out parameters as a dependency stack and as a
 * comment blob keyed by the trigger ID, for the caller to register. A CLR trigger instead records
 * its assembly, class and method, and returns default pairs. The script source spans from the end
 * of the previous statement through this statement and its trailing line breaks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Interfaces;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	internal sealed class DdlTriggerFromFolderFactory
	{
		private readonly bool m_CaseSensitive;
		private readonly Database m_Database;
		private readonly ScriptFileReader m_ScriptFileReader;
		private readonly FileInfo m_FileInfo;

		public DdlTriggerFromFolderFactory(FileInfo fileInfo, bool caseSensitive, Database database, ScriptFileReader scriptFileReader)
		{
			m_FileInfo = fileInfo;
			m_CaseSensitive = caseSensitive;
			m_Database = database;
			m_ScriptFileReader = scriptFileReader;
		}

		/// <summary>
		/// endOfPreviousStatement is the start of both the text read and the script source, not the
		/// trigger statement's own start.
		/// </summary>
		public DdlTrigger CreateTrigger(IParserNode node, ASTParser.Syntax.Statements.CreateOrAlter.Trigger triggerStatement, out KeyValuePair<IDatabaseObject, Stack<string[]>> objectDependencyOnSysComments, out KeyValuePair<int, string> commentBlob, int id, int endOfPreviousStatement)
		{
			DdlTrigger trigger = new DdlTrigger(m_CaseSensitive);
			trigger.Name = triggerStatement.NewObjectNode.Object;
			trigger.ID = id;
			trigger.Database = m_Database;
			trigger.InsteadOf = false;
			// Event groups are expanded, so EventTypes holds individual event types rather than
			// group names.
			EventType[] list = EventTypes.ExpandGroups(triggerStatement.GetDdlEvents());
			foreach (EventType eventType in list)
			{
				trigger.EventTypes.Add(eventType);
			}
			int numberOfTrailingCrLfs = 0;
			// Both out values start as default pairs, with a null key and a zero ID. A CLR trigger
			// returns them in that state.
			objectDependencyOnSysComments = new KeyValuePair<IDatabaseObject, Stack<string[]>>();
			commentBlob = new KeyValuePair<int, string>();
			if (triggerStatement.ExternalName == null)
			{
				string text = m_ScriptFileReader.ReadFromScriptFile(triggerStatement, endOfPreviousStatement, true, out numberOfTrailingCrLfs);
				text = ObjectNameUtils.FixTextualObjectName(text, trigger.Owner, trigger.Name, triggerStatement.QuotedIdentifiers);
				trigger.TextID = trigger.ID;
				trigger.QuotedIdentifierOn = triggerStatement.QuotedIdentifiers;
				trigger.AnsiNullsOn = triggerStatement.AnsiNulls;
				trigger.Encrypted = ((triggerStatement.Options & ASTParser.Syntax.Statements.CreateOrAlter.TriggerOptions.Encryption) != 0);
				// The top entry of the dependency stack is discarded before the stack is handed
				// on. An empty stack is passed on as it is.
				Stack<string[]> dependencies = DependenciesHelper.GetDependencies(text, trigger.QuotedIdentifierOn, false);
				if (dependencies.Count > 0)
				{
					dependencies.Pop();
				}
				objectDependencyOnSysComments = new KeyValuePair<IDatabaseObject, Stack<string[]>>(trigger, dependencies);
				commentBlob = new KeyValuePair<int, string>(trigger.ID, text);
			}
			else
			{
				trigger.CLRObject = true;
				// For EXTERNAL NAME a.b.c, the parser's three-part name maps its database part to
				// the assembly, its schema part to the class and its object part to the method.
				trigger.AssemblyNameFromDeserialization = Utils.BuildFullyQualifiedName(null, triggerStatement.ExternalName.Database);
				trigger.AssemblyClass = triggerStatement.ExternalName.Schema;
				trigger.AssemblyMethod = triggerStatement.ExternalName.Object;
			}
			// Without an EXECUTE AS option, ExecuteAsType keeps its default. An unrecognised value
			// falls back to Caller.
			if ((triggerStatement.Options & ASTParser.Syntax.Statements.CreateOrAlter.TriggerOptions.ExecuteAs) != 0)
			{
				switch (triggerStatement.ExecuteAsWhat)
				{
					case ASTParser.Syntax.Statements.CreateOrAlter.ExecuteAsWhat.Caller:
						trigger.ExecuteAsType = ExecuteAs.Caller;
						break;
					case ASTParser.Syntax.Statements.CreateOrAlter.ExecuteAsWhat.Dbo:
						trigger.ExecuteAsType = ExecuteAs.Dbo;
						break;
					case ASTParser.Syntax.Statements.CreateOrAlter.ExecuteAsWhat.Owner:
						trigger.ExecuteAsType = ExecuteAs.Owner;
						break;
					case ASTParser.Syntax.Statements.CreateOrAlter.ExecuteAsWhat.User:
						trigger.ExecuteAsFromScripts = triggerStatement.ExecuteAsUser;
						trigger.ExecuteAsType = ExecuteAs.User;
						break;
					default:
						trigger.ExecuteAsType = ExecuteAs.Caller;
						break;
				}
			}
			// The end is extended by the trailing CR/LF count the reader reported, so the range
			// includes those line breaks. For CLR triggers the count stays 0.
			trigger.ScriptSource = new ScriptSource(m_FileInfo, endOfPreviousStatement, node.TreeEnd + numberOfTrailingCrLfs);
			return trigger;
		}
	}
}
