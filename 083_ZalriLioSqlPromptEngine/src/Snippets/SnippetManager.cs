/*
 * Keeps an in-memory set of snippets in step with a directory of .sqlpromptsnippet XML files, one
 * snippet per file, and reports every change through events. A single process-wide instance is
 * built lazily; its constructor creates a missing directory and seeds it from resource defaults,
 * or else loads the existing files. Callers take Lock() and dispose the result on the same thread
 * before calling the mutating methods, which check ownership through EnsureLockThread. A named
 * mutex guards disk access to the manager's own directory across processes. A file system watcher
 * queues a reload, which compares file timestamps with the last save or read time and reloads only
 * when disk is newer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Threading;
using System.Xml;
using log4net;
using ZalriLio.SqlPrompt.Engine.Utils;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// Provides a manager for snippets.
    /// </summary>
    public sealed partial class SnippetManager : IXmlSpitter, IDisposable, ISnippetManager
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns></returns>
        public static SnippetManager GetSnippetManager()
        {
            // instanceLock makes concurrent first calls build one manager; Dispose clears
            // theInstance under the same lock, so a later call builds a fresh one.
            lock (instanceLock)
            {
                if (theInstance == null)
                {
                    theInstance = new SnippetManager(StorageFolders.GetSnippetsFolderPath());
                }
                return theInstance;
            }
        }

        #region Constructor, fields, properties, methods

        /// <summary>
        /// Any directory may be given here; GetSnippetManager passes the storage folder.
        /// </summary>
        internal SnippetManager(string storageDirectory)
        {
            if (storageDirectory == null)
                throw new ArgumentNullException("storageDirectory");

            snippetsDirectory = storageDirectory;
            
            // Set only when the directory had to be created, so a brand-new directory is seeded
            // with defaults; an existing directory that holds no snippet files loads nothing and
            // gets no defaults.
            var shouldRestoreDefaults = false;
            if (!Directory.Exists(snippetsDirectory))
            {
                Directory.CreateDirectory(snippetsDirectory);
                shouldRestoreDefaults = true;
            }

            // Subdirectories are watched because LoadSnippets and GetStorageWriteTime scan all
            // directories; only LastWrite changes raise Changed.
            watcher = new FileSystemWatcher(snippetsDirectory);
            watcher.IncludeSubdirectories = true;
            watcher.NotifyFilter = NotifyFilters.LastWrite;
            watcher.Changed += OnWatcherEvent;

            // The lock is required here because Clear, the restore path and AttemptSave all call
            // EnsureLockThread.
            using (Lock())
            {
                // Clear is what creates snippets, collator and fileNames; before it they are null.
                // No Cleared event fires here, since GetSnippets returns an empty array for a null
                // list.
                Clear();

                // Stored once so the same delegate instance is subscribed in AddSnippet and later
                // unsubscribed in RemoveSnippet.
                snippetModifiedEventHandler = OnSnippetModified;

                if (shouldRestoreDefaults)
                {
                    RestoreDefaultSnippets();
                    AttemptSave();
                }
                else
                {
                    LoadFromStorage();
                }
            }

            // On the load path this is when the watcher starts; on the restore path Save has
            // already turned events on in its finally block.
            watcher.EnableRaisingEvents = true;

            // Kept in a field so Dispose can unsubscribe the same delegate from both events.
            domainUnloadEventHandler = OnDomainUnload;
            var appDomain = AppDomain.CurrentDomain;
            var domainUnloadHandler = domainUnloadEventHandler;
            // The same handler is hooked to DomainUnload and ProcessExit, so Dispose runs on
            // whichever is raised.
            appDomain.DomainUnload += domainUnloadHandler;
            appDomain.ProcessExit += domainUnloadHandler;
        }

        /// <summary>
        /// Runs on a watcher thread. The reload is queued to the thread pool, where ReloadSnippets
        /// takes the manager lock itself. Several change events can queue several reloads; each one
        /// compares timestamps before reloading.
        /// </summary>
        void OnWatcherEvent(object source, FileSystemEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(ReloadSnippets);
        }


        /// <summary>
        /// Ensures that the lock is being operated by the correct thread. If not, an exception is thrown.
        /// </summary>
        void EnsureLockThread()
        {
            // lockThread is the thread recorded by Lock and is null when nobody holds it, so any
            // call made without Lock throws here.
            if (lockThread != Thread.CurrentThread)
            {
                throw new InvalidOperationException(string.Format("SnippetManager must be locked by thread '{0}' ({1})", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));
            }
        }


        /// <summary>
        /// Locks the manager for the current code context.
        /// </summary>
        /// <returns></returns>
        public IDisposable Lock()
        {
            // Monitor.Enter is reentrant, so a thread may nest Lock calls; lockCount counts the
            // depth. Example: two Lock calls give a count of 2, one release leaves 1 and keeps
            // lockThread, the second release sets it to null.
            Monitor.Enter(managerLock);
            lockThread = Thread.CurrentThread;
            ++lockCount;
            // Disposing the returned value runs ReleaseLock, which must happen on the thread that
            // called Lock or EnsureLockThread throws.
            return DisposeUtils.ActionDisposable(ReleaseLock);
        }

        /// <summary>
        /// Clears the snippets from the manager.
        /// </summary>
        public void Clear()
        {
            EnsureLockThread();
            // The snapshot is taken before the collections are replaced so Cleared listeners
            // receive the snippets that were dropped.
            var eventSnippets = GetSnippets();
            snippets = new List<Snippet>();
            // Shortcut keys compare case-insensitively with the invariant culture, so "SSF" and
            // "ssf" fall under one key that can hold several snippets.
            collator = new SetDictionary<string, Snippet>(StringComparer.InvariantCultureIgnoreCase, Snippet.InstanceComparer);
            fileNames = new Dictionary<Snippet, string>(Snippet.InstanceComparer);
            OnCleared(eventSnippets);
        }


        /// <summary>
        /// Occurs when the snippets are cleared.
        /// </summary>
        public event EventHandler<SnippetEventArgs> Cleared
        {
            add { eventHandlers.AddHandler(Cleared_Event, value); }
            remove { eventHandlers.RemoveHandler(Cleared_Event, value); }
        }

        private void OnCleared(IList<Snippet> snippets)
        {
            // Nothing fires when no snippets were removed, including the first Clear in the
            // constructor.
            if (snippets != null && snippets.Count > 0)
            {
                eventHandlers.Fire(Cleared_Event, this, new SnippetEventArgs(snippets));
            }
        }

        /// <summary>
        /// Ensures that the snippet manager is up to date. May trigger collection modification events.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "The 'as' operator does not support user-defined conversions, so the cast is needed.")]
        public void EnsureUpToDate()
        {
            // Needs the caller's Lock. loadingSnippets stops a reload from starting while
            // LoadSnippets is running on this thread. The store is reloaded only when the newest
            // write time on disk is later than lastSaveReadTimeUtc, and the reload never restores
            // defaults.
            EnsureLockThread();
            var store = snippetsDirectory;
            // If the mutex cannot be taken within the wait, AquireStorageLock returns an empty
            // handle and the check runs unguarded.
            using (AquireStorageLock(store))
            {
                try
                {
                    // Example: snippets read at 10:00 and a file written by another process at
                    // 10:05 gives 10:05 > 10:00, so the manager clears and reloads.
                    if (!loadingSnippets && GetStorageWriteTime(store) > lastSaveReadTimeUtc)
                    {
                        Clear();
                        LoadFromStorage(false);
                    }
                }
                catch (IOException)
                {
                    // ignore exceptions
                }
                catch (XmlException)
                {
                    // ignore exceptions
                }
                catch (UnauthorizedAccessException)
                {
                    // ignore exceptions
                }
            }
        }

        /// <summary>
        /// Gets the last write time (UTC) for the given directory.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <returns>The last write time (UTC).</returns>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength", Justification = "Not checking for empty string, but for System.DateTime.MinValue.")]
        private static DateTime GetStorageWriteTime(string directory)
        {
            if (directory == null)
                throw new ArgumentNullException("directory");

            // A missing directory yields MinValue, which is never greater than
            // lastSaveReadTimeUtc, so EnsureUpToDate does not reload.
            if (!Directory.Exists(directory))
                return DateTime.MinValue;

            // The result is the latest of the directory's own time and every snippet file's time.
            // Example: directory 10:00, files 10:05 and 09:00 give 10:05.
            var time = Directory.GetLastWriteTimeUtc(directory);
            foreach (var file in Directory.GetFiles(directory, "*.sqlpromptsnippet", SearchOption.AllDirectories))
            {
                var time2 = File.GetLastWriteTimeUtc(file);
                if (time < time2)
                    time = time2;
            }
            return time;
        }

        /// <summary>
        /// Gets the path to the directory where the snippets are saved.
        /// </summary>
        /// <returns>The snippets directory.</returns>
        public string GetSnippetsDirectory()
        {
            return snippetsDirectory;
        }

        /// <summary>
        /// Loads the snippets from storage.
        /// </summary>
        private void LoadFromStorage()
        {
            // Defaults are restored when the directory is missing or when loading throws one of
            // the caught exceptions, not when the directory merely holds no files.
            LoadFromStorage(true);
        }

        /// <summary>
        /// Loads the snippets from storage.
        /// </summary>
        /// <param name="restoreDefaultsIfEmpty">If <see langword="true"/>, the default
        /// snippets are restored if the store has no snippets.</param>
        private void LoadFromStorage(bool restoreDefaultsIfEmpty)
        {
            var directory = snippetsDirectory;
            // Errors inside a single file are caught in LoadSnippets; the catches here cover
            // failures that escape it, such as enumerating the directory.
            if (Directory.Exists(directory))
            {
                var needsToRestoreDefaults = false;
                try
                {
                    LoadSnippets(directory);
                }
                catch (FormatException ex)
                {
                    log.Error("Exception in SnippetManager.LoadSnippets()", ex);
                    needsToRestoreDefaults = true;
                }
                catch (IOException ex)
                {
                    log.Error("Exception in SnippetManager.LoadSnippets()", ex);
                    needsToRestoreDefaults = true;
                }
                catch (UnauthorizedAccessException ex)
                {
                    log.Error("Exception in SnippetManager.LoadSnippets()", ex);
                    needsToRestoreDefaults = true;
                }
                catch (XmlException ex)
                {
                    log.Error("Exception in SnippetManager.LoadSnippets()", ex);
                    needsToRestoreDefaults = true;
                }
                catch (MutexManagerException ex)
                {
                    log.Error("Exception in SnippetManager.LoadSnippets()", ex);
                    needsToRestoreDefaults = true;
                }
                // Defaults are added on top of whatever was loaded before the failure, then
                // written out; with the flag false the partial load is kept as is.
                if (needsToRestoreDefaults)
                {
                    if (restoreDefaultsIfEmpty)
                    {
                        RestoreDefaultSnippets();
                        AttemptSave();
                    }
                }
            }
            else if (restoreDefaultsIfEmpty)
            {
                RestoreDefaultSnippets();
                AttemptSave();
            }
        }

        
        /// <summary>
        /// Loads the snippets from the specified directory.
        /// </summary>
        /// <param name="directory">The directory.</param>
        public void LoadSnippets(string directory)
        {
            // Requires the caller's Lock. loadingSnippets stays true until the finally block, so
            // any Save reached from SnippetAdded handlers during the load returns without writing.
            EnsureLockThread();
            loadingSnippets = true;
            try
            {
                using (AquireStorageLock(directory))
                {
                    // The timestamp is taken before the files are read and only for the manager's
                    // own directory; a file written during the load will look newer to the next
                    // EnsureUpToDate.
                    if (PathUtils.Comparer.Equals(directory, snippetsDirectory))
                        lastSaveReadTimeUtc = GetStorageWriteTime(directory);
                    foreach (var file in Directory.GetFiles(directory, "*.sqlpromptsnippet", SearchOption.AllDirectories))
                    {
                        try
                        {
                            // Each file gets up to three attempts, 100 ms apart, when opening or
                            // reading throws IOException; after the third failure the loop ends
                            // and the file is skipped.
                            for (var i = 0; i < 3; i++)
                            {
                                try
                                {
                                    // FileShare.Read lets other readers open the file while
                                    // blocking writers during the read.
                                    using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                                    using (var textReader = new StreamReader(stream, Encoding.Unicode, true))
                                    using (var reader = new XmlTextReader(textReader))
                                    {
                                        reader.Read(); // skip declaration
                                        Snippet newSnippet = null;
                                        var decoder = new XmlDecoder();
                                        var snippetCategoryDecoder = new XmlDecoder();
                                        // The decoder accepts a CodeSnippets root with CodeSnippet
                                        // children; if the handler runs more than once, only the
                                        // last snippet built is kept.
                                        snippetCategoryDecoder.ForElement("CodeSnippet", delegate(XmlReader subReader)
                                             {
                                                 newSnippet = new Snippet(subReader);
                                             });
                                        decoder.ForElement("CodeSnippets", snippetCategoryDecoder);
                                        decoder.Decode(reader);
                                        // A file with no CodeSnippet element adds nothing and
                                        // records no path.
                                        if (newSnippet != null)
                                        {
                                            AddSnippet(newSnippet, true);
                                            // The recorded path lets Save overwrite this same file
                                            // and RemoveSnippet delete it.
                                            fileNames.Add(newSnippet, file);
                                        }
                                    }
                                    break;
                                }
                                catch (IOException ex)
                                {
                                    log.Error("IOException loading snippet file " + file, ex);
                                    Thread.Sleep(100);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other error in one file is logged and the remaining files still
                            // load.
                            log.Error("Error in snippet file " + file, ex);
                        }
                    }
                }
            }
            finally
            {
                loadingSnippets = false;
            }
        }

        /// <summary>
        /// Builds the default snippets from the resource set for the current UI culture, creating
        /// it if needed and falling back to parent cultures; a null set yields an empty list.
        /// </summary>
        private List<Snippet> LoadStringSnippets()
        {
            var result = new List<Snippet>();
            var resources = DefaultSnippets.ResourceManager;

            var resourceSet = resources.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
            if (resourceSet == null)
                return result;

            foreach (System.Collections.DictionaryEntry entry in resourceSet)
            {
                var name = (string)entry.Key;

                // Keys containing '_' are companion entries, such as the "{name}_Desc" description
                // read below, not snippets of their own.
                if (name.IndexOf('_') >= 0)
                    continue;

                // Each value is split on '|': element 1 is the shortcut and elements 2 onward form
                // the code; element 0 is not used here. Example: "a|ssf|SELECT 1|2" gives shortcut
                // "ssf" and code "SELECT 1|2".
                var codeAndTags = ((string)entry.Value).Split('|');

                var tags = new StringBuilder();
                // Rejoining with '|' keeps any '|' that was inside the code text.
                for (var i = 2; i < codeAndTags.Length; i++)
                {
                    if (tags.Length > 0)
                        tags.Append('|');
                    tags.Append(codeAndTags[i]);
                }

                // quiet is true so no duplicate check runs; CreateSnippet still calls
                // EnsureLockThread, so the caller must hold Lock.
                result.Add(CreateSnippet(
                       codeAndTags[1],
                       resources.GetString(string.Format(CultureInfo.InvariantCulture, "{0}_Desc", name)),
                       tags.ToString(),
                       true
                       ));
            }

            return result;
        }

        /// <summary>
        /// A default replaces any existing snippet whose shortcut matches case-insensitively;
        /// RemoveSnippet deletes that file, runs AttemptSave and fires SnippetRemoved before the
        /// default is added with notification.
        /// </summary>
        private void RestoreStringSnippets()
        {
            var snippets = LoadStringSnippets();
            foreach (var snippet in snippets)
            {
                if (HasSnippet(snippet.Shortcut))
                {
                    // Only the one snippet returned by GetSnippet is removed when several share
                    // the shortcut.
                    RemoveSnippet(GetSnippet(snippet.Shortcut));
                }
                AddSnippet(snippet, true);
            }
        }

        /// <summary>
        /// Restores the default snippets.
        /// </summary>
        private void RestoreDefaultSnippets()
        {
            // Listeners receive every per-snippet add and remove event from the restore between
            // the Started and Finished events.
            OnRestoreDefaultSnippetsStarted();
            RestoreStringSnippets();
            OnRestoreDefaultSnippetsFinished();
        }

        /// <summary>
        /// Occurs when restoring default snippets.
        /// </summary>
        public event EventHandler RestoreDefaultSnippetsStarted
        {
            add { eventHandlers.AddHandler(RestoreDefaultSnippetsStarted_Event, value); }
            remove { eventHandlers.RemoveHandler(RestoreDefaultSnippetsStarted_Event, value); }
        }

        private void OnRestoreDefaultSnippetsStarted()
        {
            eventHandlers.Fire(RestoreDefaultSnippetsStarted_Event, this, EventArgs.Empty);
        }


        /// <summary>
        /// Occurs after restoring default snippets.
        /// </summary>
        public event EventHandler RestoreDefaultSnippetsFinished
        {
            add { eventHandlers.AddHandler(RestoreDefaultSnippetsFinished_Event, value); }
            remove { eventHandlers.RemoveHandler(RestoreDefaultSnippetsFinished_Event, value); }
        }

        private void OnRestoreDefaultSnippetsFinished()
        {
            eventHandlers.Fire(RestoreDefaultSnippetsFinished_Event, this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs with a snippet is added to the manager.
        /// </summary>
        public event EventHandler<SnippetEventArgs> SnippetAdded
        {
            add { eventHandlers.AddHandler(SnippetAdded_Event, value); }
            remove { eventHandlers.RemoveHandler(SnippetAdded_Event, value); }
        }

        private void OnSnippetAdded(Snippet snippet)
        {
            eventHandlers.Fire(SnippetAdded_Event, this, new SnippetEventArgs(snippet));
        }

        /// <summary>
        /// Occurs when a snippet is removed from the manager.
        /// </summary>
        public event EventHandler<SnippetEventArgs> SnippetRemoved
        {
            add { eventHandlers.AddHandler(SnippetRemoved_Event, value); }
            remove { eventHandlers.RemoveHandler(SnippetRemoved_Event, value); }
        }

        private void OnSnippetRemoved(Snippet snippet)
        {
            eventHandlers.Fire(SnippetRemoved_Event, this, new SnippetEventArgs(snippet));
        }

        /// <summary>
        /// Occurs when a snippet is modified.
        /// </summary>
        public event EventHandler<SnippetEventArgs> SnippetModified
        {
            add { eventHandlers.AddHandler(SnippetModified_Event, value); }
            remove { eventHandlers.RemoveHandler(SnippetModified_Event, value); }
        }

        private void OnSnippetModified(Snippet snippet)
        {
            eventHandlers.Fire(SnippetModified_Event, this, new SnippetEventArgs(snippet));
        }

        #endregion

        #region Methods - Snippet management

        /// <summary>
        /// Determines whether a snippet exists with the specified keyword
        /// </summary>
        /// <param name="shortcut">The snippet name.</param>
        /// <returns>
        /// <see langword="true"/> if there exists a snippet with the specified keyword; otherwise <see langword="false"/>.
        /// </returns>
        public bool HasSnippet(string shortcut)
        {
            // A null shortcut returns false instead of throwing.
            if (shortcut == null)
                return false;

            // Uses the monitor directly rather than EnsureLockThread, so it can be called without
            // Lock; because the monitor is reentrant it also works while Lock is held.
            lock (managerLock)
            {
                return collator.ContainsAny(shortcut);
            }
        }

        /// <summary>
        /// Gets the snippet with the specified keyword.
        /// </summary>
        /// <param name="shortcut">The shortcut.</param>
        /// <returns>The snippet with the specified keyword; otherwise <see langword="null"/>.</returns>
        public Snippet GetSnippet(string shortcut)
        {
            if (shortcut == null)
                return null;
            lock (managerLock)
            {
                // Returns the first snippet the collator enumerates for the shortcut, or null when
                // it holds none.
                foreach (var snippet in collator[shortcut])
                {
                    return snippet;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets all the snippets as a list.
        /// </summary>
        /// <returns>All the snippets as a list.</returns>
        public IList<Snippet> GetSnippets()
        {
            // Returns a copy so callers can enumerate while the list changes; before the first
            // Clear it is an empty array.
            lock (managerLock)
            {
                return snippets == null
                    ? new Snippet[0]
                    : snippets.ToArray();
            }
        }

        /// <summary>
        /// Returns the list of code snippets that can be inserted by typing tab inside SQL Prompt Intellisense.
        /// </summary>
        /// <returns></returns>
        public IList<ICandidate> GetSnippetCandidates()
        {
            // Works on the snapshot from GetSnippets, so the result does not follow later changes.
            var snippets = GetSnippets();
            var candidates = new List<ICandidate>(snippets.Count);
            foreach (var snippet in snippets)
            {
                candidates.Add(snippet);
            }
            return candidates;
        }

        /// <summary>
        /// Adds the snippet to the manager.
        /// </summary>
        /// <param name="snippet">The snippet.</param>
        /// <param name="notify"><see langword="true"/> to fire the <see cref="SnippetAdded"/> event.</param>
        private void AddSnippet(Snippet snippet, bool notify)
        {
            // Subscribing the stored handler makes edits to this snippet surface as the manager's
            // SnippetModified event.
            lock (managerLock)
            {
                snippet.SnippetModified += snippetModifiedEventHandler;
                snippets.Add(snippet);
                collator.Add(snippet.Shortcut, snippet);
            }
            // SnippetAdded is raised after the monitor block ends.
            if (notify)
                OnSnippetAdded(snippet);
        }

        /// <summary>
        /// Creates a snippet with the given data.
        /// </summary>
        /// <param name="shortcut">The shortcut.</param>
        /// <param name="description">The snippet description.</param>
        /// <param name="code">The snippet code.</param>
        /// <param name="quiet"><see langword="true"/> to skip the check for an existing snippet with the same shortcut.</param>
        /// <returns>A snippet.</returns>
        /// <exception cref="ArgumentException"><paramref name="shortcut"/> is blank.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="code"/> is <see langword="null"/>.</exception>
        private Snippet CreateSnippet(string shortcut, string description, string code, bool quiet)
        {
            // Arguments are checked before the lock check; blankness is decided by
            // StringUtils.IsNullOrEssentiallyEmpty, and description may be null.
            if (StringUtils.IsNullOrEssentiallyEmpty(shortcut))
                throw new ArgumentException(SnippetManagerResources.Err_BlankShortcut, "shortcut");
            if (code == null)
                throw new ArgumentNullException("code", SnippetManagerResources.Err_NullCode);
            EnsureLockThread();

            // The duplicate check uses the case-insensitive collator, so "SSF" counts as a
            // duplicate of "ssf".
            if (!quiet && collator.ContainsAny(shortcut))
                throw new DuplicateSnippetException(String.Format(CultureInfo.CurrentUICulture, SnippetManagerResources.Err_SnippetExists, shortcut), this, shortcut);
            return new Snippet(shortcut, description, code);
        }

        /// <summary>
        /// Adds a snippet with the specified data.
        /// </summary>
        /// <param name="shortcut">The keyword.</param>
        /// <param name="description">The description.</param>
        /// <param name="code">The code.</param>
        /// <returns>The newly created snippet.</returns>
        /// <exception cref="ArgumentException"><paramref name="shortcut"/> is blank.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="code"/> is <see langword="null"/>.</exception>
        public Snippet AddSnippet(string shortcut, string description, string code)
        {
            // Order matters: a duplicate or bad argument throws before anything changes, the file
            // is written before SnippetAdded fires, and if Save throws the snippet stays in memory
            // but no event is raised.
            EnsureLockThread();
            var snippet = CreateSnippet(shortcut, description, code, false);
            AddSnippet(snippet, false);
            Save(snippet, snippetsDirectory);
            OnSnippetAdded(snippet);
            return snippet;
        }

        /// <summary>
        /// Removes the specified snippet from the manager.
        /// </summary>
        /// <param name="snippet">The snippet.</param>
        /// <exception cref="ArgumentNullException"><paramref name="snippet"/> is <see langword="null"/>.</exception>
        public void RemoveSnippet(Snippet snippet)
        {
            if (snippet == null)
                throw new ArgumentNullException("snippet", SnippetManagerResources.Err_NullSnippet);

            EnsureLockThread();
            // The search compares by reference; a snippet not in the list leaves everything
            // unchanged and fires no event.
            var index = -1;
            for (var i = 0; i < snippets.Count; i++)
            {
                if (snippets[i] == snippet)
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
                return;
            snippets.RemoveAt(index);
            collator.Remove(snippet.Shortcut, snippet);

            // remove the snippet file
            string fileName;
            // A failed delete is logged and the path mapping is still dropped.
            if (fileNames.TryGetValue(snippet, out fileName))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    log.Error("Failed to delete snippet " + fileName, ex);
                }
                fileNames.Remove(snippet);
            }

            snippet.SnippetModified -= snippetModifiedEventHandler;

            // Rewrites the remaining snippets' files; failures of the caught kinds are ignored.
            AttemptSave();

            OnSnippetRemoved(snippet);
        }


        #endregion

        #region Interface Implementations

        #region IXmlSpitter members

        /// <summary>
        /// Converts the snippet manager to XML using the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void ToXml(XmlWriter writer)
        {
            // Writes a SnippetManager element wrapping a Snippets list, which differs from the
            // per-file CodeSnippets layout used by Save.
            writer.WriteStartElement("SnippetManager");
            writer.WriteStartElement("Snippets");
            lock (managerLock)
            {
                foreach (var snippet in snippets)
                {
                    snippet.ToXml(writer);
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Converts the current snippet manager to XML.
        /// </summary>
        /// <returns>XML representation of the snippet manager.</returns>
        public string ToXml()
        {
            return XmlSpitterHelper.ToXml(this);
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Swallows I/O, XML, access and mutex failures so the constructor, restores and removals
        /// carry on; other exceptions still propagate.
        /// </summary>
        private void AttemptSave()
        {
            try
            {
                Save();
            }
            catch (IOException)
            {
                // ignore exceptions during save
            }
            catch (XmlException)
            {
                // ignore exceptions during save
            }
            catch (UnauthorizedAccessException)
            {
                // ignore exceptions during save
            }
            catch (MutexManagerException)
            {
                // ignore exceptions during save
            }
        }

        /// <summary>
        /// Saves this instance to its default directory
        /// </summary>
        public void Save()
        {
            try
            {
                // Watcher events are off while the manager writes its own files so these writes do
                // not queue reloads; the finally turns them back on even if Save throws.
                watcher.EnableRaisingEvents = false;
                Save(snippetsDirectory);
            }
            finally
            {
                watcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Saves the snippet manager to a directory.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <exception cref="ArgumentNullException"><para><paramref name="directory"/> is <see langword="null"/>.</para></exception>
        public void Save(string directory)
        {
            if (directory == null)
                throw new ArgumentNullException("directory");
            // Requires the caller's Lock; while a load is running the call returns without writing
            // anything.
            EnsureLockThread();
            lock (managerLock)
            {
                if (loadingSnippets)
                    return;
            }

            // Each per-snippet Save takes the storage lock again; the mutex is reentrant for its
            // owning thread, so this nests.
            using (AquireStorageLock(directory))
            {
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                foreach (var snippet in snippets)
                {
                    Save(snippet, directory);
                }

                // Recording the time after writing stops EnsureUpToDate from treating the
                // manager's own writes as newer. Saving to another directory leaves the timestamp
                // alone.
                if (PathUtils.Comparer.Equals(directory, snippetsDirectory))
                    lastSaveReadTimeUtc = GetStorageWriteTime(directory);
            }
        }


        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.Convert.ToString(System.Int32)", Justification = "This ToString call deals with filenames, and as such should be culture insensitive.")]
        private IDisposable AquireStorageLock(string directory)
        {
            // Only the manager's own directory is guarded; the "Local\" prefix puts the named
            // mutex in the session namespace, shared by processes in that session.
            if (PathUtils.Comparer.Equals(directory, snippetsDirectory))
            {
                Mutex mutex = null;
                var acquired = false;
                try
                {
                    mutex = MutexManager.GetInstance().CreateOrOpenMutex("Local\\F24B68DA-D8DD-4b66-B52C-6646415DE2DF");
                    // Waits up to 10000 ms; on timeout or a MutexManagerException the empty handle
                    // is returned and the caller proceeds without the mutex.
                    acquired = mutex.WaitOne(10000, false);
                }
                catch (MutexManagerException ex)
                {
                    log.Error("Exception in SnippetManager.Save()", ex);
                }
                catch (AbandonedMutexException)
                {
                    // we can safely ignore this - we're writing out the whole file after all!
                    acquired = true;
                }
                if (acquired)
                {
                    // Disposing the handle releases the mutex, which must be done on the thread
                    // that acquired it.
                    ZalriLio.Util.Action release = delegate { mutex.ReleaseMutex(); };
                    return DisposeUtils.ActionDisposable(release);
                }
            }
            return DisposeUtils.EmptyDisposable;
        }

        /// <summary>
        /// Saves the specified snippet to a directory.
        /// </summary>
        /// <param name="snippet">The snippet.</param>
        /// <param name="defaultDirectory">The default directory.</param>
        private void Save(Snippet snippet, string defaultDirectory)
        {
            if (snippet == null)
                throw new ArgumentNullException("snippet");
            if (string.IsNullOrEmpty(defaultDirectory))
                throw new ArgumentNullException("defaultDirectory");
            EnsureLockThread();
            
            using (AquireStorageLock(defaultDirectory))
            {
                string file;
                // A snippet keeps the path it was loaded from or first saved to; only new snippets
                // pick a name.
                if (!fileNames.TryGetValue(snippet, out file))
                {
                    // find an unused file name
                    for (var i = 0; ; ++i)
                    {
                        // Tries Name.sqlpromptsnippet, then Name1, Name2 and so on until no such
                        // file exists. Example: with ssf.sqlpromptsnippet present, the new file is
                        // ssf1.sqlpromptsnippet.
                        file = Path.Combine(defaultDirectory, snippet.Name + (i == 0 ? String.Empty : i.ToString(CultureInfo.CurrentCulture)) + ".sqlpromptsnippet");
                        if (!File.Exists(file))
                            break;
                    }
                    // The path is recorded before writing, so a failed write still leaves the
                    // snippet mapped to it.
                    fileNames.Add(snippet, file);
                }

                // FileMode.Create overwrites the whole file, written as indented UTF-16 so
                // LoadSnippets can read it back.
                using (var stream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                using (var textWriter = new StreamWriter(stream, Encoding.Unicode))
                using (var writer = new XmlTextWriter(textWriter))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("CodeSnippets");
                    snippet.ToXml(writer);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Runs when the handle from Lock is disposed; each call undoes one Lock, and Monitor.Exit
        /// balances the Enter made there.
        /// </summary>
        private void ReleaseLock()
        {
            EnsureLockThread();
            --lockCount;
            if (lockCount == 0)
                lockThread = null;
            Monitor.Exit(managerLock);
        }

        #endregion



        #region Nested Types

        #region Fields

        /// <summary>
        /// The static objects below are distinct instances used as keys into eventHandlers, one per
        /// event.
        /// </summary>
        private static readonly ILog log = LogService.GetLogger(typeof(SnippetManager).FullName);
        private static readonly object instanceLock = new object();
        private static readonly object RestoreDefaultSnippetsStarted_Event = new object();
        private static readonly object RestoreDefaultSnippetsFinished_Event = new object();
        private static readonly object SnippetAdded_Event = new object();
        private static readonly object SnippetRemoved_Event = new object();
        private static readonly object SnippetModified_Event = new object();
        private static readonly object Cleared_Event = new object();

        #endregion

        #region Instance Methods

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        private void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing. The nested finally blocks let
            // each step run even if an earlier one throws: unhook domain events, dispose the
            // watcher, clear the singleton so GetSnippetManager builds a new one, then mark
            // disposed.
            if (!disposed)
            {
                if (disposing)
                {
                    try
                    {
                        if (domainUnloadEventHandler != null)
                        {
                            var appDomain = AppDomain.CurrentDomain;
                            var handler = domainUnloadEventHandler;
                            appDomain.DomainUnload -= handler;
                            appDomain.ProcessExit -= handler;
                        }
                    }
                    finally
                    {
                        try
                        {
                            if (watcher != null)
                                watcher.Dispose();
                        }
                        finally
                        {
                            try
                            {
                            }
                            finally
                            {
                                try
                                {
                                    lock (instanceLock)
                                    {
                                        theInstance = null;
                                    }
                                    GC.SuppressFinalize(this);
                                }
                                finally
                                {
                                    disposed = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Read and written only under instanceLock.
        /// </summary>
        private static SnippetManager theInstance;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        #endregion

        #region Event Handlers

        private void OnSnippetModified(object sender, EventArgs e)
        {
            // The cast holds because this handler is subscribed only on snippets in AddSnippet.
            OnSnippetModified((Snippet)sender);
        }
        void OnDomainUnload(object sender, EventArgs e)
        {
            // Runs on DomainUnload or ProcessExit and disposes the manager.
            Dispose();
        }
        private void ReloadSnippets(object ignored)
        {
            // The pause gives the writer time to finish before the reload reads the files.
            Thread.Sleep(100);
            // Lock is taken here because EnsureUpToDate requires it; this blocks until any other
            // holder releases.
            using (Lock())
            {
                EnsureUpToDate();
            }
        }

        #endregion

        #region Instance Fields

        /// <summary>
        /// Guards the collections, both through Lock and through the plain lock statements in the
        /// readers.
        /// </summary>
        private readonly object managerLock = new object();
        /// <summary>
        /// Starts at MinValue so any existing file counts as newer until the first read or save
        /// records a time.
        /// </summary>
        private DateTime lastSaveReadTimeUtc = DateTime.MinValue;

        /// <summary>
        /// Owning thread and nesting depth of Lock, changed only while the monitor is held.
        /// </summary>
        private Thread lockThread;
        private int lockCount;

        /// <summary>
        /// True only while LoadSnippets runs; checked by EnsureUpToDate and Save.
        /// </summary>
        private bool loadingSnippets;
        private string snippetsDirectory;

        /// <summary>
        /// The list holds snippets in insertion order, the collator finds them by shortcut and
        /// fileNames maps each instance to its file; Clear replaces all three together.
        /// </summary>
        private List<Snippet> snippets;
        private SetDictionary<string, Snippet> collator;
        private Dictionary<Snippet, string> fileNames;

        /// <summary>
        /// Keyed by the static event objects; wrapped by EventHandlerSet.Synchronized.
        /// </summary>
        private EventHandlerSet eventHandlers = EventHandlerSet.Synchronized(new EventHandlerSet());
        private EventHandler snippetModifiedEventHandler;

        #endregion

        #region FileWatcher

        /// <summary>
        /// Created in the constructor and disposed in Dispose; Save toggles its events around
        /// writes.
        /// </summary>
        private FileSystemWatcher watcher;
        private bool disposed;
        private EventHandler domainUnloadEventHandler;

        #endregion
    }
}
