/*
 * Builds a Database model from parsed script files. Each Populate call runs a ReadScriptAnalysis
 * over one file's syntax tree. The analysis writes objects into the shared database and into
 * deferred-work collections held by this class: triggers, permission statements, per-object
 * sys-comments dependencies, and objects to post-process. Freeze is meant to run after all files
 * have been populated, and hands those same collections to DatabaseModelPostProcessor to finish
 * the model. Parser errors become ParserMessages and raise exceptions only when
 * ThrowOnFileParseFailed is enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories;
using ZalriLio.DalbeBex.Rewriter.Analysis;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    internal sealed class DatabaseFromParseResultPopulator
    {
        private readonly Options m_Options;
        private readonly ScriptDatabaseInformation m_DBInfo;
        private readonly Database m_Database;
        private readonly IdentifierGenerator m_IdentifierGenerator;
        private readonly IndexFilter m_IndexFilter;
        /// <summary>
        /// Triggers gathered across every file's analysis; they are only handed on for processing
        /// in Freeze.
        /// </summary>
        private readonly List<Trigger> m_TriggersToPostprocess = new List<Trigger>();
        /// <summary>
        /// The same list instance is given to PermissionsProcessor in the constructor, so
        /// GRANT/REVOKE statements added during analysis are visible to it later.
        /// </summary>
        private readonly List<KeyValuePair<GrantOrRevoke, FileInfo>> m_PermissionASTs = new List<KeyValuePair<GrantOrRevoke, FileInfo>>();
        /// <summary>
        /// Filled per database object during analysis and passed by reference to the post-processor
        /// in Freeze.
        /// </summary>
        private readonly Dictionary<IDatabaseObject, Stack<string[]>> m_ObjectDependenciesOnSysComments = new Dictionary<IDatabaseObject, Stack<string[]>>();
        private readonly PermissionsProcessor m_PermissionsProcessor;
        private readonly IndexFromFolderFactory m_IndexFromFolderFactory;
        private readonly UserFromFolderFactory m_UserFromFolderFactory;
        private readonly FullTextFromFolderFactory m_FullTextFromFolderFactory;
        private readonly ObjectsToPostProcess m_ObjectsToPostProcess;
        /// <summary>
        /// The list lives inside m_ObjectsToPostProcess, so messages from every populated file
        /// accumulate in one list for the populator's lifetime.
        /// </summary>
        internal List<ParserMessage> ParserMessages
        {
            get { return m_ObjectsToPostProcess.ParserMessages; }
        }

        /// <summary>
        /// The identifier generator, index filter and factories are created once here and shared by
        /// every file's analysis and by the post-processor, so state they hold carries across
        /// files.
        /// </summary>
        public DatabaseFromParseResultPopulator(Database database, ScriptDatabaseInformation dbinfo, Options options)
        {
            m_Database = database;
            m_DBInfo = dbinfo;
            m_Options = options;
            m_IdentifierGenerator = new IdentifierGenerator();
            m_IndexFilter = new IndexFilter();
            m_IndexFromFolderFactory = new IndexFromFolderFactory(database, m_DBInfo, m_IndexFilter);
            m_PermissionsProcessor = new PermissionsProcessor(database, m_DBInfo, m_PermissionASTs);
            m_UserFromFolderFactory = new UserFromFolderFactory(database, m_Options);
            m_FullTextFromFolderFactory = new FullTextFromFolderFactory(database, m_DBInfo);
            m_ObjectsToPostProcess = new ObjectsToPostProcess();
        }

        public void Populate(ParseResult parseResult)
        {
            var file = parseResult.FileInfo;
            OnStatus(new StatusEventArgs("Processing file: " + file.Name));
            EngineLogger.Parser.LogInformation("Processing file: {0}", file.FullName);

            var fullFileText = parseResult.FileContents;
            var analysis = CreateReadScriptAnalysis(file, fullFileText);
            // AreAnyEnabled is used here, while the case-sensitivity flag below uses
            // AreAllEnabled.
            var throwOnFileParseFailed = m_Options.AreAnyEnabled(Options.ThrowOnFileParseFailed);
            AddToModel(file, parseResult, analysis, fullFileText, throwOnFileParseFailed, m_ObjectsToPostProcess.ParserMessages);
        }

        private ReadScriptAnalysis CreateReadScriptAnalysis(FileInfo file, LazyFileContents fullFileText)
        {
            var isCaseSensitive = m_Options.AreAllEnabled(Options.CaseSensitiveObjectDefinition);
            var analysis = new ReadScriptAnalysis(fullFileText, file, m_Database, m_IdentifierGenerator, 
                m_DBInfo, m_IndexFilter, m_TriggersToPostprocess, m_PermissionsProcessor, m_UserFromFolderFactory, m_ObjectDependenciesOnSysComments,
                m_IndexFromFolderFactory, m_FullTextFromFolderFactory, isCaseSensitive, m_ObjectsToPostProcess);
            return analysis;
        }

        /// <summary>
        /// Runs the analysis first and reports parse errors afterwards.
        /// TokenStreamRecognitionException is caught before the broader ANTLRException. The first
        /// records an InvalidSyntax message with empty line text, while the general case is only
        /// logged and adds no parser message. Either one is rethrown as
        /// ScriptFileParseFailedException only when throwOnFileParseFailed is set.
        /// </summary>
        private static void AddToModel(FileInfo file, ParseResult parseResult, ReadScriptAnalysis analysis, LazyFileContents fullFileText, bool throwOnFileParseFailed, List<ParserMessage> parserMessages)
        {
            // Creating the Analyser means that the Analyse call will immediately recurse over the collection of tree nodes
            // we're interested in. This means that the rest of this call must occur before the next one
            var analyser = new Analyser<ASTParser.Syntax.Element>();
            analyser.AddPerformer(analysis);
            try
            {
                // The call to Analyse must occur before before the return value of it being read. This is partly due to the 
                // method's recursive nature, but also to the fact that false syntax errors may be added to the parser 
                // as it validates the table variable usage.
                var nodes = parseResult.Results;
                analyser.Analyse(nodes);

                foreach (var error in parseResult.ParserErrors)
                {
                    // Math.Max clamps a line of 0 or less to 1, so GetLineContaining is never
                    // asked for a line before the first.
                    parserMessages.Add(new ParserMessage(ParserMessageType.InvalidSyntax, error.File, error.Line, fullFileText.GetLineContaining(Math.Max(1, error.Line), error.Offset), null));
                }

                if (parseResult.ParserErrors.Count > 0)
                {
                    var lineNumbers = string.Join(", ", parseResult.ParserErrors.Select(error => error.Line.ToString()).ToArray());
                    EngineLogger.Parser.LogWarning("Invalid syntax found in file {0}, lines {1}:\r\n{2}", file.FullName, lineNumbers, fullFileText);
                    // The exception is raised only after every error has already been added to
                    // parserMessages and logged.
                    if (throwOnFileParseFailed)
                        throw new ErrorsOccurredDuringScriptFileParsingException(file.FullName, parseResult.ParserErrors);
                }
            }
            catch (antlr.TokenStreamRecognitionException e)
            {
                parserMessages.Add(new ParserMessage(ParserMessageType.InvalidSyntax, file, e.recog.line, string.Empty, null));
                EngineLogger.Parser.LogWarning(e, "Top-level parser exception occurred in {0}", file.FullName);
                if (throwOnFileParseFailed)
                    throw new ScriptFileParseFailedException(file.FullName, e);
            }
            catch (antlr.ANTLRException e)
            {
                EngineLogger.Parser.LogWarning(e);
                if (throwOnFileParseFailed)
                    throw new ScriptFileParseFailedException(file.FullName, e);
            }
        }

        /// <summary>
        /// Should be called once after every Populate call, since the post-processor works from the
        /// collections those calls filled.
        /// </summary>
        public void Freeze()
        {
            EngineLogger.Engine.LogInformation("Populate Folder postprocessing.");
            OnStatus(new StatusEventArgs("Running postprocessing actions"));
            var dbprocess = new DatabaseModelPostProcessor(m_Database, m_DBInfo, m_Options, m_ObjectsToPostProcess, m_IndexFilter, m_PermissionsProcessor, m_IndexFromFolderFactory, m_UserFromFolderFactory, m_FullTextFromFolderFactory, m_TriggersToPostprocess, m_ObjectDependenciesOnSysComments);
            dbprocess.FinalizeDatabase();
        }

        private void OnStatus(StatusEventArgs e)
        {
            // Without a Status handler, status updates are silently skipped.
            if (m_Database.Status == null) return;

            try
            {
                // BeginInvoke raises the status event asynchronously; Status is passed as the
                // async state so Utils.EndStatusEventHandlerInvoke can complete the call. An
                // InvalidOperationException from the invoke is swallowed, so a failed status
                // update does not stop population.
                m_Database.Status.BeginInvoke(this, e, Utils.EndStatusEventHandlerInvoke, m_Database.Status);
            }
            catch (InvalidOperationException)
            {
                
            }
        }
    }
}
