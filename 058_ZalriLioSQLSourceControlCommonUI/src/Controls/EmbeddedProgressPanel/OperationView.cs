using System;
using System.ComponentModel;
using System.Drawing;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel
{
    /// <summary>
    /// One step of a commit as a row of the progress grid (written from the callers: the grid binds
    /// TaskState, Progress and TaskDescription, and a failed step's link reports its Exception).
    /// Once subscribed, a change of the step is passed on as a change of Progress, so the bound
    /// list redraws the row.
    /// </summary>
    internal sealed class OperationView : INotifyPropertyChanged
    {
        static readonly Image s_NotStarted = new Bitmap(16, 16);
        readonly ITaskProgress m_Step;

        public OperationView(ITaskProgress step)
        {
            m_Step = step;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Image TaskState
        {
            get
            {
                switch (m_Step.State.CurrentStatus)
                {
                    case TaskStatus.Running: return UiArtwork.honeycomb_info;
                    case TaskStatus.Completed: return UiArtwork.honeycomb_success;
                    case TaskStatus.Error: return UiArtwork.honeycomb_error;
                    default: return s_NotStarted;
                }
            }
        }

        public ProgressState Progress => m_Step.State;

        public string TaskDescription => m_Step.Description;

        public Exception Exception => m_Step.Exception;

        public void SubscribeToProgressUpdates()
        {
            m_Step.Changed += (sender, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Progress)));
        }
    }
}
