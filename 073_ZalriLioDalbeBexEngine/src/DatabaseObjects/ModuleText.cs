using System.Text;

namespace ZalriLio.DalbeBex.Engine.DatabaseObjects
{
    /// <summary>
    /// The definition texts of modules (procedures, functions, triggers, rules, defaults): read
    /// from the database's comment store, compared under the whitespace and comment options, and
    /// prepared for a deployment script.
    /// </summary>
    internal static class ModuleText
    {
        /// <summary>
        /// Stands for a definition the server would not give out.
        /// </summary>
        internal const string EncryptedPlaceholder = "-- Text was encrypted";

        internal static string Get(Database database, int textId)
        {
            if (database == null || database.Comments == null || !database.Comments.ContainsID(textId))
                return null;
            return database.Comments.GetBlob(textId);
        }

        /// <summary>
        /// Comments are dropped when IgnoreComments is on; runs of whitespace count as one space
        /// (and leading/trailing whitespace as none) when IgnoreWhiteSpace is on. Strings keep
        /// their text.
        /// </summary>
        internal static string Normalise(string text, Options options)
        {
            if (text == null)
                return null;
            bool ignoreComments = options.AreAnyEnabled(Options.IgnoreComments);
            bool ignoreWhiteSpace = options.AreAnyEnabled(Options.IgnoreWhiteSpace);
            if (!ignoreComments && !ignoreWhiteSpace)
                return text;

            var sb = new StringBuilder(text.Length);
            bool pendingSpace = false;
            foreach (var token in ParserHelperTokeniser.Tokenise(text))
            {
                bool isComment = token.TokenType == ParserHelperTokenType.SingleLineComment ||
                                 token.TokenType == ParserHelperTokenType.MultiLineComment;
                if (isComment && ignoreComments)
                {
                    // A comment separates tokens like whitespace does.
                    pendingSpace = ignoreWhiteSpace || pendingSpace;
                    if (!ignoreWhiteSpace)
                        sb.Append(' ');
                    continue;
                }
                if (token.TokenType == ParserHelperTokenType.WhiteSpace && ignoreWhiteSpace)
                {
                    pendingSpace = true;
                    continue;
                }
                if (pendingSpace && sb.Length > 0)
                    sb.Append(' ');
                pendingSpace = false;
                sb.Append(token.Value);
            }
            return sb.ToString();
        }

        internal static bool Identical(string first, string second, Options options)
        {
            return Utils.IdenticalStrings(Normalise(first, options), Normalise(second, options), options);
        }

        /// <summary>
        /// The text as the deployment script runs it: WITH ENCRYPTION set as the options ask, and
        /// CREATE changed to ALTER when the object is altered in place.
        /// </summary>
        internal static string ForDeployment(string text, Options options, bool targetIsEncrypted, bool alter)
        {
            if (text == null)
                return null;
            text = SqlScriptAdjuster.ChangeWithEncryptionAppropriately(text, options, targetIsEncrypted);
            if (alter)
                text = SqlScriptAdjuster.ChangeCreateToAlter(text);
            return text;
        }
    }
}
