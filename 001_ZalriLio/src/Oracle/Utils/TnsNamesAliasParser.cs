/*
 * Extracts alias names from the text of a tnsnames.ora file by counting brackets rather than
 * parsing a full grammar. Construction strips '#' comments and then cuts the text into consecutive
 * blocks. Each block runs from its start to the end of the first balanced parenthesised group
 * after its first '='. The text before that '=' holds the block's aliases, and GetTnsEntries
 * collects them from blocks whose brackets balance. The file is looked for in the TNS_ADMIN
 * directory first and in the home's NETWORK\ADMIN folder second.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace ZalriLio.Oracle.Utils
{
    namespace ZalriLio.Oracle.Utils
    {
        public class TnsNamesAliasParser
        {
            private string m_FileContent;


            public static TnsNamesAliasParser CreateWithFilePath(string oracleHomePath)
            {
                var fileContent = string.Empty;

                fileContent = ReadTnsNames(Environment.GetEnvironmentVariable("TNS_ADMIN"));

                // An empty result from TNS_ADMIN, whether the file is missing or zero-length,
                // triggers the fallback to the home's NETWORK\ADMIN folder; a non-empty file there
                // is used on its own.
                if (fileContent == string.Empty)
                    fileContent = ReadTnsNames(oracleHomePath + @"\NETWORK\ADMIN");

                return new TnsNamesAliasParser(fileContent);
            }

            public static TnsNamesAliasParser CreateWithFileContent(string fileContent)
            {
                return new TnsNamesAliasParser(fileContent);
            }

            private readonly List<TnsNamesAnalyzedTextBlock> m_Blocks = new List<TnsNamesAnalyzedTextBlock>();

            private TnsNamesAliasParser(string fileContent)
            {
                m_FileContent = fileContent;
                // Comments are stripped first so that an '=' or parentheses inside them cannot
                // move the block boundaries.
                CleanCommentsFromFileContent();
                ReadAliases();
            }

            public string[] GetTnsEntries()
            {
                var allTnsEntries = new List<string>();

                // A block counts only when it and the block before it both balance. For blocks ok,
                // bad, ok, ok the aliases come from the first and fourth.
                bool isPreviousBlockCorrect = true;
                foreach (var block in m_Blocks)
                {
                    if (block.DoesThisBlockHaveCorrectBracketCount && isPreviousBlockCorrect)
                        allTnsEntries.AddRange(block.TrimmedAliases);

                    isPreviousBlockCorrect = block.DoesThisBlockHaveCorrectBracketCount;
                }

                return allTnsEntries.ToArray();
            }

            private void ReadAliases()
            {
                Int32 changeableStartIdx = 0;
                // Each block ends at or after its start, so every pass moves forward at least one
                // character and the loop ends.
                while (changeableStartIdx < m_FileContent.Length)
                {
                    TnsNamesAnalyzedTextBlock analyzedBlock = GetBlockFromIdxToEndOfDefinitionBrackets(changeableStartIdx);

                    changeableStartIdx = analyzedBlock.EndBlockIdxInFile + 1;
                    m_Blocks.Add(analyzedBlock);
                }

            }

            private TnsNamesAnalyzedTextBlock GetBlockFromIdxToEndOfDefinitionBrackets(Int32 fromIndex)
            {
                var textFromIndex = fromIndex <= m_FileContent.Length ? m_FileContent.Substring(fromIndex) : "";

                var equalityCharacterIdx = FindFirstEqualityCharacterIdx(textFromIndex);

                var blockTextFromEqualityChar = textFromIndex.Substring(equalityCharacterIdx + 1, textFromIndex.Length - (equalityCharacterIdx + 1));

                // For "A,B = (X=(Y))" at offset 0, '=' is at 4, and the shortest balanced prefix
                // after it, " (X=(Y))", has 8 characters. The block therefore ends at 12 on the
                // last ')', and the next one starts at 13.
                var endBlockIdx = FindEndIdxInAnalyzedBlock(blockTextFromEqualityChar, equalityCharacterIdx);

                var textBlock = blockTextFromEqualityChar;

                // True only if the scan stopped on a balance; when it ran to the end of the text
                // without one, the block is marked unbalanced.
                var isTextBlockCorrect = IsThereCorrectBracketsCount(textBlock.Substring(0, endBlockIdx - equalityCharacterIdx));

                Int32 endIndex = fromIndex + endBlockIdx;

                return new TnsNamesAnalyzedTextBlock(
                    fromIndex, equalityCharacterIdx, endIndex,
                    textFromIndex, isTextBlockCorrect);
            }

            private static Int32 FindFirstEqualityCharacterIdx(string text)
            {
                var regex = new Regex("=");
                var match = regex.Match(text.ToUpper());
                // With no '=' the index falls back to 0, which leaves the block with no alias
                // text.
                return match.Success
                           ? match.Index
                           : 0;
            }

            private static Int32 FindEndIdxInAnalyzedBlock(string blockTextFromEqualityChar, Int32 equalityCharIdx)
            {
                //if bracket((or)) count is correct we mark index and check next iteration agains previous assumption of the length
                //we do that until we reach correct bracket count
                Int32 subStrEndIdx = 0;
                for (Int32 idx = 0; idx < blockTextFromEqualityChar.Length; idx++)
                {
                    subStrEndIdx = idx + 1;
                    if (IsThereCorrectBracketsCount(blockTextFromEqualityChar.Substring(0, subStrEndIdx)))
                        break;
                }

                //we over simplify the textBlock (as we might cut for instance at the middle of the word - CORCL|E_ID , ID) - but it should work as we only use  
                //to get a correct textblock and parse it later (with alias as a start identifier that we cut off ATM)
                // to achieve a more simple experience 
                return equalityCharIdx + subStrEndIdx;
            }

            private static bool IsThereCorrectBracketsCount(string block)
            {
                Int32 sum = 0;
                bool isAnyBracket = false;
                foreach (var character in block)
                {
                    switch (character)
                    {
                        case '(':
                            sum++;
                            isAnyBracket = true;
                            break;

                        case ')':
                            sum--;
                            break;
                    }

                }
                // Needs at least one '(' and equal opening and closing counts: "(a(b))" passes,
                // while "(a" and text with no brackets fail.
                return sum == 0 & isAnyBracket;
            }

            private void CleanCommentsFromFileContent()
            {
                var lines = new List<string>();
                // Text from '#' to the end of its line is removed. Lines are split on any of the
                // usual line endings.
                lines.AddRange(m_FileContent.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None));

                for (Int32 idx = lines.Count - 1; idx >= 0; idx--)
                {
                    if (FindCommentInLine(lines[idx]))
                        lines[idx] = lines[idx].Substring(0, lines[idx].IndexOf('#'));
                }

                // Rejoining with Environment.NewLine makes every block offset refer to this
                // cleaned text, not to the original file.
                m_FileContent = String.Join(Environment.NewLine, lines.ToArray());
            }


            private static bool FindCommentInLine(string line)
            {
                var regex = new Regex("#");
                return regex.Match(line).Success;
            }

            private static string ReadTnsNames(string path)
            {
                string result = string.Empty;
                var file = new FileInfo(path + @"\TNSNames.ora");

                // A missing or zero-length file gives an empty string, which CreateWithFilePath
                // treats as a cue to try the next location.
                if (file.Exists && file.Length > 0)
                    result = File.ReadAllText(file.FullName);

                return result;
            }


        }
    }
}
