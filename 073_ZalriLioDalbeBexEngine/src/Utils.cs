using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Name handling shared by the schema model: bracketing and splitting of SQL Server names,
    /// name comparison under the comparison options, and timing of registrations.
    /// </summary>
    internal static class Utils
    {
        private static readonly StringComparer s_CaseSensitive = StringComparer.Ordinal;
        private static readonly StringComparer s_CaseInsensitive = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// The source of the random suffixes of generated object names.
        /// </summary>
        internal static readonly Random Random = new Random();

        /// <summary>
        /// The name in square brackets, with any closing bracket inside it doubled.
        /// </summary>
        public static string EncloseInSquareBrackets(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        public static string EncloseInSquareBracketsIfNotNull(string name)
        {
            return name == null ? null : EncloseInSquareBrackets(name);
        }

        /// <summary>
        /// [owner].[name], or just [name] for an object that has no owner.
        /// </summary>
        public static string BuildFullyQualifiedName(string owner, string name)
        {
            if (string.IsNullOrEmpty(owner))
                return EncloseInSquareBrackets(name);
            return EncloseInSquareBrackets(owner) + "." + EncloseInSquareBrackets(name);
        }

        /// <summary>
        /// The parts of a dotted name, each without its brackets or quotes: "[dbo].[a.b]" gives
        /// "dbo" and "a.b".
        /// </summary>
        public static List<string> RetrieveNames(string fullyQualifiedName)
        {
            var names = new List<string>();
            if (fullyQualifiedName == null)
                return names;
            var current = new StringBuilder();
            char closing = '\0';
            for (int i = 0; i < fullyQualifiedName.Length; i++)
            {
                char c = fullyQualifiedName[i];
                if (closing != '\0')
                {
                    if (c == closing)
                    {
                        if (i + 1 < fullyQualifiedName.Length && fullyQualifiedName[i + 1] == closing)
                        {
                            current.Append(c);
                            i++;
                        }
                        else
                        {
                            closing = '\0';
                        }
                    }
                    else
                    {
                        current.Append(c);
                    }
                }
                else if (c == '[')
                {
                    closing = ']';
                }
                else if (c == '"')
                {
                    closing = '"';
                }
                else if (c == '.')
                {
                    names.Add(current.ToString());
                    current.Clear();
                }
                else if (!char.IsWhiteSpace(c))
                {
                    current.Append(c);
                }
            }
            names.Add(current.ToString());
            return names;
        }

        /// <summary>
        /// The name as mappings compare it: lower case, and without spaces or underscores, as the
        /// options ask. A null name gives an empty one.
        /// </summary>
        public static string PrepareString(MappingOptions options, string name)
        {
            name = name ?? string.Empty;
            if ((options & MappingOptions.IgnoreCase) != 0)
                name = name.ToLowerInvariant();
            if ((options & MappingOptions.IgnoreSpaces) != 0)
                name = name.Replace(" ", string.Empty);
            if ((options & MappingOptions.IgnoreUnderscores) != 0)
                name = name.Replace("_", string.Empty);
            return name;
        }

        public static StringComparer GetStringComparer(bool caseSensitive)
        {
            return caseSensitive ? s_CaseSensitive : s_CaseInsensitive;
        }

        /// <summary>
        /// Whether two names are the same, case-sensitively only when the options ask for
        /// case-sensitive object definitions. Two nulls are the same; a null and a name are not.
        /// </summary>
        public static bool IdenticalStrings(string s1, string s2, Options options)
        {
            if (s1 == null || s2 == null)
                return s1 == null && s2 == null;
            return GetStringComparer(options.AreAllEnabled(Options.CaseSensitiveObjectDefinition)).Equals(s1, s2);
        }

        /// <summary>
        /// Whether two texts are the same, ignoring differences in white space when the options
        /// say so.
        /// </summary>
        public static bool IdenticalFreeText(string s1, string s2, Options options)
        {
            if (s1 == null || s2 == null)
                return s1 == null && s2 == null;
            if (options.AreAllEnabled(Options.IgnoreWhiteSpace))
            {
                s1 = string.Join(" ", s1.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                s2 = string.Join(" ", s2.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            }
            return IdenticalStrings(s1, s2, options);
        }

        /// <summary>
        /// Whether two objects have the same fully qualified name; where an object is not given,
        /// the name beside it stands for it.
        /// </summary>
        public static bool AreDatabaseObjectNamesEqual(IDatabaseObject object1, string name1, IDatabaseObject object2, string name2, Options options)
        {
            return IdenticalStrings(object1 != null ? object1.FullyQualifiedName : name1,
                                    object2 != null ? object2.FullyQualifiedName : name2, options);
        }

        /// <summary>
        /// The text without the parentheses wrapped around all of it: "((1))" gives "1", while
        /// "(1)+(2)" is left as it is.
        /// </summary>
        public static string StripParentheses(string text)
        {
            if (text == null)
                return null;
            text = text.Trim();
            while (text.Length >= 2 && text[0] == '(' && text[text.Length - 1] == ')' && ClosingParenthesis(text) == text.Length - 1)
                text = text.Substring(1, text.Length - 2).Trim();
            return text;
        }

        private static int ClosingParenthesis(string text)
        {
            int depth = 0;
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '[' || c == '"')
                {
                    quote = c == '[' ? ']' : c;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && --depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        public static string JoinWithCommas(IEnumerable<string> items)
        {
            return string.Join(", ", items);
        }

        /// <summary>
        /// Names are kept once in the string pool, so that the many objects sharing an owner share
        /// one string.
        /// </summary>
        public static string Intern(string value)
        {
            return value == null ? null : string.Intern(value);
        }

        public static TimeSpan GetTimeToRun(Action action)
        {
            var stopwatch = Stopwatch.StartNew();
            action();
            return stopwatch.Elapsed;
        }

        public static TimedResult<T> GetTimeToRun<T>(Func<T> function)
        {
            var stopwatch = Stopwatch.StartNew();
            var result = function();
            return new TimedResult<T>(result, stopwatch.Elapsed);
        }

        /// <summary>
        /// Completes a status event raised with BeginInvoke; the handler is the call's state.
        /// </summary>
        public static void EndStatusEventHandlerInvoke(IAsyncResult result)
        {
            ((ZalriLio.Legacy.ProgressTasks.StatusEventHandler)result.AsyncState).EndInvoke(result);
        }

        public static void StoreRegistrationTime(IMetadata metadata, TimeSpan duration)
        {
            metadata.AddMetadata(new RegistrationTime(duration));
        }

        public static void StoreDatabaseName(IMetadata metadata, string databaseName, string serverName)
        {
            metadata.AddMetadata(new DatabaseName(databaseName));
            metadata.AddMetadata(new ServerName(serverName));
        }

        /// <summary>
        /// The full-text languages by their sys.fulltext_languages names.
        /// </summary>
        private static readonly Dictionary<string, int> s_FullTextLanguages = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "Neutral", 0 }, { "Arabic", 1025 }, { "Bulgarian", 1026 }, { "Catalan", 1027 }, { "Traditional Chinese", 1028 },
            { "Czech", 1029 }, { "Danish", 1030 }, { "German", 1031 }, { "Greek", 1032 }, { "English", 1033 },
            { "French", 1036 }, { "Hebrew", 1037 }, { "Icelandic", 1039 }, { "Italian", 1040 }, { "Japanese", 1041 },
            { "Korean", 1042 }, { "Dutch", 1043 }, { "Norwegian (Bokmål)", 1044 }, { "Polish", 1045 }, { "Brazilian", 1046 },
            { "Romanian", 1048 }, { "Russian", 1049 }, { "Croatian", 1050 }, { "Slovak", 1051 }, { "Swedish", 1053 },
            { "Thai", 1054 }, { "Turkish", 1055 }, { "Urdu", 1056 }, { "Indonesian", 1057 }, { "Ukrainian", 1058 },
            { "Slovenian", 1060 }, { "Latvian", 1062 }, { "Lithuanian", 1063 }, { "Vietnamese", 1066 }, { "Hindi", 1081 },
            { "Malay - Malaysia", 1086 }, { "Bengali (India)", 1093 }, { "Punjabi", 1094 }, { "Gujarati", 1095 }, { "Tamil", 1097 },
            { "Telugu", 1098 }, { "Kannada", 1099 }, { "Malayalam", 1100 }, { "Marathi", 1102 }, { "Simplified Chinese", 2052 },
            { "British English", 2057 }, { "Portuguese", 2070 }, { "Serbian (Latin)", 2074 }, { "Chinese (Hong Kong SAR, PRC)", 3076 },
            { "Spanish", 3082 }, { "Serbian (Cyrillic)", 3098 }, { "Chinese (Singapore)", 4100 }, { "Chinese (Macau SAR)", 5124 }
        };

        /// <summary>
        /// The LCID of a full-text LANGUAGE given as a string: a language name, or the LCID in
        /// decimal or 0x hexadecimal. -1 when it is none of these.
        /// </summary>
        public static int GetLanguageLCID(string language)
        {
            if (language == null)
                return -1;
            language = language.Trim().Trim('[', ']', '\'', '"').Trim();
            int lcid;
            if (s_FullTextLanguages.TryGetValue(language, out lcid)
                || int.TryParse(language, out lcid)
                || language.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                   && int.TryParse(language.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out lcid))
                return lcid;
            return -1;
        }

        internal sealed class TimedResult<T>
        {
            internal TimedResult(T result, TimeSpan duration)
            {
                Result = result;
                Duration = duration;
            }

            public T Result { get; }

            public TimeSpan Duration { get; }
        }
    }
}
