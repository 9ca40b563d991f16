/*
 * Writes and removes per-user registry entries that tie file types and a command to the module
 * holding IPackage, whose full path is read once into s_ModuleFile. Key paths come from
 * StringTable2 format strings filled with a file type or extension. RegisterAllExtensions and
 * UnregisterAllExtensions pass the same five type names to the private helpers, and
 * ExtensionsRegistered checks the key for the first of them. Denied access is shown in a message
 * box, while missing keys are ignored.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.Win32;

using App.Resources;

namespace Reflector.Application
{
    internal class ShellIntegration
    {
        /// <summary>
        /// Static and readonly, so the path is fixed for the process; it is wrapped in quotes
        /// wherever it goes into a command value.
        /// </summary>
        private static readonly string s_ModuleFile = typeof(IPackage).Module.FullyQualifiedName;

        public static bool ExtensionsRegistered
        {
              get
              {
                    try
                    {
                         // Uses the same format and type name as the first unregister call, so
                         // only that one type is checked; any exception, including denied access,
                         // reads as not registered.
                         using (RegistryKey key = Registry.
                             CurrentUser.
                             OpenSubKey(
                                  string.Format(
(string)StringTable2.TextAt162698Len106(),
                                      StringTable2.TextAt165880Len26())))
                         {
                              return key != null;
                         }
                    }
                    catch(Exception)
                    {
                         return false;
                    }
              }
        }

        public static void RegisterAllExtensions()
        {
            RegisterFileExtension((string)StringTable2.TextAt11222Len20(), (string)StringTable2.TextAt165880Len26(), s_ModuleFile);
            RegisterFileExtension((string)StringTable2.ReadFragment638Len8(), (string)StringTable2.TextAt165158Len14(), s_ModuleFile);
            RegisterFileExtension((string)StringTable2.ReadFragment13156Len8(), (string)StringTable2.TextAt164956Len14(), s_ModuleFile);
            // The empty extension skips the extension key, so this type gets only its type key and
            // command.
            RegisterFileExtension(string.Empty, (string)StringTable2.TextAt5256Len16(), s_ModuleFile);
            RegisterFileExtension((string)StringTable2.TextAt21986Len8(), (string)StringTable2.TextAt164810Len14(), s_ModuleFile);
        }

        public static void UnregisterAllExtensions()
        {
            UnregisterFileExtension((string)StringTable2.TextAt165880Len26());
            UnregisterFileExtension((string)StringTable2.TextAt165158Len14());
            UnregisterFileExtension((string)StringTable2.TextAt164956Len14());
            UnregisterFileExtension((string)StringTable2.TextAt5256Len16());
            UnregisterFileExtension((string)StringTable2.TextAt164810Len14());
        }

        private static void RegisterFileExtension(string fileExtension, string fileType, string fileName)
        {
            // Remove registry settings under HKEY_CLASSES_ROOT
            try
            {
                // The ClassesRoot key is deleted only if it opens; a missing key or denied access
                // is swallowed, so the per-user writes below still run.
                string fileClassAssembly = string.Format((string)StringTable2.TextAt101074Len72(), fileType);

                RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(fileClassAssembly);
                if(registryKey != null)
                {
                    registryKey.Close();
                    Registry.ClassesRoot.DeleteSubKeyTree(fileClassAssembly);
                }
            }
            catch(ArgumentException)
            {
            }
            catch(UnauthorizedAccessException)
            {
            }

            // Add registry settings for the current user.
            try
            {
                if(fileExtension != null && fileExtension != string.Empty)
                {
                    using (RegistryKey extension = Registry.CurrentUser.CreateSubKey(string.Format((string)StringTable2.TextAt162698Len40(), fileExtension)))
                    {
                        // A null name sets the key's default value, here the file type name.
                        extension.SetValue(null, fileType);
                    }
                }

                using (RegistryKey type = Registry.CurrentUser.CreateSubKey(string.Format((string)StringTable2.TextAt162698Len122(), fileType)))
                {
                    // Quoting the path keeps it one argument when it contains spaces; the
                    // StringTable2 suffix follows the closing quote.
                    type.SetValue(null, '"' + fileName + '"' + (string)StringTable2.TextAt161096Len24());
                }
            }
            catch(UnauthorizedAccessException e)
            {
                // Only denied access is reported, with the exception message placed into the
                // TextAt160648Len96 text; other exceptions from the per-user writes leave this
                // method.
                MessageBox.Show(null, string.Format(CultureInfo.InvariantCulture, (string)StringTable2.TextAt160648Len96(), e.Message), StringTable.GetString((string)StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static void UnregisterFileExtension(string fileType)
        {
            try
            {
                // DeleteSubKeyTree throws ArgumentException when the key is absent, so
                // unregistering a type that was never registered does nothing.
                Registry.CurrentUser.DeleteSubKeyTree(string.Format((string)StringTable2.TextAt162698Len106(), fileType));
            }
            catch(ArgumentException)
            {
            }
            catch(UnauthorizedAccessException e)
            {
                MessageBox.Show(null, string.Format(CultureInfo.InvariantCulture, (string)StringTable2.TextAt160648Len96(), e.Message), StringTable.GetString((string)StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public static void RegisterCodeProtocol()
        {
            try
            {
                // Creates two keys: the first gets a default value and an empty named value, and
                // the second, from TextAt157342Len80, gets the quoted module path plus a suffix.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey((string)StringTable2.TextAt157342Len42()))
                {
                    key.SetValue(null, (string)StringTable2.TextAt158852Len56());
                    key.SetValue((string)StringTable2.TextAt157878Len24(), string.Empty);
                }
                using (RegistryKey command = Registry.CurrentUser.CreateSubKey((string)StringTable2.TextAt157342Len80()))
                {
                    command.SetValue(null, '"' + s_ModuleFile + '"' + (string)StringTable2.TextAt156286Len40());
                }
            }
            catch(ArgumentException)
            {
            }
            catch(UnauthorizedAccessException e)
            {
                // ArgumentException and IOException pass silently; only denied access shows a
                // message.
                MessageBox.Show(null, string.Format(CultureInfo.InvariantCulture, (string)StringTable2.TextAt160648Len96(), e.Message), StringTable.GetString((string)StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch(System.IO.IOException)
            {
            }
        }
    }
}
