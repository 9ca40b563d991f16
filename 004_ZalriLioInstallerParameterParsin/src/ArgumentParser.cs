/*
 * Turns installer command-line tokens into an Arguments object. ParseArguments walks the tokens in
 * order, and the matching switch either sets a flag or hands off to a helper. A helper that takes
 * a value reads the next token and moves the shared index past it. Any unmatched token is treated
 * as a NAME=value MSI property. Each call builds a new Arguments in m_Arguments, which the helpers
 * then fill.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Installer.ParameterParsing
{
    public class ArgumentParser
    {
        private Arguments m_Arguments;
        private readonly Action<string> m_Log;

        public ArgumentParser(Action<string> log)
        {
            m_Log = log;
        }

        public Arguments ParseArguments(string[] args)
        {
            m_Arguments = new Arguments();

            // i is advanced by the helpers through ref when they consume a value, so that value is
            // not parsed again as a switch.
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                var nextArg = "";
                if (i + 1 < args.Length)
                {
                    nextArg = args[i + 1];
                    // A following token that starts with / or - is another switch, so it is not
                    // taken as a value. The helpers then see an empty string and throw.
                    if (nextArg.StartsWith("/") || nextArg.StartsWith("-"))
                        nextArg = "";
                }

                if (arg.Equals("/IAgreeToTheEULA", StringComparison.OrdinalIgnoreCase))
                {
                    m_Arguments.IsQuiet = true;
                    continue;
                }

                if (arg.Equals("/log", StringComparison.OrdinalIgnoreCase))
                {
                    ParseLogParameter(ref i, nextArg);
                    continue;
                }

                if (arg.Equals("/verbose", StringComparison.OrdinalIgnoreCase))
                {
                    m_Arguments.VerboseLog = true;
                    continue;
                }

                // The exact /extract match must come before the prefix test below. Otherwise
                // /extract would only set ExtractWarning; any other token beginning with /extract,
                // such as /extractX, still sets it.
                if (arg.Equals("/extract", StringComparison.OrdinalIgnoreCase))
                {
                    ParseExtractParameter(ref i, nextArg);
                    continue;
                }

                if (arg.StartsWith("/extract", StringComparison.OrdinalIgnoreCase))
                {
                    m_Arguments.ExtractWarning = true;
                    continue;
                }

                if (arg.StartsWith("/suppresschecks", StringComparison.OrdinalIgnoreCase))
                {
                    m_Arguments.SuppressChecks = true;
                    continue;
                }

                if (arg.StartsWith("/removedownloadedinstallers", StringComparison.OrdinalIgnoreCase))
                {
                    m_Arguments.RemoveDownloadedInstallers = true;
                    continue;
                }
                
                if (arg.Equals("/products", StringComparison.OrdinalIgnoreCase))
                {
                    ParseProductsParameter(ref i, nextArg);
                    continue;
                }

                // Every token that matches no switch ends up here, including unknown slash
                // options.
                StoreMSIParameter(arg);
            }

            return m_Arguments;
        }

        private void ParseProductsParameter(ref int i, string nextArg)
        {
            if (!string.IsNullOrEmpty(nextArg))
            {
                try
                {
                    // Both kinds of quote are stripped, the text is split on commas and each entry
                    // is trimmed. For example, "A, B" becomes A and B.
                    var products = nextArg
                        .Replace("\"", "")
                        .Replace("'", "")
                        .Split(',')
                        .Select(x => x.Trim());
                    m_Arguments.ProductsToInstall = products;
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not parse the list of products to install", ex);
                }
                i += 1;
            }
            // A bare /products throws unless an earlier /products already set a list, in which
            // case that list is kept.
            if (m_Arguments.ProductsToInstall == null)
            {
                throw new Exception("Specify a list of products to install with 'products'");
            }
        }

        private void ParseLogParameter(ref int i, string nextArg)
        {
            // Clearing the path first makes a bare /log throw even if an earlier /log set one.
            m_Arguments.LoggingPath = string.Empty;

            if (!string.IsNullOrEmpty(nextArg))
            {
                try
                {
                    // Combining with "." and then resolving gives a full path based on the current
                    // directory, while an absolute value replaces the "." entirely.
                    var path = Path.Combine(".", nextArg.Replace("\"", ""));
                    m_Arguments.LoggingPath = Path.GetFullPath(path);
                }
                catch (ArgumentException)
                {
                    throw new Exception(nextArg + " is not a valid folder for 'log' because it contains illegal characters.");
                }
                i += 1;
            }

            if (string.IsNullOrEmpty(m_Arguments.LoggingPath))
            {
                throw new Exception("Specify a file for 'log'.");
            }
        }

        private void ParseExtractParameter(ref int i, string nextArg)
        {
            // Extract-only mode is set before the value is checked, so it stays set even when the
            // method throws.
            m_Arguments.ExtractOnly = true;

            if (!string.IsNullOrEmpty(nextArg))
            {
                try
                {

                    // The raw value is stored first so the error message below can quote it if
                    // path resolution throws.
                    m_Arguments.ExtractDir = nextArg;
                    var path = Path.Combine(".", nextArg.Replace("\"", ""));
                    m_Arguments.ExtractDir = Path.GetFullPath(path);
                }
                catch (ArgumentException)
                {
                    throw new Exception(m_Arguments.ExtractDir + " is not a valid folder for 'extract' because it contains illegal characters.");
                }
                i += 1;
            }

            // Unlike /log, ExtractDir is not cleared, so a bare /extract after an earlier /extract
            // with a folder keeps that folder.
            if (string.IsNullOrEmpty(m_Arguments.ExtractDir))
            {
                throw new Exception("Specify a folder for 'extract'.");
            }
        }

        private void StoreMSIParameter(string arg)
        {
            var parameters = arg.Split('=');

            if (parameters.Length >= 2)
            {
                var parameter = parameters[0];
                // Everything after the first '=' is joined back together so values can contain
                // '='. For example, A=b=c stores A with value b=c, and A= stores an empty value.
                var value = string.Join("=", parameters, 1, parameters.Length - 1);
                
                m_Log("MSI Parameter: " + parameter + " = '" + value + "'");
                // If a name appears twice, the later value overwrites the earlier one.
                m_Arguments.Parameters[parameter] = value;

                // This comparison is case-sensitive, unlike the switch matching above.
                if (parameter == "CFU")
                    m_Arguments.CFUProduct = value;
            }
            else
            {
                m_Log("Ignoring MSI parameter " + arg);
            }
        }

        public class Arguments
        {
            public Arguments()
            {
                // Parameters has no setter, so it is created here and callers only add to it.
                Parameters = new Dictionary<string, string>();
            }

            public string CFUProduct { get; set; }
            public bool ExtractWarning { get; set; }
            public bool ExtractOnly { get; set; }
            public bool IsQuiet { get; set; }
            public bool SuppressChecks { get; set; }
            public string LoggingPath { get; set; }
            public bool VerboseLog { get; set; }
            public string ExtractDir { get; set; }
            public bool RemoveDownloadedInstallers { get; set; }
            public Dictionary<string, string> Parameters { get; }
            public IEnumerable<string> ProductsToInstall { get; set; }
        }
    }
}
