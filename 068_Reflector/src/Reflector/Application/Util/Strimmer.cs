using System.Text;

namespace Reflector.Application.Util {
  internal static class Strimmer {
    private const string Ellipsis = "...";

    /// <summary>
    /// Shortens source to exactly maxLength characters by putting an ellipsis at a relative
    /// position, where 0 keeps only the end and 1 keeps only the start.
    /// </summary>
    public static string Trim(string source, int maxLength, float relativeEllipsisPosition) {
      // first decide how much space we have to play with by subtracting the length of our ellipsis string
      // if the string is shorter than the result, we're done.
      int available = maxLength - Ellipsis.Length;
      // Null or short enough strings come back unchanged, as do all strings when maxLength is
      // below 6, leaving too little room around the ellipsis.
      if (source != null && source.Length > maxLength && available >= Ellipsis.Length) {
        // Example: maxLength 13 with position 0.5 leaves 10 characters, giving 5 before the
        // ellipsis and 5 after.
        int before = (int)(available * relativeEllipsisPosition);
        // Positions outside 0 to 1 are clamped rather than rejected.
        if (before < 0) before = 0;
        else if (before > available) before = available;
        int after = available - before;

        StringBuilder builder = new StringBuilder(maxLength);
        if (before > 0) builder.Append(source.Substring(0, before));
        builder.Append(Ellipsis);
        if (after > 0) builder.Append(source.Substring(source.Length - after, after));

        return builder.ToString();
      } else {
        return source;
      }
    }
  }
}
