/*
 * Raises an EventHandler delegate with EventArgs.Empty; does nothing when no handler is attached.
 */
using System;

namespace Reflector.Application.Util {
  internal static class EventHelper {
    public static void FireIndescribablyBoringEvent(object source, EventHandler handlers) {
      if (handlers != null) handlers(source, EventArgs.Empty);
    }
  }
}
