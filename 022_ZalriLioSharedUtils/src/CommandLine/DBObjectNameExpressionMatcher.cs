/*
 * Converts a user-written object-name pattern into a .NET regular expression according to the
 * chosen style. Regex input passes through unchanged and literal text has its metacharacters
 * escaped. DOS wildcards (* ?) and SQL wildcards (% _) are escaped first, then turned into regex
 * wildcards anchored at both ends.
 */
using System;
using System.Security.Permissions;
using System.Text.RegularExpressions;

namespace ZalriLio.Shared.Utils.CommandLine {
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public static class DBObjectNameExpressionMatcher {
        public static string ConvertString(string input, DBObjectNameExpressionMatcherStyle type) {
            // A style the switch does not handle yields this empty string.
            string output = String.Empty;
            switch (type) {
                case (DBObjectNameExpressionMatcherStyle.REGEX):
                    output = input;
                    break;

                case (DBObjectNameExpressionMatcherStyle.LITERAL):
                    // An empty but non-null ignore list escapes ? and * as well, so "a.b*" becomes
                    // "a\.b\*".
                    output = EscapeLiteralExpression(input, String.Empty);
                    break;

                case (DBObjectNameExpressionMatcherStyle.DOS_STYLE):
                    output = DOSExpressionToRegEx(input);
                    break;

                case (DBObjectNameExpressionMatcherStyle.SQL_STYLE):
                    output = SQLExpressionToRegEx(input);
                    break;
            }
            return output;
        }

        /// <summary>
        /// Each matched character is captured as group 1 and replaced with a backslash followed by
        /// itself. A null extraCharsToIgnore leaves ? and * unescaped, the same as listing them.
        /// </summary>
        private static string EscapeLiteralExpression(string text, string extraCharsToIgnore) {
            string matcher = "(\\\\|\\[|\\]|\\.|\\<|\\>";//backslash opens square brackets stop what regex metachars represent normal chars
            if (extraCharsToIgnore != null) {
                if (extraCharsToIgnore.IndexOf('?') == -1) {
                    matcher += "|\\?";
                }
                if (extraCharsToIgnore.IndexOf('*') == -1) {
                    matcher += "|\\*";
                }
            }
            matcher += ")"; //closing brackets
            string escapedString = Regex.Replace(text, matcher, "\\$1");
            return escapedString;
        }

        private static string DOSExpressionToRegEx(string text) {
            string escapedString = EscapeLiteralExpression(text, "*?");
            // "tbl*?" comes through escaping unchanged, becomes "tbl.*?" here, "tbl.*." on the
            // next line, and "^tbl.*.$" at the end.
            escapedString = Regex.Replace(escapedString, "(\\*)", ".$1");
            escapedString = Regex.Replace(escapedString, "(\\?)", ".");
            escapedString = "^" + escapedString + "$";
            return escapedString;
        }

        private static string SQLExpressionToRegEx(string text) {
            // Listing "%_" keeps ? and * escaped, while % and _ are not regex metacharacters. So
            // "a*%" becomes "a\*%", then "^a\*.*$".
            string escapedString = EscapeLiteralExpression(text, "%_");
            escapedString = Regex.Replace(escapedString, "(%)", ".*");
            escapedString = Regex.Replace(escapedString, "(_)", ".");
            escapedString = "^" + escapedString + "$";
            return escapedString;
        }
    }
}
