using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SQLPrompt.CommonUI.TaskExecuter;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using FontManager = ZalriLio.SQLPrompt.CommonUI.FontManager;
using UIOptions = ZalriLio.SqlPrompt.Options.UI.UIOptions;

namespace ZalriLio.SQLPrompt.CommonVS.Editor
{
    /// <summary>
    /// The add-in's wrapper of one SQL text view of the host, created by BaseConnect through
    /// CreateVSEditorWindow. Written from the callers (010's ConnectedEditorWindow, 019's
    /// VSConnectionEditorWindow): each host says where a window's connection comes from.
    /// </summary>
    public abstract partial class VSEditorWindow
    {
        protected readonly IVsTextView m_ActiveTextView;
        private ConnectionProperties m_ConnectionProperties;

        protected VSEditorWindow(IVsTextView textView, Executer taskExecuter, UIThreadInvoker uiThreadInvoker, FontManager fontManager,
            EngineOptions engineOptions, LayoutOptions layoutOptions, UIOptions uiOptions, VSMainWindow vsMainWindow)
        {
            m_ActiveTextView = textView;
            m_UIThreadInvoker = uiThreadInvoker;
            m_Options = new WindowOptions(engineOptions, layoutOptions, uiOptions);
        }

        public IVsTextView TextView => m_ActiveTextView;

        /// <summary>
        /// Read from the host the first time it is asked for; null while the window has no connection.
        /// </summary>
        public ConnectionProperties ConnectionProperties => m_ConnectionProperties ?? (m_ConnectionProperties = GetConnectionProperties());

        public bool IsConnected() => ConnectionProperties != null;

        /// <summary>
        /// The connection the user chose for this window (019's connection commands).
        /// </summary>
        public void SetConnectionProperties(ConnectionProperties connectionProperties)
        {
            m_ConnectionProperties = connectionProperties;
        }

        public abstract ConnectionProperties GetConnectionProperties();
    }
}
