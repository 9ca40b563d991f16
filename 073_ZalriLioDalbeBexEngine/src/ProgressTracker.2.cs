using ZalriLio.SQL.Shared;

sealed internal class ProgressTracker
{
    // Do status for one scripting... status changes are sent to owner
    // of this object via events.
    // Setting the CurrentValue value will automatically update the status
    // handler as long as the percentages have changed...

    bool statusChanged = false;

    /// <summary>
    /// The subscriber whose Status handler receives progress and messages. When it is null, reports
    /// are only flagged in statusChanged.
    /// </summary>
    ICancellable onPercentageChange;

    int lowerLimit = 0;
    int upperLimit = 100;

    int currentAmount = 0;
    int amountPerCheck = 1;
    /// <summary>
    /// Holds the value at the last report. Setting it to LowerLimit - 1 forces a fresh comparison.
    /// </summary>
    int amountValueCache = -1;

    int totalRange = 100;

    // Store the status message
    string taskName = "";

    /// <summary>
    /// Constructor. 
    /// </summary>
    public ProgressTracker()
    {
    }

    /// <summary>
    /// Constructor with a subscriber whose status handler receives the progress.
    /// </summary>
    /// <param name="subscriber">Class Subscriber for the status information</param>
    public ProgressTracker(ICancellable subscriber)
    {
        this.onPercentageChange = subscriber;
    }

    /// <summary>
    /// Recalculates the range after one of the limits changed
    /// </summary>
    private void OnStatusChange()
    {
        // Equal limits would make the Percentage calculation divide by zero, so they are refused
        // here.
        if (this.UpperLimit != this.LowerLimit)
            totalRange = this.UpperLimit - this.LowerLimit;
        else
            throw new System.ArgumentException("Upper and Lower values are the same");

        // Works out to one report per one percent of the range. For example, a range of 250 gives
        // a step of 2, so a report fires after each 3 units. For ranges under 100 the step is 0,
        // so every change reports.
        amountPerCheck = totalRange / 100; // limit the number of events to 100 if possible
    }

    /// <summary>
    /// Lowest range in the slider
    /// </summary>
    public int LowerLimit { get { return lowerLimit; } set { lowerLimit = value; OnStatusChange(); } }

    /// <summary>
    /// Upper range in the slider
    /// </summary>
    public int UpperLimit { get { return upperLimit; } set { upperLimit = value; OnStatusChange(); } }

    /// <summary>
    /// CurrentValue property, sets/gets the current progress... updates any subscriber
    /// </summary>
    public int CurrentValue
    {
        get { return currentAmount; }
        set
        {
            currentAmount = value;
            amountValueCache = LowerLimit - 1;
            OnStatusChangeInternal();
        }
    }

    /// <summary>
    /// Returns the progress percentage in int format where 100 = 100%
    /// </summary>
    public int Percentage
    {
        get
        {
            // Uses long so that 100 times a large amount cannot overflow. For example, limits 0
            // and 200 with current 50 give 25.
            return (int)(100 * ((long)currentAmount - (long)LowerLimit) / totalRange);
        }
    }

    /// <summary>
    /// Whether a progress report was raised since the last read, resets to false on read
    /// </summary>
    public bool ConsumeReportPending
    {
        get
        {
            bool result = statusChanged;
            statusChanged = false;
            return result;
        }
    }

    /// <summary>
    /// Status message, updates any subscriber
    /// </summary>
    public string StatusMessage
    {
        get
        {
            return taskName;
        }
        set
        {
            taskName = value;

            // call any eventhandler
            if (this.onPercentageChange != null && this.onPercentageChange.Status != null)
                this.onPercentageChange.Status(this.onPercentageChange, new StatusEventArgs(this.taskName));
        }
    }

    /// <summary>
    /// OnStatusChangeInternal
    /// </summary>
    private bool OnStatusChangeInternal()
    {
        bool raised = false;
        // A report fires only when the change since the last report exceeds amountPerCheck.
        if (System.Math.Abs(this.CurrentValue - amountValueCache) > amountPerCheck)
        {
            amountValueCache = currentAmount;
            raised = this.statusChanged = true;
            if (this.onPercentageChange != null && this.onPercentageChange.Status != null)
                this.onPercentageChange.Status(this.onPercentageChange, new StatusEventArgs(this.Percentage));
        }
        return raised;
    }

    /// <summary>
    /// Advance the progress by one
    /// </summary>
    /// <returns>True if a progress report was raised</returns>
    public bool Increment()
    {
        currentAmount++;
        return OnStatusChangeInternal();
    }

    public bool Advance(int amount)
    {
        currentAmount += amount;
        return OnStatusChangeInternal();
    }
}
