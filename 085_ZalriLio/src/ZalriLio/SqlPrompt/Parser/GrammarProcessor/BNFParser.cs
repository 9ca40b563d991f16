/*
 * Reads a grammar description through the static Lexer, keeping one token of lookahead in
 * currentToken. For each rule of the form nonterminal, colon, alternatives, semicolon, it builds a
 * regular expression over grammar element ids, then turns it into an NFA and a DFA that are
 * attached to that nonterminal in the SqlGrammar. Parse drives the work, and Alternative1,
 * Sequence and Reps form a recursive descent. In it, alternation binds loosest, then
 * concatenation, then the postfix star and plus. Lexer must be assigned before Parse is called,
 * because every read goes through it.
 */
namespace ZalriLio.SqlPrompt.Parser.GrammarProcessor
{
    public class BNFParser
    {
        /// <summary>
        /// Shared by all instances; Match, Advance and the error messages read its current text and
        /// line from here.
        /// </summary>
        public static parseBNF.Scanner Lexer;
        public Tokens currentToken;
        private SqlGrammar outputgrammar;
        public static bool WriteDots = false;

        public void Match(Tokens t)
        {
            // Only checks the lookahead and then consumes it; on a mismatch the message names the
            // expected token and the lexer's current line.
            if (currentToken != t)
                throw new System.Exception(string.Format("{0} expected at line {1}", t.ToString(), Lexer.yyline));

            Advance();
        }

        public void Advance()
        {
            currentToken = (Tokens)Lexer.yylex();
        }

        public void Parse(SqlGrammar outputgrammar)
        {
            this.outputgrammar = outputgrammar;
            outputgrammar.Nonterminals.Clear();

            //the id 0 is the token that denotes empty productions
            //we can use it as an optimalization, however, since the id for every nonterminal will be -index if it's
            //an index into the productions structure. That means if we always insert a dummy entry at index position 0
            //and assign the real productions from the position forward, we can use a quick negation to get the index to
            //look up the productions

            outputgrammar.Nonterminals.Add("nothing");

            // Loads the first token; the next four calls step past the header sections, so the
            // rule loop starts on the first rule head.
            Advance(); //get first token;

            Advance(); /*Terminals*/
            Advance(); /*Nonterminals*/
            Advance(); /*built-in*/
            Advance(); /*placeholders*/

            var regexps = new System.Collections.Generic.Dictionary<int, Regex<int>>();
            var names = new System.Collections.Generic.Dictionary<int, string>();

            while (currentToken != Tokens.eof)
            {
                var name = Lexer.yytext;
                // Nonterminal resolves the rule head to its id without consuming it;
                // Match(nonterm) below consumes it, so a head that is a terminal makes Match
                // throw.
                var id = Nonterminal();

                // Keys are negated ids. A repeated rule head replaces the earlier expression,
                // keeps the first stored name and prints a warning.
                if (regexps.ContainsKey(-id))
                {
                    Match(Tokens.nonterm);
                    Match(Tokens.col);
                    var regex0 = Alternative1();
                    Match(Tokens.semicol);
                    regexps[-id] = regex0;
                    System.Console.WriteLine("WARNING! Overriding the same nonterminal -> " +
                                             outputgrammar.Tokens.ToString() + " " + name);
                }
                else
                {
                    Match(Tokens.nonterm);
                    Match(Tokens.col);
                    var regex0 = Alternative1();
                    Match(Tokens.semicol);
                    regexps.Add(-id, regex0);
                    names.Add(-id, name);
                }
            }

            foreach (var kv in regexps)
            {
                // Each expression is compiled with a fresh name source and converted to a DFA;
                // negating the key again gives back the element id used to look up the
                // nonterminal.
                var dfa = kv.Value.MkNfa(new Nfa<int>.NameSource()).ToDfa();
                outputgrammar.GrammarPrimitives.Nonterminals(-kv.Key).Dfa = dfa;
            }
        }

        public Regex<int> Alternative1()
        {
            // Left-associative: a b | c | d yields Alt(Alt(Sequ(a, b), c), d).
            var left = Sequence();

            while (currentToken == Tokens.or)
            {
                Advance();
                var right = Sequence();
                left = new Alt<int>(left, right);
            }

            return (left);
        }

        public Regex<int> Sequence()
        {
            var left = Reps();

            // Keeps concatenating while the lookahead can start another Reps; any other token,
            // such as or, rbracket or semicol, ends the sequence.
            while (currentToken == Tokens.lbracket || currentToken == Tokens.term || currentToken == Tokens.nonterm)
            {
                var right = Reps();
                left = new Sequ<int>(left, right);
            }

            return (left);
        }

        int Nonterminal()
        {
            if (currentToken == Tokens.term)
            {
                int num;
                // The text is upper-cased before it is looked up in the token table; an unknown
                // name throws with the line number.
                if (!outputgrammar.Tokens.NamesToValues.TryGetValue(Lexer.yytext.ToUpper(), out num))
                    throw new System.Exception(string.Format("undefined terminal [{0}] at line {1}", Lexer.yytext, Lexer.yyline));

                return num;
            }
            else
            {
                // A nonterminal seen for the first time, either as a rule head or inside a body,
                // is appended to the list before its id is read.
                if (outputgrammar.Nonterminals.IndexOf(Lexer.yytext) == -1)
                {
                    outputgrammar.Nonterminals.Add(Lexer.yytext);
                }

                return outputgrammar.GrammarPrimitives.Nonterminals(Lexer.yytext).GrammarElementID;
            }
        }

        public Regex<int> Reps()
        {
            Regex<int> tmp;
            if (currentToken == Tokens.lbracket)
            {
                Advance();
                tmp = Alternative1();
                Match(Tokens.rbracket);
            }
            else if (currentToken == Tokens.term || currentToken == Tokens.nonterm)
            {
                var nonT = Nonterminal();
                tmp = new Atom<int>(nonT);
                // Nonterminal does not consume the token, so it is consumed here after the atom is
                // built.
                Advance();
            }
            else
            {
                // When nothing that can start an item follows, as in an empty alternative, the
                // item is the empty expression, so a rule like A : ; parses.
                tmp = new Eps<int>();
            }

            if (currentToken == Tokens.star)
            {
                tmp = new Star<int>(tmp);
                Advance();
            }
            else if (currentToken == Tokens.plus)
            {
                // X+ is expanded to X followed by X*, with both parts sharing the same
                // subexpression object.
                tmp = new Sequ<int>(tmp, new Star<int>(tmp));
                Advance();
            }

            return tmp;
        }
    }
}
