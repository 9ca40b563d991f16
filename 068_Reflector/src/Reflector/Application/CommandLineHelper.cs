/*
 * Reads switches and bare arguments from the process command line. A switch starts with '/' or '-'
 * and may carry a value after its first ':'. HasArgument checks whether a switch is present.
 * GetArguments collects every value for a name, and GetArgument requires exactly one. GetFiles
 * keeps the bare arguments whose extension is in a given list.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Reflector.Application
{
    internal static class CommandLineHelper
    {
        public static bool HasArgument(string name)
        {
            // This scan includes args[0], the program path, which GetArguments skips.
            string[] args = Environment.GetCommandLineArgs();
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];
                    if (!string.IsNullOrEmpty(arg) && ((arg[0] == '/') || (arg[0] == '-')))
                    {
                        int index = arg.IndexOf(':');
                        // The name is the text between the prefix and the first colon, or the rest
                        // of the argument if there is no colon. For example, "/open:a.dll" gives
                        // "open", which is compared with name ignoring case.
                        arg = arg.Substring(1, (index < 1) ? arg.Length - 1 : index - 1);
                        if (arg.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                            return true;
                    }
                }
            }
            return false;
        }

        public static string GetArgument(string name)
        {
            string[] arguments = GetArguments(name);
            if (arguments != null)
            {
                // A missing switch gives null. Two or more values throw, so the caller must accept
                // only one occurrence.
                if (arguments.Length != 1)
                    throw new InvalidOperationException();
                return arguments[0];
            }
            return null;
        }

        public static string[] GetArguments(string name)
        {
            ArrayList input = new ArrayList(0);
            string[] commandlineArgs = Environment.GetCommandLineArgs();
            for (int i = 1; i < commandlineArgs.Length; i++)
            {
                string argument = commandlineArgs[i];
                if (!string.IsNullOrEmpty(argument))
                {
                    string argumentName = string.Empty;
                    string argumentValue = string.Empty;
                    if ((argument[0] == '/') || (argument[0] == '-'))
                    {
                        int index = argument.IndexOf(':');
                        if (index == -1)
                        {
                            // A switch without a colon gets an empty value, and "o" is treated as
                            // "file". For example, "/o" adds an empty string to the results for
                            // "file".
                            argumentName = argument.Substring(1).ToLower(CultureInfo.InvariantCulture);
                            if (argumentName == "o")
                                argumentName = "file";
                        }
                        else
                        {
                            argumentName = argument.Substring(1, index - 1).ToLower(CultureInfo.InvariantCulture);
                            argumentValue = argument.Substring(index + 1);
                        }
                    }
                    else
                        argumentValue = argument;
                    // The requested name only has to start with the switch name, so abbreviations
                    // match. For example, "/f:x.dll" counts for "file". Switch names are
                    // lowercased but name is not, so callers should pass lowercase names.
                    if ((argumentName.Length > 0) && name.StartsWith(argumentName))
                        input.Add(argumentValue);
                    // Requesting an empty name collects only bare arguments. For "/file:a.dll
                    // b.exe", GetArguments("") returns ["b.exe"] and GetArguments("file") returns
                    // ["a.dll"].
                    if ((argumentName.Length == 0) && (name.Length == 0))
                        input.Add(argumentValue);
                }
            }

            // Returns null, not an empty array, when nothing matches.
            if (input.Count == 0)
                return null;

            string[] values = new string[input.Count];
            input.CopyTo(values, 0);
            return values;
        }

        public static string[] GetFiles(string[] extensions)
        {
            ArrayList input = new ArrayList();

            string[] args = GetArguments(string.Empty);
            if (args != null)
            {
                foreach (string fileName in args)
                {
                    // Path.GetExtension includes the dot, such as ".dll", and Array.IndexOf
                    // compares exactly. The extensions list must use the same dot and case.
                    if (Array.IndexOf(extensions, Path.GetExtension(fileName)) != -1)
                        input.Add(fileName);
                }
            }
            // Unlike GetArguments, this returns an empty array when no file matches.
            string[] values = new string[input.Count];
            input.CopyTo(values, 0);
            return values;
        }
    }
}
