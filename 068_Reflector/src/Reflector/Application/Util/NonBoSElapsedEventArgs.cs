/*
 * Event data that records the local time at which the instance was constructed, exposed read-only.
 */
using System;

namespace Reflector.Application.Util {
  internal class NonBoSElapsedEventArgs : EventArgs {
    public NonBoSElapsedEventArgs() {
    }

    public DateTime SignalTime {
      get {
        return m_SignalTime;
      }
    }

    private readonly DateTime m_SignalTime = DateTime.Now;
  }
}
