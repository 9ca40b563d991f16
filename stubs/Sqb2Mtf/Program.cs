// Stand-in for sqb2mtf.exe, the outside converter (not in the tree) that 066's BackupFile.Extract runs to turn an
// SQB backup into a native (MTF) backup: sqb2mtf "<sqb file>" "<mtf file>" ["<password>"]. It reads the file with
// 020's SQB reader and writes its backup stream; a failure goes out as one "<code>: <message>" line, as 066's
// SqbMessageParser reads them (codes from 500 up are errors).
using System;
using System.IO;
using ZalriLio.BackupReader.SqbReader;

namespace Sqb2Mtf
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                if (args.Length < 2)
                {
                    throw new ArgumentException("Usage: sqb2mtf <sqb file> <mtf file> [<password>]");
                }
                using (SqbFile sqb = new SqbFile(args[0], args.Length > 2 ? args[2] : String.Empty))
                {
                    if (sqb.Streams.Length != 1)
                    {
                        throw new NotSupportedException("A backup striped over several devices is not converted here.");
                    }
                    // The reader's stream gives -1, not 0, past its end: read its length.
                    SqbStream stream = sqb.Streams[0];
                    byte[] buffer = new byte[65536];
                    using (FileStream mtf = File.Create(args[1]))
                    {
                        int read;
                        for (long left = stream.Length; left > 0 && (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0; left -= read)
                        {
                            mtf.Write(buffer, 0, read);
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("sqb2mtf 500: " + ex.Message);
                return 1;
            }
        }
    }
}
