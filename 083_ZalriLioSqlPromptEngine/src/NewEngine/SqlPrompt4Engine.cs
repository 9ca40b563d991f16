/*
 * Answers hover and completion requests for a SQL script by parsing a window of text around the
 * caret, using a parser bound to the current default database. It also forwards metadata-cache
 * events from the connected server to its own events. SetDefaultDatabase registers the server in
 * the metadata cache, rebuilds the parser and grammar for that server type, and resolves the
 * database. HoverPrompt and GetCandidates read text through ScriptProvider, so it must be set
 * before either is called. RequestCandidates runs the same candidate lookup on a thread-pool
 * thread and reports the result through SuggestionsReady.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using log4net;
using ZalriLio.SqlPrompt.Cache;
using ZalriLio.SqlPrompt.Engine.Script;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Parser;

namespace ZalriLio.SqlPrompt.Engine.NewEngine
{
    public class SqlPrompt4Engine : IPrompt4Engine, IDisposable
    {
         private static readonly ILog Log = LogService.GetLogger(typeof(SqlPrompt4Engine).FullName);

         public LayoutOptions LayoutOptions { get; private set; }

         public EngineOptions Options
         {
             get
             {
                 return options;
             }
         }

        /// <summary>
        /// Until SetDefaultDatabase supplies a server type, the parser uses the SQL Server 2000
        /// dialect; layoutOptions is stored without a null check.
        /// </summary>
        public SqlPrompt4Engine(EngineOptions options, LayoutOptions layoutOptions)
         {
             if (options == null)
             {
                 throw new ArgumentNullException("options");
             }
             this.options = options;
             LayoutOptions = layoutOptions;
             parser = new SqlParser(ServerType.SQLServer2000);
         }

         public event EventHandler ProcessingMetaDataStarted;
         public event EventHandler<CacheEventArgs> ProcessingMetaDataFinished;
         public event EventHandler<ProgressChangedEventArgs> ProcessingMetaDataMessage;

         public IndexedHoverPromptInfo HoverPrompt(int offset)
         {
             try
             {
                 // The parsed window starts here and runs to the caret plus the look-ahead
                 // distance, so the whole script is never parsed.
                 int dNer = GetStartOfLookAhead(offset);

                 ITreeNode treeResult = null;
                 // The parser and db are shared and can be replaced by SetDefaultDatabase, so the
                 // default database is set and the parse done under the same lock.
                 lock (accessingCandidates)
                 {
                     // Parse gets the caret relative to the window: with offset 500 and window
                     // start 300 it receives 200.
                     parser.DefaultDatabase = db;
                     ((SqlParser)parser).Parse(ScriptProvider.GetText(dNer, offset + options.ParserLookAheadDistance), offset - dNer, out treeResult);
                 }
                 // Neither a missing tree nor a node without a candidate produces a hover.
                 if (treeResult != null)
                 {
                     var hoverNode = treeResult as INodeWithCandidate;
                     if (hoverNode == null)
                     {
                         return null;
                     }
                     var candidate = hoverNode.Candidate;
                     // The parser's synthetic "Unresolved alias" placeholder is suppressed rather
                     // than shown as hover text.
                     if (candidate != null && candidate.ObjectType == SqlPromptObjectType.Synthetic &&
                         candidate.Name == "Unresolved alias")
                     {
                         return null;
                     }
                     if (candidate != null)
                     {
                         // Node positions are relative to the window, so dNer is added to map them
                         // back to script indexes.
                         return new IndexedHoverPromptInfo(candidate, treeResult.Start + dNer, treeResult.End + dNer);
                     }
                 }
             }
             catch (Exception ex)
             {
                 // Failures are logged and turned into a null result, so hover never throws to the
                 // caller.
                 Log.Error("Exception occured whilst hover prompting", ex);
             }

             return null;
         }

         public Suggestions GetCandidates(int offset)
         {
             lock (accessingCandidates)
             {
                 try
                 {
                     int dNer = GetStartOfLookAhead(offset);
                     IParserCandidateSuggestions suggestions;

                     parser.DefaultDatabase = db;
                     // Unlike Parse, GetCandidateList receives the absolute offset and the window
                     // start as separate arguments.
                     suggestions = parser.GetCandidateList(ScriptProvider.GetText(dNer, offset + options.ParserLookAheadDistance), offset, dNer, options.UseCaseSensitiveCandidateFiltering);

                     return new Suggestions(suggestions, options);
                 }
                 catch (Exception ex)
                 {
                     Log.Error("Exception occured whilst getting candidates", ex);

                     IParserCandidateSuggestions suggestions;

                     // On failure the caller still gets a Suggestions object, built around a
                     // zero-width token at the caret.
                     suggestions = new ParserCandidateSuggestions(offset,
                                                                  new TrivialToken(0, offset, offset));
                     return new Suggestions(suggestions, options);
                 }
             }
         }

         public event EventHandler<SuggestionsEventArgs> SuggestionsReady;
         public void RequestCandidates(int offset)
         {
             // The offset is boxed into the work item's state, and SuggestionsReady is raised on
             // the pool thread, not on the caller's thread.
             ThreadPool.QueueUserWorkItem(GetCandidatesWorker, offset);
         }
         private void GetCandidatesWorker(object state)
         {
             int offset = (int)state;
             Suggestions suggestions = GetCandidates(offset);
             if (SuggestionsReady != null)
             {
                 SuggestionsReady(this, new SuggestionsEventArgs{Offset = offset, Suggestions = suggestions});
             }
         }

         private int GetStartOfLookAhead(int offset)
         {
             CaretPosition caretOffset = ScriptProvider.PositionFromIndex(offset);
             int start = Math.Max(0, offset - options.ParserLookBackDistance);
             CaretPosition startOffset = ScriptProvider.PositionFromIndex(start);
             if (startOffset.Column != 0 && startOffset.Line < caretOffset.Line)
             {
                 return ScriptProvider.IndexFromPosition(new CaretPosition(startOffset.Line + 1, 0));
             }
             return start;
         }

         /// <summary>
         /// There is no separate full reparse; this gives the same windowed result as
         /// GetCandidates.
         /// </summary>
         public Suggestions GetCandidatesWithFullReparse(int offset)
         {
             return GetCandidates(offset);
         }

         private IScriptProviderIndexed scriptProvider;

         public IScriptProviderIndexed ScriptProvider
         {
             get
             {
                 return scriptProvider;
             }
             // Moves the ScriptChanged subscription from the old provider to the new one, so only
             // the current provider's changes are re-raised.
             set
             {
                 if (scriptProvider != null)
                 {
                     scriptProvider.ScriptChanged -= ScriptProviderScriptChanged;
                 }
                 scriptProvider = value;
                 if (scriptProvider != null)
                 {
                     scriptProvider.ScriptChanged += ScriptProviderScriptChanged;
                 }
             }
         }

         private void ScriptProviderScriptChanged(object sender, ScriptChangeEventArgs e)
         {
             OnScriptChanged(e);
         }

         public event EventHandler<ScriptChangeEventArgs> ScriptChanged;

         protected virtual void OnScriptChanged(ScriptChangeEventArgs e)
         {
             var handler = ScriptChanged;
             if (handler != null)
             {
                 handler(this, e);
             }
         }
  
        /// <summary>
        /// Detaches the three cache handlers from the current server only.
        /// </summary>
        public void Dispose()
         {
             UnhookFromServer(serverCandidate);
         }

         private void UnhookFromServer(IServerCandidate server)
         {
             if (server != null)
             {
                 server.DatabaseLoaded -= CacheUpdated;
                 server.DatabaseLoadingProgress -= CacheUpdating;
                 server.DatabaseLoadStarted -= CacheUpdateStarted;
             }
         }

         private readonly EngineOptions options;

         private IDatabaseCandidate db;

         private IServerCandidate serverCandidate;
         DateTime previousConnectionTime;

         /// <summary>
         /// Being static, this lock is shared by every engine instance, so lookups in different
         /// engines also wait on each other.
         /// </summary>
         private static object accessingCandidates = new object();

         private ISqlParser parser;
         private SqlGrammar grammar;

        public IList<int> Errors
        {
            get { return parser.Errors; }
        }

        /// <summary>
        /// Delegates with forceReload set to true.
        /// </summary>
        public void SetDefaultDatabase(ConnectionProperties cp)
         {
             SetDefaultDatabase(cp, true);
         }

         public IDatabaseCandidate DefaultDatabase
         {
             get
             {
                 return db;
             }
         }

         public void SetDefaultDatabase(ConnectionProperties cp, bool forceReload)
         {
             // The new server is hooked before the old one is unhooked. If MetadataCache returns
             // the same server object, it keeps exactly one subscription per event.
             IServerCandidate previousServer = serverCandidate;

             if (cp != null)
             {
                 // Set on the caller's ConnectionProperties before the connection is created from
                 // them.
                 cp.PersistPassword = true;
                 serverCandidate = MetadataCache.AddServer(cp.CreateConnection(), options);

                 serverCandidate.DatabaseLoadStarted += CacheUpdateStarted;
                 serverCandidate.DatabaseLoadingProgress += CacheUpdating;
                 serverCandidate.DatabaseLoaded += CacheUpdated;

                 UnhookFromServer(previousServer);

                 parser = new SqlParser(serverCandidate.ServerType);
                 grammar = SqlGrammar.GetGrammar(serverCandidate.ServerType);
                 db = serverCandidate.Candidates[cp.Database];
             }
             else
             {
                 serverCandidate = null;

                 UnhookFromServer(previousServer);
                 // With no connection, the previous server's dialect is kept, falling back to SQL
                 // Server 2000 when there was none.
                 ServerType type = previousServer == null ? ServerType.SQLServer2000 : previousServer.ServerType;
                 parser = new SqlParser(type);
                 grammar = SqlGrammar.GetGrammar(type);
                 db = null;
             }

             // If the named database is not among the server's candidates, the server is refreshed
             // and looked up once more; db may still end up null.
             if (db == null && cp != null && serverCandidate != null)
             {
                 //  Force refresh in case connection is not connected to correct database
                 serverCandidate.Refresh();
                 db = serverCandidate.Candidates[cp.Database];
             }

             previousConnectionTime = DateTime.Now;
             if (db != null)
             {
                 db.Load();
             }
             // HoverPrompt and GetCandidates assign this again before each parse.
             parser.DefaultDatabase = db;
         }

         /// <summary>
         /// Passes the server's sender through unchanged, so subscribers see the server rather than
         /// the engine as the source.
         /// </summary>
         private void CacheUpdated(object sender, CacheEventArgs e)
         {
             EventHandler<CacheEventArgs> handler = ProcessingMetaDataFinished;
             if (handler != null) handler(sender, e);
         }

         /// <summary>
         /// Refreshes the server's list, then reloads the current database; without a connection
         /// neither step runs.
         /// </summary>
         public void RefreshCache()
         {
             if (serverCandidate != null)
             {
                 serverCandidate.Refresh();
             }
             if (db != null)
             {
                 db.ReLoad();
             }
         }

         // fires when metadata cache process has begun
         private void CacheUpdateStarted(object sender, EventArgs e)
         {
             EventHandler handler = ProcessingMetaDataStarted;
             if (handler != null)
             {
                 handler(sender, e);
             }
         }

         // fires when metadata cache process has progressed
         private void CacheUpdating(object sender, ProgressChangedEventArgs e)
         {
             // Like the other forwarders, this keeps the original sender and event data.
             EventHandler<ProgressChangedEventArgs> handler = ProcessingMetaDataMessage;
             if (handler != null)
                 handler(sender, e);
         }
     }
}
