/*
 * Reflows text into lines no wider than a given width, each prefixed by an indent. WrapText can
 * first collapse whitespace runs, then repeatedly asks WrapSegment for the next piece that fits.
 * WrapSegment backs off to a word boundary and stops at the first newline. The caller advances by
 * each piece's untrimmed length and then appends the trimmed piece.
 */
namespace PlatformDetection
{
    using System;
    using System.Text;
    using App.Resources;
    using System.Security.Permissions;

    /// <summary>
    /// The link demand limits direct callers to assemblies signed with the given strong-name public
    /// key.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    internal static class TextWrapper
    {
        /// <summary>
        /// Walks backward from the second-to-last character, turning each whitespace character into
        /// a space and deleting the one after it if that is also whitespace. For example, "a\t\n b"
        /// becomes "a b". An empty or all-whitespace string comes back empty.
        /// </summary>
        public static string CollapseWhitespace(string text)
        {
            StringBuilder builder = new StringBuilder(text.Trim());
            int index = builder.Length - 1;
            for (int i = index - 1; i >= 0; i--)
            {
                if (char.IsWhiteSpace(builder[i]))
                {
                    if (char.IsWhiteSpace(builder[i + 1]))
                    {
                        builder.Remove(i + 1, 1);
                    }
                    builder[i] = ' ';
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Keeps text up to and including the first '\n' and swaps that '\n' for '\r'. The length
        /// stays index + 1, so the caller's advance consumes the newline and the later Trim drops
        /// the '\r'.
        /// </summary>
        private static string TruncateAtNewline(string text)
        {
            int index = text.IndexOf('\n');
            if (index < 0)
            {
                return text;
            }
            string firstLine = text.Substring(0, index + 1);
            firstLine = firstLine.Replace('\n', '\r');
            return firstLine;
        }

        public static string WrapSegment(string text, int start, int width)
        {
            if (width >= (text.Length - start))
            {
                return TruncateAtNewline(text.Substring(start));
            }
            // Takes one character past the width so that a word ending exactly at the width is
            // kept when a space follows it. For "hello world" with width 7, "hello wo" is cut back
            // to "hello ".
            StringBuilder builder = new StringBuilder(text.Substring(start, width + 1));
            int index = builder.Length - 1;
            while ((builder.Length > 0) && (char.IsLetterOrDigit(builder[index]) || char.IsPunctuation(builder[index])))
            {
                builder.Remove(index, 1);
                index--;
            }
            // A single word longer than the width is stripped away entirely, so it is hard-broken
            // at exactly width characters.
            if (builder.Length == 0)
            {
                builder.Append(text.Substring(start, width));
            }
            return TruncateAtNewline(builder.ToString());
        }

        public static string Wrap(string text, int width, int indent)
        {
            return WrapIndented(text, width, indent, true);
        }

        public static string WrapIndented(string text, int width, int indent, bool collapseWhitespace)
        {
            return WrapText(text, width, new StringBuilder().Append(' ', indent).ToString(), collapseWhitespace);
        }

        public static string WrapText(string text, int width, string indent, bool collapseWhitespace)
        {
            if (collapseWhitespace)
            {
                text = CollapseWhitespace(text);
            }
            StringBuilder builder = new StringBuilder();
            int index = 0;
            int length = text.Length;
            // The indent counts against the width, so width 20 with a 4-character indent leaves 16
            // characters of text per line.
            int lineWidth = width - indent.Length;
            while (index < length)
            {
                builder.Append(indent);
                string segment = WrapSegment(text, index, lineWidth);
                // The index advances by the untrimmed length, so the whitespace and newline
                // consumed with the segment are skipped rather than wrapped again.
                index += segment.Length;
                segment = segment.Trim();
                builder.Append(segment);
                // The separator is added only when text remains and the trimmed segment is shorter
                // than the line width. A segment that fills the whole line width gets none.
                if ((index < length) && (segment.Length < lineWidth))
                {
                    builder.Append(StringTable2.TextAt5666Len4());
                }
            }
            return builder.ToString();
        }
    }
}
