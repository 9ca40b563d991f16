using System;
using System.IO;
using System.Reflection;
using ZalriLio.DalbeBex.LibOSTasks;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// This class is responsible for finding the backup reader assembly, you may have two different ones:
    /// 1) a private assembly from SQL Compare could be located in the same directory as this assembly.
    /// 2) the backup reader types may already be part of the executing assembly,
    ///    in which case we can use that assembly
    /// </summary>
    internal static class BackupReaderAssembly
    {
        /// <summary>
        /// To resolve issue where backup reader assembly is being loaded twice - once in a private assembly and once
        /// in the fusion global assembly cache, you end up with an assert that the BackupReader classes (BackupSet,
        /// BackupFile etc) are not the same as the one suggested by the native API.
        /// </summary>
        private static Assembly s_BRAssembly;

        /// <summary>
        /// Runs once, before the assembly is first used, and sets up the SQLite loading first.
        /// </summary>
        static BackupReaderAssembly()
        {
            EngineLogger.Engine.LogDebug("BackupReaderAssembly.cctor");
            SQLLiteAssemblyLoad.Init();
        }

        /// <summary>
        /// Get the instance of the BackupReader assembly
        /// as there can be only one (siiiiiigh), and the rules around the BackupReader assembly are thus
        /// if more than one assembly is loaded, the assemblies get into a mess and its a particular hash
        /// of the two assemblies that works.  In terms of 'the next release will support....' there will
        /// likely be more than one version of BackupReader assembly, and its unclear how the backup cleaver
        /// can handle both versions in this application domain.
        /// </summary>
        internal static Assembly Assembly
        {
            get
            {
                // This is a lazy one-time lookup with no lock. Two threads running at once can
                // both enter this block.
                if (s_BRAssembly == null)
                {
                    try
                    {
                        // First see if the backup reader types are part of the executing assembly
                        Type testtype =
                            Assembly.GetExecutingAssembly().GetType("ZalriLio.BackupReader.BackupSet");
                        // If the executing assembly contains the reader types, it is used directly
                        // so that the types are not loaded twice.
                        if (testtype != null)
                        {
                            s_BRAssembly = Assembly.GetExecutingAssembly();
                        }
                        else
                        {
                            // Not there, so load it from the directory containing 
                            // the executing assembly 

                            string codebase = Assembly.GetExecutingAssembly().CodeBase;
                            codebase = new Uri(codebase).LocalPath;
                            s_BRAssembly =
                                Assembly.LoadFrom(Path.GetDirectoryName(codebase) + Path.DirectorySeparatorChar +
                                                  "ZalriLio.BackupReader.dll");
                        }
                    }
                    catch (Exception e)
                    {
                        // Any load failure is wrapped, and the original failure stays available as
                        // the inner exception.
                        throw new SQLBackupReaderLoadException("Cannot load the Backup Reader dll (see inner exception)!", e);
                    }
                }
                return s_BRAssembly;
            }
        }
    }
}
