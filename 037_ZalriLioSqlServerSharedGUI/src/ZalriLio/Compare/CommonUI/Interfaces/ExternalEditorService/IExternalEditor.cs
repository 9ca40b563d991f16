using System.Collections.Generic;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService
{
    /// <summary>A program that SQL scripts can be opened in.</summary>
    public interface IExternalEditor
    {
        bool Available { get; }

        bool UserDefined { get; }

        bool SupportsPassword { get; }

        string Name { get; }

        string Path { get; }

        string Arguments { get; }
    }
}

namespace ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService
{
    /// <summary>The editor chosen for opening scripts, and launching it.</summary>
    public interface IExternalEditorService
    {
        IExternalEditor GetExternalEditor();

        void SetExternalEditor(IExternalEditor externalEditor);

        IEnumerable<IExternalEditor> GetPossibleExternalEditors();

        /// <summary>Opens filename in the chosen editor, connected to target where the editor can be.</summary>
        void LaunchExternalEditor(IDataSource target, string filename);

        void LaunchExplorer(string folder);
    }
}

namespace ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService
{
    /// <summary>Opens a saved deployment script in the external editor, recording that it was opened.</summary>
    public interface IDeploymentScriptOpenerService
    {
        void OpenScript(IDataSource target, string filename);
    }
}
