/*
 * Wraps one ProjectItem as event data and exposes it read-only through Item.
 */
using System;
using ZalriLio.SQLToolsUI.ProjectChooser;

internal class ProjectItemEventArgs : EventArgs
{
    private readonly ProjectItem _item;

    public ProjectItemEventArgs(ProjectItem item)
    {
        this._item = item;
    }

    public ProjectItem Item
    {
        get { return this._item; }
    }
}
