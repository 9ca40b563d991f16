/*
 * Tracks the editor window in use and the most recent non-null one, and raises an event when
 * either changes. Setting CurrentEditorWindow under a lock also records any non-null value as the
 * last active window. After leaving the lock, it passes the new window's script provider to crash
 * reporting and raises ChangedEditorWindow. ChangedLastActiveEditorWindow fires on every non-null
 * assignment, even when the window is the same, while LastActiveEditorWindow itself is read and
 * written without the lock.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting.CrashReport;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    public class EditorWindowController : IEditorWindowController
    {
        private readonly object _lock = new object();
        private IEditorWindow _currentEditorWindow;
        private IEditorWindow _lastActiveEditorWindow;

        public event Action ChangedEditorWindow;
        public event Action<IEditorWindow> ChangedLastActiveEditorWindow;

        public IEditorWindow CurrentEditorWindow
        {
            get
            {
                lock (_lock)
                {
                    return _currentEditorWindow;
                }
            }
            set
            {
                var changed = false;
                lock (_lock)
                {
                    if (value != null)
                    {
                        // This runs while _lock is held, so ChangedLastActiveEditorWindow handlers
                        // execute inside the lock.
                        LastActiveEditorWindow = value;
                    }

                    if (!ReferenceEquals(_currentEditorWindow, value))
                    {
                        _currentEditorWindow = value;
                        changed = true;
                    }
                }

                // The change event is raised after the lock is released, so ChangedEditorWindow
                // handlers run without it held.
                if (changed)
                {
                    OnChangedEditorWindow();
                }
            }
        }

        public IEditorWindow LastActiveEditorWindow
        { get { return _lastActiveEditorWindow; }

            set
            {
                _lastActiveEditorWindow = value;
                OnLastActiveEditorWindowChanged(LastActiveEditorWindow);
            }
        }

        private void OnChangedEditorWindow()
        {
            // The window is read again through the locked getter, so another thread may already
            // have replaced the value that was just set.
            var currentEditorWindow = CurrentEditorWindow;
            if (currentEditorWindow != null)
            {
                // The cast requires every non-null editor window to also implement IEditor; if it
                // does not, the cast throws before ChangedEditorWindow is raised.
                ExceptionReportingController.ScriptProvider = ((IEditor)currentEditorWindow).ScriptProvider;
            }

            ChangedEditorWindow?.Invoke();
        }

        private void OnLastActiveEditorWindowChanged(IEditorWindow lastActiveEditor)
        {
            ChangedLastActiveEditorWindow?.Invoke(lastActiveEditor);
        }
    }
}
