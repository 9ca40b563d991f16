/*
 * A hand-written XML reader walks a TextReader one character at a time and reports elements, text,
 * whitespace and processing instructions to an IParseHandler; a handler below turns those events
 * into a SecurityElement tree. Parse drives ParseNode in a loop. Text is queued in a shared buffer
 * and flushed as one event just before the next tag, so CDATA and comments in between merge into
 * the surrounding text. Open element names sit on a stack that end tags must match, and a second
 * stack restores the context value taken from a fixed attribute. Read tracks line and column for
 * XmlParseException messages.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Globalization;
using System.Security;
using App.Resources;

namespace SecurityXml {

    #region - class Parser -

    // XML Parser
    // Takes input from a TextReader and feeds events
    // back to the handler.
    internal class SecurityXmlParser {
        // Parser events.
        public interface IAttributeList {
            /// <summary>
            /// Valid indexes for GetName and GetValue run from 0 to Length minus 1.
            /// </summary>
            int Length { get; }
            string GetName(int index);
            string GetValue(int index);
        }
        /// <summary>
        /// Events arrive in document order. OnDocumentStart comes first, and OnDocumentEnd only
        /// after a complete parse. Text and whitespace arrive just before the next tag, or at the
        /// end of input.
        /// </summary>
        public interface IParseHandler {
            // Beginning of XML input
            void OnDocumentStart(SecurityXmlParser parser);

            // End of XML input
            void OnDocumentEnd(SecurityXmlParser parser);

            // A start element tag, with attributes.
            void OnElementStart(string name, IAttributeList attributes);

            // An end tag
            void OnElementEnd(string name);

            // A processing instruction
            void OnProcessingInstruction(string target, string data);

            // Text found in the input file
            void OnText(string text);

            // IgnorableWhitespace found in the input file
            void OnWhitespace(string text);
        }

        // A simple implementation of Attributes that is used
        // by this parser internally
        class AttributeCollection : IAttributeList {
            /// <summary>
            /// Names and values are parallel lists kept in step by Add and Clear, so index i in
            /// both belongs to one attribute; a duplicate name is simply stored twice.
            /// </summary>
            ArrayList aNames = new ArrayList();
            ArrayList aValues = new ArrayList();
            public int Length
            {
                get { return aNames.Count; }
            }


            public string GetName (int index) {
                return (string) aNames [index];
            }

            public string GetValue (int index) {
                return (string) aValues [index];
            }

            // Used internally by the parser
            internal void Clear() {
                aNames.Clear();
                aValues.Clear();
            }

            internal void Add (string name, string value) {
                aNames.Add (name);
                aValues.Add (value);
            }
        };


        // Internal variables
        Stack	aElementNames	= new Stack();
        /// <summary>
        /// Runs parallel to aElementNames and holds, for each open element, the context value in
        /// force when it opened; an end tag uses it to restore the context.
        /// </summary>
        Stack	aElementQNames	= new Stack();
        IParseHandler	aXmlHandler;
        /// <summary>
        /// Shared by text, whitespace, CDATA, entity expansion and ReadUntil. ReadUntil empties it,
        /// which is why the tag-handling paths call FlushText before reading names or values.
        /// </summary>
        StringBuilder	aTextBuffer  = new StringBuilder (200);
        TextReader	aReader;
        /// <summary>
        /// Reusable scratch space for ReadName, doubled in place when a name outgrows it.
        /// </summary>
        char[]  aNameBuffer = new char [30];

        AttributeCollection aAttrList = new AttributeCollection();
        /// <summary>
        /// Line numbers start at 1. aLinePos is the column of the last character read and is reset
        /// to 1 after a newline.
        /// </summary>
        int	aLineNum	= 1;
        int	aLinePos 	= 0;
        /// <summary>
        /// Last value of the fixed attribute seen by ReadAttribute, saved and restored per element
        /// through aElementQNames.
        /// </summary>
        string context	= null;

        // Becomes true if everything read until now was whitespace
        bool	aPreserveWhitespace = false;

        // Used for tracking line numbers.
        bool	wasCR = false;


        // Create an exception
        Exception CreateError	(string message)
        {
            // Stamps the current line and column into the exception.
            return new XmlParseException	(message, aLineNum, aLinePos);
        }

        Exception CreateUnexpectedEndError	()
        {
            // Stack.CopyTo copies in pop order, so open elements are listed innermost first: for
            // example, <a><b> at end of input lists b and then a.
            string[] s = new string [aElementNames.Count];
            aElementNames.CopyTo (s, 0);

            string message = string.Format (StringTable2.ReadTextAt42654Len108(), string.Join (StringTable2.ReadFragment932Len2(), s));
            return CreateError	(message);
        }

        // True if this is a legal name symbol
        bool IsNameChar	(char c, bool start) {
            // With start true, this tests the first character of a name, where '-', '.', digits
            // and combining marks are refused. For example, a1 and a-b pass, while 1a and -a fail
            // at their first character.
            switch (c) {
                case ':':  return true;
                case '-':  return !start;
                case '.':  return !start;
                case '_':  return true;
                default:   // Latin-1 letters go here
                    // Above 256, a few listed code points and the 699 to 705 range are accepted
                    // whatever their category; all other characters fall through to the category
                    // test.
                    if	((int)c > 256) {
                        switch	(c) {
                            case '\u0559':
                            case '\u06e5':
                            case '\u06e6':
                                return true;
                            default:
                                if	((int)c >= 699 && (int)c <= 705) return true;
                                break;
                        }
                    }
                    switch	(Char.GetUnicodeCategory (c)) {
                        // Lm
                        case	UnicodeCategory.ModifierLetter:
                            // Mn
                        case	UnicodeCategory.NonSpacingMark:
                            // Mc
                        case	UnicodeCategory.SpacingCombiningMark:
                            // Me
                        case	UnicodeCategory.EnclosingMark:
                            // Nd
                        case	UnicodeCategory.DecimalDigitNumber:
                            return !start;
                            // Lu
                        case	UnicodeCategory.UppercaseLetter:
                            // Ll
                        case	UnicodeCategory.LowercaseLetter:
                            // Lt (single glyph for compound char, e.g., DZ)
                        case	UnicodeCategory.TitlecaseLetter:
                            // Lo
                        case	UnicodeCategory.OtherLetter:
                            // Nl
                        case	UnicodeCategory.LetterNumber:
                            return true;
                        default:
                            return false;
                    }
            }
        }

        /// <summary>
        /// Accepts only the four XML whitespace characters; the -1 that Peek returns at end of
        /// input is not whitespace.
        /// </summary>
        bool IsWhitespace	(int c) {
            switch (c) {
                case '\t':
                case '\n':
                case '\r':
                case ' ':
                    return true;
            }
            return false;
        }

        public void SkipWhitespace	() {
            ConsumeWhitespace	(false);
        }

        void ReadWhitespace	() {
            // Whitespace is buffered rather than dropped, so it can still become part of text or
            // be sent as a whitespace event.
            while (IsWhitespace (Peek())) {
                aTextBuffer.Append ((char)Read());
            }
            // Ignorable whitespace (heuristic: don't know Schema til
            // after we've read some more.
            if	(Peek() != '<' && Peek() >= 0) aPreserveWhitespace = false;
        }

        /// <summary>
        /// With required true, at least one whitespace character must come first or an error is
        /// thrown. After the first one is read, the rest is optional, and the loop stops at the
        /// first other character without consuming it.
        /// </summary>
        public void ConsumeWhitespace	(bool required) {
            while	(true) {
                switch	(Peek()) {
                    case '\u0009':
                    case '\u000a':
                    case '\u000d':
                    case '\x0020':
                        break;
                    default:
                        if	(required) throw CreateError(StringTable2.ReadTextAt40678Len46());
                        return;
                }
                Read();
                if	(required) required = false;
            }
        }

        // Advance a character and track line numbers
        int Peek() {
            return aReader.Peek();
        }

        int Read() {
            int ch = aReader.Read();
            if	(ch == '\n') wasCR = true;

            if	(wasCR) {
                aLineNum++;
                wasCR = false;
                aLinePos = 1;
            } else {
                aLinePos++;
            }

            return ch;
        }

        // Match a single character in the input stream
        public void Expect	(int expected) {
            // Consumes the character even when it does not match; at end of input the error lists
            // the open elements instead.
            int ch = Read();
            if	(ch < 0) throw CreateUnexpectedEndError();
            if	(ch != expected)
                throw CreateError	(string.Format(StringTable2.ReadTextAt40280Len52(), (char)expected, (char)ch));
        }

        /// <summary>
        /// Consumes the terminator without appending it, and expands entities only when asked. It
        /// returns the buffer and then clears it, so any text already queued becomes part of the
        /// result.
        /// </summary>
        string ReadUntil	(char terminator, bool expandEntities) {
            char ch;
            while	(true) {
                if	(Peek() < 0) throw CreateUnexpectedEndError();
                ch = (char)Read();
                if	(ch == terminator) break;
                else if (expandEntities && ch == '&') ReadEntity();
                else aTextBuffer.Append (ch);
            }
            string s = aTextBuffer.ToString();
            aTextBuffer.Length = 0;
            return s;
        }


        /// <summary>
        /// The first character must pass the start rules and later ones the looser rules. Reading
        /// stops without consuming the first non-name character: for ab= it returns ab and leaves
        /// '=' next.
        /// </summary>
        public string ReadName() {
            int length = 0;
            // Read first character
            if	(Peek() < 0 || !IsNameChar	((char)Peek(), true))
                throw CreateError	(StringTable2.ReadTextAt38732Len74());
            {
                int ch = Peek();
                while	(ch >= 0 && IsNameChar ((char)ch, false)) {
                    // Doubling keeps growth cheap: 30 slots become 60, then 120.
                    if	(length == aNameBuffer.Length) {
                        // Expand the name buffer
                        char[] n = new char [length * 2];
                        Array.Copy (aNameBuffer, 0, n, 0, length);
                        aNameBuffer = n;
                    }
                    aNameBuffer [length++] = (char)ch;
                    Read();
                    ch = Peek();
                }
            }
            if	(length == 0) throw CreateError	(StringTable2.ReadTextAt39376Len54());
            return new string (aNameBuffer, 0, length);
        }


        // Parse an XML file
        public void Parse	(TextReader reader,
                            IParseHandler handler) {
            // Cleanup first clears state left by an earlier run, including a run that ended in an
            // exception, since the error paths throw without cleaning up.
            Cleanup();
            aReader = reader;
            aXmlHandler = handler;

            aXmlHandler.OnDocumentStart	(this);

            // Main loop: while we still have stuff to read...
            while	(true) {
                // At end of input, queued text is delivered before the unclosed-element check, so
                // the handler may receive that text just before the exception.
                if	(Peek() < 0) {
                    FlushText();

                    if	(aElementNames.Count > 0)
                        throw CreateError	(string.Format(StringTable2.ReadTextAt37552Len54(), aElementNames.Peek()));
                    handler.OnDocumentEnd	(this);
                    Cleanup();
                    return;
                }
                ParseNode();
            }
        }

        // Clean up after a run.
        void Cleanup() {
            aLineNum     = 1;
            aLinePos    = 0;

            aXmlHandler  = null;
            aReader      = null;

            aElementNames.Clear();
            aElementQNames.Clear();
            aAttrList.Clear();

            aTextBuffer.Length = 0;

            context = null;
            aPreserveWhitespace = false;
        }

        // Parse an XML element
        public void ParseNode() {
            // Whitespace or not?
            if	(IsWhitespace (Peek())) {
                // Whitespace that starts an empty buffer is first marked as ignorable, and
                // ReadWhitespace or ReadText clears the mark if text follows. For example, two
                // spaces then <a> give a whitespace event, while two spaces then hi< give one text
                // event.
                if	(aTextBuffer.Length == 0) aPreserveWhitespace = true;
                ReadWhitespace();
            }

            if	(Peek() < 0) return;
            if	(Peek() != '<') {
                ReadText();
                return;
            }

            // Consumes '<' so the switch looks at the character after it.
            Read();

            switch	(Peek()) {
                case	'?':	// Processing instruction
                    // Make sure we output any queued up text first
                    FlushText();

                    Read();
                    string target = ReadName();

                    SkipWhitespace();
                    string	text = string.Empty;
                    // Each '?' not followed by '>' belongs to the data. ReadUntil has already
                    // consumed it, so a fixed fragment is appended and reading continues.
                    if	(Peek() != '?')
                        while	(true) {
                            text += ReadUntil	('?', false);
                            if	(Peek() == '>') break;
                            text += StringTable2.ReadTextAt15332Len2();
                        }

                    // The handler receives the instruction before the closing '>' is checked.
                    aXmlHandler.OnProcessingInstruction	(target, text);

                    Expect	('>');
                    break;

                case	'/':	// End tag
                    // Output any text real quick
                    FlushText();

                    // Error: no begin tag
                    if	(aElementNames.Count == 0) throw CreateUnexpectedEndError();

                    Read();
                    string tag = ReadName();

                    SkipWhitespace();

                    // Both stacks pop together, and context goes back to the value saved for the
                    // enclosing element, or to null at top level.
                    string expected = (string)aElementNames.Pop();
                    aElementQNames.Pop();
                    if	(aElementQNames.Count > 0) context= (string) aElementQNames.Peek();
                    else			     context= null;
                    {
                        // The mismatch is checked after the pop, so the error can name both the
                        // expected and the found tag.
                        if	(tag != expected) throw CreateError(string.Format(StringTable2.ReadTextAt191440Len88(), expected, tag));
                    };

                    aXmlHandler.OnElementEnd	(tag);

                    Expect	('>');
                    break;

                case '!': // Declaration
                    // Must be CDATA or uppercase DTD declaration
                    Read();

                    // CDATA content goes into the text buffer without FlushText, so it joins
                    // adjacent text in one event; comments are likewise skipped without splitting
                    // the text.
                    if	(Peek() == '[') {
                        Read();
                        if	(ReadName() != StringTable2.ReadTextAt35880Len10())
                            throw CreateError(StringTable2.ReadTextAt34886Len52());
                        Expect	('[');
                        ReadCData();
                    } else if (Peek() == '-') {
                        ReadComment();
                    } else {
                        // Every other declaration is rejected: both a wrong keyword and the
                        // expected keyword throw, with different messages.
                        if	(ReadName() != StringTable2.ReadTextAt35122Len14())
                            throw CreateError	(StringTable2.ReadTextAt34886Len54());
                        throw CreateError	(StringTable2.ReadTextAt33850Len86());
                    }
                    break;

                default:
                    // Make sure we output any queued up text first
                    FlushText();

                    // Read in the tag
                    string tagName	= ReadName();

                    // Read in the attributes, if any
                    while	(Peek() != '>' && Peek() != '/')
                        ReadAttribute	(aAttrList);	//read in attribute


                    // The same collection is reused for every tag and cleared right after this
                    // call, so a handler must copy anything it wants to keep.
                    aXmlHandler.OnElementStart	(tagName, aAttrList);

                    // All done, clear out the attribute list
                    aAttrList.Clear();

                    // If it's an empty element, signal so
                    SkipWhitespace();
                    // A self-closing tag gets its start and end events at once and is never
                    // pushed, so it needs no end tag.
                    if	(Peek() == '/') {
                        Read();
                        aXmlHandler.OnElementEnd	(tagName);
                    } else {
                        aElementNames.Push	(tagName);
                        aElementQNames.Push	(context);
                    }

                    Expect	('>');
                    break;
            }
            return;
        }

        // Passes queued text to the handler.
        void FlushText() {
            // A whitespace event is used only when the whole queued run is still marked as
            // preserved; the flag is reset together with the buffer.
            if	(aTextBuffer.Length == 0) return;

            if	(aPreserveWhitespace) aXmlHandler.OnWhitespace	(aTextBuffer.ToString());
            else				aXmlHandler.OnText	(aTextBuffer.ToString());

            aTextBuffer.Length = 0;
            aPreserveWhitespace = false;
        }

        // Read text until next '<'
        void ReadText() {
            // Clears the flag, so a run such as two spaces then hi is reported as text. '<' and
            // end of input are left unread for ParseNode.
            aPreserveWhitespace = false;
            while	(true) {
                int c = Peek();
                switch	(c) {
                    case '&':
                        Read();
                        ReadEntity();
                        break;
                    case '<':
                        return;
                    case -1:
                        return;
                    default:
                        aTextBuffer.Append ((char)Read());
                        break;
                }
            }
        }

        // Read an entity reference and append its character
        void ReadEntity	() {
            // Entity
            if	(Peek() == '#') {
                // The cast to char keeps only the low 16 bits. For example, "&#65;" appends 'A',
                // and "&#;" appends the character with code 0.
                Read();
                aTextBuffer.Append ((char)ReadCharacterReference());
                Expect (';');
            } else {
                string s = ReadName();
                Expect (';');

                // Named references are limited to five fixed names, which map to &, ", ', < and >;
                // any other name throws.
                if	(s == StringTable2.ReadTextAt20426Len6())
                    aTextBuffer.Append('&');
                else if	(s == StringTable2.ReadTextAt9752Len8())
                    aTextBuffer.Append('"');
                else if	(s == StringTable2.ReadTextAt32414Len8())
                    aTextBuffer.Append('\'');
                else if	(s == StringTable2.ReadTextAt1556Len4())
                    aTextBuffer.Append('<');
                else if	(s == StringTable2.ReadTextAt12322Len4())
                    aTextBuffer.Append('>');
                else
                    throw CreateError	(StringTable2.ReadTextAt96384Len144());
            }
        }

        // Read a number in the form &#dddd;
        int ReadCharacterReference() {
            // Missing digits give 0. Digit runs are not limited in length, so large values wrap
            // around the int range.
            int value = 0;

            // hex?
            if	(Peek() == 'x') {
                Read();

                // Reads any number of digits from 0-9, a-f or A-F,
                // stops at the first unrecongnized character. The
                // character will be tested by the Expect() function
                //  following this.
                while	(true) {
                    // Example: x41 reads 4, then 4 shifted left by 4 plus 1, giving 65.
                    int digit = Peek();
                    if (digit < 0) break;
                    else if ('0' <= digit && digit <= '9') value = (value << 4) + digit - '0';
                    else if ('A' <= digit && digit <= 'F') value = (value << 4) + digit - 'A' + 10;
                    else if ('a' <= digit && digit <= 'f') value = (value << 4) + digit - 'a' + 10;
                    else break;
                    Read();
                }
            }
            // decimal
            else  {
                // Reads any number of digits from 0-9, stops at the
                // first unrecongnized character. The character will
                // be tested by the Expect() function following this.
                int digit = Peek();
                while	(digit >= 0 && '0' <= digit && digit <= '9') {
                    // Example: 65 reads 6, then 6 times 10 plus 5, giving 65.
                    value = value * 10 + digit - '0';
                    Read();
                    digit = Peek();
                }
            }

            return value;
        }

        // Read an XML attribute.
        // Format: name=("|')value('|")
        // e.g. foo="123"
        void ReadAttribute	(AttributeCollection list)
        {
            // Whitespace is required before each attribute, so a name that directly follows the
            // previous value is an error; whitespace just before '/' or '>' ends the attribute
            // loop here.
            ConsumeWhitespace	(true);
            if	(Peek() == '/' || Peek() == '>') return;

            // Read the attribute name; e.g. foo=" in foo="123"
            string attributeName	= ReadName();

            SkipWhitespace();
            Expect('=');
            SkipWhitespace();

            string str;
            // Either quote may delimit the value, and the other quote may appear inside it;
            // ReadUntil expands entities in the value.
            switch(Read())
            {
                case '"':
                    str=ReadUntil('"', true);
                    break;
                case '\'':
                    str=ReadUntil('\'', true);
                    break;

                default:
                    throw CreateError(StringTable2.ReadTextAt29722Len62());
            }

            // Watch out for the Schema type
            if (attributeName == StringTable2.ReadTextAt28492Len18()) context = str;

            // Add to the attribute list
            list.Add (attributeName, str);
        }

        // Read in until reaching "]]>"; e.g. <![CDATA[xxxx]]>
        // where xxxx is the contents of the CDATA section.
        void ReadCData() {
            // Counts consecutive ']' characters, so the closing sequence can be found without
            // lookahead.
            int runCounter = 0;

            while	(true) {
                if	(Peek() < 0) throw CreateUnexpectedEndError();
                {
                    char ch = (char)Read();
                    if	(ch == ']') {
                        runCounter ++;
                    } else if (ch == '>' && runCounter > 1) {
                        // Only the last two ']' belong to the terminator and any extras are text:
                        // a]]]> yields a].
                        for	(int i = runCounter; i > 2; i--)
                            aTextBuffer.Append (']');
                        return;
                    } else {
                        // A ']' run that is not ended by '>' was content, so it is written back
                        // before the current character: a]b stays a]b.
                        for (int i = 0; i < runCounter; i++)
                            aTextBuffer.Append (']');

                        runCounter = 0;
                        aTextBuffer.Append (ch);
                    }
                }
            }
        }

        // Read in a comment; e.g. <!-- xxxx -->
        void ReadComment() {
            Expect('-');
            Expect('-');

            int ch;
            // A '-' makes the loop read one more character to test for a second '-'; a lone '-'
            // and the character after it are skipped together.
            while	((ch = Read()) != '-' || Read() != '-') {
                if	(ch < 0) throw CreateUnexpectedEndError();
            }

            // A doubled '-' must be followed by '>', so -- inside a comment, or --->, ends in an
            // error.
            if	(Read() != '>') throw CreateError(StringTable2.ReadTextAt27974Len84());
        }
    }
    #endregion


    // This class builds a SecurityElement from the XML.
    internal class SecurityElementBuilder : SecurityXmlParser, SecurityXmlParser.IParseHandler {
        // The reconstituted object graph.
        private SecurityElement root;
        /// <summary>
        /// Element that receives text events: the last started element, or the enclosing one after
        /// an end tag.
        /// </summary>
        private SecurityElement current;

        /// <summary>
        /// Open SecurityElements in nesting order; the top of the stack is the parent of the next
        /// start tag.
        /// </summary>
        private Stack elementStack;


        public SecurityElementBuilder() {
            elementStack = new Stack();
        }

        /// <summary>
        /// Resets root and the stack, then runs the inherited parser with this object acting as its
        /// own handler.
        /// </summary>
        public void Parse(string xml)
        {
            root = null;
            elementStack.Clear();
            this.Parse(new StringReader(xml), this);
        }

        /// <summary>
        /// Null if the last Parse saw no element; after an exception it can hold a partial tree.
        /// </summary>
        public SecurityElement GetResult()
        {
            return root;
        }

        #region Implementation of IParseHandler
        public void OnDocumentStart(SecurityXmlParser parser)
        {
        }

        public void OnProcessingInstruction(string target, string data)
        {
        }

        public void OnWhitespace(string text)
        {
        }

        public void OnElementStart(string name, IAttributeList attributes)
        {
            SecurityElement element = new SecurityElement(name);
            // The first element becomes the root. A second top-level element finds the stack
            // empty, and Peek throws InvalidOperationException.
            if (root == null)
            {
                root = element;
                current = element;
            }
            else
            {
                SecurityElement parent = (SecurityElement)elementStack.Peek();
                parent.AddChild(element);
            }
            elementStack.Push(element);
            current = element;
            int length = attributes.Length;
            for (int i = 0; i < length; i++)
            {
                // The parser has already expanded entities, so values are escaped again before
                // storing, because SecurityElement rejects raw characters such as '<' in attribute
                // values.
                current.AddAttribute(attributes.GetName(i), SecurityElement.Escape(attributes.GetValue(i)));
            }
        }

        public void OnElementEnd(string name)
        {
            elementStack.Pop();
            // After the root closes, current keeps pointing at the root.
            if (elementStack.Count > 0) current = (SecurityElement)elementStack.Peek();
        }

        public void OnText(string text)
        {
            // Assignment replaces earlier text, so for <a>x<b/>y</a> the element a keeps only y.
            current.Text = SecurityElement.Escape(text);
        }

        public void OnDocumentEnd(SecurityXmlParser parser)
        {
        }
        #endregion
    }

    /// <summary>
    /// Ignores every event, so parsing with it only checks the input against this parser's rules.
    /// </summary>
    internal class NullParseHandler : SecurityXmlParser.IParseHandler {
        public void OnDocumentStart(SecurityXmlParser parser) {}
        public void OnDocumentEnd(SecurityXmlParser parser) {}
        public void OnElementStart(string name, SecurityXmlParser.IAttributeList attributes) {}
        public void OnElementEnd(string name) {}
        public void OnText(string text) {}
        public void OnWhitespace(string text) {}
        public void OnProcessingInstruction(string target, string data) {}
    }


    internal class XmlParseException : SystemException {
        int line;
        int column;

        /// <summary>
        /// line and column come from the parser's position when CreateError ran, and they are also
        /// formatted into the message.
        /// </summary>
        public XmlParseException(string message, int line, int column)
          : base (string.Format(StringTable2.ReadTextAt26832Len34(), message, line, column)) {
            this.line	= line;
            this.column	= column;
        }
    }
}
