/*
 * Passes each reported progress value to whoever subscribes to OnProgress, and does nothing when
 * no one has subscribed.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    public class EventProgress<T> : IProgress<T>
    {
        public void Report(T value)
        {
            OnProgress?.Invoke(value);
        }

        public event Action<T> OnProgress;
    }
}
