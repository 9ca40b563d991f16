/*
 * Keeps a read-only, thread-safe list of the project files in one directory, loaded and rescanned
 * on thread-pool threads. RequestLoad bumps a version counter and queues RefreshProjects. That
 * worker lists the directory, keeps files with a configured project extension, compares them with
 * the current list, loads or refreshes each ProjectItem into a copied cache, and then swaps list,
 * cache and directory together under _dataMutex. Each stage rechecks the version, so a newer
 * request or Dispose makes an older worker give up. Readers lock _dataMutex per call, and every
 * IList mutator throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.ProjectChooser;

internal sealed partial class ProjectItemList : IList<ProjectItem>, IList, IDisposable
{
    /// <summary>
    /// All three handler types are invoked on the thread-pool worker running RefreshProjects, not
    /// on the thread that called RequestLoad.
    /// </summary>
    public delegate void LoadStartedHandler(ProjectItemList list, EventArgs e);
    public delegate void ProjectsChangedHandler(ProjectItemList list, ProjectListChangedEventArgs e);
    public delegate void LoadFinishedHandler(ProjectItemList list, EventArgs e);

    /// <summary>
    /// Directory of the committed list; it changes only when a refresh that is still current
    /// commits.
    /// </summary>
    private string _directory;
    /// <summary>
    /// Full paths of matching files in the committed directory, in scan order with newly found
    /// files appended at the end; positions in ProjectsChanged arguments refer to this list.
    /// </summary>
    private List<string> _list;
    /// <summary>
    /// Cache of ProjectItem objects keyed by the exact path strings in _list; a refresh builds a
    /// new instance and swaps it in rather than editing this one.
    /// </summary>
    private Dictionary<string, ProjectItem> _dictionary = new Dictionary<string, ProjectItem>();
    /// <summary>
    /// _dataMutex guards the fields here and is also exposed as SyncRoot; _refreshMutex carries the
    /// start handshake between RequestLoad and the worker.
    /// </summary>
    private readonly object _dataMutex = new object(), _refreshMutex = new object();
    /// <summary>
    /// Result of the last committed scan; it stays true until a scan fails to list the directory or
    /// skips an over-long path.
    /// </summary>
    private bool _successfulRead = true;
    private Exception _error;
    /// <summary>
    /// Incremented by every accepted RequestLoad and by Dispose; a worker carries the value it was
    /// queued with and stops as soon as the two differ.
    /// </summary>
    private int _version;
    /// <summary>
    /// Set by a worker when it starts and cleared only by the worker that is still current when it
    /// ends.
    /// </summary>
    private bool _inFG;
    /// <summary>
    /// Directory that the in-progress refresh is scanning.
    /// </summary>
    private string _workingDirectory;
    /// <summary>
    /// Delegate fields behind the Add and Remove methods below: _changedEvent holds LoadStarted,
    /// _refreshCompletedEvent holds ProjectsChanged, and _updateEvent holds LoadFinished.
    /// </summary>
    private LoadStartedHandler _changedEvent;
    private ProjectsChangedHandler _refreshCompletedEvent;
    private LoadFinishedHandler _updateEvent;
    /// <summary>
    /// Monitor used to tell a blocking RequestLoad caller that the refresh has committed.
    /// </summary>
    readonly object _refreshProjectsKey = new object();

    /// <summary>
    /// Only records the directory; the list stays empty until a RequestLoad runs, and
    /// RequestLoad(null) loads this directory.
    /// </summary>
    public ProjectItemList(string directory)
    {
        this._directory = directory;
        this._list = new List<string>();
        this._successfulRead = true;
    }

    /// <summary>
    /// Drops every handler and bumps the version, so a running worker abandons its work at its next
    /// version check and never commits.
    /// </summary>
    public void Dispose()
    {
        lock (this._dataMutex)
        {
            this._changedEvent = null;
            this._refreshCompletedEvent = null;
            this._updateEvent = null;
            ++this._version;
        }
    }

    /// <summary>
    /// Linear search through the enumerator using ProjectItem.Equals, so the match ignores the case
    /// of the path; each step locks separately, so a concurrent commit can shift the result.
    /// </summary>
    public int IndexOf(ProjectItem item)
    {
        int i = 0;
        foreach (ProjectItem element in this)
        {
            if (element.Equals(item))
                return i;
            ++i;
        }
        return -1;
    }

    /// <summary>
    /// The list is filled only by refreshes; the mutating members of both list interfaces throw
    /// NotSupportedException.
    /// </summary>
    public void Insert(int index, ProjectItem item)
    {
        throw new NotSupportedException();
    }

    public void RemoveAt(int index)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns null for an index at or past the end, while a negative index throws from the
    /// underlying List. A filename with no cached item gets a new, unloaded ProjectItem stored in
    /// _dictionary, so repeated reads return the same object.
    /// </summary>
    public ProjectItem this[int index]
    {
        get
        {
            lock (this._dataMutex)
            {
                if (index >= this._list.Count)
                    return null;
                string filename = this._list[index];
                if (this._dictionary.ContainsKey(filename))
                    return this._dictionary[filename];
                return this._dictionary[filename] = new ProjectItem(filename);
            }
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public void Add(ProjectItem item)
    {
        throw new NotSupportedException();
    }

    public void Clear()
    {
        throw new NotSupportedException();
    }

    public bool Contains(ProjectItem item)
    {
        return (this.IndexOf(item) != -1);
    }

    /// <summary>
    /// Copies in enumeration order without checking space first; a short array throws partway
    /// through, after the earlier slots have been written.
    /// </summary>
    public void CopyTo(ProjectItem[] array, int arrayIndex)
    {
        foreach (ProjectItem item in this)
            array[arrayIndex++] = item;
    }

    public bool Remove(ProjectItem item)
    {
        throw new NotSupportedException();
    }

    public int Count
    {
        get
        {
            lock (this._dataMutex)
            {
                return this._list.Count;
            }
        }
    }

    public bool IsReadOnly
    {
        get { return true; }
    }

    public IEnumerator<ProjectItem> GetEnumerator()
    {
        return new ProjectItemEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return new ProjectItemEnumerator(this);
    }

    public string Directory
    {
        get
        {
            lock (this._dataMutex)
            {
                return this._directory;
            }
        }
    }

    /// <summary>
    /// Successful and Error describe the last committed scan and are read without taking
    /// _dataMutex.
    /// </summary>
    public bool Successful
    {
        get { return this._successfulRead; }
    }

    public Exception Error
    {
        get { return this._error; }
    }

    public bool IsRefreshing
    {
        get
        {
            lock (this._dataMutex)
            {
                return this._inFG;
            }
        }
    }

    /// <summary>
    /// Null while no refresh runs; otherwise the directory being scanned, which can differ from
    /// Directory until the refresh commits.
    /// </summary>
    public string RefreshingDirectory
    {
        get
        {
            lock (this._dataMutex)
            {
                if (!this._inFG)
                    return null;
                return this._workingDirectory;
            }
        }
    }

    /// <summary>
    /// The directory the list is moving to: the one being scanned during a refresh, otherwise the
    /// committed one.
    /// </summary>
    public string CurrentDirectory
    {
        get 
        {
            lock (this._dataMutex) {
                if (this._inFG)
                    return this._workingDirectory;
                return this._directory;
            }
        }
    }

    /// <summary>
    /// Starts an asynchronous load and returns once a worker has begun; pass null to rescan the
    /// current directory.
    /// </summary>
    public void RequestLoad(string directory)
    {
        this.RequestLoad(directory, false);
    }

    private void RequestLoad(string directory, bool block)
    {
        int newVersion;
        lock (this._dataMutex)
        {
            // A rescan request is dropped while any refresh is running, whereas a request for a
            // directory always supersedes the running refresh by bumping the version.
            if (this._inFG && directory == null)
                return;
            newVersion = ++this._version;
            this._workingDirectory = directory;
            if (directory == null)
                this._workingDirectory = this._directory;
            // _refreshMutex is taken before the work item is queued and while _dataMutex is still
            // held. The worker needs _dataMutex first and then _refreshMutex, so it cannot pulse
            // until this thread is waiting below, and the start signal cannot be missed.
            Monitor.Enter(this._refreshMutex);
            ThreadPool.QueueUserWorkItem(RefreshProjects, newVersion);
        }
        // Releases _refreshMutex and sleeps until a worker has set _inFG and pulsed; workers pulse
        // before checking their version, so even a stale one wakes this caller.
        Monitor.Wait(this._refreshMutex);
        // The key is taken before _refreshMutex is released, and the worker's commit takes
        // _refreshMutex and then the key before pulsing, so the completion pulse cannot fire
        // before a blocking caller waits on the key.
        Monitor.Enter(this._refreshProjectsKey);
        Monitor.Exit(this._refreshMutex);
        if (block)
            Monitor.Wait(this._refreshProjectsKey);
        Monitor.Exit(this._refreshProjectsKey);
    }

    #region RefreshData

    //background thread
    private void RefreshProjects(object ver)
    {
        // Each lock section below rechecks the version this worker was queued with and returns
        // early if it has changed, leaving the committed state untouched.
        int version = (int)ver;
        try
        {
            bool sendChangedEvent = false;
            List<string> list;
            bool clean;
            lock (this._dataMutex)
            {
                // LoadStarted is raised only by the worker that turns _inFG from false to true, so
                // overlapping refreshes announce a single start.
                if (!this._inFG)
                    sendChangedEvent = true;
                this._inFG = true;
                lock (this._refreshMutex)
                {
                    // Wakes the RequestLoad caller before the version check, so the caller is
                    // released even when this worker is already stale.
                    Monitor.PulseAll(this._refreshMutex);
                }
                if (this._version != version)
                    return;
                // Scanning a different directory starts from an empty list and cache (clean).
                // Rescanning the same directory starts from a copy of the current list, so
                // unchanged files keep their positions and their cached items.
                if (this._workingDirectory != this._directory)
                {
                    list = new List<string>();
                    clean = true;
                }
                else
                {
                    list = new List<string>(this._list);
                    clean = false;
                }
            }
            // Each handler field is copied to a local before the null check, so a Remove or
            // Dispose between the check and the call cannot leave a null delegate to invoke.
            LoadStartedHandler changedEvent = this._changedEvent;
            if (sendChangedEvent && changedEvent != null)
                changedEvent(this, new EventArgs());
            List<int> deleted = new List<int>();
            int added = 0;
            // Every existing path starts out as unseen, keyed in lower case so that the rescan
            // matches files regardless of the case the listing returns.
            Dictionary<string, bool> found = new Dictionary<string, bool>();
            foreach (string filename in list)
                found[filename.ToLower()] = false;
            Exception error;
            bool successful;
            FileInfo[] files;
            try
            {
                lock (this._dataMutex)
                {
                    if (this._version != version)
                        return;
                    error = null;
                    // GetFiles runs while _dataMutex is held, so readers of the list block for as
                    // long as the directory read takes.
                    DirectoryInfo info = new DirectoryInfo(this._workingDirectory);
                    successful = true;
                    files = info.GetFiles();
                }
            }
            catch (IOException ex)
            {
                // After any of these listing failures the scan continues with no files, so every
                // existing entry ends up deleted and the error is committed with Successful false.
                successful = false;
                files = new FileInfo[0];
                error = ex;
            }
            catch (UnauthorizedAccessException ex)
            {
                successful = false;
                files = new FileInfo[0];
                error = ex;
            }
            catch (ArgumentException ex)
            {
                successful = false;
                files = new FileInfo[0];
                error = ex;
            }
            catch (NotSupportedException ex)
            {
                successful = false;
                files = new FileInfo[0];
                error = ex;
            }
            foreach (FileInfo file in files)
            {
                bool correctExt = false;
                // Extensions are compared as FileInfo reports them, with the leading dot, and only
                // the file's side is lowered, so a configured extension matches only if it is
                // written in lower case.
                foreach (string ext in ApplicationConfiguration.ProjectUtilities.ProjectFileExtensionsForProjectChooser)
                {
                    if (file.Extension.ToLower() == ext)
                    {
                        correctExt = true;
                        break;
                    }
                }
                if (correctExt)
                {
                    string fileName;
                    try
                    {
                        fileName = Path.GetFullPath(file.FullName);
                    }
                    catch (PathTooLongException ex)
                    {
                        // A path that is too long is skipped and marks the scan unsuccessful, but
                        // the remaining files are still processed.
                        successful = false;
                        error = ex;
                        continue;
                    }

                    string tempfilename = fileName.ToLower();
                    // Known paths are marked as still present and unknown ones are appended, so
                    // the last added entries of list are exactly the new files.
                    if (found.ContainsKey(tempfilename))
                        found[tempfilename] = true;
                    else
                    {
                        ++added;
                        list.Add(fileName);
                    }
                }
            }
            lock (this._dataMutex)
            {
                if (this._version != version)
                    return;
            }
            // Only the original entries, the first list.Count - added, are checked; any not seen
            // on disk is recorded by its pre-removal index, in ascending order.
            for (int i = 0; i < (list.Count - added); ++i)
            {
                string item = list[i].ToLower();
                if (!found.ContainsKey(item) || !found[item])
                    deleted.Add(i);
            }
            deleted.Capacity = deleted.Count;

            Dictionary<string, ProjectItem> newDict;
            lock (this._dataMutex)
            {
                if (this._version != version)
                    return;
                //clean - we want to store this in a new instance, not the current copy (we store it below)...
                newDict = (clean) ? new Dictionary<string, ProjectItem>() : new Dictionary<string, ProjectItem>(this._dictionary);
            }
            //we just created our new dictionary, so the removing will be local only
            for (int i = 0; i < deleted.Count; ++i)
            {
                // Indices in deleted are ascending and each RemoveAt shifts later entries down by
                // one, so deleted[i] - i is the entry's current position: for deleted {1, 3},
                // index 1 is removed first, and original index 3 is then at 2.
                string filename = list[deleted[i] - i];
                if (newDict.ContainsKey(filename))
                    newDict.Remove(filename);
                list.RemoveAt(deleted[i] - i);
            }
            List<int> updated = new List<int>();
            // Runs over the surviving and the new files; positions here are after removal, and the
            // last added of them are the new files.
            for (int i = 0; i < (list.Count); ++i)
            {
                string filename = list[i];
                lock (this._dataMutex)
                {
                    // Rechecked before each file, so a newer request or Dispose stops the loading
                    // loop without it finishing the directory.
                    if (this._version != version)
                        return;
                }
                if (!newDict.ContainsKey(filename))
                {
                    // An original entry with no cached item counts as refreshed; a new file is
                    // reported only through the added count.
                    if (i < (list.Count - added))
                        updated.Add(i);
                    newDict[filename] = new ProjectItem(filename);
                    newDict[filename].LoadProjectFile();
                }
                else
                {
                    // Refresh returns true when the file changed or became unreadable, and it
                    // resets the item to not loaded, so the LoadProjectFile call after it reloads
                    // the file; for an item that is already loaded and unchanged, that call does
                    // nothing.
                    if (newDict[filename].Refresh())
                        updated.Add(i);
                    newDict[filename].LoadProjectFile();
                }
            }
            updated.Capacity = updated.Count;
            // LoadFinished fires after every item is loaded but before anything is committed, and
            // outside any lock, so its handlers still see the old list.
            LoadFinishedHandler updateEvent = this._updateEvent;
            if (updateEvent != null)
                updateEvent(this, new EventArgs());
            lock (this._dataMutex)
            {
                // A superseded worker still raises ProjectsChanged, with Updated false and zero or
                // null fields, and then returns without touching shared state.
                if (this._version != version)
                {
                    if (this._refreshCompletedEvent != null)
                        this._refreshCompletedEvent(this, new ProjectListChangedEventArgs(false, false, 0, null, null));
                    return;
                }
                // List, cache, directory and status are swapped in together under the lock, so a
                // single locked read sees either the old set or the new set.
                this._directory = this._workingDirectory;
                this._list = list;
                this._dictionary = newDict;
                this._error = error;
                this._successfulRead = successful;
                // ProjectsChanged handlers run while _dataMutex is held, so they can read the new
                // list, but other threads block until the handlers return.
                if (this._refreshCompletedEvent != null)
                    this._refreshCompletedEvent(this, new ProjectListChangedEventArgs(true, clean, added, deleted, updated));
                //we don't want to wait() before the events have been sent
                Monitor.Enter(this._refreshMutex);
                // Wakes a blocking RequestLoad caller; taking _refreshMutex first places this
                // pulse after the caller has started waiting on the key.
                Monitor.Enter(this._refreshProjectsKey);
                Monitor.PulseAll(this._refreshProjectsKey);
                Monitor.Exit(this._refreshProjectsKey);
                Monitor.Exit(this._refreshMutex);
            }
        }
        finally
        {
            lock (this._dataMutex)
            {
                // Only the current worker clears _inFG, so a stale worker that ends early leaves
                // the flag to the refresh that replaced it.
                if (this._version == version)
                {
                    this._inFG = false;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Exact, case-sensitive match against the stored full paths, unlike IndexOf(ProjectItem),
    /// which ignores case.
    /// </summary>
    public int IndexOfFilename(string filename)
    {
        lock (this._dataMutex)
        {
            return this._list.IndexOf(filename);
        }
    }

    #region IList Members

    public int Add(object value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Unlike IndexOf(object), the untyped Contains is not supported.
    /// </summary>
    public bool Contains(object value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Casts to ProjectItem, so a value of another type throws InvalidCastException; null reaches
    /// the typed IndexOf and yields -1.
    /// </summary>
    public int IndexOf(object value)
    {
        return IndexOf((ProjectItem)value);
    }

    public void Insert(int index, object value)
    {
        throw new NotSupportedException();
    }

    public void Remove(object value)
    {
        throw new NotSupportedException();
    }

    object IList.this[int index]
    {
        get { return this[index]; }
        set { throw new NotSupportedException(); }
    }

    public bool IsFixedSize
    {
        get { return false; }
    }

    public void CopyTo(Array array, int index)
    {
        foreach (ProjectItem item in this)
            array.SetValue(item, index++);
    }

    /// <summary>
    /// Returns _dataMutex itself, so a caller that locks SyncRoot blocks every reader and the
    /// worker's commit until it releases the lock.
    /// </summary>
    public object SyncRoot
    {
        get { return this._dataMutex; }
    }

    public bool IsSynchronized
    {
        get { return true; }
    }
    #endregion

    #region Events

    /// <summary>
    /// Handler fields are updated without taking _dataMutex; the worker reads each field once just
    /// before raising it.
    /// </summary>
    public void AddLoadStarted(LoadStartedHandler handler)
    {
        this._changedEvent += handler;
    }

    public void RemoveLoadStarted(LoadStartedHandler handler)
    {
        this._changedEvent -= handler;
    }

    public void AddProjectsChanged(ProjectsChangedHandler handler)
    {
        this._refreshCompletedEvent += handler;
    }

    public void RemoveProjectsChanged(ProjectsChangedHandler handler)
    {
        this._refreshCompletedEvent -= handler;
    }

    public void AddLoadFinished(LoadFinishedHandler handler)
    {
        this._updateEvent += handler;
    }

    public void RemoveLoadFinished(LoadFinishedHandler handler)
    {
        this._updateEvent -= handler;
    }
    #endregion

    /// <summary>
    /// This enumerator locks each read but holds no lock between reads, so a refresh that
    /// completes during enumeration switches it to the new list partway through.
    /// </summary>
    private class ProjectItemEnumerator : EnumeratorBase<ProjectItem>
    {
        /// <summary>
        /// Starts before the first element, and MoveNext advances before comparing.
        /// </summary>
        int position = -1;
        private ProjectItemList list;

        public ProjectItemEnumerator(ProjectItemList list)
        {
            this.list = list;
        }

        /// <summary>
        /// Compares against the live Count on every call, so the end of enumeration follows
        /// whichever list is committed at that moment.
        /// </summary>
        public override bool MoveNext()
        {
            ++position;
            return position < list.Count;
        }

        public override void Reset()
        {
            position = -1;
        }

        public override ProjectItem Current
        {
            get
            {
                // Same lookup as the list indexer: null past the end, and a missing cache entry
                // creates and stores an unloaded ProjectItem.
                lock (list._dataMutex)
                {
                    if (position >= list._list.Count)
                        return null;
                    String filename = list._list[position];
                    if (list._dictionary.ContainsKey(filename))
                        return list._dictionary[filename];
                    return list._dictionary[filename] = new ProjectItem(filename);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Drops the reference to the list, so the enumerator cannot be used after disposal.
            if (disposing)
            {
                this.list = null;
            }
        }
    }
}
