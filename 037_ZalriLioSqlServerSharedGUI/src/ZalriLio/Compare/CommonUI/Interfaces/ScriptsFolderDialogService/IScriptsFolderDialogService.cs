using System;
using System.Windows.Input;

namespace ZalriLio.Compare.CommonUI.Interfaces.ScriptsFolderDialogService
{
    /// <summary>Opens the create scripts folder dialog, and says when it has closed.</summary>
    public interface IScriptsFolderDialogService
    {
        ICommand ShowCreateScriptsFolderDialog { get; }

        event EventHandler CreateScriptsFolderDialogClosed;
    }
}
