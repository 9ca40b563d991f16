/*
 * Wraps another ICancellable and maps the percentages it reports into a sub-range of an overall
 * progress figure. Setting Status installs a wrapper on the underlying object, and the wrapper
 * passes every status event through ScaleStatus before calling the supplied handler. Cancellation
 * is forwarded unchanged.
 */
using System;
using System.Resources;
using ZalriLio.Legacy.ProgressTasks;

namespace Dependencies
{
    /// <summary>
    /// <see cref="ICancellable"/> implementation mapping the progress of an underlying operation onto a sub-range.
    /// </summary>
    internal class ScaledProgressReporter : ICancellable
    {
        private readonly int _minPercent;
        /// <summary>
        /// Upper cap for scaled values; it stays 100 unless the four-argument constructor sets it.
        /// </summary>
        private readonly int _maxPercent = 100;
        private readonly double _scale;
        private readonly ICancellable _underlying;

        public ScaledProgressReporter(ICancellable underlying, float scale)
        {
            _underlying = underlying;
            _scale = scale;
        }

        public ScaledProgressReporter(ICancellable underlying, float scale, int minPercent)
        {
            _underlying = underlying;
            _scale = scale;
            _minPercent = minPercent;
        }

        public ScaledProgressReporter(ICancellable underlying, double scale, int minPercent, int maxPercent)
        {
            _underlying = underlying;
            _scale = scale;
            _minPercent = minPercent;
            _maxPercent = maxPercent;
        }

        #region ICancellable Members

        StatusEventHandler ICancellable.Status
        {
            get { return _underlying.Status; }
            // Because the handler is wrapped, the getter returns the wrapper stored on the
            // underlying object, not the value that was set.
            set { _underlying.Status = (sender, e) => value(sender, ScaleStatus(e)); }
        }

        void ICancellable.CancelOperation()
        {
            _underlying.CancelOperation();
        }

        public StatusEventArgs ScaleStatus(StatusEventArgs statusEventArgs)
        {
            if (statusEventArgs.Percentage != -1)
            {
                // With scale 0.5 and minimum 50, an underlying 40% gives (int)20.0 + 50 = 70. With
                // 100%, scale 0.6 and minimum 50, the sum 110 is capped at 100. The cast
                // truncates, and no lower bound applies.
                var fullPercent = (int)(statusEventArgs.Percentage * _scale);
                fullPercent += _minPercent;
                fullPercent = Math.Min(fullPercent, _maxPercent);
                return new StatusEventArgs(statusEventArgs.Message, fullPercent);
            }
            return statusEventArgs;
        }
        #endregion
    }
}
