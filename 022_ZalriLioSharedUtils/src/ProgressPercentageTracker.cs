using System;

namespace ZalriLio.Shared.Utils {
    /// <summary>
    /// Estimates the percentage progress of an operation based on changes to a value. Use this
    /// class when you don't know how many steps are in a loop, but you have a variable whose
    /// value steps from some lower value to an upper value.
    /// <para>For example, use this class when parsing a file. Some operations in SmartAssembly
    /// have hundreds of thousands of steps, but percentages only vary from 0 to 100. This
    /// class helps finding an appropriate subset of values to notify the user via
    /// over operation's subscriber.</para>
    /// </summary>
    public sealed class ProgressPercentageTracker {

        #region Constructors

        /// <summary>
        /// A default ProgressPercentageTracker, without a subscriber.
        /// </summary>
        public ProgressPercentageTracker() { }

        /// <summary>
        /// This constructor is used to subscribe to notification of new percentages by passing
        /// an ICancellable instance. When subscribed, each change of percentageProgress
        /// causes the subscriber to generate a notification to its associated Status method.
        /// </summary>
        /// <param name="subscriber"></param>
        public ProgressPercentageTracker(ICancellable subscriber) {
            // The subscriber is fixed for the life of the tracker; with none, no Status
            // notifications are raised, but marks and HasPercentageChanged still update.
            m_Subscriber = subscriber;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The step count is the threshold a value must move past before a new percentage is
        /// reported, so about one report per percent. With LowerLimit 0 and UpperLimit 5000, the
        /// span is 5000 and the step count is 50.
        /// </summary>
        private void RecalcStepCount() {
            if (UpperLimit != LowerLimit) {
                m_RangeOfSpan = (UpperLimit - LowerLimit);
                // Integer division: a span below 100 gives a step count of 0, so any change of the
                // value is reported.
                m_CurrentStepCount = m_RangeOfSpan / 100;
            } else {
                // Equal limits give a zero span, which CalcCurrentPercentage treats as 100
                // percent; a step count of 1 keeps the threshold test in RecalcPercent meaningful.
                m_CurrentStepCount = 1;
                m_RangeOfSpan = 0;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whenever the LowerLimit is updated, the StepCount is recalculated.
        /// </summary>
        public int LowerLimit {
            // Setting a limit does not reset CurrentValue or the previous mark, so set both limits
            // before reporting values.
            set { m_LowerLimit = value; RecalcStepCount(); }
            get { return m_LowerLimit; }
        }

        /// <summary>
        /// Whenever the UpperLimit is updated, the StepCount is recalculated.
        /// </summary>
        public int UpperLimit {
            set { m_UpperLimit = value; RecalcStepCount(); }
            get { return m_UpperLimit; }
        }

        /// <summary>
        /// Gets or sets the current value. Setting it resets the previous mark, so that the
        /// new percentage is always reported.
        /// </summary>
        public int CurrentValue {
            get { lock (this) { return m_CurrentValue; } }
            // Moving the mark more than one step count away from the value makes the next
            // RecalcPercent see a change for every value, so the new percentage is reported. The
            // recalculation runs outside the lock so the subscriber call is never made while
            // holding it.
            set { lock (this) { m_CurrentValue = value; m_PreviousMark = (value - m_CurrentStepCount - 1); } RecalcPercent(value); }
        }

        private int CalcCurrentPercentage(int currentValue) {
            int percentage = 100;
            // The subtraction is done in long so that 100 times the offset does not overflow int
            // for large ranges. With LowerLimit 200, UpperLimit 1200 and value 450, this gives 100
            // * 250 / 1000 = 25. Values outside the limits give results below 0 or above 100;
            // nothing clamps them.
            if (m_RangeOfSpan > 0) percentage = (int)((100 * (currentValue - (long)LowerLimit)) / m_RangeOfSpan);
            return percentage;
        }

        /// <summary>
        /// The current value of the step ranges, as a percentage.
        /// </summary>
        public int CurrentPercentage {
            get { return CalcCurrentPercentage(CurrentValue); }
        }

        /// <summary>
        /// Has the percentage changed? This method is cheaper than calling recalc percent.
        /// It doesn't test percentages, but simply marks. Subscribers can check this value
        /// to see whether something has changed. Resets the state of HasPercentageChanged
        /// whenever accessed.
        /// </summary>
        public bool HasPercentageChanged {
            // Reading clears the flag, so only one reader sees each change; a second read returns
            // false until the next reported step.
            get {
                bool hasChanged = m_HasPercentageChanged;
                m_HasPercentageChanged = false;
                return hasChanged;
            }
        }

        /// <summary>
        /// Get it, or set it, and generate a notification to its associated Status method.
        /// </summary>
        public string Message {
            get {
                return m_Message;
            }
            set {
                m_Message = value;
                // A message update is posted asynchronously, like percentage updates, so the
                // setter does not wait for the subscriber.
                if (m_Subscriber != null && m_Subscriber.Status != null) BeginSubscriberStatusHandlerInvoke(new StatusEventArgs(m_Message));
            }
        }

        #endregion

        #region Private Methods
        private bool RecalcPercent(int currentValue) {
            bool hasChanged = false;
            lock (this) {
                // Only a move strictly greater than the step count from the last mark counts as a
                // change; smaller moves in either direction are ignored.
                if (Math.Abs(currentValue - m_PreviousMark) > m_CurrentStepCount) {
                    m_PreviousMark = currentValue;
                    hasChanged = m_HasPercentageChanged = true;
                }
            }
            // The notification is raised outside the lock, so a slow or re-entrant subscriber
            // cannot block other threads updating the value.
            if (hasChanged && m_Subscriber != null && m_Subscriber.Status != null) {
                int percentage = CalcCurrentPercentage(currentValue);
                BeginSubscriberStatusHandlerInvoke(new StatusEventArgs(percentage));
            }
            return hasChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Increment the CurrentValue each time this method is called.
        /// It will ensure that instances calling this method in a loop only call the
        /// associated Status method when a change is made. This means it's significantly
        /// cheaper than the "value" method.
        /// </summary>
        /// <returns></returns>
        public bool Increment() {
            // The increment and the read of the new value happen under one lock so that concurrent
            // callers each report the value they produced.
            int currentValue;
            lock (this) {
                m_CurrentValue++;
                currentValue = m_CurrentValue;
            }
            return RecalcPercent(currentValue);
        }

        /// <summary>
        /// A negative value moves progress backwards; RecalcPercent compares the absolute distance
        /// from the last mark, so that also counts as a change.
        /// </summary>
        public bool Increment(int value) {
            int currentValue;
            lock (this) {
                m_CurrentValue += value;
                currentValue = m_CurrentValue;
            }
            return RecalcPercent(currentValue);
        }

        private void BeginSubscriberStatusHandlerInvoke(StatusEventArgs args) {
            StatusEventHandler handler = m_Subscriber.Status;
            // BeginInvoke runs the handler on a thread-pool thread; the handler itself is passed
            // as the async state so the callback can call EndInvoke on the same delegate.
            handler.BeginInvoke(m_Subscriber, args, new AsyncCallback(EndStatusHandlerInvoke), handler);
        }

        /// <summary>
        /// EndInvoke completes the asynchronous call and rethrows here any exception the handler
        /// raised.
        /// </summary>
        private static void EndStatusHandlerInvoke(IAsyncResult ar) {
            ((StatusEventHandler)ar.AsyncState).EndInvoke(ar);
        }
        #endregion

        #region Members

        private int m_LowerLimit = 0;
        private int m_UpperLimit = 100;
        private int m_CurrentStepCount = 1;
        private int m_CurrentValue = 0;
        /// <summary>
        /// Starting one below LowerLimit lets the first reported value count as a change.
        /// </summary>
        private int m_PreviousMark = -1;
        /// <summary>
        /// Defaults match limits of 0 to 100, giving a step count of 1 without calling
        /// RecalcStepCount.
        /// </summary>
        private int m_RangeOfSpan = 100;
        private string m_Message = "";
        private bool m_HasPercentageChanged = false;
        private readonly ICancellable m_Subscriber = null;

        #endregion
    }
}
