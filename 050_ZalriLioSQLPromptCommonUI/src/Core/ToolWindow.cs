using System;

namespace ZalriLio.SqlPrompt.Core.ToolWindow
{
    /// <summary>
    /// The content of a tool window: a control the host docks in the frame it creates.
    /// </summary>
    public interface IAddInControl
    {
    }

    /// <summary>
    /// A tool window of the host, shown, maximised and closed by the add-in.
    /// </summary>
    public interface IToolWindow
    {
        void Maximise();

        void Activate(bool getFocus);

        void Deactivate();
    }

    public interface IToolWindowService
    {
        IToolWindow Create(IAddInControl control, string caption, Guid guid, bool isMdiTab = true);
    }
}
