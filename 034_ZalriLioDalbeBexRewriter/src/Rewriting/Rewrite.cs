using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Rewriter.Rewriting
{
    /// <summary>
    ///   A queue of alterations to apply to a string.
    /// </summary>
    /// <remarks>
    ///   Sample usage:
    ///   <code>
    /// Rewrite r = new Rewrite();
    /// r.AddRewrite(0, "hello".Length, "Goodbye");
    /// r.AddRewrite("hello ".Length, "world".Length, "everyone");
    /// string result = r.ApplyRewrite("hello world");
    /// // result = "Goodbye everyone"
    /// </code>
    ///   <para>
    ///     Only simple replacement, deletion and concatenation are
    ///     supported.  Overlapping alterations are not allowed.
    ///     Deletions are simulated by rewriting to an empty string.
    ///   </para>
    ///   <para>
    ///     Be very aware when constructing your alterations that
    ///     the rewriting is performed LAZILY, which means that the
    ///     text stream is not re-written until it is demanded by a
    ///     call to Read/ReadBlock/ReadToEnd/Peek/etc.  This means that you can queue
    ///     up changes to a reader and then pass that reader to an external
    ///     function for evaluation, and the data will be rewritten as it
    ///     goes.  Changes must all be performed BEFORE the first Read.
    ///   </para>
    /// </remarks>
    public sealed class Rewrite {
        /// <summary>The separator to place between lines</summary>
        [Obsolete("Please use Environment.NewLine instead")]
        public static readonly string Newline = Environment.NewLine;

        /// <summary>
        /// Keyed by start position only; RewritePosition compares m_Start alone, so two
        /// instructions can never share a start, whatever their lengths.
        /// </summary>
        private readonly SortedList<RewritePosition, RewriteInstruction>
            m_Rewrites = new SortedList<RewritePosition, RewriteInstruction>();

        /// <summary>
        ///   Whether the given range overlaps on a rewrite that has already been added.
        /// </summary>
        /// <remarks>
        ///   <para>
        ///     This function works by doing a binary search on the rewrite
        ///     list, which should be O(log n).  It then needs to determine
        ///     which case we are dealing with, now that we have found the
        ///     closest (or maybe an exact match).
        ///   </para>
        ///   <para>
        ///     The function includes special cases to handle
        ///     the following corner situations:
        ///     <list type="">
        ///       <item>Indenting a zero-length newline</item>
        ///       <item>Adding a string instead of indenting at a point
        ///             where we have indented</item>
        ///       <item>Calling insert at any point where there is already a
        ///             rewrite that contains an indent in it</item>
        ///     </list>
        ///   </para>
        /// </remarks>
        /// <param name="start">The start position to check</param>
        /// <param name="length">The length to check</param>
        /// <returns>Whether the given range is not legitimate because it overlaps an existing range</returns>
        public bool Overlaps(int start, int length) {
            // A binary search over start positions. After it, max indexes the last entry at or
            // before start and min the first entry at or after it; they are equal on an exact hit.
            int min = 0;
            int max = m_Rewrites.Count - 1;

            while (max >= min) {
                int mid = (max + min)/2;
                RewritePosition pos = m_Rewrites.Keys[mid];
                int midVal = pos.m_Start;

                if (midVal < start)
                    min = mid + 1;
                else if (midVal > start)
                    max = mid - 1;
                else {
                    // The value we are looking for is here :)
                    max = min = mid;
                    break;
                }
            }

            // now we need to work out what happened
            if (max >= 0) {
                // On an exact hit, before and after are the same entry, so both checks below test
                // that one instruction.
                RewritePosition before = m_Rewrites.Keys[max];

                // Hack for indenting zero-length newline:
                if (before.m_Start == start && before.m_Length == 0 &&
                    m_Rewrites.Values[max] is RewriteAsIndentOnly) {
                    // A zero-length indent-only marker at this exact start does not block a new
                    // instruction there; callers remove it first.
                    return false;
                }

                // (start) or (   start  ) or    (alteration)
                if (before.m_Start + before.m_Length > start ||
                    before.m_Length == 0 && before.m_Start == start) {
                    // The earlier entry overlaps when it runs past start. An empty entry at the
                    // same start also counts as taken, because the list cannot hold two entries
                    // with one start.
                    return true;
                }
            }
            // Any entry starting exactly at start conflicts even for a zero-length request, since
            // keys are unique by start.
            if (min < m_Rewrites.Count) {
                RewritePosition after = m_Rewrites.Keys[min];

                // Hack for indenting zero-length newline:
                if (after.m_Start == start && after.m_Length == 0 &&
                    m_Rewrites.Values[min] is RewriteAsIndentOnly) {
                    return false;
                }

                // This also catches if we are trying to insert in the middle of an indentation - but that's fine, because no one
                // should be trying to do that as it's a load of nonsense!
                // Zero length strings that are equal to the start of the alteration
                // position should still match.
                if (start + length > after.m_Start || start == after.m_Start)
                    return true;
            }
            return false;
        }

        /// <summary>
        ///   Find an existing instruction at the given position and return
        ///   it if it exists.  This is used by several functions to see if they
        ///   can easily overwrite a GotoIndent instruction.
        /// </summary>
        /// <param name="position">The position to search for</param>
        /// <returns>An existing rewrite instruction if there is one at the specified point, null otherwise</returns>
        private RewriteInstruction IndentInstructionAt(int position) {
            // A zero-length probe still matches any entry at this start, because only m_Start is
            // compared. Despite the name, this returns an instruction of any type.
            var posTest = new RewritePosition(position, 0);
            RewriteInstruction instr;
            if (m_Rewrites.TryGetValue(posTest, out instr))
                return instr;
            return null;
        }

        /// <summary>Add a rewrite instruction to the queue, overlaps are not allowed</summary>
        /// <param name="start">Where to start the alteration</param>
        /// <param name="length">The length of text that the alteration acts on</param>
        /// <param name="replacement">The text to replace that with</param>
        /// <exception cref="RewriteOverlapsException">If the specified range overlaps an existing range</exception>
        /// <exception cref="ArgumentOutOfRangeException">If {start} or {length} are negative</exception>
        public void AddRewrite(int start, int length, string replacement) {
            // Check for special indent rewrite instruction (see GotoIndent etc)
            RewriteInstruction instr = IndentInstructionAt(start);
            if (instr is RewriteAsString || instr is RewriteAsStringBuilder)
                instr = null;

            // If we're rewriting an indent-only instruction (zero length)
            // then our rules are a bit different, since we are allowed to
            // rewrite the same spot again; otherwise we disallow overlaps
            if (instr == null && Overlaps(start, length))
                throw new RewriteOverlapsException();

            // This validation runs after the overlap test, so a negative start can raise
            // RewriteOverlapsException before ArgumentOutOfRangeException.
            if (start < 0)
                throw new ArgumentOutOfRangeException("start", "Rewrite start cannot be negative");
            if (length < 0)
                throw new ArgumentOutOfRangeException("length", "Rewrite length cannot be negative");


            // If we're 'overwriting' an existing Goto-Indent instruction, then
            // we must ensure that we don't destroy its important
            // position/guard state, so we kick out the old entry before putting
            // the new one in
            if (instr != null) {
                // Removal matches by start alone, so the existing entry goes regardless of its own
                // length. Without this, Add would throw on the duplicate key.
                m_Rewrites.Remove(new RewritePosition(start, length));
            }

            m_Rewrites.Add(new RewritePosition(start, length), new RewriteAsString(replacement));
        }

        /// <summary>
        ///   Given a range, fetch the existing concatenate or indent instructions
        ///   (if they exist).  We perform a binary search as optimised by BCL;
        ///   it's probably O(log n).  We'll cope with the other cases in here too.
        ///   The reason that so many cases are handled is that the different situations
        ///   have complex conditions to determine whether they are safe or not, and
        ///   we don't want these situations inline in the Concat function, so I factored
        ///   them out.
        /// </summary>
        /// <param name="start">The start of the range.</param>
        /// <param name="generalInstruction">The rewrite instruction (if any) just before the range</param>
        /// <param name="popInstruction">The indent instruction used by the backtracking parser (if any) that has been removed to make way for you</param>
        private RewritePosition FetchExistingInstructions(int start,
                                                          out RewriteInstruction generalInstruction,
                                                          out RewriteInstruction popInstruction) {
            popInstruction = null;
            generalInstruction = null;
            // The length is irrelevant to lookup; only start is compared.
            RewritePosition curPos = new RewritePosition(start, 0);
            RewritePosition middle = null;
            if (m_Rewrites.ContainsKey(curPos))
            {
                int index = m_Rewrites.IndexOfKey(curPos);
                generalInstruction = m_Rewrites.Values[index];
                middle = m_Rewrites.Keys[index];
                if (middle == null)
                    throw new InvalidOperationException("Oops: found a rewrite that does not have a position (this should have been impossible)");
            }
            // An indent-only marker is reported separately, so callers may replace it instead of
            // treating it as a clash.
            if (generalInstruction != null) {
                if (generalInstruction is RewriteAsIndentOnly) {
                    popInstruction = generalInstruction;
                    generalInstruction = null;
                }
            }
            return middle;
        }

        /// <summary>
        ///   Concatenates the given text at the current location.
        ///   Uses a StringBuilder for efficiency.
        /// </summary>
        /// <remarks>
        ///   Appending must either occur at exactly one point which has previously
        ///   been alteration-free, or where only appendings have taken place
        ///   (and not replacements, because you can't combine these two sensibly,
        ///   due to the complexity of alterations overlapping).
        /// </remarks>
        /// <param name="start">The location to append the text to, must be a point where either nothing has already happened or we only have been appending stuff already</param>
        /// <param name="concat">String to insert at the given location</param>
        /// <exception cref="RewriteOverlapsException">The start position was not legal, see conditions listed above.</exception>
        /// <exception cref="ArgumentOutOfRangeException">If {start} is negative</exception>
        public void ConcatenateInsertion(int start, string concat) {
            // With no existing entry, the insertion is checked like a zero-length rewrite. If an
            // entry exists, the checks below decide instead.
            RewriteInstruction generalInstruction;
            RewriteInstruction popInstruction;
            RewritePosition middle = FetchExistingInstructions(start, out generalInstruction, out popInstruction);

            // check for legality
            if (popInstruction == null && generalInstruction == null) {
                // verify start/length (we only move on if we're sure it's all correct)
                if (Overlaps(start, 0))
                    throw new RewriteOverlapsException();
            }
            if (start < 0)
                throw new ArgumentOutOfRangeException("start", "Rewrite start cannot be negative");

            var generalAsString = generalInstruction as RewriteAsString;
            var generalAsBuilder = generalInstruction as RewriteAsStringBuilder;
            // Only plain string or builder entries can be extended; goto-indent and wrap entries
            // are refused.
            if (generalInstruction != null && generalAsString == null && generalAsBuilder == null)
                throw new RewriteOverlapsException(
                    "Tried to concatenate at a place that does not contain a string rewrite");
            // A non-empty replacement over real source text cannot take more text. An empty-length
            // or empty-string entry can be turned into a builder.
            if (middle != null && middle.m_Length > 0 && generalAsString != null &&
                generalAsString.m_RewriteString.Length > 0)
                throw new RewriteOverlapsException(
                    "Tried to concatenate at a place that already contains a replacement rewrite");

            // do it
            if (generalAsBuilder != null) {
                generalAsBuilder.m_RewriteStringBuilder.Append(concat);
            } else {
                // The existing length is kept, so merging into a deletion still skips the same
                // source span.
                var pos = new RewritePosition(start, middle != null ? middle.m_Length : 0);
                if (generalAsString != null) {
                    // Swapped for a builder so later concatenations append in place without
                    // touching the list again.
                    m_Rewrites.Remove(pos);
                    // Create a new rewrite to add our string into the currently existing string
                    generalAsBuilder = new RewriteAsStringBuilder(generalAsString.m_RewriteString);
                    generalAsBuilder.m_RewriteStringBuilder.Append(concat);
                    m_Rewrites.Add(pos, generalAsBuilder);
                } else {
                    if (popInstruction != null) {
                        // Drops the indent-only marker at this start so that Add does not hit the
                        // duplicate key.
                        m_Rewrites.Remove(pos);
                    }
                    m_Rewrites.Add(pos, new RewriteAsStringBuilder(concat));
                }
            }
        }


        /// <summary>
        ///   Modify text by overwriting a region of text with the text supplied.
        ///   Uses a StringBuilder for efficiency when repeatedly modifying text.
        /// </summary>
        /// <remarks>The first time a given range is overwritten, its contents are deleted and the replacement string is added, afterwards new text is appended to the end.</remarks>
        /// <param name="start">The location to append the text to, must be a point where either nothing has already happened or we only have been appending stuff already.</param>
        /// <param name="length">The length of text that the alteration acts on.</param>
        /// <param name="alteration">String to insert at the given location.</param>
        /// <exception cref="RewriteOverlapsException">The start position was not legal.</exception>
        /// <exception cref="ArgumentOutOfRangeException">If {start} or {length} are negative</exception>
        public void ConcatenateAlteration(int start, int length, string alteration) {
            if (start < 0)
                throw new ArgumentOutOfRangeException("start", "Rewrite start cannot be negative");
            if (length < 0)
                throw new ArgumentOutOfRangeException("length", "Rewrite length cannot be negative");

            RewriteInstruction generalInstruction;
            RewriteInstruction popInstruction;
            RewritePosition middle = FetchExistingInstructions(start, out generalInstruction, out popInstruction);

            // No string entry here: behaves like AddRewrite, except a waiting indent-only marker
            // is replaced.
            if (generalInstruction == null) {
                if (Overlaps(start, length))
                    throw new RewriteOverlapsException();
                if (popInstruction != null) {
                    m_Rewrites.Remove(new RewritePosition(start, length));
                }
                m_Rewrites.Add(new RewritePosition(start, length), new RewriteAsString(alteration));
                return;
            }


            // Only zero-length entries can be extended. Their text then takes over the new length,
            // for example an insertion "(" at 5 becomes a replacement of the span starting at 5.
            if (middle.m_Length != 0)
                throw new RewriteOverlapsException();

            var generalAsString = generalInstruction as RewriteAsString;
            var generalAsBuilder = generalInstruction as RewriteAsStringBuilder;
            if (generalInstruction != null && generalAsString == null && generalAsBuilder == null)
                throw new RewriteOverlapsException(
                    "Tried to concatenate at a place that does not contain a string rewrite");
            // This cannot fire, because a non-zero length has already thrown above.
            if (middle != null && middle.m_Length > 0)
                throw new RewriteOverlapsException(
                    "Tried to concatenate at a place that already contains a replacement rewrite");

            // do it
            if (generalAsBuilder == null) {
                generalAsBuilder = new RewriteAsStringBuilder(generalAsString.m_RewriteString);
            }
            generalAsBuilder.m_RewriteStringBuilder.Append(alteration);

            // replace anything that has been in this position with our RewriteStringBuilder
            RewritePosition pos = new RewritePosition(start, length);
            // Removes by start, then re-adds with the new length, since the key's length is
            // immutable.
            m_Rewrites.Remove(middle);
            m_Rewrites.Add(pos, generalAsBuilder);
        }

        /// <summary>
        ///   Delete a specified section of text.  Overlaps are not allowed.
        /// </summary>
        /// <param name="start">Where the text to delete starts</param>
        /// <param name="length">The length of text to delete</param>
        /// <exception cref="RewriteOverlapsException">If the specified range overlaps an existing range</exception>
        /// <exception cref="ArgumentOutOfRangeException">If {start} or {length} are negative</exception>
        public void Delete(int start, int length) {
            if (start < 0)
                throw new ArgumentOutOfRangeException("start", "Rewrite start cannot be negative");
            if (length < 0)
                throw new ArgumentOutOfRangeException("length", "Rewrite length cannot be negative");

            RewriteInstruction generalInstruction;
            RewriteInstruction popInstruction;
            RewritePosition middle = FetchExistingInstructions(start, out generalInstruction, out popInstruction);

            if (generalInstruction == null) {
                if (Overlaps(start, length))
                    throw new RewriteOverlapsException();

                if (popInstruction != null) {
                    m_Rewrites.Remove(new RewritePosition(start, length));
                }
                m_Rewrites.Add(new RewritePosition(start, length), new RewriteAsString(""));
                return;
            }

            // Only an insertion point can be widened into a deletion. Its existing text is kept
            // and now replaces the deleted span.
            if (middle.m_Length != 0)
                throw new RewriteOverlapsException();

            // perform the switcheroo :)
            RewritePosition targetPos = new RewritePosition(start, length);
            m_Rewrites.Remove(middle);
            m_Rewrites.Add(targetPos, generalInstruction);
        }

        /// <summary>
        ///   Replace a given Element and all of its text
        /// </summary>
        /// <param name="ast">The AST node to rewrite</param>
        /// <param name="replacement">The text to replace it with</param>
        internal void AddRewrite(Element ast, string replacement) {
            int treeStart = ast.TreeStart;
            // The span runs from TreeStart up to, but not including, TreeEnd.
            int treeLength = ast.TreeEnd - treeStart;
            AddRewrite(treeStart, treeLength, replacement);
        }

        /// <summary>
        ///   Indent the next line from the current position.  This is a smart operator and will try to
        ///   do the right thing according to these rules:
        ///   <list type="bullet">
        ///     <item>
        ///       If the last line ended in whitespace (i.e. we are half way through writing
        ///       the next line off), then just drop the next part of the line into our own
        ///       private indentation, overwriting the text that is there (whitespace).
        ///     </item>
        ///     <item>
        ///       If the last line did not end in whitespace (i.e. we are on the first
        ///       word of a new line), then carry on indenting the next line if the current
        ///       indentation stack is not empty.
        ///     </item>
        ///     <item>
        ///       Otherwise, go to indentation level 0.
        ///     </item>
        ///   </list>
        /// </summary>
        /// <param name="start">The start of the text that will be rewritten</param>
        /// <param name="length">The length of text that will be rewritten</param>
        /// <param name="stackOffset">The number of indent levels to move +/- (+/- according to available levels)</param>
        /// <param name="forceNewline">Force a CRLF to be written before any indentation occurs</param>
        /// <param name="canBeFlush">Allow flush with left margin indentation</param>
        /// <param name="neverNewline">This indent command will go as far as it can on the current line, but will never actually write a newline</param>
        /// <param name="extraSpaces">The number of spaces to add onto the calculated indentation level</param>
        /// <exception cref="ArgumentOutOfRangeException">If {start} or {length} are negative</exception>
        public void GotoIndent(int start, int length, int stackOffset, bool forceNewline, bool canBeFlush,
                               bool neverNewline, int extraSpaces) {
            // Check for existing
            RewriteInstruction instr = IndentInstructionAt(start);
            if (instr is RewriteAsString || instr is RewriteAsStringBuilder)
                instr = null;

            // If we're rewriting an indent-only instruction (zero length)
            // then our rules are a bit different, since we are allowed to
            // rewrite the same spot again; otherwise we disallow overlaps
            if (instr == null && Overlaps(start, length))
                throw new RewriteOverlapsException();

            if (start < 0)
                throw new ArgumentOutOfRangeException("start", "Rewrite start cannot be negative");
            if (length < 0)
                throw new ArgumentOutOfRangeException("length", "Rewrite length cannot be negative");

            if (instr != null) {
                // If we're rewriting a Goto-Indent instruction that already contains
                // exactly the same semantics, then we don't need to do anything
                var asGotoInstr = instr as RewriteAsGotoIndent;
                // An identical goto-indent is kept only when its extra spaces are fewer than the
                // new request; otherwise it is replaced. m_NeverNewline is not compared.
                if (asGotoInstr != null && asGotoInstr.m_CanBeFlush == canBeFlush &&
                    asGotoInstr.m_ForceNewline == forceNewline && asGotoInstr.m_StackOffset == stackOffset &&
                    asGotoInstr.m_AdditionalSpaces < extraSpaces)
                    return;
                // Otherwise we must ensure that we don't destroy its important
                // position/guard state, so we kick out the old entry before putting
                // the new one in
                m_Rewrites.Remove(new RewritePosition(start, length));
            }

            // Setup the new GotoIndent rewrite instruction
            m_Rewrites.Add(new RewritePosition(start, length),
                           new RewriteAsGotoIndent(stackOffset, forceNewline,
                                                   canBeFlush, neverNewline, extraSpaces));
        }

        /// <summary>
        ///   Updates the stream to be evaluated by retrieving a new buffer and rewriting it, that buffer is returned through some number of calls to Read.
        /// </summary>
        /// <returns>A TextReader where the source has any rewriting necessary already applied.</returns>
        public TextReader GetRewriteReader(TextReader sourceReader) {
            // Each call creates an independent reader that consumes sourceReader. Instructions
            // added after reading starts may be missed, because the reader indexes the list by
            // position.
            return new RewriteReader(sourceReader, this);
        }

        /// <summary>
        ///   Updates the stream to be evaluated by retrieving a new buffer and rewriting it, that buffer is returned through some number of calls to Read.
        /// </summary>
        /// <returns>A RewriteReader where the source has any rewriting necessary already applied.</returns>
        public TextReader GetRewriteReader(string sourceString) {
            return GetRewriteReader(new StringReader(sourceString));
        }

        public string ApplyRewrite(string sourceString) {
            return GetRewriteReader(sourceString).ReadToEnd();
        }

        /// <value>The start of the earliest rewrite position.</value>
        public int RewriteStart {
            // Both bounds are 0 when no instructions exist.
            get { return m_Rewrites.Count > 0 ? m_Rewrites.Keys[0].m_Start : 0; }
        }

        /// <value>The end of the last rewrite position.</value>
        public int RewriteEnd {
            get {
                if (m_Rewrites.Count <= 0)
                    return 0;
                RewritePosition pos = m_Rewrites.Keys[m_Rewrites.Count - 1];
                // This uses the entry with the greatest start; it assumes no earlier entry ends
                // later, which the overlap rules maintain.
                return pos.m_Start + pos.m_Length;
            }
        }

        /// <value>The number of characters that have had rewrite instructions added to them.</value>
        public int RewriteLength {
            get { return RewriteEnd - RewriteStart; }
        }

        /// <value>The number of rewrite instructions that we have.</value>
        public int RewriteCount {
            get { return m_Rewrites.Count; }
        }

        /// <summary>Tuple type representing a range in the source string.</summary>
        private sealed class RewritePosition : IComparable<RewritePosition> {
            public readonly int m_Length;
            public readonly int m_Start;

            public RewritePosition(int start, int length) {
                m_Start = start;
                m_Length = length;
            }

            #region IComparable Members

            /// <summary>
            /// Equality ignores m_Length, so SortedList lookups, removals and duplicate checks go
            /// by start only.
            /// </summary>
            public int CompareTo(RewritePosition obj) {
                if (m_Start > obj.m_Start)
                    return 1;
                if (m_Start < obj.m_Start)
                    return -1;
                return 0;
            }

            #endregion
        }

        #region Nested type: RewriteInstruction

        /// <summary>Base class for various rewrite instructions that we store in m_Rewrites</summary>
        private abstract class RewriteInstruction {}

        #endregion

        #region Nested type: RewriteAsIndentOnly

        /// <summary>
        ///   Rewrite instruction class to carry a zero-length rewrite at a given
        ///   location.  We need this to correctly carry out rewrites when the backtracking
        ///   happens and we wish to SET/RECORD/EMIT an indent value rather than the text
        ///   we are currently rewriting.
        /// </summary>
        private sealed class RewriteAsIndentOnly : RewriteInstruction {}

        #endregion

        #region Nested type: RewriteAsString

        /// <summary>Rewrite instruction to write the given string, discarding the source</summary>
        private sealed class RewriteAsString : RewriteInstruction {
            public readonly string m_RewriteString;

            public RewriteAsString(string rewriteString) {
                // A null replacement becomes an empty string, which is a deletion.
                m_RewriteString = rewriteString ?? "";
            }
        }

        #endregion

        #region Nested type: RewriteAsStringBuilder

        /// <summary>Rewrite instruction to write the given string (using a StringBuilder if necessary), discarding the source</summary>
        private sealed class RewriteAsStringBuilder : RewriteInstruction {
            public readonly StringBuilder m_RewriteStringBuilder;

            public RewriteAsStringBuilder(string rewriteString) {
                m_RewriteStringBuilder = new StringBuilder(rewriteString ?? "");
            }
        }

        #endregion

        #region Nested type: RewriteAsGotoIndent

        /// <summary>
        ///   <para>
        ///     An instruction to 'goto' some indent level in the text.
        ///     Intelligently tracks what happens with the current indentation
        ///     state, and moves to the appropriate indent level by either
        ///     writing in some padding or by writing a CRLF first.
        ///   </para>
        ///   <para>
        ///     This is a clever object indeed and actually acts quite a lot
        ///     like an undo stack to recover newlines and spaces that get
        ///     thrown away by the Wrap instructions that we use.
        ///   </para>
        /// </summary>
        private sealed class RewriteAsGotoIndent : RewriteInstruction {
            public readonly int m_AdditionalSpaces;
            public readonly bool m_CanBeFlush;
            public readonly bool m_ForceNewline;
            public readonly bool m_NeverNewline;
            public readonly int m_StackOffset;

            public RewriteAsGotoIndent(int stackOffset, bool forceNewline, bool canBeFlush, bool neverNewline,
                                       int additionalSpaces) {
                m_StackOffset = stackOffset;
                m_ForceNewline = forceNewline;
                m_CanBeFlush = canBeFlush;
                m_NeverNewline = neverNewline;
                m_AdditionalSpaces = additionalSpaces;
            }
        }

        #endregion

        #region Nested type: RewriteAsWrap

        /// <summary>
        ///   Instruction to wrap a new line (i.e. write a carriage return) if we are
        ///   going beyond the wrap window that we have established.
        /// </summary>
        private sealed class RewriteAsWrap : RewriteInstruction {
            /// <summary>How far to look ahead to see where the end of the wrap block is</summary>
            public readonly int m_FinalPosition;
            /// <summary>The delta from the current indent level at which line lengths should never go beyond</summary>
            public readonly int m_MaxPosition;
            /// <summary>Patch string to replace the wrap instruction and subsequent rewrites with</summary>
            /// <remarks>Typically this contains only a pair of parentheses to enclose a subexpression, hence the naming :)</remarks>
            public readonly string m_Replacement;
            public readonly int m_StackOffset;

            public RewriteAsWrap(int finalPosition, int maxPosition, int stackOffset, string replacement) {
                m_FinalPosition = finalPosition;
                m_MaxPosition = maxPosition;
                m_StackOffset = stackOffset;
                m_Replacement = replacement;
            }
        }

        #endregion

        #region Nested type: RewriteReader

        /// <summary>
        /// Streams the source while splicing in instruction output. All state that can be rewound
        /// sits in m_State, so a wrap lookahead can be undone by popping the stack.
        /// </summary>
        private class RewriteReader : TextReader {
            /// <summary>Some dumb junk that is used to skip to the end of a rewrite instruction</summary>
            private readonly char[] m_BufferOfGarbage = new char[64];
            private readonly Rewrite m_Alterations;
            private readonly Stack<RewriteState> m_PreviousStates = new Stack<RewriteState>();
            /// <summary>
            ///   A buffer of what the source has served us, we need this in case
            ///   we have to rewind (e.g. in the Wrap instruction).
            /// </summary>
            /// <remarks>
            ///   We may need memory location guards in the future to protect
            ///   the program from running out of memory (Wrap could be a problem
            ///   on long lines in particular).  Memory should not
            ///   become a problem because it is garbage collected and there are
            ///   no unnecessary copies.
            /// </remarks>
            private StringBuilder m_LookaheadBuffer;
            /// <summary>
            /// Outside lookahead, once this many cached characters have been consumed, the consumed
            /// prefix is trimmed to bound memory.
            /// </summary>
            private const int m_LookaheadBufferFlushSize = 1024;
            private RewriteState m_State = new RewriteState();
            private readonly TextReader m_Source;

            /// <summary>
            ///   The read actions will be dynamically modified to read from the lookahead buffer
            ///   if they are not the top level read function (and they will degenerate into block reading
            ///   since we can peek at arbitrary amounts of the lookahead buffer for free).
            /// </summary>
            private readonly ReadAction m_Read;

            private readonly ReadAction m_ReadBlock;


            /// <summary>
            ///   Create a rewrite reader that alters a source string with the rules supplied
            ///   when the object is constructed.
            /// </summary>
            /// <param name="source">The source text to read</param>
            /// <param name="alterations">How to modify the object</param>
            public RewriteReader(TextReader source, Rewrite alterations) {
                m_Source = source;
                m_Alterations = alterations;

                m_State.m_RewriteIndex = 0;
                m_State.m_SourcePosition = 0;

                // Bound to the source reader once; ReadSource reroutes to ReadBlock during
                // lookahead.
                m_Read = source.Read;
                m_ReadBlock = source.ReadBlock;

                // The bottom indent level is column 0, so stack offsets resolve against at least
                // one level.
                m_State.m_IndentColumns.Push(0);

                // Update next alteration
                if (alterations.m_Rewrites.Count > 0) {
                    m_State.m_NextAlteration = alterations.m_Rewrites.Keys[0];
                    m_State.m_NextInstruction = alterations.m_Rewrites.Values[0];
                }
            }

            private void UpdateColumnInformation(char[] buffer, int index, int count) {
                for (int i = index; i < index + count; ++i) {
                    // '\r' and '\n' each reset the column. A CRLF pair resets twice with no other
                    // effect.
                    if (buffer[i] == '\n' || buffer[i] == '\r') // Screw DOS/Mac compatibility for newlines
                    {
                        if (m_State.m_MaxColumn < m_State.m_Column)
                            m_State.m_MaxColumn = m_State.m_Column;
                        m_State.m_Column = 0;
                        m_State.m_OnlyWhitespace = true;
                        m_State.m_SomeWhitespace = true;
                    } else if (buffer[i] == ' ') {
                        // A space: we keep track of this to allow us to wrap lines later on
                        ++m_State.m_Column;
                        m_State.m_SomeWhitespace = true;
                    } else if (buffer[i] == '\t') {
                        // Tabs advance to the next multiple of 6: column 4 goes to 6, and column 6
                        // goes to 12.
                        m_State.m_Column = m_State.m_Column/6*6 + 6;
                        m_State.m_SomeWhitespace = true;
                    } else {
                        m_State.m_Column++;
                        m_State.m_OnlyWhitespace = false;
                        m_State.m_SomeWhitespace = false;
                    }
                }
            }

            /// <summary>Do a full story so far, and push that on a stack so that we can come back to where we were.</summary>
            private void MarkLookahead() {
                // The copy becomes live and the original is pushed, so Rewind restores the exact
                // state from before the lookahead.
                var newState = new RewriteState(m_State);
                m_PreviousStates.Push(m_State);
                m_State = newState;
            }

            /// <summary>
            ///   Read until a specific position, fills the temporary lookahead buffer
            ///   so that the program will be rewindable to that point later on.
            /// </summary>
            /// <param name="lookaheadPosition">The lowest source position to attain</param>
            private string LookaheadTo(int lookaheadPosition) {
                MarkLookahead();
                m_State.m_LookingAhead = true;

                var lookaheadSb = new StringBuilder();
                var buf = new char[1];
                // Reads one character at a time through PerformRead, so instructions in the span
                // are applied while columns are measured. The collected text is not used by the
                // caller.
                while (m_State.m_SourcePosition < lookaheadPosition) {
                    int amount = PerformRead(m_ReadBlock, buf, 0, 1);
                    if (amount <= 0)
                        break;
                    lookaheadSb.Append(buf[0]);
                }
                return lookaheadSb.ToString();
            }

            /// <summary>Revert to the last remembered state after a MarkLookahead().</summary>
            private void Rewind() {
                m_State = m_PreviousStates.Pop();
            }

            /// <summary>
            ///   Read from the source into the supplied buffer.  Allowing for the fact that we need
            ///   to rewind, we read from the private lookahead buffer rather than from the source in some cases.
            /// </summary>
            /// <param name="whichAction">
            ///   Which method to call on the source reader.  We use this because
            ///   sometimes we need to call ReadBlock even though the function we
            ///   are emulating is itself Read() (if we are doing a lookahead).
            /// </param>
            /// <param name="buffer">The buffer to fill</param>
            /// <param name="index">The index within the buffer to fill from</param>
            /// <param name="count">The number of characters to read</param>
            /// <returns>The number of characters read</returns>
            private int ReadSource(ReadAction whichAction, char[] buffer, int index, int count) {
                // Any pushed state means a lookahead is in progress, and everything read must be
                // cached for replay.
                bool reallyLookAhead = m_PreviousStates.Count > 0;
                int amountRead = 0;

                // If we're really performing lookahead, i.e. we're in
                // Wrap() etc, then we must always do a full buffer read
                // so that our own buffers can work (we use ReadBlock in this
                // case even if the function we are emulating is Read()).
                if (reallyLookAhead)
                    whichAction = m_ReadBlock;

                // First the lookahead buffer
                if (m_LookaheadBuffer != null && m_State.m_LookaheadPosition < m_LookaheadBuffer.Length) {
                    int charsCached = count;
                    if (charsCached + m_State.m_LookaheadPosition > m_LookaheadBuffer.Length)
                        charsCached = m_LookaheadBuffer.Length - m_State.m_LookaheadPosition;

                    // Replays characters read during an earlier lookahead before touching the
                    // source again.
                    m_LookaheadBuffer.CopyTo(m_State.m_LookaheadPosition, buffer, index, charsCached);
                    index += charsCached;
                    count -= charsCached;
                    m_State.m_LookaheadPosition += charsCached;
                    amountRead += charsCached;

                    // If we just read off the end of the buffer then we can
                    // junk it now (I know this hurts performance but hey it's
                    // SQL, it's really small already)
                    if (!reallyLookAhead) {
                        if (m_State.m_LookaheadPosition >= m_LookaheadBuffer.Length) {
                            m_LookaheadBuffer = null;
                            m_State.m_LookaheadPosition = 0;
                        } else if (m_State.m_LookaheadPosition >= m_LookaheadBufferFlushSize) {
                            m_LookaheadBuffer.Remove(0, m_State.m_LookaheadPosition);
                            m_State.m_LookaheadPosition = 0;
                        }
                    }
                }

                if (count > 0) {
                    int actuallyRead = whichAction(buffer, index, count);
                    if (reallyLookAhead) {
                        // If we're in full lookahead mode we want to store the
                        // data so that we can rewind if necessary
                        if (m_LookaheadBuffer == null)
                            m_LookaheadBuffer = new StringBuilder();
                        // Only lookahead reads are cached; Rewind restores m_LookaheadPosition, so
                        // the same text is served again.
                        m_LookaheadBuffer.Append(buffer, index, actuallyRead);
                        m_State.m_LookaheadPosition += actuallyRead;
                    }
                    amountRead += actuallyRead;
                }

                // The position counts source characters consumed, whether they came from the cache
                // or the source.
                m_State.m_SourcePosition += amountRead;
                return amountRead;
            }

            /// <summary>
            ///   Performs a read on source, taking into account any Rewrites.
            /// </summary>
            /// <param name="whichAction">Read or ReadBlock, depending on what we need.</param>
            /// <param name="buffer">The buffer to read into.</param>
            /// <param name="index">The index into the buffer to read into.</param>
            /// <param name="count">How much to read.</param>
            /// <returns>The amount read from source.</returns>
            private int PerformRead(ReadAction whichAction, char[] buffer, int index, int count) {
                int amountRead = 0;
                do {
                    // if a zero-length read we return zero (unless
                    // we have something rewriteable)
                    if (count == 0) {
                        // A zero-length call still resolves a pending instruction's text, or moves
                        // past one whose text is all read, which Peek relies on, then returns 0.
                        if (m_State.m_NextAlteration == null || m_State.m_NextRewriteString != null &&
                            m_State.m_RewriteAmountRead < m_State.m_NextRewriteString.Length)
                            return 0;
                    }

                    // we should either read some source or output some rewriting data now
                    if (m_State.m_NextAlteration == null) {
                        int actuallyRead = ReadSource(whichAction, buffer, index, count);
                        amountRead += actuallyRead;
                        return amountRead;
                    }

                    // figure out whether it's a read or a writing operation we are doing
                    if (m_State.m_SourcePosition < m_State.m_NextAlteration.m_Start) {
                        // read
                        int amount = count;
                        // Reads stop exactly at the next instruction start, so the source boundary
                        // never falls inside a read.
                        if (m_State.m_SourcePosition + count > m_State.m_NextAlteration.m_Start)
                            amount = m_State.m_NextAlteration.m_Start - m_State.m_SourcePosition;
                        int actuallyRead = ReadSource(whichAction, buffer, index, amount);
                        amountRead += actuallyRead;
                        // Tracks column and whitespace state for indent and wrap decisions.
                        UpdateColumnInformation(buffer, index, actuallyRead);
                        index += actuallyRead;
                        count -= actuallyRead;

                        // hit EOF
                        if (actuallyRead < amount)
                            return amountRead;
                    }

                    // write
                    if (m_State.m_SourcePosition == m_State.m_NextAlteration.m_Start) {
                        // create if we don't yet have a rewrite string
                        if (m_State.m_NextRewriteString == null) {
                            if (m_State.m_NextInstruction is RewriteAsString)
                                m_State.m_NextRewriteString =
                                    ((RewriteAsString) m_State.m_NextInstruction).m_RewriteString;
                            else if (m_State.m_NextInstruction is RewriteAsIndentOnly)
                                m_State.m_NextRewriteString = "";
                            else if (m_State.m_NextInstruction is RewriteAsGotoIndent) {
                                StringBuilder output = new StringBuilder();
                                RewriteAsGotoIndent indent = (RewriteAsGotoIndent) m_State.m_NextInstruction;
                                int level;
                                int actualColumn = m_State.m_Column;

                                // A negative offset indexes the stack from the top: -1 picks the
                                // level below the top. A positive or too-deep offset throws.
                                if (indent.m_StackOffset == 0)
                                    level = m_State.m_IndentColumns.Peek();
                                else
                                    level = m_State.m_IndentColumns.ToArray()[-indent.m_StackOffset];

                                if (indent.m_AdditionalSpaces != 0)
                                    level += indent.m_AdditionalSpaces;

                                // With a forced newline, any non-whitespace on the current line is
                                // broken first.
                                if (indent.m_ForceNewline && !m_State.m_OnlyWhitespace) {
                                    output.Append(Environment.NewLine);
                                    actualColumn = 0;
                                }

                                // We should emit a newline because...
                                if (actualColumn > level ||
                                    (!indent.m_ForceNewline && actualColumn == level && !m_State.m_SomeWhitespace &&
                                     !indent.m_CanBeFlush)) {
                                    // With neverNewline, the indent target becomes the current
                                    // column, or one past it to leave a space after text.
                                    if (indent.m_NeverNewline) {
                                        if (m_State.m_SomeWhitespace)
                                            level = actualColumn;
                                        else
                                            level = actualColumn + 1;
                                    } else {
                                        output.Append(Environment.NewLine);
                                        actualColumn = 0;
                                    }
                                }

                                if (level < 0)
                                    level = 0;

                                // Pads from the current column, for example column 2 to level 6
                                // writes four spaces.
                                output.Append(' ', level - actualColumn);

                                m_State.m_NextRewriteString = output.ToString();
                            } else if (m_State.m_NextInstruction is RewriteAsWrap) {
                                var instr = (RewriteAsWrap) m_State.m_NextInstruction;

                                // With no wrap needed, only the replacement text is written.
                                m_State.m_NextRewriteString = instr.m_Replacement;

                                int level;
                                if (instr.m_StackOffset == 0)
                                    level = m_State.m_IndentColumns.Peek();
                                else
                                    level = m_State.m_IndentColumns.ToArray()[-instr.m_StackOffset];

                                // Special case - if we're at a severely low indent level then forget it, we will want to wrap, so we might
                                // as well get on with it.  Also don't do the lookahead if we're already doing a lookahead, because we cannot
                                // have nested completely accurate information.
                                if (level < instr.m_MaxPosition - 16 && m_PreviousStates.Count <= 0) {
                                    bool wrapToNextLine = false;
                                    if (m_State.m_Column > instr.m_MaxPosition) {
                                        // optimisation: skip the whole lookahead thing and just do it if we're already off the side of the wrapping requirements
                                        wrapToNextLine = true;
                                    }

                                    if (!wrapToNextLine && !m_State.m_LookingAhead) {
                                        // if we're already wrapped we don't have to do this bit
                                        m_State.m_MaxColumn = 0;
                                        LookaheadTo(instr.m_FinalPosition);
                                        if (m_State.m_Column > instr.m_MaxPosition ||
                                            m_State.m_MaxColumn > instr.m_MaxPosition)
                                            wrapToNextLine = true;
                                        // Restores position, columns and the instruction index, so
                                        // the measured text is read again for real from the cache.
                                        Rewind();
                                    }

                                    if (wrapToNextLine) {
                                        var wrap = new StringBuilder();
                                        int actualColumn = m_State.m_Column;

                                        // Insert a carriage return if we are not already at the start of the line
                                        if (!m_State.m_OnlyWhitespace) {
                                            wrap.Append(Environment.NewLine);
                                            actualColumn = 0;
                                        }

                                        if (actualColumn > level) {
                                            wrap.Append(Environment.NewLine);
                                            actualColumn = 0;
                                        }

                                        wrap.Append(' ', level - actualColumn);
                                        // When wrapping, the newline and padding replace
                                        // m_Replacement entirely.
                                        m_State.m_NextRewriteString = wrap.ToString();
                                    }
                                }
                            } else if (m_State.m_NextInstruction is RewriteAsStringBuilder) {
                                m_State.m_NextRewriteString =
                                    ((RewriteAsStringBuilder) m_State.m_NextInstruction).m_RewriteStringBuilder
                                        .ToString();
                            }
                        }

                        // keep reading from the new string until we can't anymore

                        int writeAmount = count;
                        // Copies as much of the pending text as fits; the rest stays for later
                        // reads through m_RewriteAmountRead.
                        if (writeAmount > m_State.m_NextRewriteString.Length - m_State.m_RewriteAmountRead)
                            writeAmount = m_State.m_NextRewriteString.Length - m_State.m_RewriteAmountRead;
                        m_State.m_NextRewriteString.CopyTo(m_State.m_RewriteAmountRead, buffer, index, writeAmount);
                        amountRead += writeAmount;
                        UpdateColumnInformation(buffer, index, writeAmount);
                        index += writeAmount;
                        count -= writeAmount;
                        m_State.m_RewriteAmountRead += writeAmount;
                    }

                    // if we have finished writing, wind the source back as necessary
                    if (m_State.m_NextRewriteString != null &&
                        m_State.m_RewriteAmountRead == m_State.m_NextRewriteString.Length) {
                        // After the text is fully written, the replaced source span is read into a
                        // scratch buffer and discarded.
                        while (m_State.m_SourcePosition <
                               m_State.m_NextAlteration.m_Start + m_State.m_NextAlteration.m_Length)
                        {
                            int remainingToRead = m_State.m_NextAlteration.m_Start + m_State.m_NextAlteration.m_Length -
                                                  m_State.m_SourcePosition;
                            // Ensure we do not read too much for the buffer
                            if (remainingToRead > m_BufferOfGarbage.Length) {
                                remainingToRead = m_BufferOfGarbage.Length;
                            }
                            int amount = ReadSource(whichAction, m_BufferOfGarbage, 0, remainingToRead);
                            // A short read here means the source ended inside the replaced span.
                            if (amount != remainingToRead)
                                return amountRead;
                        }
                    }

                    // we can only progress to the next instruction if there is no real writing of data to be done, or we have just finished writing do it
                    if (m_State.m_NextRewriteString == null ||
                        m_State.m_RewriteAmountRead >= m_State.m_NextRewriteString.Length) {
                        // Advances only once the whole span has been skipped. Zero-length
                        // instructions advance right after their text.
                        if (m_State.m_SourcePosition >=
                            m_State.m_NextAlteration.m_Start + m_State.m_NextAlteration.m_Length) {
                            m_State.m_RewriteIndex++;
                            m_State.m_RewriteAmountRead = 0;

                            // nothing more 
                            if (m_State.m_RewriteIndex >= m_Alterations.m_Rewrites.Count) {
                                m_State.m_NextAlteration = null;
                                m_State.m_NextInstruction = null;
                                m_State.m_NextRewriteString = null;
                            } else {
                                m_State.m_NextAlteration = m_Alterations.m_Rewrites.Keys[m_State.m_RewriteIndex];
                                m_State.m_NextInstruction = m_Alterations.m_Rewrites.Values[m_State.m_RewriteIndex];
                                m_State.m_NextRewriteString = null;
                            }
                        }
                    }
                } while (count > 0);

                return amountRead;
            }

            public override int Read() {
                var buf = new char[1];
                // Goes through ReadBlock so that a zero-length instruction yielding no text does
                // not look like end of input.
                if (ReadBlock(buf, 0, 1) != 1)
                    return -1; // eof

                return buf[0];
            }

            public override int Read(char[] buffer, int index, int count) {
                return PerformRead(m_Read, buffer, index, count);
            }

            public override int ReadBlock(char[] buffer, int index, int count) {
                return PerformRead(m_ReadBlock, buffer, index, count);
            }

            /// <summary>
            /// Peeking at a plain source character uses the source directly. At an instruction, its
            /// pending text is shown without being consumed.
            /// </summary>
            public override int Peek() {
                if (m_State.m_NextAlteration == null || m_State.m_SourcePosition < m_State.m_NextAlteration.m_Start)
                    return m_Source.Peek();
                if (m_State.m_SourcePosition == m_State.m_NextAlteration.m_Start && m_State.m_NextRewriteString == null)
                    PerformRead(m_ReadBlock, new char[0], 0, 0);
                if (m_State.m_SourcePosition == m_State.m_NextAlteration.m_Start &&
                    m_State.m_RewriteAmountRead < m_State.m_NextRewriteString.Length) {
                    return m_State.m_NextRewriteString[m_State.m_RewriteAmountRead];
                }
                // skip garbage
                while (m_State.m_SourcePosition <
                       m_State.m_NextAlteration.m_Start + m_State.m_NextAlteration.m_Length) {
                    int remainingToRead = m_State.m_NextAlteration.m_Start + m_State.m_NextAlteration.m_Length -
                                          m_State.m_SourcePosition;
                    // Ensure we do not read too much for the buffer
                    if (remainingToRead > m_BufferOfGarbage.Length) {
                        remainingToRead = m_BufferOfGarbage.Length;
                    }
                    // Reads the remaining span into the scratch buffer; a short read means the
                    // source ended inside the span.
                    int amount = m_Source.ReadBlock(m_BufferOfGarbage, 0, remainingToRead);
                    if (amount < remainingToRead)
                        return -1;
                    m_State.m_SourcePosition += amount;
                }
                PerformRead(m_ReadBlock, new char[0], 0, 0);
                // Recurses after moving on to the next instruction.
                return Peek();
            }

            #region Nested type: RewriteState

            /// <summary>
            ///   This class encapsulates the state of parsing as we rewrite the source text.
            /// </summary>
            /// <remarks>
            ///   We use this structure to track the state of the parser as we do
            ///   lookaheads, so a MarkLookahead() function to store the current state
            ///   and PreviousState(s) to retrieve a set of states off the stack.
            /// </remarks>
            private sealed class RewriteState {
                /// <summary>Which column we are currently up to (h'okay)</summary>
                public int m_Column;
                /// <summary>What our position is in the lookahead buffer (only relevant to us after rewinding <see cref="m_SourcePosition"/> was called)</summary>
                public int m_LookaheadPosition;
                /// <summary>Whether we are now doing a lookahead</summary>
                public bool m_LookingAhead;
                /// <summary>How wide is the longest line we have parsed (also the current line)</summary>
                public int m_MaxColumn;
                /// <summary>Our current position in the alterations list</summary>
                public RewritePosition m_NextAlteration;
                /// <summary>The null or actual rewrite instruction for this position</summary>
                /// <remarks>We have this object (per rewrite) in addition to the position
                ///   of the instruction because we can have extra bits 'discovered' at any
                ///   given point in the text, if the parser has to backtrack to say a previous
                ///   point, then it will retrace its steps and might walk right over our next
                ///   instruction!  We keep the data here so that we can:  a) respond if we do
                ///   walk over ourselves and b) check for legality when additional bits of state
                ///   are discovered.</remarks>
                public RewriteInstruction m_NextInstruction;
                /// <summary>
                ///   Our decoding of the next instruction, in terms of writing a replacement string out,
                ///   and how much of that has been read so far
                /// </summary>
                public string m_NextRewriteString;
                /// <summary>How much of our rewrite string (see <see cref="m_NextRewriteString"/>) we have written back out to the parser</summary>
                public int m_RewriteAmountRead;
                /// <summary>Which rewrite instruction we are currently dealing with</summary>
                public int m_RewriteIndex;
                /// <summary>Our position in the <em>source</em> stream</summary>
                public int m_SourcePosition;

                /// <summary>The columns of all our nested indent levels (type: Stack of integers)</summary>
                public readonly Stack<int> m_IndentColumns = new Stack<int>();

                public bool m_OnlyWhitespace = true;
                public bool m_SomeWhitespace = true;

                public RewriteState() {}

                /// <summary>
                /// The indent stack is rebuilt from a Stack enumeration, which yields top first and
                /// so reverses the order. m_LookingAhead is not copied.
                /// </summary>
                public RewriteState(RewriteState copyState) {
                    m_NextAlteration = copyState.m_NextAlteration;
                    m_NextInstruction = copyState.m_NextInstruction;
                    m_NextRewriteString = copyState.m_NextRewriteString;
                    m_RewriteAmountRead = copyState.m_RewriteAmountRead;
                    m_RewriteIndex = copyState.m_RewriteIndex;
                    m_SourcePosition = copyState.m_SourcePosition;
                    m_Column = copyState.m_Column;
                    m_MaxColumn = copyState.m_MaxColumn;
                    m_OnlyWhitespace = copyState.m_OnlyWhitespace;
                    m_SomeWhitespace = copyState.m_SomeWhitespace;
                    m_IndentColumns = new Stack<int>(copyState.m_IndentColumns);
                    m_LookaheadPosition = copyState.m_LookaheadPosition;
                }
            }

            #endregion

            #region Nested type: ReadAction

            /// <summary>
            ///   Read and ReadBlock are very similar in signature, so this delegate is the
            ///   generic type of either of those two methods (which stream to call, Read or ReadBlock).
            /// </summary>
            private delegate int ReadAction(char[] buffer, int index, int count);

            #endregion
        }

        #endregion

        public delegate void RewriteDelegate(int start, int length, string replacement);
    }
}
