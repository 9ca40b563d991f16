/*
 * Loads five integer settings once by running an external command and pulling name-colon-number
 * pairs from its output. EnsureLoaded guards the one-time load, LoadValues copies any recognised
 * keys over the built-in defaults, and GetColumnCount exposes the column count that message
 * formatting uses to wrap text. If the command cannot be started or read, the defaults stay in
 * place.
 */
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using App.Resources;

namespace Rules
{
    using PlatformDetection;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    internal static class ConsoleSettings
    {
        /// <summary>
        /// Each match of this pattern is treated by ReadValues as one candidate name-colon-value
        /// entry.
        /// </summary>
        private static readonly Regex valuePattern = new Regex(StringTable2.TextAt53678Len42());
        private static bool loaded;
        /// <summary>
        /// Defaults that remain when the query fails or its output lacks the matching key.
        /// </summary>
        private static int lineCount = 300;
        private static int columnCount = 80;
        private static int typematicRate = 0x1f;
        private static int typematicDelay = 1;
        private static int codePage = 850;

        /// <summary>
        /// Output is read to the end before WaitForExit so a child that fills the redirected pipe
        /// cannot leave both processes waiting; redirection requires UseShellExecute to be false.
        /// </summary>
        private static string RunQuery()
        {
            using (Process process = new Process())
            {
                process.StartInfo.FileName = StringTable2.TextAt164716Len22();
                process.StartInfo.Arguments = StringTable2.TextAt164462Len22();
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.UseShellExecute = false;
                process.Start();
                string str = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return str;
            }
        }

        private static IDictionary<string, int> ReadValues()
        {
            IDictionary<string, int> dictionary = new Dictionary<string, int>();
            string input = RunQuery();

            foreach (Match match in valuePattern.Matches(input))
            {
                try
                {
                    string str2 = match.Value;
                    // The entry is split at its first colon; a colon at the start or end, or no
                    // colon at all (index -1), means no name or no value, so the match is skipped.
                    // For "abc: 42" the key is "abc" and the value 42; a later match with the same
                    // key overwrites it.
                    int index = str2.IndexOf(':');
                    if (((index >= 1) && (index != (str2.Length - 1))))
                    {
                        dictionary[str2.Substring(0, index).Trim()] = int.Parse(str2.Substring(index + 1).Trim(), CultureInfo.CurrentCulture);
                    }
                }
                catch (FormatException)
                {
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Each setting keeps its current value unless its key is present; if starting or reading
        /// the process throws InvalidOperationException or Win32Exception, no assignment runs and
        /// every default stays.
        /// </summary>
        private static void LoadValues()
        {
            try
            {
                IDictionary<string, int> dictionary = ReadValues();
                int lines;
                lineCount = !dictionary.TryGetValue(StringTable2.TextAt1492Len10(), out lines) ? lineCount : lines;
                int columns;
                columnCount = !dictionary.TryGetValue(StringTable2.TextAt115874Len14(), out columns) ? columnCount : columns;
                int rate;
                typematicRate = !dictionary.TryGetValue(StringTable2.TextAt77430Len26(), out rate) ? typematicRate : rate;
                int delay;
                typematicDelay = !dictionary.TryGetValue(StringTable2.TextAt163338Len28(), out delay) ? typematicDelay : delay;
                int page;
                codePage = !dictionary.TryGetValue(StringTable2.TextAt162820Len18(), out page) ? codePage : page;
            }
            catch (InvalidOperationException)
            {
            }
            catch (Win32Exception)
            {
            }
        }

        /// <summary>
        /// Double-checked locking: the flag is set only after LoadValues returns, and the second
        /// check inside the lock means concurrent first callers run the query once.
        /// </summary>
        private static void EnsureLoaded()
        {
            if (!loaded)
            {
                lock (typeof(ConsoleSettings))
                {
                    if (!loaded)
                    {
                        LoadValues();
                        loaded = true;
                    }
                }
            }
        }

        public static int GetColumnCount()
        {
            EnsureLoaded();
            return columnCount;
        }
 
    }
}
