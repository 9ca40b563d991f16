/*
 * Raises MouseHovering once the pointer has stayed within the system hover rectangle for the
 * system hover time. MouseMoved records each new point with a UTC timestamp in a locked queue. It
 * then re-arms a one-shot timer for whatever hover time remains since the pointer settled. The
 * timer, or an immediate call, clears the queue and raises the event at the last point. MouseLeave
 * and Dispose stop the timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    /// <summary>
    /// Invokes a hover event if the mouse stops moving within a certain distance for a certain amount of time.
    /// </summary>
    public sealed class MouseHoverMonitor : IDisposable
    {
        public event EventHandler<MouseEventArgs> MouseHovering;

        public MouseHoverMonitor()
        {
            _timer = new System.Timers.Timer();
            _timer.Elapsed += (o, e) => TimerTick();
            // One-shot: the timer fires once per arming, and SetTimer arms it again on each move.
            _timer.AutoReset = false;
        }

        private void PushMousePosition(Point point)
        {
            _mousePoint = point;
            lock (_mousePositionings)
            {
                _mousePositionings.Enqueue(new MousePositioning(point, DateTime.UtcNow));
            }
        }

        private void SetTimer()
        {
            var rect = DrawingUtils.CentredRectangle(new Rectangle(_mousePoint, new Size()), SystemInformation.MouseHoverSize);
            var time = DateTime.UtcNow;
            MousePositioning positioning;
            lock (_mousePositionings)
            {
                // Drops the oldest positions that lie outside the hover rectangle around the
                // current point. The time of the first remaining one inside is taken as the moment
                // the pointer settled. If the queue empties, the time stays as now.
                while (_mousePositionings.Count > 0)
                {
                    positioning = _mousePositionings.Peek();
                    if (rect.Contains(positioning.Point))
                    {
                        time = positioning.Time;
                        break;
                    }
                    _mousePositionings.Dequeue();
                }
            }
            _timer.Stop();
            // Remaining wait: with a 400 ms hover time and the pointer settled 150 ms ago, the
            // timer is set for 250 ms. Zero or less fires at once on the caller's thread.
            var interval = SystemInformation.MouseHoverTime - (int)(DateTime.UtcNow - time).TotalMilliseconds;
            
            if (interval <= 0)
            {
                TimerTick();
            }
            else
            {
                _timer.Interval = interval;
                _timer.Start();
            }
        }

        /// <summary>
        /// When the timer triggers this, it runs on a thread-pool thread, so MouseHovering handlers
        /// may be called off the UI thread. Failures are reported with a rate limit rather than
        /// thrown.
        /// </summary>
        private void TimerTick()
        {
            try
            {
                lock (_mousePositionings)
                {
                    _mousePositionings.Clear();
                }
                OnMouseHovering(new MouseEventArgs(MouseButtons.None, 0, _mousePoint.X, _mousePoint.Y, 0));
            }
            catch (Exception ex)
            {
                ErrorReporter.SendErrorWithRateLimit(string.Format("Failed to process mouse hover popups at position ({0}, {1})", _mousePoint.X, _mousePoint.Y), ex);
            }
        }

        private void OnMouseHovering(MouseEventArgs e)
        {
            var handler = MouseHovering;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void MouseMoved(Point point)
        {
            // An unchanged point is ignored, so repeated reports of the same position do not
            // restart the wait.
            if (point == _mousePoint)
            {
                return;
            }
            _timer.Stop();
            PushMousePosition(point);
            SetTimer();
        }

        public void MouseLeave()
        {
            _timer.Stop();
            _mousePoint = Point.Empty;
            lock (_mousePositionings)
            {
                _mousePositionings.Clear();
            }
        }

        public void Dispose()
        {
            try
            {
                _timer.Stop();
                _timer.Dispose();
            }
            catch
            {
            }
        }

        private Point _mousePoint;
        private readonly System.Timers.Timer _timer;

        private readonly Queue<MousePositioning> _mousePositionings = new Queue<MousePositioning>();

        private struct MousePositioning
        {
            public readonly Point Point;
            public readonly DateTime Time;
            public MousePositioning(Point point, DateTime time)
            {
                Point = point;
                Time = time;
            }
        }
    }
}
