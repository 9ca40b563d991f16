/*
 * Process-wide usage counters for grammar coverage. Callers report each terminal and nonterminal
 * id they hit, and the counts accumulate in static dictionaries until Reset clears both. The print
 * methods write tab-separated name and count lines to the console for the SqlServer2000 token set
 * and grammar, showing 0 for ids never counted.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Parser
{
    public static class GrammarCover
    {
        /// <summary>
        /// Hit count per terminal token type.
        /// </summary>
        private static readonly IDictionary<int, int> terminalUsage = new Dictionary<int, int>();

        // Saves the number of times each nonterminal rule has been evaluated
        // If a rule has positive counter then it has been examined at least one time
        private static readonly IDictionary<int, int> nonTerminalUsage = new Dictionary<int, int>();

        public static void Reset()
        {
            nonTerminalUsage.Clear();
            terminalUsage.Clear();
        }

        /// <summary>
        /// Starts a missing key at 1 and adds one otherwise, so three calls with key 5 leave
        /// dict[5] equal to 3.
        /// </summary>
        private static void incrementKey(IDictionary<int, int> dict, int key)
        {
            int temp = 0;
            if (dict.TryGetValue(key, out temp))
            {
                dict[key] = temp + 1;
            }
            else
            {
                dict.Add(key, 1);
            }
        }

        public static void IncrementTerminal(int key)
        {
            incrementKey(terminalUsage, key);
        }

        public static void IncrementNonTerminal(int key)
        {
            incrementKey(nonTerminalUsage, key);
        }

        /// <summary>
        /// Returns the live dictionary, so later increments and Reset show through to the caller.
        /// </summary>
        public static IDictionary<int, int> GetNonTerminalsCoverage()
        {
            return nonTerminalUsage;
        }

        public static IDictionary<int, int> GetTerminalsCoverage()
        {
            return terminalUsage;
        }

        public static void printConsoleCoverageTerminals()
        {
            Console.Out.WriteLine("The coverage of the terminals is:");
            IDictionary<int, int> termMap = GetTerminalsCoverage();
            foreach (var pair in Lexer.SqlTokens.GetTokens(Metadata.ServerType.SqlServer2000).ValuesToNames)
            {
                if (!termMap.ContainsKey(pair.Key))
                    Console.Out.WriteLine(pair.Value + "\t" + 0);
                else
                    Console.Out.WriteLine(pair.Value + "\t" + termMap[pair.Key]);
            }
        }

        public static void printConsoleCoverageNonTerminals()
        {
            IDictionary<int, int> nonTermMap = GetNonTerminalsCoverage();
            SqlGrammar gram = SqlGrammar.GetGrammar(Metadata.ServerType.SqlServer2000);
            Console.Out.WriteLine("The coverage of the non terminals is:");
            // Nonterminal i is looked up under key -i, so its count appears only if it was
            // recorded with the negated index; entry 0 uses key 0.
            for (int i = 0; i < gram.Nonterminals.Count; ++i)
            {
                if (!nonTermMap.ContainsKey(-i))
                    Console.Out.WriteLine(gram.Nonterminals[i] + "\t" + 0);
                else
                    Console.Out.WriteLine(gram.Nonterminals[i] + "\t" + nonTermMap[-i]);
            }
        }
    }
}
