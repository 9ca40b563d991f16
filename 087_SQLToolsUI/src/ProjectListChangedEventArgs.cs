/*
 * Carries the outcome of one ProjectItemList refresh to ProjectsChanged handlers. Updated false
 * marks a superseded refresh whose other fields are zero or null, and reset means a new directory
 * replaced the list. Deleted holds positions in the previous list and Refreshed holds positions in
 * the new one, whose last ProjectsAdded entries are new files.
 */
using System.Collections.Generic;

internal sealed class ProjectListChangedEventArgs
{
    readonly bool _updated, _projectChooserReset;
    readonly int _projectsAdded;
    readonly List<int> _projectsDeleted, _projectsRefreshed;

    public ProjectListChangedEventArgs(bool updated, bool reset, int numAdded, List<int> deleted, List<int> refreshed)
    {
        this._updated = updated;
        this._projectChooserReset = reset;
        this._projectsAdded = numAdded;
        this._projectsDeleted = deleted;
        this._projectsRefreshed = refreshed;
    }

    public bool Updated
    {
        get { return this._updated; }
    }

    public bool ProjectChooserReset
    {
        get { return this._projectChooserReset; }
    }

    public int ProjectsAdded
    {
        get { return this._projectsAdded; }
    }

    public List<int> Deleted
    {
        get { return this._projectsDeleted; }
    }

    public List<int> Refreshed
    {
        get { return this._projectsRefreshed; }
    }
}
