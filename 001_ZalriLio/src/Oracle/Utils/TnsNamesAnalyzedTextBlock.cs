/*
 * Holds one block found by TnsNamesAliasParser: where it starts and ends in the cleaned file text,
 * the text it was cut from, and whether its brackets balance. It also keeps the alias text before
 * the block's first '=', and TrimmedAliases splits that text on commas into names.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.Utils
{
    namespace ZalriLio.Oracle.Utils
    {
        public class TnsNamesAnalyzedTextBlock
        {
            public TnsNamesAnalyzedTextBlock(Int32 startCharIndexInFile, Int32 firstEqualityCharIdxInAnalyzedText, Int32 endBlockIdxInFile, String analyzedTextBlock,
                                             bool doesThisBlockHaveCorrectBracketCount)
            {
                StartCharIndexInFile = startCharIndexInFile;
                EndBlockIdxInFile = endBlockIdxInFile;
                FirstEqualityCharIdxInAnalyzedText = firstEqualityCharIdxInAnalyzedText;
                AnalyzedTextBlock = analyzedTextBlock;

                // Remove(index) keeps the characters before the '='; for "A,B = (...)" with '=' at
                // 4 that is "A,B ". An index of 0 leaves no aliases.
                Aliases =
                    (analyzedTextBlock.Length > 0) & (analyzedTextBlock.Length > (firstEqualityCharIdxInAnalyzedText + 1))
                        ? analyzedTextBlock.Remove(firstEqualityCharIdxInAnalyzedText)
                        : "";
                // Set only when the text is longer than two characters and the '=' is past index
                // 0.
                BlockTextFromEqualityCharToEnd =
                    analyzedTextBlock.Length > 2 && FirstEqualityCharIdxInAnalyzedText > 0
                        ? analyzedTextBlock.Substring(firstEqualityCharIdxInAnalyzedText + 1)
                        : "";
                DoesThisBlockHaveCorrectBracketCount = doesThisBlockHaveCorrectBracketCount;
            }

            public Int32 StartCharIndexInFile { get; private set; }
            public Int32 FirstEqualityCharIdxInAnalyzedText { get; set; }
            public Int32 EndBlockIdxInFile { get; private set; }
            public string AnalyzedTextBlock { get; set; }
            public string Aliases { get; private set; }
            public string BlockTextFromEqualityCharToEnd { get; private set; }
            public bool DoesThisBlockHaveCorrectBracketCount { get; private set; }

            public List<string> TrimmedAliases
            {
                get
                {
                    var results = new List<string>();
                    // Rebuilt on every access. "A, B " gives "A" and "B", and the empty piece left
                    // by a trailing comma is dropped.
                    var aliasesArray = Aliases.Trim().Split(',');
                    foreach (var alias in aliasesArray)
                    {
                        if (alias != "")
                            results.Add(alias.Trim());
                    }
                    return results;
                }
            }
        }
    }
}
