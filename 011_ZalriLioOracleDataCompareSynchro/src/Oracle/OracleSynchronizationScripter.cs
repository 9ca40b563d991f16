/*
 * Turns a synchronization plan into PL/SQL script text, keeping a forward script and a rollback
 * script in two disk-backed string collections. The constructor writes an optional comment header
 * and session settings. Execute finds action scripter methods by reflection through
 * ActionScripterAttribute and invokes one per action with the matching PlSqlScripter. When not
 * cancelled, it then appends COMMIT to the forward script. PlSqlScripter queues AppendPlSql
 * statements and flushes them into DECLARE/BEGIN/END blocks when an estimated node count is
 * reached, or before plain SQL is appended so that order is kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using ZalriLio.Oracle.DataCompare.Synchronization.Oracle.ActionScripters;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle
{
    /// <summary>
    /// UpdateProgress and Cancelled, used by Execute, come from ProgressCancellable; Dispose
    /// releases the statement collections of both scripters.
    /// </summary>
    public sealed class OracleSynchronizationScripter : ProgressCancellable, IDisposable
    {
        private readonly ReadOnlyCollection<ISynchronizationAction> m_SynchronizationActions;
        private readonly ReadOnlyCollection<ISynchronizationAction> m_RollbackActions;
        private readonly PlSqlScripter m_PlSqlScripter;
        private readonly PlSqlScripter m_RollbackScripter;
        /// <summary>
        /// Set only when Execute finishes without cancellation. A cancelled run leaves it false, so
        /// Statements, RollbackStatements and Lines keep throwing.
        /// </summary>
        private bool m_Executed;

        public OracleSynchronizationScripter(SynchronizationSettings synchronizationSettings,
                                             SynchronizationPlan synchronizationPlan)
        {
            m_SynchronizationActions = synchronizationPlan.Actions;
            m_RollbackActions = synchronizationPlan.RollbackActions;
            // Each scripter gets its own DiskStringCollection, and both receive the same plan
            // direction and settings.
            m_PlSqlScripter = new PlSqlScripter(new DiskStringCollection("ODC"), synchronizationPlan.Direction, synchronizationSettings);
            m_RollbackScripter = new PlSqlScripter(new DiskStringCollection("ODC"), synchronizationPlan.Direction, synchronizationSettings);

            if (synchronizationSettings.IncludeCommentHeader)
            {
                // direction is the side whose schemas the script changes: the target normally, or
                // the source when the plan runs in reverse. reverseDirection is the other side,
                // which is listed as the one to match.
                var direction = synchronizationPlan.Direction == SynchronizationDirection.Reverse ? MappingType.Source : MappingType.Target;
                var reverseDirection = synchronizationPlan.Direction == SynchronizationDirection.Reverse ? MappingType.Target : MappingType.Source;
                m_PlSqlScripter.AppendSql("--\r\n");
                m_PlSqlScripter.AppendSql("-- Run this script on: (these schemas will be modified)\r\n");
                m_PlSqlScripter.AppendSql("--\r\n");
                AppendSchemaNameComments(synchronizationSettings, direction);
                m_PlSqlScripter.AppendSql("--\r\n");
                m_PlSqlScripter.AppendSql("-- to synchronize it with:\r\n");
                m_PlSqlScripter.AppendSql("--\r\n");
                AppendSchemaNameComments(synchronizationSettings, reverseDirection);

                m_PlSqlScripter.AppendSql("--\r\n");
                m_PlSqlScripter.AppendSql("-- You are recommended to back up your database before running this script.\r\n");
                m_PlSqlScripter.AppendSql("--\r\n");
                // The header records the running assembly's version and the local time at which
                // the scripter was constructed.
                m_PlSqlScripter.AppendSql("-- Script created by Data Compare for Oracle, version " + Assembly.GetExecutingAssembly().GetName().Version + " from ZalriLio Software Ltd at " + DateTime.Now + ".\r\n");
                m_PlSqlScripter.AppendSql("--\r\n");
                m_PlSqlScripter.AppendSql("\r\n");
            }

            // These lines are written after the header and before any action, so they cover the
            // whole forward script; the rollback script receives neither of them.
            if (synchronizationSettings.SetDefineOff)
            {
                m_PlSqlScripter.AppendSql("SET DEFINE OFF;\r\n\r\n");
            }
            if (synchronizationSettings.DeferConstraints)
            {
                m_PlSqlScripter.AppendSql("ALTER SESSION SET CONSTRAINTS = DEFERRED;\r\n\r\n");
            }
        }

        /// <summary>
        /// Returns a read-only view of the forward script. It throws until Execute has completed
        /// without cancellation.
        /// </summary>
        public ReadOnlyDiskStringCollection Statements
        {
            get
            {
                if (!m_Executed)
                {
                    throw new InvalidOperationException("Statements has not yet been initialised.  Call Execute() first.");
                }
                return m_PlSqlScripter.Statements.AsReadOnly();
            }
        }

        /// <summary>
        /// Filled only when ExcludeSchemaNames is set, by AppendSql calls given a schema and by
        /// each block that Flush opens. The same schema can therefore appear many times, and a
        /// block opened for a statement appended without a schema adds null.
        /// </summary>
        public List<string> ListTargetSchema { 
            get { return m_PlSqlScripter.ListTargetSchema; }
        }


        public ReadOnlyCollection<ISynchronizationAction> SynchronizationActions
        {
            get { return m_SynchronizationActions; }
        }

        public ReadOnlyDiskStringCollection RollbackStatements
        {
            get
            {
                if (!m_Executed)
                {
                    throw new InvalidOperationException("Statements has not yet been initialised.  Call Execute() first.");
                }
                return m_RollbackScripter.Statements.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets an enumerable that allows the scripted lines to be enumerated without loading them
        /// onto the heap.  Suitable for writing to a stream later on.
        /// </summary>
        public IList<string> Lines
        {
            get
            {
                if (!m_Executed)
                {
                    throw new InvalidOperationException("Lines has not yet been initialised.  Call Execute() first.");
                }
                // Gives a line-by-line read-only view over the same forward statements that
                // Statements exposes.
                return m_PlSqlScripter.Statements.AsReadOnlyLineCollection();
            }
        }

        /// <summary>
        /// Executes the SQL generation process.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when method already called.</exception>
        public void Execute(IDictionary<string, string> schemasmapping = null)
        {
            if (m_Executed)
            {
                throw new InvalidOperationException("Already executed.  Cannot execute more than once.");
            }

            // Keys are the concrete action types. Dictionary.Add throws ArgumentException if two
            // methods carry attributes naming the same type.
            var actionScripterMethods = new Dictionary<Type, MethodInfo>();

            //Find all methods that can export actions
            Type[] types;
            try
            {
                types = Assembly.GetExecutingAssembly().GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // The library now shares its assembly with WPF types, which do not load where WPF
                // is missing (Mono); the action scripters are among the types that do load.
                types = e.Types.Where(t => t != null).ToArray();
            }
            // Only this scripter's own namespace, which was the whole of its assembly before.
            foreach (Type type in types.Where(t => t.Namespace != null && t.Namespace.StartsWith(typeof(OracleSynchronizationScripter).Namespace)))
            {
                // Only static methods, public or not, are searched, because the scripters are
                // invoked below with a null target.
                if (type.IsClass)
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic))
                    {
                        object[] attributes = method.GetCustomAttributes(typeof(ActionScripterAttribute), false);
                        if (attributes.Length > 0)
                        {
                            ActionScripterAttribute actionScripterAttribute = (ActionScripterAttribute)attributes[0];
                            actionScripterMethods.Add(actionScripterAttribute.ActionType, method);
                        }
                    }
                }
            }

            // Progress counts forward and rollback actions together. For example, 10 forward and 4
            // rollback actions are reported out of 14, and the rollback loop continues counting
            // from 10.
            int totalActions = m_SynchronizationActions.Count + m_RollbackActions.Count;
            int actionsPerformed = 0;

            foreach (ISynchronizationAction synchronizationAction in SynchronizationActions)
            {
                // Progress is reported and cancellation checked before each action is scripted.
                // Cancelling therefore stops ahead of the next action, not in the middle of one.
                UpdateProgress(actionsPerformed, totalActions);

                if (Cancelled)
                {
                    break;
                }

                //Script the action
                actionScripterMethods[synchronizationAction.GetType()].Invoke(null, new object[] { m_PlSqlScripter, synchronizationAction });
                // The lookup on the previous line throws KeyNotFoundException for an action type
                // without a marked method. With a mapping, the whole forward script written so far
                // is rewritten after every action, and RemapPlSql flushes the queue first, so no
                // block spans two actions.
                if (schemasmapping != null)
                {
                    m_PlSqlScripter.RemapPlSql(schemasmapping);
                }

                actionsPerformed++;
            }

            // Rollback actions are scripted into m_RollbackScripter without any schema remapping.
            // After a cancelled forward loop, this loop's first check breaks at once.
            foreach (ISynchronizationAction synchronizationAction in m_RollbackActions)
            {
                UpdateProgress(actionsPerformed, totalActions);

                if (Cancelled)
                {
                    break;
                }

                //Script the action
                actionScripterMethods[synchronizationAction.GetType()].Invoke(null, new object[] { m_RollbackScripter, synchronizationAction });

                actionsPerformed++;
            }

            // COMMIT is appended through AppendSql, which first flushes any statements the last
            // forward actions left queued. When cancelled, queued statements stay unwritten and
            // m_Executed stays false.
            if (!Cancelled)
            {
                m_PlSqlScripter.AppendSql("COMMIT;\r\n");
                m_Executed = true;
            }
        }

        /// <summary>
        /// Writes one comment line per distinct schema, in the order its first table appears,
        /// showing the database identifier and version. The if on UniqueList.Add skips schemas
        /// already listed.
        /// </summary>
        private void AppendSchemaNameComments(SynchronizationSettings synchronizationSettings, MappingType mappingType)
        {
            var schemaNames = new UniqueList<string>();

            foreach (var tableResult in synchronizationSettings.ComparisonResult.TableResults )
            {
                // Picks the source or target table of each compared pair according to mappingType.
                IHasConstraints table = (mappingType == MappingType.Source) ? tableResult.Settings.SourceTable : tableResult.Settings.TargetTable;

                if (schemaNames.Add(table.Schema))
                {
                    m_PlSqlScripter.Statements.Add($"-- {table.Database.Identifier}.{table.Schema} ({OracleDatabase.DatabaseVersionToString(table.Database.DatabaseVersion)})\r\n");
                }
            }
        }

        /// <summary>
        /// Both the forward and the rollback statement collections are disposed here.
        /// </summary>
        public void Dispose()
        {
            m_PlSqlScripter.Statements.Dispose();
            m_RollbackScripter.Statements.Dispose();
        }

        private enum MappingType
        {
            Source,
            Target
        }
    }

    /// <summary>
    /// Describes one LOB column of one compared row. Flush declares it under the fixed name lob and
    /// fills it by selecting the column from that row.
    /// </summary>
    class PlSqlLobVariable : IPlSqlVariable
    {
        private readonly IColumn m_Column;
        private readonly RowComparisonResult m_RowResult;
        private readonly TableComparisonResult m_TableResult;
        private const string c_Name = "lob";

        public PlSqlLobVariable(IColumn column, RowComparisonResult rowResult, TableComparisonResult tableResult)
        {
            m_Column = column;
            m_RowResult = rowResult;
            m_TableResult = tableResult;
        }

        #region IPlSqlVariable Members

        public IColumn Column
        {
            get { return m_Column; }
        }

        public RowComparisonResult RowResult
        {
            get { return m_RowResult; }
        }

        public TableComparisonResult TableResult
        {
            get { return m_TableResult; }
        }

        public string Type
        {
            get
            {
                // XMLTYPE columns are held in a CLOB variable. Every other type is declared with
                // its OracleType enum member name in upper case.
                if (m_Column.Datatype.OracleType == Common.Datatypes.OracleType.XmlType)
                    return "CLOB";

                return m_Column.Datatype.OracleType.ToString().ToUpper();
            }
        }

        public string Name
        {
            get { return c_Name; }
        }

        #endregion
    }

    /// <summary>
    /// Builds one script into a DiskStringCollection. Plain SQL is stored at once, while PL/SQL
    /// statements wait in a queue with their variables and node estimates until Flush writes them
    /// as anonymous blocks.
    /// </summary>
    class PlSqlScripter
    {
        private readonly DiskStringCollection m_Statements;
        /// <summary>
        /// Each queued statement is paired with the target schema it was appended for; Flush
        /// records that schema when the statement opens a block.
        /// </summary>
        private readonly List<Tuple<PlSqlStatement, string>> m_PendingStatements = new List<Tuple<PlSqlStatement, string>>();
        private readonly List<string> m_ListTargetSchema = new List<string>();
        private readonly SynchronizationDirection m_Direction;
        private readonly SynchronizationSettings m_SynchronizationSettings;
        /// <summary>
        /// Running sum of the queued statements' estimates. AppendPlSql flushes once it reaches
        /// c_NodesPerBlock, and Flush resets it to zero.
        /// </summary>
        private int m_PendingNodeCount = 0;
        private const int c_NodesPerBlock = 4000;
        private const string c_TableAlias = "t";

        public PlSqlScripter(DiskStringCollection statements, SynchronizationDirection direction, SynchronizationSettings synchronizationSettings)
        {
            m_Statements = statements;
            m_Direction = direction;
            m_SynchronizationSettings = synchronizationSettings;
        }
        public SynchronizationDirection Direction
        {
            get { return m_Direction; }
        }

        public SynchronizationSettings SynchronizationSettings
        {
            get { return m_SynchronizationSettings; }
        }

        public DiskStringCollection Statements
        {
            get { return m_Statements; }
        }

        public List<string> ListTargetSchema
        {
            get { return m_ListTargetSchema; }
        }

        // Oracle have a 32Kb text limit for any single block of sql.
        // As the size of the data in any individual column can be huge,
        // we pass the actual "text" value through a variable
        // The "nodeCountEstimate" should be used for queueing statements until
        // the estimated node count exceeds the limit 
        public void AppendPlSql(string statementText, IEnumerable<IPlSqlVariable> variables, int nodeCountEstimate, string targetSchema = null)
        {
            // Rejecting zero or negative estimates makes every queued statement move the running
            // total toward the flush threshold.
            if (nodeCountEstimate <= 0)
            {
                throw new ArgumentOutOfRangeException("nodeCountEstimate");
            }

            m_PendingStatements.Add(new Tuple<PlSqlStatement, string>(new PlSqlStatement(statementText, variables), targetSchema));

            m_PendingNodeCount += nodeCountEstimate;

            // Example: three statements estimated at 1500 nodes each reach 4500 on the third call,
            // which flushes all three together.
            if (m_PendingNodeCount >= c_NodesPerBlock)
            {
                Flush();
            }
        }


        /// <summary>
        /// Rewrites every statement stored so far. Each mapping key is a new schema name and its
        /// value is the name it replaces. Results go to a temporary DiskStringCollection before
        /// m_Statements is cleared and refilled, so each call reprocesses the whole script.
        /// </summary>
        public void RemapPlSql(IDictionary<string, string> mapping)
        {
            Flush(); // we need to do this to make sure that statements generated so far are matching to schema names:
            //this is mainly to make sure we won't do any over writing in the remapping process

            using (var newStatements = new DiskStringCollection())
            {
                foreach (var statement in m_Statements)
                {
                    var newStatement = statement;
                    foreach (var pair in mapping)
                    {
                        // Turning "VALUE". into VALUE. lets the unquoted verb patterns below match
                        // the same references.
                        newStatement = newStatement.Replace("\"" + pair.Value + "\".", (pair.Value + ".")); //to make sure that we are in begin..end block
                        // Each of the INSERT INTO, UPDATE and DELETE FROM prefixes is looked for
                        // in turn, so a block mixing them is rewritten in full.
                        foreach (var verb in new[] { "INSERT INTO ", "UPDATE ", "DELETE FROM " })
                        {
                            // Example with key HR2 and value HR: INSERT INTO hr. is found
                            // regardless of case and becomes INSERT INTO hr2., in lower case.
                            var insert = verb + pair.Value.ToLower() + ".";
                            var newinsert = verb + pair.Key.ToLower() + ".";
                            if (newStatement.IndexOf(insert, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                // When the new name is longer, a CHAR(n) declaration found by
                                // regex is widened by the difference. For example, HR to HR2 turns
                                // CHAR(120) into CHAR(121), which keeps room for the text held in
                                // a PlSqlStatementVariable, whose type is CHAR of its exact
                                // length.
                                var diff = pair.Key.Length - pair.Value.Length;
                                if (diff > 0)
                                {
                                    var variableName = System.Text.RegularExpressions.Regex.Match(newStatement, "(\\w.*)" + System.Text.RegularExpressions.Regex.Escape(insert), System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                                        .Groups[0]
                                        .Value.Split(':')[0];
                                    var variableValue = System.Text.RegularExpressions.Regex.Match(newStatement, variableName + "CHAR(.*);", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                    var size = Int32.Parse(variableValue.Value.Split('(', ')')[1]);
                                    var newValue = variableValue.Value.Replace(size.ToString(), (size + diff).ToString());

                                    newStatement = newStatement.Replace(variableValue.Value, newValue);
                                }
                                // $ is doubled in the replacement so a $ in a schema name is
                                // inserted literally rather than read as a regex substitution.
                                newStatement = System.Text.RegularExpressions.Regex.Replace(newStatement,
                                                                                            System.Text.RegularExpressions.Regex.Escape(insert),
                                                                                            newinsert.Replace("$", "$$"),
                                                                                            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            }
                        }
                    }
                    newStatements.Add(newStatement);
                }
                // m_Statements is cleared and refilled only after the loop, because the loop above
                // enumerates it.
                m_Statements.Clear();
                foreach (var stat in newStatements)
                {
                    m_Statements.Add(stat);
                }
            }
        }

        /// <summary>
        /// Flushing first writes any queued blocks ahead of this text, so the script keeps the
        /// order of the calls.
        /// </summary>
        public void AppendSql(string statementText, string targetSchema = null)
        {
            Flush(); // we need to do this to ensure that our statements will be executed in order.
            m_Statements.Add(statementText);

            if (targetSchema != null && m_SynchronizationSettings.ExcludeSchemaNames)
            {
                m_ListTargetSchema.Add(targetSchema);
            }
        }

        /// <summary>
        /// Writes all queued statements as one or more anonymous blocks. Each variable not yet
        /// handled in this flush closes the current block and opens a new DECLARE block. Statements
        /// whose variables were already handled, or that have none, join the open block.
        /// </summary>
        public void Flush()
        {
            if (m_PendingStatements.Count == 0)
            {
                return;
            }

            int count = 0;

            // Variables added here are not declared again later in the same flush, so a variable
            // shared by several statements opens only one block.
            Set<IPlSqlVariable> declaredVariables = new Set<IPlSqlVariable>();

            StringBuilderLineLimit text = new StringBuilderLineLimit();

            foreach (var tuple in m_PendingStatements)
            {
                PlSqlStatement plSqlStatement = tuple.Item1;
                foreach (IPlSqlVariable variable in plSqlStatement.Variables)
                {
                    if (!declaredVariables.Contains(variable))
                    {
                        // need a new block if re-doing variables, or adding additional massive lob data
                        if (count > 0)
                        {
                            // A block ends with END; and a line holding only a slash, the SQL*Plus
                            // terminator that runs it, and is stored as one entry.
                            text.Append("END;\r\n/\r\n");
                            m_Statements.Add(text.ToString());
                            text = new StringBuilderLineLimit();
                        }

                        ++count;

                        text.Append("DECLARE\r\n");
                        text.Append("  null_value CHAR(1) := NULL;\r\n"); //work-around for handling null value for variables
                        text.Append("  ");
                        text.Append(variable.Name);
                        text.Append(' ');
                        text.Append(variable.Type);
                        text.Append(";\r\n");
                        text.Append("BEGIN\r\n");
                        // The block records the schema of the statement that opened it, which may
                        // be null.
                        if (SynchronizationSettings.ExcludeSchemaNames)
                        {
                            m_ListTargetSchema.Add(tuple.Item2);
                        }
                            

                        // Every LOB variable of this statement belonging to the same row is read
                        // in one SELECT INTO, and all of them are marked as handled so they open
                        // no further blocks.
                        if (variable is PlSqlLobVariable)
                        {
                            var lobVariable = variable as PlSqlLobVariable; //for resolving rowResult value;

                            var lobVariables = new List<PlSqlLobVariable>();
                            foreach (IPlSqlVariable valr in plSqlStatement.Variables)
                            {
                                var lobVar = valr as PlSqlLobVariable;
                                if (lobVar != null)
                                {
                                    if (lobVar.RowResult == lobVariable.RowResult)
                                    {
                                        lobVariables.Add(lobVar);

                                        declaredVariables.AddIfNotExists(lobVar);
                                    }
                                }
                            }

                            text.Append("  SELECT ");

                            foreach (PlSqlLobVariable lobVar in lobVariables)
                            {
                                if (lobVariables.First().Column.Datatype.OracleType == Common.Datatypes.OracleType.XmlType)
                                    text.Append("templob");
                                else
                                    text.Append(lobVar.Column.FullyQualifiedName);
                                text.AppendLineBreak(", ");
                            }
                            // RemoveLast(2) drops the trailing ", " left after the last column,
                            // and again after the last variable name below.
                            text.RemoveLast(2);

                            text.Append(" INTO ");
                            foreach (PlSqlLobVariable lobVar in lobVariables)
                            {
                                text.Append(lobVar.Name);
                                text.AppendLineBreak(", ");
                            }
                            text.RemoveLast(2);

                            text.Append(" FROM ");

                            // For XMLTYPE the value is read from templob in
                            // ExtendXmlLobsScripter's temporary table, row id 1. Otherwise it is
                            // read from the real table aliased t, narrowed to this row by its key
                            // values written as literals.
                            if (lobVariables.First().Column.Datatype.OracleType == Common.Datatypes.OracleType.XmlType)
                                text.Append(ExtendXmlLobsScripter.TempTableNameFor(lobVariable.Column.Parent) +
                                            " where id = 1");
                            else
                            {
                                text.Append(lobVariable.Column.Parent.FullyQualifiedName);
                                text.AppendFormat(" {0} ", c_TableAlias);
                                ScripterUtils.AppendWhereClauseStatementText(text, lobVariable.RowResult, lobVariable.TableResult, m_Direction,
                                                                             m_SynchronizationSettings);
                            }
                            // FOR UPDATE locks the selected row, as Oracle requires before a LOB
                            // locator fetched from it can be written.
                            text.Append(" FOR UPDATE;\r\n");
                        }
                        else if (variable is PlSqlStatementVariable)
                        {
                            // The value is written as a quoted literal with each single quote
                            // doubled, so it's becomes 'it''s'.
                            declaredVariables.AddIfNotExists(variable);

                            text.Append("  ");
                            text.Append(variable.Name);
                            text.Append(" := '");
                            text.Append(((PlSqlStatementVariable)variable).Value.Replace("'", "''"));
                            text.Append("';\r\n");
                        }
                    }
                }

                // A statement with no variables that comes first still needs an open block.
                if (count == 0)
                {
                    ++count;

                    text.Append("DECLARE\r\n");
                    text.Append("  null_value CHAR(1) := NULL;\r\n");
                    text.Append("BEGIN\r\n");
                    if (SynchronizationSettings.ExcludeSchemaNames)
                    {
                        m_ListTargetSchema.Add(tuple.Item2);
                    }
                }

                // Statement text is a format string whose {0}, {1} and so on are replaced by the
                // variables' names in order. For example, UPDATE x SET c = {0} with one LOB
                // variable becomes UPDATE x SET c = lob.
                var format = new List<object>();
                foreach (IPlSqlVariable var in plSqlStatement.Variables)
                {
                    format.Add(var.Name);
                }

                text.Append(String.Format(plSqlStatement.StatementText, format.ToArray()));
            }

            // A block is always open at this point, because the queue was not empty and the count
            // check opens one for the first statement.
            text.Append("END;\r\n/\r\n");
            m_Statements.Add(text.ToString());
            m_PendingStatements.Clear();
            m_PendingNodeCount = 0;
        }
    }

    /// <summary>
    /// Pairs a format string with the variables whose names fill its placeholders. Flush enumerates
    /// the variables several times, so the sequence must give the same items each time.
    /// </summary>
    class PlSqlStatement
    {
        private readonly string m_StatementText;
        private readonly IEnumerable<IPlSqlVariable> m_Variables;
        public PlSqlStatement(string statementText, IEnumerable<IPlSqlVariable> variables)
        {
            m_StatementText = statementText;
            m_Variables = variables;
        }

        public string StatementText
        {
            get { return m_StatementText; }
        }

        public IEnumerable<IPlSqlVariable> Variables
        {
            get { return m_Variables; }
        }
    }

    /// <summary>
    /// Holds a full text value in a PL/SQL variable named statement, assigned as a quoted literal
    /// inside the block.
    /// </summary>
    class PlSqlStatementVariable : IPlSqlVariable
    {
        private readonly string m_Value;
        private const string c_Name = "statement";

        public PlSqlStatementVariable(string value)
        {
            m_Value = value;
        }

        public string Value
        {
            get { return m_Value; }
        }

        public string Type
        {
            // The length counts the unescaped characters, so a 12-character value gives CHAR(12)
            // even if it contains quotes.
            get { return String.Format("CHAR({0})", m_Value.Length); }
        }

        public string Name
        {
            get { return c_Name; }
        }
    }

}
