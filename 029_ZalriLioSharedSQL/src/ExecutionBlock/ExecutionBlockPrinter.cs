/*
 * Copies the text of an IExecutionBlock line by line to standard output or, through the obsolete
 * overload, to a named file. Lines are read with StreamReader's default encoding detection and
 * rewritten with WriteLine, so line endings become the platform newline.
 */
using System.IO;
using System;
using System.Security.Permissions;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    /// <summary>
    /// Link demand: code that calls this class directly must carry a strong name with the given
    /// public key.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public static class ExecutionBlockPrinter
    {
        /// <summary>
        /// Console.Out is flushed but never closed; the block stream and reader are closed even
        /// when reading fails.
        /// </summary>
        public static void PrintExecutionBlock(IExecutionBlock block)
        {
            TextWriter w = Console.Out;
            Stream instream = null;
            StreamReader sr = null;
            string line;
            try
            {
                instream = block.GetStream();
                sr = new StreamReader(instream);
                line = sr.ReadLine();
                while (line != null)
                {
                    w.WriteLine(line);
                    line = sr.ReadLine();
                }
                w.Flush();
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if (instream != null)
                {
                    instream.Close();
                }
            }
        }

        /// <summary>
        /// A null filename returns without output, and the name "stdout" sends output to the
        /// console. An existing file is overwritten only when force is true; otherwise an
        /// IOException is thrown before anything is read.
        /// </summary>
        [Obsolete("Please use BlockSaver if writing to a file, or PrintExecutionBlock(ExecutionBlock) if writing to stdout")]
        public static void PrintExecutionBlock(IExecutionBlock block, string filename, bool force)
        {
            if (filename == null)
            {
                return;
            }
            Stream outstream = null;
            Stream instream = null;
            StreamReader sr = null;
			TextWriter w = null;
			string line;
            try
            {
                if (filename == "stdout")
                {
                    w = Console.Out;
                }
                else
                {
                    if (!force && File.Exists(filename))
                    {
                        throw new IOException(string.Format("Unable to write SQL script to file '{0}' because the file already exists.",filename));
                    }
                    outstream = new FileStream(filename, FileMode.Create);
                    // A StreamWriter created without an encoding writes UTF-8 without a byte order
                    // mark.
                    w = new StreamWriter(outstream);
                }

                instream = block.GetStream();
                sr = new StreamReader(instream);
                line = sr.ReadLine();
                while (line != null)
                {
                    w.WriteLine(line);
                    line = sr.ReadLine();
                }
                w.Flush();
            }
            finally
            {
                // Each close ignores IOException so that one failing close does not stop the rest;
                // Console.Out is never closed here.
                if (sr != null)
                {
                    try
                    {
                        sr.Close();
                    }
                    catch (IOException)
                    {
                        // Ignore!
                    }
                }
                if (instream != null)
                {
                    try
                    {
                        instream.Close();
                    }
                    catch (IOException)
                    {
                        // Ignore!
                    }
                }
                if (w != null && w != Console.Out)
                {
                    try
                    {
                        w.Close();
                    }
                    catch (IOException)
                    {
                        // Ignore!
                    }
                }
                if (outstream != null)
                {
                    try
                    {
                        outstream.Close();
                    }
                    catch (IOException)
                    {
                        // Ignore!
                    }
                }
            }
        }
    }
}
