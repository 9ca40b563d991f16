/*
 * Builds a StoredProcedure model from a parsed CREATE/ALTER PROCEDURE statement read from a script
 * folder, recording its owner, execution context, parameters, script location and either its T-SQL
 * text or its CLR assembly binding. Definition text and its parsed dependencies go into two shared
 * stores passed in by the caller: the blob store keyed by SysobjectID and the dependency
 * dictionary keyed by object. A numbered group member whose base procedure is already registered
 * is not built as a new object. Instead it is merged into that procedure: its text is appended,
 * its dependencies are pushed and its script range is recorded.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories;
using ZalriLio.Shared.SQL.Server;
using ProcedureOption = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.ProcedureOptions;

#endregion

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    internal sealed class StoredProcedureFromFolderFactory
    {
        private readonly ScriptDatabaseInformation m_ScriptDatabaseInformation;
        private readonly StoredProcedures m_StoredProcedures;
        /// <summary>
        /// Shared with the caller; every textual procedure created here adds one entry, and
        /// numbered group members update the existing entry.
        /// </summary>
        private readonly Dictionary<IDatabaseObject, Stack<string[]>> m_ObjectDependenciesOnSysComments;
        /// <summary>
        /// Shared blob store holding each textual procedure's definition under its SysobjectID.
        /// </summary>
        private readonly IBlobStore m_Comments;
        private readonly FileInfo m_FileInfo;
        private readonly ScriptFileReader m_ScriptFileReader;
        private readonly TextualObjectSqlSettingsFromFolderFactory m_TextualObjectSqlSettingsFromFolderFactory;
        private readonly Database m_Database;
        private readonly SQLVersion m_ServerMajorVersion;
        private readonly IdentifierGenerator m_IdentifierGenerator;

        public StoredProcedureFromFolderFactory(ScriptDatabaseInformation scriptDatabaseInformation, StoredProcedures storedProcedures, Dictionary<IDatabaseObject, Stack<string[]>> objectDependenciesOnSysComments, IBlobStore comments, FileInfo fileInfo, ScriptFileReader scriptFileReader, TextualObjectSqlSettingsFromFolderFactory textualObjectSqlSettingsFromFolderFactory, Database database, IdentifierGenerator identifierGenerator)
        {
            m_ScriptDatabaseInformation = scriptDatabaseInformation;
            m_StoredProcedures = storedProcedures;
            m_ObjectDependenciesOnSysComments = objectDependenciesOnSysComments;
            m_Comments = comments;
            m_FileInfo = fileInfo;
            m_ScriptFileReader = scriptFileReader;
            m_TextualObjectSqlSettingsFromFolderFactory = textualObjectSqlSettingsFromFolderFactory;
            m_Database = database;
            // Cached once so each parameter's type can be resolved against the server version.
            m_ServerMajorVersion = database.ServerMajorVersion;
            m_IdentifierGenerator = identifierGenerator;
        }

        /// <summary>
        /// Returns true when the statement was merged into an already registered numbered
        /// procedure, so sp is that existing object; returns false when a new procedure was built
        /// and registered in the shared stores.
        /// </summary>
        public bool CreateStoredProcedure(Element currentNode, Procedure parsedProc, out StoredProcedure sp, int endOfPreviousStatement)
        {
            // The schema written in the script wins; otherwise the database's default owner is
            // used.
            string owner;
            if (parsedProc.NewObjectNode != null && parsedProc.NewObjectNode.Schema != null)
            {
                owner = parsedProc.NewObjectNode.Schema;
            }
            else
            {
                owner = m_ScriptDatabaseInformation.DefaultOwner;
            }

            // Characters the script reader consumed past the node's tree end; added to TreeEnd so
            // the recorded script range covers them.
            int nAdded = 0;

            //get previously defined proc with this name
            if (parsedProc.HasGroup)
            {
                // When no procedure with this owner and name exists yet, sp is null and this group
                // member falls through to be created as a new procedure.
                sp = m_StoredProcedures[owner, parsedProc.NewObjectNode.Object];
                if (sp != null)
                {
                    string definition;
                    var dependencies = GetProcDependencies(currentNode, sp.QuotedIdentifierOn, out definition, out nAdded, endOfPreviousStatement);
                    var depStack = m_ObjectDependenciesOnSysComments[sp];
                    // Removes the top entry, if any, then pushes every entry of the newly parsed
                    // dependencies onto the same stack.
                    if (depStack.Count > 0) depStack.Pop();
                    foreach (string[] s in dependencies)
                        depStack.Push(s);
                    string blob = m_Comments.GetBlob(sp.SysobjectID);
                    // Group members accumulate in one blob separated by batch terminators:
                    // existing text "A" plus definition "B" becomes "A\r\nGO\r\nB".
                    blob += "\r\nGO\r\n" + definition;
                    m_Comments.StoreBlob(sp.SysobjectID, blob);

                    //Keep track of where numbered procedure ScriptSources should be
                    var scriptSource = new ScriptSource(m_FileInfo, endOfPreviousStatement, currentNode.TreeEnd + nAdded);

                    // The list is created lazily on the first extra group member.
                    if (sp.NumberedProcScriptSources == null)
                        sp.NumberedProcScriptSources = new List<ScriptSource>();

                    sp.NumberedProcScriptSources.Add(scriptSource);
                    return true;
                }
            }

            sp = new StoredProcedure(owner, parsedProc.NewObjectNode.Object, m_IdentifierGenerator.GetNewIdentifier(), m_ScriptDatabaseInformation.CaseSensitive)
                                                  {
                                                      Database = m_Database,
                                                      LastModified = m_FileInfo.LastWriteTime
                                                  };

            // Both pairs stay at their default value for CLR procedures; the checks near the end
            // rely on this to skip storing anything.
            KeyValuePair<IDatabaseObject, Stack<string[]>> objectDependenciesPair = new KeyValuePair<IDatabaseObject, Stack<string[]>>();

            KeyValuePair<int, string> commentsKeyValuePair = new KeyValuePair<int, string>();

            if (parsedProc.ExternalName == null)
            {
                sp.TextID = sp.SysobjectID;
                sp.QuotedIdentifierOn = parsedProc.QuotedIdentifiers;
                sp.AnsiNullsOn = parsedProc.AnsiNulls;
                // Options is a flag set; each property is true when its bit is present.
                sp.Encrypted = (parsedProc.Options & ProcedureOption.EncryptionSpecified) != 0;
                sp.NativelyCompiled = (parsedProc.Options & ProcedureOption.NativeCompilation) != 0;

                string definition;
                var dependencies = GetProcDependencies(currentNode, sp.QuotedIdentifierOn, out definition, out nAdded, endOfPreviousStatement);
                // Only new procedures pass their text through FixTextualObjectName with the
                // resolved owner and name; merged group text is stored as read.
                definition = ObjectNameUtils.FixTextualObjectName(definition, sp.Owner, sp.Name, sp.QuotedIdentifierOn);

                objectDependenciesPair = new KeyValuePair<IDatabaseObject, Stack<string[]>>(sp, dependencies);
                commentsKeyValuePair = new KeyValuePair<int, string>(sp.SysobjectID, definition);
            }
            else
            {
                sp.CLRObject = true;
                sp.CLRObject = true;
                // An EXTERNAL NAME has the form assembly.class.method, which the parser holds in
                // the Database, Schema and Object parts of the name.
                sp.AssemblyFromDeserialization = Utils.BuildFullyQualifiedName(null, parsedProc.ExternalName.Database);
                sp.AssemblyClass = parsedProc.ExternalName.Schema;
                sp.AssemblyMethod = parsedProc.ExternalName.Object;
            }

            // ExecuteAsType is assigned only when at least one of these three option flags is
            // present; otherwise it keeps the value set by the constructor.
            if ((parsedProc.Options & (ProcedureOption.WithRecompile | ProcedureOption.WithEncryption | ProcedureOption.ExecuteAsSpecified)) != 0)
            {
                switch (parsedProc.ExecuteAsWhat)
                {
                    case ExecuteAsWhat.Caller:
                        sp.ExecuteAsType = ExecuteAs.Caller;
                        break;
                    case ExecuteAsWhat.Owner:
                        sp.ExecuteAsType = ExecuteAs.Owner;
                        break;

                    case ExecuteAsWhat.SelfDboIsImplied:
                        sp.ExecuteAsType = ExecuteAs.Dbo;
                        break;

                    case ExecuteAsWhat.User:
                        sp.ExecuteAsFromScripts = parsedProc.ExecuteAsUser;
                        sp.ExecuteAsType = ExecuteAs.User;
                        break;

                    default:
                        //if you use a variable you cant be sure
                        //you tell us to execute as caller
                        sp.ExecuteAsType = ExecuteAs.Caller;
                        break;
                }
            }


            if (parsedProc.Parameters != null)
            {
                // Zero-based position, so parameters keep their script order.
                int nParam = 0;
                foreach (ProcedureParameter par in parsedProc.Parameters)
                {
                    Parameter parameter = new Parameter(par.Name.getText(), m_Database);

                    DataType dataType = par.DataType;
                    if(dataType != null)
                    {
                        ParameterMutator mutator = new ParameterMutator();
                        mutator.ParameterSetProperties(dataType, parameter, m_ServerMajorVersion, m_ScriptDatabaseInformation.DefaultOwner);
                        mutator.ParameterProcessDefault(parameter, par);
                    }
                    else
                    {
                        // A parameter parsed without a DataType is recorded with the type name
                        // "cursor".
                        parameter.TypeName = "cursor";
                    }

                    parameter.IsOutput = par.IsOutput;

                    sp.Parameters.Add(parameter, nParam++);
                }
            }
            // The range runs from the end of the previous statement to the node end plus any extra
            // characters the reader consumed.
            sp.ScriptSource = new ScriptSource(m_FileInfo, endOfPreviousStatement, currentNode.TreeEnd + nAdded);

            if (!sp.CLRObject)
            {
                // Only T-SQL procedures carry SQL settings taken from their script text; CLR
                // procedures skip this step.
                m_TextualObjectSqlSettingsFromFolderFactory.ProcessTextualObjectSqlSettings(sp.ScriptSource);
            }

            // Comparing against a default pair detects the CLR case, where no dependencies were
            // read.
            if (!objectDependenciesPair.Equals(new KeyValuePair<IDatabaseObject, Stack<string[]>>()))
            {
                m_ObjectDependenciesOnSysComments.Add(objectDependenciesPair.Key, objectDependenciesPair.Value);
            }
            if (!commentsKeyValuePair.Equals(new KeyValuePair<int, string>()))
            {
                m_Comments.StoreBlob(commentsKeyValuePair.Key, commentsKeyValuePair.Value);
            }

            return false;
        }

        private Stack<string[]> GetProcDependencies(Element node, bool quotedIdentifiers, out string definition, out int extraChars, int endOfPreviousStatement)
        {
            // Reads the statement text starting at the end of the previous statement and reports
            // through extraChars how many characters beyond the node end were included.
            definition = m_ScriptFileReader.ReadFromScriptFile(node, endOfPreviousStatement, true, out extraChars);
            // Dependencies are parsed from the definition text, honouring the procedure's
            // QUOTED_IDENTIFIER setting.
            return DependenciesHelper.GetDependencies(definition, quotedIdentifiers, false);
        }
    }
}
