/*
 * Turns a regular expression string into a tree of RENode objects by recursive descent over a
 * TextReader. Each rule peeks one character to choose a branch and consumes input with match or
 * Read. GetRE calls rexp, which splits alternatives on '|' into rseq calls. rseq collects groups,
 * character sets, escapes, $ references and literal runs, and rqualifier wraps each one in a star,
 * plus, query or counted repeat node. The reader is the only shared state, so every rule leaves it
 * on the first character it did not consume. Syntax errors are thrown as ParseError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    /// <summary>
    /// An implementation of the standard regular expression syntax.
    /// Does not handle subexpressions, anchors or the dot wildcard.
    /// </summary>
    internal class REParse
    {
        /// <summary>
        /// Record handed to every RERef built for a $[name] reference; it is null when the
        /// one-argument constructor is used.
        /// </summary>
        private readonly IDataRecord m_Reference;
        private readonly TextReader reader;

        public REParse(TextReader reader)
            : this(reader, null)
        {
        }

        public REParse(TextReader reader, IDataRecord reference)
        {
            this.reader = reader;
            m_Reference = reference;
        }

        public static RENode Parse(string s)
        {
            return new REParse(new StringReader(s)).GetRE();
        }

        public static RENode Parse(string s, IDataRecord reference)
        {
            return new REParse(new StringReader(s), reference).GetRE();
        }

        public static string Escape(string leaf)
        {
            // Puts a backslash before each metacharacter so the text parses back as a literal; for
            // example "a.b*" becomes "a\.b\*".
            var sb = new StringBuilder();

            var metaCharacters = ".^${[](|)*+?\\%";
            foreach (var c in leaf)
            {
                if (metaCharacters.Contains(c.ToString()))
                {
                    sb.Append(@"\");
                }

                sb.Append(c);
            }
            return sb.ToString();
        }

        public RENode GetRE()
        {
            // rexp stops at end of input or at ')', so anything left over at this point is a
            // syntax error.
            var node = rexp();
            switch (reader.Peek())
            {
                case -1:
                    return node;
                case ')':
                    // A ')' at top level has no matching '(' because rbexp consumes every ')' that
                    // closes a group.
                    throw Error("Unexpected ).  Missing ( ?");
                default:
                    throw Error("Didn't expect {0}", (char)reader.Peek());
            }
        }

        internal static Dictionary<UnicodeCategory, CSet> GetUnicodeCategories()
        {
            var result = new Dictionary<UnicodeCategory, CSet>();
            // Groups each character the interval yields under its Unicode category, creating the
            // set the first time that category is seen.
            foreach (char c in new CInterval('\0', '\uffff'))
            {
                var category = Char.GetUnicodeCategory(c);
                if (!result.ContainsKey(category))
                {
                    result.Add(category, new CSet());
                }
                result[category].Add(c);
            }
            return result;
        }

        private static RENode alt(RENode[] nodes)
        {
            // example nodes:
            //    aaa|bbb; (alt aaa bbb)

            switch (nodes.Length)
            {
                // A lone alternative is returned unwrapped, so REAlt only ever holds two or more
                // branches.
                case 0:
                    return RENode.Empty;
                case 1:
                    return nodes[0];
                default:
                    return new REAlt(nodes);
            }
        }

        private static RENode mkseq(RENode[] nodes)
        {
            // example nodes:
            //   aaa; ()
            //   [ab]; ()
            //   (aaa|ccc); ()

            switch (nodes.Length)
            {
                case 0:
                    return RENode.Empty;
                case 1:
                    // A sequence with a single element is returned unwrapped, and an empty one
                    // becomes RENode.Empty.
                    return nodes[0];
                default:
                    return new RESeq(nodes);
            }
        }

        private RENode rbexp()
        {
            // examples:
            //    (aaa); (group rexp)
            //    (aaa|bbb); (group (alt aaa bbb))

            match('(');
            // Groups create no node of their own: the inner expression is returned, so a following
            // quantifier applies to all of it.
            var child = rexp();
            match(')');
            return child;
        }

        private RENode rexp()
        {
            var choices = new List<RENode>();
            var node = rseq();
            for (;;)
            {
                choices.Add(node);
                switch (reader.Peek())
                {
                    case -1:
                    case ')':
                        // ')' is left unread so the enclosing rbexp can match it, or GetRE can
                        // report it as unbalanced.
                        return alt(choices.ToArray());
                    case '|':
                        match('|');
                        node = rseq();
                        break;
                    default:
                        // rseq only returns on end of input, ')' or '|', so this branch cannot be
                        // reached from the cases above.
                        throw Error("Not reached");
                }
            }
        }

        private RENode rseq()
        {
            // examples:
            //    aaa; (literal aaa _ _)
            //    [ab]; (set ab _)
            //    (aaa); (group rexp)
            //    aaa*; 

            var prefixes = new List<RENode>();
            for (;;)
            {
                RENode prefix;
                switch (reader.Peek())
                {
                    case -1:
                    case ')':
                    case '|':
                        // The terminator is not consumed here; rexp decides whether it starts a
                        // new alternative or ends the group.
                        return mkseq(prefixes.ToArray());
                    case '(':
                        prefix = rbexp();
                        break;
                    case '{':
                        // A '{' or quantifier at the start of a sequence item has nothing to
                        // repeat. Within a literal run, rseqliteral handles it, so a second
                        // quantifier in a row such as "a**" also ends up here.
                        throw UnexpectedSpecial();
                    case '[':
                        prefix = rcset();
                        break;
                    case '\\':
                        prefix = rescapeOutsideCSet();
                        break;
                    case '$':
                        prefix = rdollar();
                        break;
                    case '?':
                    case '*':
                    case '+':
                        throw UnexpectedSpecial();
                    default:
                        rseqliteral(prefixes);
                        // rseqliteral adds its own nodes, including any quantifier, so the
                        // rqualifier call below is skipped.
                        continue;
                }
                // Only one quantifier is applied per item; a second one is seen by the next pass
                // of the loop and rejected.
                prefixes.Add(rqualifier(prefix));
            }
        }

        private RENode rdollar()
        {
            match('$');
            // $"name" gives an REDollar and $[name] gives an RERef against m_Reference; a '$'
            // followed by anything else is a literal dollar sign.
            switch (reader.Peek())
            {
                case '\"':
                    match('"');
                    return new REDollar(ScanTo('"'));
                case '[':
                    match('[');
                    return new RERef(m_Reference, ScanTo(']'));
                default:
                    return new RELiteral("$");
            }
        }

        private string ScanTo(char end)
        {
            var sb = new StringBuilder();
            // Collects characters up to the delimiter and consumes the delimiter too, returning
            // only the text between; for $"abc" the result is "abc".
            var code = reader.Peek();
            while (true)
            {
                if (code == -1)
                {
                    // At end of input, match(end) throws a "Missing" error naming the delimiter,
                    // so the loop never casts -1 to a char.
                    match(end);
                }

                char c = (char) code;
                if (c == end)
                {
                    break;
                }
                match(c);
                sb.Append(c);
                code = reader.Peek();
            }
            match(end);
            return sb.ToString();
        }

        private void rseqliteral(List<RENode> list)
        {
            // examples:
            //    aaa; (literal aaa _ _)

            var sb = new StringBuilder();
            // prev holds the last character read, because a following quantifier binds only to
            // that one character.
            char prev = '|';
            for (;;)
            {
                switch (reader.Peek())
                {
                    case -1:
                    case '(':
                    case ')':
                    case '$':
                    case '[':
                    case '\\':
                        list.Add(new RELiteral(sb));
                        return;
                    case '?':
                    case '*':
                    case '+':
                    case '{':
                        // For "abc*", the run "abc" is cut back to "ab" and added as a literal,
                        // and then 'c' alone is wrapped by the star.
                        sb.Remove(sb.Length - 1, 1);
                        if (sb.Length > 0)
                        {
                            list.Add(new RELiteral(sb));
                        }
                        // rqualifier consumes the quantifier, or the whole {…} range, that follows
                        // the last character.
                        list.Add(rqualifier(new RELiteral(prev)));
                        return;
                    case '|':
                        list.Add(new RELiteral(sb));
                        return;
                    default:
                        prev = (char) reader.Read();
                        sb.Append(prev);
                        break;
                }
            }
        }

        private RENode rqualifier(RENode next)
        {
            // At most one quantifier is taken; any other character leaves the node unchanged.
            switch (reader.Peek())
            {
                case '*':
                    match('*');
                    next = mkstar(next);
                    break;
                case '+':
                    match('+');
                    next = mkplus(next);
                    break;
                case '?':
                    match('?');
                    next = mkquery(next);
                    break;
                case '{':
                    next = rrepeat(next);
                    break;
            }
            return next;
        }

        private RENode mkstar(RENode next)
        {
            return new REStar(next);
        }

        private RENode mkplus(RENode next)
        {
            return new REPlus(next);
        }

        private RENode mkquery(RENode next)
        {
            return new REQuery(next);
        }

        private char rescapeAsChar(bool inCharSet)
        {
            switch (reader.Peek())
            {
                case -1:
                    throw Expect("an escaped character following \\");
                case '$':
                case '%':
                case '(':
                case ')':
                case '*':
                case '+':
                case '-':
                case '.':
                case '?':
                case '[':
                case '\\':
                case ']':
                case '^':
                case '{':
                case '|':
                case '}':
                    // Escaped metacharacters fall through to the read below and stand for
                    // themselves, so \* is a literal '*'.
                    break;
                case 'a':
                    reader.Read();
                    return '\a';
                case 'b':
                    // \b is only accepted inside a character set, where it means backspace.
                    if (!inCharSet)
                    {
                        throw Error(inCharSet ? "Escape unsupported inside []: \\{0}" : "Unsupported escape: \\{0}.",
                                    (char) reader.Peek());
                    }
                    reader.Read();
                    return '\b';
                case 'e':
                    reader.Read();
                    return '\u001B';
                case 'f':
                    reader.Read();
                    return '\f';
                case 'n':
                    reader.Read();
                    return '\n';
                case 'r':
                    reader.Read();
                    return '\r';
                case 't':
                    reader.Read();
                    return '\t';
                case 'v':
                    reader.Read();
                    return '\v';
                case 'x':
                    match('x');
                    return rhexAsChar(2);
                case 'u':
                    match('u');
                    return rhexAsChar(4);
                default:
                    throw Error(inCharSet ? "Escape unsupported inside []: \\{0}" : "Unsupported escape: \\{0}.",
                                (char) reader.Peek());
            }

            // Shared exit for escaped metacharacters: the character is taken as it is and
            // consumed.
            char c = (char) reader.Peek();
            reader.Read();
            return c;
        }

        private RENode rescapeOutsideCSet()
        {
            match('\\');
            switch (reader.Peek())
            {
                // \s produces a single space rather than a set of whitespace, while \d and \w
                // produce character-set nodes.
                case 's':
                    match('s');
                    return new RELiteral(" ");
                case 'd':
                    match('d');
                    return RECSet.Digit();
                case 'w':
                    match('w');
                    return RECSet.WordChar();
                default:
                    return new RELiteral(rescapeAsChar(false));
            }
        }

        private char rhexAsChar(int digits)
        {
            int value = 0;
            for (int i = 0; i < digits; ++i)
            {
                // Builds the value most significant digit first; four digits fit in a char because
                // the largest is 0xFFFF.
                value = value*16 + rhexdigitvalue();
            }
            return (char) value;
        }

        private char rhexdigitvalue()
        {
            // The digit is peeked before it is read, so an invalid character is still unread when
            // Expect reports it.
            char c = (char) reader.Peek();
            int result;
            if (c >= '0' && c <= '9')
            {
                result = c - '0';
            }
            else if (c >= 'A' && c <= 'F')
            {
                result = c - 'A' + 10;
            }
            else if (c >= 'a' && c <= 'f')
            {
                result = c - 'a' + 10;
            }
            else
            {
                throw Expect("a hex digit");
            }
            reader.Read();
            return (char) result;
        }

        private RENode mkchar(char c)
        {
            if (System.Char.IsLetterOrDigit(c))
            {
                return new RELiteral(c);
            }
            return new RELiteral(c);
        }

        private RENode rrepeat(RENode next)
        {
            // examples:
            //    (aaa){3, 5}; (repeatsome (group ...) 3 5)

            match('{');
            int min = 0;
            // rnumber fails when no digits follow '{', and also when the digits overflow int, so
            // both give this error.
            if (!rnumber(ref min))
            {
                throw Error("Must have min in {min,max} repeat range.");
            }
            switch (reader.Peek())
            {
                case ',':
                    match(',');
                    int max = 0;
                    // {min,max} needs min <= max and gives RERepeatSome. {min,} has no upper
                    // digits and gives RERepeatMany, which is unbounded.
                    var anyMax = rnumber(ref max);
                    match('}');
                    if (anyMax)
                    {
                        if (min > max)
                        {
                            throw Error("min > max in {min,max}");
                        }
                        return new RERepeatSome(next, min, max);
                    }
                    else
                    {
                        return new RERepeatMany(next, min);
                    }
                default:
                    if (reader.Peek() == '-')
                    {
                        match(',');
                    }
                    match('}');
                    // {n} with one number means exactly n: RENone when n is 0, otherwise
                    // RERepeatSome with the single count.
                    if (min == 0)
                    {
                        return new RENone(next);
                    }
                    else
                    {
                        return new RERepeatSome(next, min);
                    }
            }
        }

        private bool rnumber(ref int num)
        {
            var c = reader.Peek();
            var sb = new StringBuilder();
            // Reads only ASCII digits and stops at the first other character, leaving it unread.
            while (c != -1 && ('0' <= c && c <= '9'))
            {
                reader.Read();
                sb.Append((char) c);
                c = reader.Peek();
            }
            int result;
            // int.TryParse on an empty digit string fails, which is how "no number present" is
            // reported to callers.
            var success = int.TryParse(sb.ToString(), out result);
            if (success)
            {
                num = result;
            }
            return success;
        }

        private RENode rcset()
        {
            bool invert = false;
            match('[');
            var set = new CSet();
            switch (reader.Peek())
            {
                // A ']' straight after '[' or "[^" is taken as a member of the set rather than its
                // end, so "[]a]" holds ']' and 'a'.
                case ']':
                    rcsetitem(set);
                    break;
                case '^':
                    match('^');
                    invert = true;
                    if (']' == reader.Peek())
                    {
                        rcsetitem(set);
                    }
                    break;
            }
            for (;;)
            {
                switch (reader.Peek())
                {
                    case -1:
                    case ']':
                        // At end of input, match(']') throws "Missing ']'"; otherwise it consumes
                        // the closing bracket.
                        match(']');
                        if (invert)
                        {
                            // Inversion happens only after every item has been added, so "[^a-z]"
                            // collects the range and then flips it.
                            set.Invert();
                        }
                        return new RECSet(set);
                    default:
                        rcsetitem(set);
                        break;
                }
            }
        }

        private void rcsetitem(CSet set)
        {
            char start;
            switch (reader.Peek())
            {
                case -1:
                    // An unterminated set ends here with a "Missing ']'" error, so start is never
                    // used.
                    match(']');
                    start = '\0';
                    break;
                case '\\':
                    match('\\');
                    start = rescapeAsChar(true);
                    break;
                default:
                    start = (char) reader.Read();
                    break;
            }
            switch (reader.Peek())
            {
                case -1:
                    match(']');
                    return;
                case '-':
                    // A '-' after an item starts a range, which rcsetAddTo completes.
                    rcsetAddTo(set, start);
                    return;
                default:
                    set.Add(start);
                    return;
            }
        }

        private void rcsetAddTo(CSet set, char start)
        {
            match('-');
            char finish;
            switch (reader.Peek())
            {
                case -1:
                    match(']');
                    return;
                // "[a-]": a '-' just before ']' is literal, so both 'a' and '-' are added, and the
                // ']' is left for rcset.
                case ']':
                    set.Add(start);
                    set.Add('-');
                    return;
                case '\\':
                    match('\\');
                    finish = rescapeAsChar(true);
                    break;
                default:
                    finish = (char) reader.Read();
                    break;
            }
            // Ranges are inclusive and must be ascending: "[a-f]" adds a through f, while "[f-a]"
            // is rejected.
            if (start > finish)
            {
                throw Error("[X-Y] range backwards (X comes after Y)");
            }
            set.AddInterval(start, finish);
        }

        private void match(char expected)
        {
            // Always consumes one character, even on a mismatch; end of input gives a "Missing"
            // message instead of a "found" one.
            int code = reader.Read();
            if (code != expected)
            {
                throw code == -1 ? Error("Missing '{0}'", expected) : Error("Expecting '{0}' but found '{1}'", expected, (char)code);
            }
        }

        private ParseError Expect(string expected)
        {
            int code = reader.Peek();
            // The "found" part is left out at end of input, because there is no character to show.
            string foundInfo = code == -1 ? "" : String.Format(" but found character '{0}'", (char)code);
            return Error("Expecting {0}{1}", expected, foundInfo);
        }

        private ParseError UnexpectedSpecial()
        {
            // The special character is peeked, not consumed, so it is only named in the message.
            int specialChar = reader.Peek();
            return
                Error("Missing leading value before special char '{0}'. Nothing to repeat.", (char) specialChar);
        }

        private ParseError Error(string message)
        {
            return new ParseError(message);
        }

        private ParseError Error(string format, params object[] args)
        {
            return new ParseError(String.Format(format, args));
        }
    }

    /// <summary>
    /// Exception type for every syntax error found while parsing an expression.
    /// </summary>
    public class ParseError : Exception
    {
        public ParseError(string s)
            : base(s)
        {
        }
    }
}
