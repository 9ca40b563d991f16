using System;
using ZalriLio.Update;
using System.Diagnostics;

namespace ZalriLio.Update
{
    /// <summary>
    /// A command line utility to check for updates to a product.
    /// </summary>
    public class UpdateCheck
    {
        // ##SUMMARY The entry point of the command line tool.
        //
        // Parameter requirements:
        // Arg0: Required - the download name of the product
        // Arg1: Required - the name of the product
        // Arg2: Required - the major version of the product bundle
        // Arg3: Required - the major version of the product
        // Arg4: Required - the minor version of the product
        //
        // If fewer parameters are given, the EXE outputs a message to the EventLog

        [STAThread]
        static void Main(string[] args)
        {
            // Any count below five, including none, only logs an error and skips the update check.
            if (args.Length < 5)
            {
                // The tool must never fail just because the event log cannot be written, so any
                // exception here is swallowed and nothing is reported.
                try
                {
                    EventLog log = new EventLog();
                    // If this source is not yet registered, WriteEntry tries to create it, which
                    // needs administrative rights; that failure lands in the catch below.
                    log.Source = "ZalriLio Update";
                    log.WriteEntry("ZalriLio.Update.UpdateCheck.exe requires five parameters, " +
                                       "<downloadname> <productname>, " +
                                       "<bundlemajorversion(int)> " +
                                       "<productmajorversion(int)> " + 
                                       "<productminorversion(int)>" , EventLogEntryType.Error);
                }
                catch (Exception)
                {
                    // Be silent if we can't write to the event log, for some
                    // reason.
                }
            }
            else
            {
                // Arguments beyond the fifth are ignored, and the last three must parse as
                // integers for Convert.ToInt32. The dialog checks the download name at the
                // product's major.minor version; the bundle version has no part in the check.
                Convert.ToInt32(args[2]);
                UpdateClient.OpenDialog(null, null, args[0], args[1],
                                        Convert.ToInt32(args[3]),
                                        Convert.ToInt32(args[4]), 0, 0);
            }
        }
    }
}
