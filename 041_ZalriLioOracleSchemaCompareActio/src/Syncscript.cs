using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.Logging;
using StatusEventArgs = ZalriLio.Legacy.ProgressTasks.StatusEventArgs;
using Action = ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
    using DatabaseConnection = global::ZalriLio.Oracle.Common.DatabaseConnection;

    /// <summary>
    /// Read-only list of actions that renders them as a SQL*Plus script or runs them one by one;
    /// every mutating IList member throws NotSupportedException.
    /// </summary>
    public sealed class SyncScript : Cancellable, IList<Action>
    {
        private readonly ObjectModel.Options m_Options;
        private readonly IDatabaseAdapterFactory m_DatabaseAdapterFactory;

        internal SyncScript(IEnumerable<Action> actions, ObjectModel.Options options, IDatabaseAdapterFactory databaseAdapterFactory)
        {
            m_Actions.AddRange(actions);
            m_Options = options;
            this.m_DatabaseAdapterFactory = databaseAdapterFactory;
        }

        /// <summary>
        /// Yields one tuple per SQL command: the text, whether it ends with a slash, the mapped
        /// schema ("" unless ApplyScriptsInCorrectSchema is set), and the action's AdvancedQueuing
        /// text.
        /// </summary>
        private IEnumerable<System.Tuple<string,bool,string,string>> Lines
        {
            get
            {
                var actionsDone = 0U;

                foreach (var action in m_Actions)
                {
                    var mappedSchema = "";

                    if (m_Options[Option.ExcludeTargetSchemaName])
                    {
                        // A drop has no source object, so the schema falls back to the target
                        // object's schema.
                        var schema = action.TopLevelDifference.ObjectInSource?.Schema ?? action.TopLevelDifference.ObjectInTarget.Schema;

                        mappedSchema = action.ScriptInfo.GetMappedSchema(schema);
                    }

                    foreach (var command in action.GetSql())
                    {
                        // Anonymous blocks starting with DECLARE always get a slash terminator, so
                        // any trailing slash is trimmed here first; ProcessScript then adds
                        // exactly one.
                        if (command.StartsWith("DECLARE", StringComparison.Ordinal))
                        {
                            yield return new System.Tuple<string, bool, string, string>(TrimLastForwardSlash(command), true, mappedSchema, action.AdvancedQueuing);
                        }
                        else
                        {
                            yield return new System.Tuple<string, bool, string, string>(action.EndSpecificationWithSlash ? command : TrimSemi(command), action.EndSpecificationWithSlash, mappedSchema, action.AdvancedQueuing);
                        }
                    }

                    // Progress is reported per action, not per command; with 4 actions the values
                    // are 25, 50, 75, 100.
                    OnStatus(new StatusEventArgs((int)(++actionsDone * 100f / m_Actions.Count)));
                }
            }
        }

        /// <summary>
        /// Removes the last semicolon only when nothing but spaces, tabs or line breaks follow it;
        /// otherwise the line is returned unchanged.
        /// </summary>
        public string TrimSemi(string line)
        {
            for (var j = line.Length - 1; j >= 0; j--)
            {
                if (line[j] == ';')
                    return line.Substring(0, j);
                else if (line[j] != '\n' && line[j] != '\r' && line[j] != ' ' && line[j] != '\t')
                {
                    break;
                }
            }
            return line;
        }

        /// <summary>
        /// soco only selects the alternate header format; the body is the same.
        /// </summary>
        public string GetScript(bool soco = false)
        {
            StringBuilder sb = new StringBuilder();
            ProcessScript(s => sb.Append(s), s => sb.AppendLine(s), () => sb.AppendLine(), soco);
            return sb.ToString();
        }

        public void SaveScript(FileInfo file, Encoding encoding)
        {
            // FileMode.Create truncates an existing file, so a shorter script leaves no stale
            // tail.
            using (Stream stm = new FileStream(file.FullName, FileMode.Create, FileAccess.ReadWrite))
            using (StreamWriter sw = new StreamWriter(stm, encoding))
                ProcessScript(sw.Write, sw.WriteLine, sw.WriteLine, false);
        }

        private static readonly Regex s_QuotedRegex = new Regex(@"'(.*?)'", RegexOptions.Compiled);

        private static readonly Regex s_CommentRegex = new Regex(@"\*(.|\n)*?\*", RegexOptions.Compiled);

        /// <summary>
        /// Matches commas, "or", "and" and "||" that sit outside double-quoted identifiers; the
        /// lookahead requires an even number of double quotes to the right.
        /// </summary>
        private static readonly Regex s_CommasRegex = new Regex("(,|\bor\b|\band\b|\\|\\|)(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))", RegexOptions.Compiled);

        /// <summary>
        /// Splits the given query with quote marks as the delimiters and then adds the quote marks back in
        /// After including the quote marks the quoted parts are at odd indices (1, 3, 5, 7)
        /// </summary>
        /// <param name="query">The query that needs to be split by quotes</param>
        /// <returns>A split string array with all quoted parts at odd indices</returns>
        private static string[] SplitQuoted(String query)
        {
            // Regex.Split keeps capture groups, so the text inside each quote pair lands at the
            // odd indices without its quotes.
            var querysplitquotes = s_QuotedRegex.Split(query);
            var i = 0;
            foreach (var quot in querysplitquotes)
            {
                if (i % 2 != 0)
                {
                    querysplitquotes[i] = "'" + quot + "'";
                }
                i++;
            }
            return querysplitquotes;
        }

        /// <summary>
        /// Splits a given string into chunks of given length 
        /// </summary>
        /// <param name="str">String that needs to be split</param>
        /// <param name="maxLength">Length to split the string at</param>
        /// <returns>A split string IEnumerable which contains string-chunks with maxLength length</returns>
        private static IEnumerable<string> SplitByLength(string str, int maxLength)
        {
            var index = 0;
            while (index < str.Length)
            {
                yield return str.Substring(index, Math.Min(maxLength, str.Length - index));
                // The last chunk may be shorter; an empty string yields nothing.
                index += maxLength;
            }
        }

        /// <summary>
        /// Splits quoted literals that would run past the 2499 character line limit into chunks
        /// which are concatenated back together with || on separate lines
        /// </summary>
        /// <param name="line">The line in the Syncscript which has a longer length than 2499</param>
        /// <param name="query">The query that has been split already at the comma points</param>
        /// <returns>The split query</returns>
        private static string ConcatenateQuoted(string line, string query)
        {
            if (line.Contains("'"))
            {
                //Split the query by quote marks, quoted parts are at odd indices
                var evensplitquotes = SplitQuoted(query);
                var i = 0;
                foreach (string splitter in evensplitquotes)
                {
                    var sum = 0;

                    if (i >= 1)
                    {
                        // sum is how many characters already sit on the current physical line
                        // before this literal, counted from the last CRLF of the previous piece;
                        // with no CRLF, LastIndexOf gives -1 and sum is the whole piece length
                        // minus 1.
                        sum = evensplitquotes[i-1].Length - (evensplitquotes[i-1].LastIndexOf("\r\n", StringComparison.Ordinal) + 2);
                    }

                    //If the selector (string between quotes) has a length that is greater than 2499, split it
                    if (splitter.StartsWith("'") && splitter.EndsWith("'") && ((splitter.Length+sum) > SqlPlusMax))
                    {
                        // Four characters are kept back for the closing quote, "||" and the
                        // reopening quote that each chunk adds.
                        var remainder = (SqlPlusMax-4) - sum;

                        // When the line prefix already fills the limit, the literal is left
                        // unsplit.
                        if (remainder > 0)
                        {
                            var chunkedstrings = SplitByLength(splitter.Trim('\''), remainder);
                            var resstring = "'" + string.Join("'||\r\n'", chunkedstrings.ToArray()) + "'";
                            evensplitquotes[i] = resstring;
                        }
                    }
                    i++;
                }
                return string.Join("", evensplitquotes);
            }
            else
            {
                return query;
            }
        }

        /// <summary>
        /// Returns the index of opening or closing comment marks
        /// </summary>
        /// <param name="line">Line to find the comment marks in</param>
        /// <param name="opener">Are these opening marks or closing?</param>
        /// <returns>-1 if not found, 0 - end of the line otherwise</returns>
        private static int CommentOpenCloseIndexer(string line, bool opener)
        {
            if (!opener)
            {
                return line.IndexOf("*/", StringComparison.Ordinal);
            }
            else
            {
                return line.IndexOf("/*", StringComparison.Ordinal);
            }
        }


        /// <summary>
        /// Splits a block comment that starts on the line so that it fits within the line limit,
        /// and when the whole line is inside a block comment (iscomment == true) splits the line itself
        /// </summary>
        /// <param name="line">Current line</param>
        /// <param name="iscomment">Is this a block comment</param>
        /// <returns>The formatted line</returns>
        private static string FormatBlockComment(string line, bool iscomment)
        {
            var openingIndex = CommentOpenCloseIndexer(line, true);
            var closingIndex = CommentOpenCloseIndexer(line, false);

            //The comment is tested up to the 2497 mark, the 2 is to offset for the opening mark
            if (openingIndex >= 0 && openingIndex <= (SqlPlusMax - 2))
            {
                var subcomment = closingIndex < 0 ? line.Substring(line.LastIndexOf("/*", StringComparison.Ordinal)+1) : s_CommentRegex.Match(line).Value;
                // Chunks are sized so the first one still fits after the opening mark's position.
                var insertComment = SplitByLength(subcomment, (SqlPlusMax - 2) - openingIndex);
                var resComment = string.Join("\r\n", insertComment);
                line = line.Replace(subcomment, resComment);
            }
            if (iscomment)
            {
                // A line that lies wholly inside a block comment carries no SQL, so it can be cut
                // anywhere.
                var insertComment = SplitByLength(line, SqlPlusMax);
                line = string.Join("\r\n", insertComment);
            }
            return line;
        }

        /// <summary>
        /// Process the single line comments that are treated as blocks from start to end of line and are cut at the same length
        /// as the regular lines.
        /// </summary>
        /// <param name="comment">Is the comment</param>
        /// <param name="index">Index of the comment on the line, -1 if there is none</param>
        /// <param name="previousline">Previous Line</param>
        /// <returns>The formatted comment</returns>
        private static string FormatSingleLineComment(string comment, int index, string previousline)
        {
            if (index >= 0)
            {
                // A line break is inserted before the comment unless the reformatted line already
                // ends with CRLF, so the comment starts on its own line.
                if (index > 0 && previousline.LastIndexOf("\r\n", StringComparison.Ordinal) != (previousline.Length - 2))
                {
                    comment = "\r\n" + comment;
                }
                if (comment.Length > SqlPlusMax)
                {
                    // 1249 is about half of SqlPlusMax; each continuation is prefixed with "--" so
                    // it stays a comment.
                    var chunkedcomments = SplitByLength(comment, 1249);
                    comment = string.Join("\r\n--", chunkedcomments.ToArray());
                }
            }
            return comment;
        }

        /// <summary>
        /// Reformats the lines that are longer than 2499 characters
        /// </summary>
        /// <param name="line">Current line</param>
        /// <param name="formattedquery">The string representation of what the line has been formatted to</param>
        /// <param name="isformatted">True if any part of the line has been reformatted</param>
        private static void TooLongLineFormat(string line, out string formattedquery, out bool isformatted)
        {
            var lines = line.Split('\n');
            isformatted = false;
            //True if is a block comment somewhere towards the end
            var isblock = false;
            //i = For indexing the lines and getting back to the same position later
            var i = 0;

            foreach (var sql in lines)
            {
                if (sql.Length > SqlPlusMax)
                {
                    var com = sql;
                    var singlecom = "";
                    // Everything from the first "--" is set aside as a comment, even when "--"
                    // appears inside a literal.
                    var singlecomindex = sql.IndexOf("--", StringComparison.Ordinal);
                    if (singlecomindex > -1)
                    {
                        com = sql.Substring(0, singlecomindex);
                        singlecom = sql.Substring(singlecomindex);
                    }
                    //The below statement to work when the length is over using major things like INNER JOIN excess comma is added
                    else if (com.EndsWith(",") && singlecomindex < 0)
                    {
                        // The trailing comma is cut off so the regex adds no line break after it,
                        // then reattached through the comment path.
                        com = com.TrimEnd(',');
                        singlecom = ",";
                    }
                    // Line breaks go after commas and operators first; then any literal that still
                    // runs past the limit is cut into concatenated pieces.
                    lines[i] = ConcatenateQuoted(sql, s_CommasRegex.Replace(com, m => m.Value + "\r\n"));
                    lines[i] = FormatBlockComment(lines[i], isblock);
                    lines[i] += FormatSingleLineComment(singlecom, singlecomindex, lines[i]);
                    if (sql != lines[i])
                    {
                        isformatted = true;
                    }
                }
                // Block-comment state is tracked from the original line and carries over to the
                // lines that follow, so the next too-long line knows whether it starts inside a
                // comment.
                var opencommentindex = CommentOpenCloseIndexer(sql, true);
                var closecommentindex = CommentOpenCloseIndexer(sql, false);
                if (opencommentindex >= 0 && closecommentindex < 0)
                {
                    isblock = true;
                }
                else if (opencommentindex < 0 && closecommentindex >= 0)
                {
                    isblock = false;
                }
                i++;
            }
            // Only lines longer than SqlPlusMax change; shorter ones are joined back as they were.
            formattedquery = string.Join("\n", lines);
        }



        private void ProcessScript(Action<string> addText, Action<string> addTextNewLine, System.Action addNewLine, bool soco = false)
        {
            addText(GetHeader(soco));
            foreach (var line in Lines)
            {
                string formattedquery;
                bool isformatted;
                TooLongLineFormat(line.Item1, out formattedquery, out isformatted);
                if (isformatted)
                {
                    addText("--Too long part (> 2499 characters) inside - line formatted\r\n");
                }
                addText(formattedquery);

                // CodeBlockTerminator forces a slash after every statement, even when the
                // statement already ends with one.
                if ((line.Item2 && !EndsWithForwardSlash(line.Item1)) || m_Options[Option.ForwardSlashOnly])
                {
                    addNewLine();
                    addTextNewLine("/");
                    addNewLine();
                }
                //Check if forward slash must not be added
                else if (line.Item2 && EndsWithForwardSlash(line.Item1))
                {
                    addNewLine();
                }
                else
                {
                    // Adds ";" unless the raw text ends with a semicolon and has no trailing
                    // whitespace after it.
                    if (!line.Item1.TrimEnd().EndsWith(";") || !line.Item1.EndsWith(";"))
                    {
                        addTextNewLine(";");
                    }
                    else
                    {
                        addNewLine();
                    }
                    addNewLine();
                }
                // Checked once per statement, so cancelling stops between statements, not in the
                // middle of one.
                CheckCancel();
            }
        }

        public void Execute(ILiveDataSource dataSource)
        {
            if (dataSource == null)
                throw new System.ArgumentNullException("dataSource");
            using (var connection = DatabaseConnection.CreateOpenOracleConnection(dataSource, "SyncScript", m_DatabaseAdapterFactory))
                Execute(connection);
        }

        internal void Execute(IDatabaseAdapter connection)
        {
            //Execute each line of SQL
            foreach (var pair in GetDynamicSqlScript())
            {
                try
                {
                    // The schema switch runs just before the statement it applies to.
                    if (pair.Item2 != "" && m_Options[Option.ExcludeTargetSchemaName])
                    {
                        connection.ExecuteNonQuery(pair.Item2);
                    }
                    connection.ExecuteNonQuery(pair.Item1);
                }
                catch (System.Exception ex)
                {
                    // Item1 is the statement text and is tagged on the exception so the caller can
                    // see which statement failed.
                    ex.Data.Add("SQL Script causing exception", (pair.Item1 ?? pair.Item2) ?? "");
                    throw; // intentionally without parameters to preserve stack trace
                }
            }
        }

        public IEnumerable<System.Tuple<string, string>> GetDynamicSqlScript()
        {
            // Tracks the last schema switched to, so ALTER SESSION is only emitted when the schema
            // changes.
            var schemaToAlterSession = "";
            foreach(var line in Lines)
            {
                var schemaIndentToken = "";
                var schema = line.Item3;
                var sqlToExecute = line.Item1;

                if(schema != null && (schemaToAlterSession != schema) && m_Options[Option.ExcludeTargetSchemaName] && line.Item3 != "")
                {
                    schemaIndentToken = "ALTER SESSION SET CURRENT_SCHEMA = " + line.Item3;
                    schemaToAlterSession = schema;
                }

                // When set, the AdvancedQueuing text replaces the statement, and no schema switch
                // is sent with it.
                if (m_Options[Option.ExcludeTargetSchemaName] && !string.IsNullOrEmpty(line.Item4))
                {
                    sqlToExecute = line.Item4;
                    schemaIndentToken = "";
                }

                yield return new System.Tuple<string, string>(StringUtils.GetOracleFriendlyString(sqlToExecute), StringUtils.GetOracleFriendlyString(schemaIndentToken));
            }
        }

        private string GetHeader(bool soco = false)
        {
            StringBuilder sb = new StringBuilder();

            if (this.m_Options[Option.IncludeScriptHeader])
                sb.AppendLine(string.Format((soco ? ScriptFile.HeaderSOCO : ScriptFile.Header), Assembly.GetExecutingAssembly().GetName().Version, m_CreateTime));
            SetSqlPlusVariables(sb);

            return sb.ToString();
        }

        private void SetSqlPlusVariables(StringBuilder sb)
        {
            // The blank line after the SET commands is only written when at least one of them is
            // written.
            if (this.m_Options[Option.IncludeSetDefineOff] || this.m_Options[Option.IncludeSetBlankLinesOn])
            {
                if (this.m_Options[Option.IncludeSetDefineOff])
                {
                    sb.AppendLine("SET DEFINE OFF");
                }

                if (this.m_Options[Option.IncludeSetBlankLinesOn])
                {
                    sb.AppendLine("SET SQLBLANKLINES ON");
                }

                sb.AppendLine();
            }
        }

        private bool EndsWithForwardSlash(string input)
        {
            return input.Trim().EndsWith("/");
        }

        private string TrimLastForwardSlash(string input)
        {
            return input.Trim().TrimEnd('/');
        }

        private readonly List<Action> m_Actions = new List<Action>();
        /// <summary>
        /// Line limit used for SQL*Plus output; longer lines are split by TooLongLineFormat.
        /// </summary>
        private const int SqlPlusMax = 2499;
        /// <summary>
        /// Fixed when the object is created, so every header rendered from this script shows the
        /// same time.
        /// </summary>
        private readonly DateTime m_CreateTime = DateTime.Now;


        #region IList Members

        Action IList<Action>.this[int index]
        {
            get { return m_Actions[index]; }
            set { throw new NotSupportedException(); }
        }

        int IList<Action>.IndexOf(Action item)
        {
            return m_Actions.IndexOf(item);
        }

        void IList<Action>.Insert(int index, Action item)
        {
            throw new NotSupportedException();
        }

        void IList<Action>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ICollection Members

        int ICollection<Action>.Count { get { return m_Actions.Count; } }

        bool ICollection<Action>.IsReadOnly { get { return true; } }

        void ICollection<Action>.Add(Action item)
        {
            throw new NotSupportedException();
        }

        void ICollection<Action>.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection<Action>.Contains(Action item)
        {
            return m_Actions.Contains(item);
        }

        void ICollection<Action>.CopyTo(Action[] array, int arrayIndex)
        {
            m_Actions.CopyTo(array, arrayIndex);
        }

        bool ICollection<Action>.Remove(Action item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator<Action> IEnumerable<Action>.GetEnumerator()
        {
            return m_Actions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Actions.GetEnumerator();
        }

        #endregion
    }

    // The point of this class is to allow the Script method of each action to share DB objects via the ScriptInformation type.
    // It allows us to gather warnings and issues for a given DB object and pass that information down to all other actions when
    // we loop around asking for them to generate their sql. In other words, this class is just a common place to pass information
    // around between the actions.
    internal sealed class SyncScriptInformation : ScriptInformation
    {
        public WarningCollection Warnings { get; } = new WarningCollection();

        /// <summary>
        /// Numbers and names in the SQL are written the same way whatever the machine's culture.
        /// </summary>
        public System.Globalization.CultureInfo Culture => System.Globalization.CultureInfo.InvariantCulture;
        private readonly HashSet<string> m_ConstraintsThatNeedSystemName = new HashSet<string>();
        private readonly HashSet<string> m_IndexesThatNeedGeneratedName = new HashSet<string>();

        public SyncScriptInformation(ObjectModel.Options options, IssueCollection issues, IObjectMapper objectMapper, DatabaseVersion targetVersion, bool useConstraintDefWithTableDef)
            : base(options, objectMapper, targetVersion, useConstraintDefWithTableDef)
        {
            this.Issues = issues;
        }

        public void AddConstraintThatNeedSystemName(string fqn)
        {
            m_ConstraintsThatNeedSystemName.Add(fqn);
        }

        public override bool UseSystemConstraintName(string fqn)
        {
            return m_ConstraintsThatNeedSystemName.Contains(fqn);
        }

        public void AddIndexThatNeedsGeneratedName(string fqn)
        {
            m_IndexesThatNeedGeneratedName.Add(fqn);
        }
        
        public override bool UseGeneratedNameForIndex(string fqn)
        {
            return m_IndexesThatNeedGeneratedName.Contains(fqn);
        }

        public IssueCollection Issues { get; }
    }
}
