/*
 * Decides, after a delay taken from the engine options, whether to ask subscribers to show the
 * completion list. ScheduleAt records the caret index and restarts a one-shot timer. When the
 * timer fires, the handler switches onto the script provider's thread through ISynchronizeInvoke
 * and raises PopupRequested only if ShouldShowPopup passes. That check combines flags the owner
 * sets (suspended, dismissed, pending, busy, deferred, auto-popup) with the engine option and the
 * current text. Dispose unhooks the options handler and releases the timer.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Script;

#endregion

/// <summary>
/// Controls popping the completion list up ... well, actually
/// all the code to decide whether the list should be popped up
/// automatically.
/// </summary>
internal class PopupController : IDisposable
{
    private readonly Timer _timer;
    private PromptEngineEmulator _owner;
    private EventHandler<PopupRequestEventArgs> _popupRequested;
    private EventHandler _refreshed;

    /// <summary>
    /// Caret index recorded by ScheduleAt. ShouldShowPopup refuses unless the caret is still at
    /// this index, so moving the caret before the delay elapses cancels the popup.
    /// </summary>
    private int _scheduledIndex = -1;

    private bool _suspended,
                 _pending,
                 _busy,
                 _autoPopupEnabled = true,
                 _deferred,
                 _opened,
                 _dismissed,
                 _disposed;

    internal PopupController(PromptEngineEmulator owner)
    {
        if (owner == null)
            throw new ArgumentNullException("owner", "Cannot specify null engine as owner of PopupController.");
        _owner = owner;
        // Lets a changed delay option reach the timer's interval; Dispose removes this handler.
        _owner.Prompt4Engine.Options.PropertiesChanged += OnOptionsChanged;

        // prepare the timer
        _timer = new Timer(Delay) {Enabled = false, AutoReset = false}; // just one-shot, don't auto repeat
        _timer.Elapsed += Timer_Elapsed;
    }

    private void OnOptionsChanged(object sender, ZalriLio.SqlPrompt.Metadata.Options.PropertiesChangedEventArgs e)
    {
        // Runs on any option change and overwrites any value set through Interval.
        _timer.Interval = Delay;
    }

    private int Delay
    {
        // System.Timers.Timer rejects an interval of zero or less, so a configured 0 or -50
        // becomes 1 ms.
        get { return Math.Max(1, _owner.Prompt4Engine.Options.CompletionPopupDelayMillis); }
    }

    internal double Interval
    {
        get { return _timer.Interval; }
        set { _timer.Interval = value; }
    }

    internal bool IsDismissed
    {
        get { return _dismissed; }
        set { _dismissed = value; }
    }

    internal bool IsPending
    {
        get { return _pending; }
        set { _pending = value; }
    }

    internal bool IsBusy
    {
        get { return _busy; }
        set { _busy = value; }
    }

    internal bool IsDeferred
    {
        get { return _deferred; }
        set { _deferred = value; }
    }

    internal bool IsAutoPopupEnabled
    {
        get { return _autoPopupEnabled; }
        set { _autoPopupEnabled = value; }
    }

    /// <summary>
    /// Always returns true after setting the flag.
    /// </summary>
    internal bool MarkOpened()
    {
        _opened = true;
        return true;
    }

    internal bool IsOpened
    {
        get { return _opened; }
        set { _opened = value; }
    }

    internal bool IsSuspended
    {
        get { return _suspended; }
        set { _suspended = value; }
    }

    public event EventHandler<PopupRequestEventArgs> PopupRequested
    {
        add { _popupRequested += value; }
        remove { _popupRequested -= value; }
    }

    private void GenerateTextChangedEvent()
    {
        // Elapsed arrives on a thread-pool thread. Invoke re-runs this method on the provider's
        // thread, and the return stops this call from running the check a second time.
        if (((ISynchronizeInvoke)_owner.Prompt4Engine.ScriptProvider).InvokeRequired)
        {
            ((ISynchronizeInvoke)_owner.Prompt4Engine.ScriptProvider).Invoke(new ZalriLio.Util.Action(GenerateTextChangedEvent), null);
            return;
        }

        // ShouldShowPopup runs before the subscriber test, so it clears pending and deferred even
        // when nobody listens.
        if (ShouldShowPopup() && _popupRequested != null)
            _popupRequested(this, new PopupRequestEventArgs());
    }

    public event EventHandler Refreshed
    {
        add { _refreshed += value; }
        remove { _refreshed -= value; }
    }

    internal void RaiseRefreshed()
    {
        if (_refreshed != null)
            _refreshed(this, EventArgs.Empty);
    }

    internal void StopTimer()
    {
        _timer.Stop();
    }

    internal void Dismiss()
    {
        _dismissed = true;
    }

    internal void ScheduleAtCurrentPosition()
    {
        ScheduleAt(_owner.Index);
    }

    internal void ScheduleAt(int index)
    {
        _scheduledIndex = index;
        // Stop then Start restarts the countdown. Repeated calls while typing keep postponing the
        // popup until input pauses for the full delay.
        _timer.Stop();
        _timer.Start();
    }

    internal bool ShouldShowPopup()
    {
        try
        {
            IScriptProviderIndexed sp = _owner.Prompt4Engine.ScriptProvider;
            if (_suspended || _dismissed || !_owner.Prompt4Engine.Options.AutoPopupEnabled || !_autoPopupEnabled || _pending || _busy || _deferred)
                return false;
            // Treats a document with no lines, or a single empty line, as empty.
            if (sp.LineCount == 0 || (sp.LineCount == 1 && sp.GetLineLength(0) == 0) || _scheduledIndex != _owner.Index)
                return false;

            // don't pop up if only whitespace precedes the cursor on this line
            string text = sp.GetLineTextToPosition(_owner.Index);
            // An empty prefix passes, "   " blocks the popup, and "  se" allows it.
            if (!string.IsNullOrEmpty(text) && IsAllWhitespace(text))
                return false;

            // never pop up if the filter starts with a digit
            string filter = _owner.GetSuggestions.Filter;
            if (!string.IsNullOrEmpty(filter) && char.IsDigit(filter[0]))
                return false;

            // never pop up when doing parameter prompts
            if (_owner.GetSuggestions.ParameterPromptInfo != null)
                return false;

            // never pop up when doing wildcards
            if (_owner.GetSuggestions.WildcardCandidate != null)
                return false;

            return true;
        }
        finally
        {
            // The finally clears these one-time flags on every return path and on exceptions.
            _pending = false;
            _deferred = false;
        }
    }

    private static bool IsAllWhitespace(IEnumerable<char> text)
    {
        foreach (char c in text)
        {
            if (!char.IsWhiteSpace(c))
                return false;
        }
        return true;
    }

    private void Dispose(bool disposing)
    {
        // A second call, or a call with disposing false, does nothing.
        if (!disposing || _disposed) return;

        _owner.Prompt4Engine.Options.PropertiesChanged -= OnOptionsChanged;
        _popupRequested = null;
        _owner = null;

        try
        {
            if (_timer != null)
                _timer.Dispose();
        }
        finally
        {
            // Set in finally so the controller counts as disposed even if disposing the timer
            // throws.
            _disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }

    ~PopupController()
    {
    }

    #region Event handlers
    #region Timer events

    /// <summary>
    /// No SynchronizingObject is set, so this runs on a pool thread and relies on
    /// GenerateTextChangedEvent to marshal.
    /// </summary>
    private void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        GenerateTextChangedEvent();
    }

    #endregion
    #endregion
}
