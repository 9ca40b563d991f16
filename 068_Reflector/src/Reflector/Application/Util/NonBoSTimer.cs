/*
 * A dedicated background thread, started in the constructor, loops on m_Lock with Monitor.Wait and
 * raises Elapsed after each interval completes. The properties and methods change the shared
 * fields under that lock and pulse it to wake the thread. The timer starts disabled, with a 0
 * interval and AutoReset false, so nothing fires until Enabled is set. Handlers run on the timer
 * thread, outside the lock.
 */
using System;
using System.Threading;

namespace Reflector.Application.Util {
  /// <summary>
  /// Timer that runs on a background thread.
  /// </summary>
  internal class NonBoSTimer : IDisposable {
    public NonBoSTimer()
      : this(null) {
    }

    public NonBoSTimer(string name) {
      m_Thread = new Thread(RunTimer);
      // Without a name, a new Guid is formatted into the thread name so each timer's thread
      // differs.
      m_Thread.Name = name ?? string.Format(Strings.NonBoSTimer_ThreadName, Guid.NewGuid());
      m_Thread.Priority = ThreadPriority.AboveNormal;
      m_Thread.IsBackground = true;
      m_Thread.Start();
    }

    public event EventHandler<NonBoSElapsedEventArgs> Elapsed;

    protected virtual void OnElapsed() {
      if (Elapsed != null) Elapsed(this, new NonBoSElapsedEventArgs());
    }

    public int IntervalMillis {
      get {
        int intervalMillis;
        lock (m_Lock) {
          intervalMillis = m_IntervalMillis;
        }
        return intervalMillis;
      }
      // The setter does not pulse, so a new interval applies from the next wait.
      set {
        lock (m_Lock) {
          m_IntervalMillis = value;
        }
      }
    }

    public bool AutoReset {
      get {
        bool autoReset;
        lock (m_Lock) {
          autoReset = m_AutoReset;
        }
        return autoReset;
      }
      set {
        lock (m_Lock) {
          m_AutoReset = value;
        }
      }
    }

    public bool Enabled {
      get {
        bool enabled;
        lock (m_Lock) {
          enabled = m_Enabled;
        }
        return enabled;
      }
      set {
        lock (m_Lock) {
          if (m_Enabled != value) {
            m_Enabled = value;
            // Clearing m_Fire stops a wait that is in progress from firing when the pulse wakes
            // it.
            if (!value) m_Fire = false;
            Monitor.PulseAll(m_Lock);
          }
        }
      }
    }

    public void Start() {
      Enabled = true;
    }

    public void Stop() {
      Enabled = false;
    }

    /// <summary>
    /// Keeps the timer enabled but cancels the current wait, so the full interval starts again.
    /// </summary>
    public void Reset() {
      lock (m_Lock) {
        m_Fire = false;
        m_Enabled = true;
        Monitor.PulseAll(m_Lock);
      }
    }

    /// <summary>
    /// Enabled case: m_Fire is set before a timed wait. A pulse from Stop, Reset or Dispose clears
    /// it, so only a timeout fires. With AutoReset false, one timeout disables the timer
    /// (one-shot). Disabled case: the thread blocks until a pulse.
    /// </summary>
    private void RunTimer() {
      while (!m_Disposed) {
        lock (m_Lock) {
          if (!m_Enabled) {
            m_Fire = false;
            Monitor.Wait(m_Lock);
          } else {
            m_Fire = true;
            // Monitor.Wait throws for negative intervals other than -1; an interval of 0 fires on
            // every pass.
            Monitor.Wait(m_Lock, m_IntervalMillis);
            if (!m_AutoReset && m_Fire) m_Enabled = false;
          }
        }

        if (m_Fire) OnElapsed();
      }
    }

    /// <summary>
    /// Wakes the thread, which leaves its loop without firing again.
    /// </summary>
    public void Dispose() {
      lock (m_Lock) {
        m_Disposed = true;
        m_Fire = false;
        Monitor.PulseAll(m_Lock);
      }
    }

    private int m_IntervalMillis;
    private bool m_AutoReset;
    private bool m_Enabled;
    private readonly Thread m_Thread;
    private bool m_Disposed = false;
    private bool m_Fire = false;
    private readonly object m_Lock = new object();
  }
}
