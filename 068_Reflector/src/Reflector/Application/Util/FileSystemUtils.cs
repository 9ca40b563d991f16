/*
 * Checks and rewrites path strings against a small set of invalid characters. IsInvalidPathChar
 * defines that set, and the other methods build on it to replace such characters or to strip
 * surrounding quotes.
 */
using System.Text;

namespace Reflector.Application.Util {
  internal static class FileSystemUtils {
    /// <summary>
    /// Replaces characters one-for-one, so the length is kept; "a&lt;b&gt;" becomes "a_b_". Null
    /// input is returned as is.
    /// </summary>
    public static string CreateValidCharPath(string pathPotentiallyContainingInvalidChars, char substitute) {
      if (pathPotentiallyContainingInvalidChars != null) {
        StringBuilder builder = new StringBuilder(pathPotentiallyContainingInvalidChars);

        for (int i = 0; i < builder.Length; ++i)
          if (IsInvalidPathChar(builder[i])) builder[i] = substitute;

        return builder.ToString();
      } else {
        return pathPotentiallyContainingInvalidChars;
      }
    }

    public static string CreateValidCharPath(string pathPotentiallyContainingInvalidChars) {
      return CreateValidCharPath(pathPotentiallyContainingInvalidChars, '_');
    }

    public static bool IsInvalidPathChar(char ch) {
      // Control characters below 32, including tab and newline, count as invalid, as do the four
      // symbols below; no other character does.
      if (ch < 32) return true;
      switch (ch) {
        case '"':
        case '<':
        case '>':
        case '|':
          return true;
      }
      return false;
    }

    /// <summary>
    /// path must not be null, since enumerating a null string throws.
    /// </summary>
    public static bool ContainsInvalidPathChars(string path) {
      foreach (char ch in path)
        if (IsInvalidPathChar(ch)) return true;

      return false;
    }

    public static string StripQuotesFromPath(string potentiallyQuotedPath) {
      // A quote is itself an invalid character, so any quoted path enters this branch. The leading
      // and trailing quotes are removed independently and inner quotes are kept: "\"C:\\a b\""
      // becomes C:\a b, and a lone "\"" becomes "".
      if (ContainsInvalidPathChars(potentiallyQuotedPath) && potentiallyQuotedPath.Length > 0) {
        if (potentiallyQuotedPath[0] == '\"') potentiallyQuotedPath = (potentiallyQuotedPath.Length == 1 ? "" : potentiallyQuotedPath.Substring(1));
        if (potentiallyQuotedPath.Length > 0 && potentiallyQuotedPath[potentiallyQuotedPath.Length - 1] == '\"') potentiallyQuotedPath = (potentiallyQuotedPath.Length == 1 ? "" : potentiallyQuotedPath.Substring(0, potentiallyQuotedPath.Length - 1));
        return potentiallyQuotedPath;
      } else {
        return potentiallyQuotedPath;
      }
    }
  }
}
