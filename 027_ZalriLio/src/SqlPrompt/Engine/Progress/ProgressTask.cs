/*
 * Tracks one weighted task's title, status, fraction complete and message. It raises Updated only
 * when a setter actually changes a value, so assigning the current value again notifies nobody.
 * Title and weight are fixed at construction, and the weight must be positive.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace ZalriLio.SqlPrompt.Engine.Progress
{
    /// <summary>
    /// A class that represents the progress on one task of several.
    /// 
    /// Thread safety: Changing the title, status or percentage from a non-UI thread is safe, but will result
    /// in a (benign) race condition. This includes manipulation of the list of observers.
    /// </summary>
    public class ProgressTask : ITaskProgress
    {
        private readonly string title;
        /// <summary>
        /// Backing delegate for Updated; subscription changes lock on this instance through the
        /// Synchronized accessors.
        /// </summary>
        private EventHandler updated;
        private TaskStatus status;
        private float percentProgress;
        private readonly float weight;
        private string message;

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "ReSharper assured that is not null."),
        SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "ReSharper assured that is not null.")]
        public ProgressTask(string title, float weight)
        {
            if (title == null) throw new ArgumentNullException("title");
            // Written as a negated comparison so NaN, which fails every comparison, is rejected
            // along with zero and negative weights.
            if (!(weight > 0)) throw new ArgumentOutOfRangeException("weight");

            this.title = title;
            this.weight = weight;
        }

        public string Title { get{return this.title;} }

        public event EventHandler Updated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.updated += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.updated -= value;
            }
        }

        protected virtual void OnUpdated()
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            var observer = this.updated;
            if (observer != null) observer(this, EventArgs.Empty);
        }

        public TaskStatus Status
        {
            get
            {
                return this.status;
            }
            set
            {
                // Status changes are reported only when the value differs, so repeated assignments
                // of the same status do not notify observers.
                if (this.status != value)
                {
                    this.status = value;
                    OnUpdated();
                }
            }
        }

        public float PercentProgress
        {
            get
            {
                return percentProgress;
            }
            set
            {
                //Round to between 0 and 1.
                value = Math.Max(0, Math.Min(1, value));
                
                // After clamping, 1.5 is stored as 1 and -0.2 as 0, so setting 1.5 when progress
                // is already 1 raises no event.
                if(percentProgress != value)
                {
                    percentProgress = value;
                    OnUpdated();
                }
            }
        }

        public float Weight
        {
            get { return this.weight; }
        }

        public string Message
        {
            get { return this.message; }
            set
            {
                // String inequality here compares contents, so assigning an equal but distinct
                // string raises no event.
                if (this.message != value)
                {
                    this.message = value;
                    this.OnUpdated();
                }
            }
        }
    }
}
