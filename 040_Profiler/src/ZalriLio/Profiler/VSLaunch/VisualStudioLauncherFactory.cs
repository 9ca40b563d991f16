/*
 * Builds Visual Studio launchers from the registry. Each recognised version key under
 * SOFTWARE\Microsoft\VisualStudio with an existing install directory yields one top-level
 * launcher, plus one launcher per matching running DTE that DteInstanceFinder finds. The single
 * factory instance is created by the static field and handed out by Get. The registry accessor is
 * disposed on both the success and the failure paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Microsoft.Win32;
using ZalriLio.Shared.Utils.Registry;

namespace ZalriLio.Profiler.VSLaunch
{
	/// <summary>
	/// This class generates <see cref="IVisualStudioLauncher"/> instances and provides utility methods for VS related code.
	/// </summary>
    public class VisualStudioLauncherFactory
    {
        /// <summary>
        /// Get the singleton instance of this class.
        /// </summary>
        public static VisualStudioLauncherFactory Get()
        {
            // Always returns the same object, built when the type is initialised; the private
            // constructor stops others from creating more.
            return instance;
        }

        /// <summary>
        /// Prevent direct instantiation.
        /// </summary>
        private VisualStudioLauncherFactory()
        {
        }

        /// <summary>
        /// Returns a list of the installed versions of Visual Studio
        /// </summary>
        /// <returns>A list containing the installed versions from Visual Studio .NET 2002 to Visual Studio 2008, followed by launchers for their running instances.</returns>
        public IList<IVisualStudioLauncher> GetLaunchers()
        {
            // Two lists are kept so that, after each is sorted on its own, every top-level
            // launcher comes before every attached one in the result.
            List<IVisualStudioLauncher> toplevelLaunchers = new List<IVisualStudioLauncher>();
            List<IVisualStudioLauncher> attachedLaunchers = new List<IVisualStudioLauncher>();
            // Stays null until the accessor exists, so the finally block disposes only what was
            // actually opened.
            IRegistryAccess registry = null;
            try
            {
                registry = RegistryAccessFactory.GetLocalRegistryAccess(false);

                string[] keyNames = registry.GetSubKeyNames(Registry.LocalMachine, @"SOFTWARE\Microsoft\VisualStudio");

                foreach (string keyName in keyNames)
                {
                    // Argument, format, IO and security failures for one key are swallowed, so
                    // only that version is skipped.
                    try
                    {
                        int major;
                        int minor;
                        // Only these four key names are accepted; any other subkey is skipped by
                        // continuing the outer loop.
                        switch (keyName)
                        {
                            case "7.0":
                            case "7.1":
                            case "8.0":
                            case "9.0":
                                // Single-digit parsing fits every accepted name: for example,
                                // "7.1" gives major 7 from index 0 and minor 1 from index 2.
                                major = int.Parse(keyName.Substring(0, 1));
                                minor = int.Parse(keyName.Substring(2, 1));
                                break;
                            default:
                                continue;
                        }

                        string installDirectory = registry.GetValue(Registry.LocalMachine, string.Format(@"{0}\{1}", @"SOFTWARE\Microsoft\VisualStudio", keyName), "InstallDir", null) as string;
                        // When the native path has no InstallDir, the same key name is tried under
                        // Wow6432Node, where 32-bit registrations live on 64-bit Windows.
                        if (installDirectory == null)
                            installDirectory = registry.GetValue(Registry.LocalMachine, string.Format(@"{0}\{1}", @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio", keyName), "InstallDir", null) as string;
                        // Registry entries whose folder no longer exists produce no launcher.
                        if (installDirectory != null && Directory.Exists(installDirectory))
                        {
                            string commonname;
                            switch (major)
                            {
                                case 7:
                                    commonname = (minor == 1) ? "Visual Studio .NET 2003" : "Visual Studio .NET 2002";
                                    break;

                                case 8:
                                    commonname = "Visual Studio 2005";
                                    break;

                                case 9:
                                    commonname = "Visual Studio 2008";
                                    break;

                                default:
                                    continue;
                            }

                            // The null running-object name and null DTE are passed because no
                            // running instance is attached to this launcher.
                            VisualStudioLauncher topLauncher = new VisualStudioLauncher(major, minor, commonname, installDirectory, null, null);
                            toplevelLaunchers.Add(topLauncher);
							// Each running DTE whose display name contains this version string,
							// such as "9.0", adds an attached launcher with the same version
							// details.
							foreach (DteInstance rot in DteInstanceFinder.FindVisualStudioInstances(major, minor))
							{
								attachedLaunchers.Add(new VisualStudioLauncher(major, minor, commonname, installDirectory, rot.RunningObjectName, rot.Dte));
							}
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (FormatException)
                    {
                    }
                    catch (IOException)
                    {
                    }
                    catch (SecurityException)
                    {
                    }
                }
                // Each list is sorted with the default comparer, so the order depends on the
                // launcher type's own comparison.
                attachedLaunchers.Sort();
                toplevelLaunchers.Sort();
	            List<IVisualStudioLauncher> result = new List<IVisualStudioLauncher>();
				result.AddRange(toplevelLaunchers);
				result.AddRange(attachedLaunchers);
                ((IDisposable)registry).Dispose();
                // Cleared after the explicit dispose so that the finally block does not dispose it
                // again; there, dispose errors are swallowed so they cannot hide the exception
                // that caused the exit.
                registry = null;
                return result;
            }
            finally
            {
                if (registry != null)
                {
                    try
                    {
                        ((IDisposable)registry).Dispose();
                    }
                    // ReSharper disable EmptyGeneralCatchClause
                    catch (Exception)
                    {
                    }
                    // ReSharper restore EmptyGeneralCatchClause
                }
            }
        }

		private static readonly VisualStudioLauncherFactory instance = new VisualStudioLauncherFactory();
    }
}
