/*
 * Session contract: exposes the object explorer selection and current server node, hooks up
 * events, opens a new tab from a template file, and registers priority command targets.
 */
using System.Windows.Forms;
using EnvDTE80;
using Microsoft.VisualStudio.OLE.Interop;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface ISsmsSession
{
    ISocObjectExplorerNode ObjectExplorerSelection { get; }

    ISocObjectExplorerNode CurrentServerNode { get; }

    void HookUpEvents();

    void OpenNewTab(string templateFile);

    void VsUnregisterPriorityCommandTarget(uint cookie);

    /// <summary>
    /// Returns a uint cookie; pass that same cookie to VsUnregisterPriorityCommandTarget to remove
    /// the target.
    /// </summary>
    uint VsRegisterPriorityCommandTarget(IOleCommandTarget commandTarget);
}
