/*
 * Turns an ExecuteAs choice into the text of an EXECUTE AS clause: fixed keywords or literals for
 * the built-in options, and a quoted name for a user.
 */
using System.Text;

namespace ZalriLio.DalbeBex.Engine
{
    internal static class ExecuteAsExtensions
    {
        internal static string GetSql(this ExecuteAs executeAs, string fullyQualifiedName)
        {
            var sb = new StringBuilder();
            // An ExecuteAs value that is not listed below produces an empty string.
            switch (executeAs)
            {
                    case ExecuteAs.Caller:
                    sb.Append("CALLER");
                    break;
                case ExecuteAs.Owner:
                    sb.Append("OWNER");
                    break;
                case ExecuteAs.Dbo:
                    sb.Append("N'dbo'");
                    break;
                case ExecuteAs.Guest:
                    sb.Append("N'guest'");
                    break;
                // fullyQualifiedName is used only in this case, and a null name gives N''.
                case ExecuteAs.User:
                    sb.Append("N'");
                    // Single quotes in the name are doubled so the literal stays intact.
                    sb.Append(fullyQualifiedName?.Replace("'", "''"));
                    sb.Append("'");
                    break;
            }

            return sb.ToString();
        }
    }
}
