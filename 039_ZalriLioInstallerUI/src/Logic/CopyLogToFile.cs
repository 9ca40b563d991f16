/*
 * Appends the text of a fixed log file in the working directory to a file chosen by the caller.
 */
using System;
using System.IO;

namespace ZalriLio.Installer.UI.Logic
{
    class CopyLogToFile
    {
        public void GenerateLogOutput(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                // Any failure to open, read or write goes to the console and is swallowed, so the
                // caller carries on.
                try
                {
                    // Append mode creates the target if it is missing; the target is opened even
                    // when there is nothing to copy.
                    using (TextWriter textWriter = new StreamWriter(fileName, true))
                    {
                        var readLogFileOutput = ReadLogFile();
                        if (!string.IsNullOrEmpty(readLogFileOutput))
                        {
                            textWriter.Write(readLogFileOutput);
                        }
                        textWriter.Close();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Closing log exception");
                    Console.WriteLine(ex.Message);
                }
            }
        }

        string ReadLogFile()
        {
            var output = string.Empty;
            var fileName = "ZalriLio.Logfile.txt";

            // The relative name resolves against the current directory; a missing file yields an
            // empty string, so nothing is appended.
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                output = File.ReadAllText(fileName);
            }

            return output;
        }
    }
}
