/*
 * Licence provider for the toolkit: GetLicense returns one process-wide licence, computed under a
 * lock and cached once non-null. At design time it gets a licence from the licensing client,
 * hooking assembly resolution for the duration of that call, and saves the key into the licence
 * context. At run time it looks for a key embedded in a loaded assembly's .licenses resource,
 * falling back to the licensing client, then checks validity and shows an expiry dialog for
 * temporary licences.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using LicensingStrings = ZalriLio.SQLDataCompare.Engine.LicensingStrings;

namespace ZalriLio.SQLToolkit.Engine.Licensing
{
    internal sealed class ToolkitLicenceProvider : LicenseProvider
    {
        /// <summary>
        /// A null result is not cached, so a null lookup is tried again on the next call.
        /// </summary>
        private static readonly object s_SyncCachedLicense = new object();
        private static License s_CachedLicense;
        /// <summary>
        /// Directory that Resolve loads client assemblies from; it is set at design time just
        /// before the handler is attached.
        /// </summary>
        private string m_LicensingPath = "";

        [DllImport("kernel32.dll", EntryPoint = "GetLongPathName", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint GetLongPathName(string lpszShortPath, [Out] StringBuilder lpszLongPath, uint cchBuffer);

        /// <summary>
        /// Only handles names starting with "ZalriLio.Client.". It loads the simple name plus .dll
        /// from m_LicensingPath, so "ZalriLio.Client.X, Version=..." becomes
        /// "&lt;path&gt;\ZalriLio.Client.X.dll".
        /// </summary>
        private Assembly Resolve(object sender, ResolveEventArgs e)
        {
            if (!e.Name.StartsWith("ZalriLio.Client."))
            {
                return null;
            }
            string fileName = e.Name.Substring(0, e.Name.IndexOf(',')) + ".dll";
            return Assembly.LoadFrom(m_LicensingPath + "\\" + fileName);
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            lock (s_SyncCachedLicense)
            {
                // Once cached, the licence is returned whatever type and instance are passed.
                if (s_CachedLicense == null)
                {
                    s_CachedLicense = GetLicenseUncached(context, type, instance, allowExceptions);
                }
                return s_CachedLicense;
            }
        }

        private License GetLicenseUncached(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // A null type throws even when allowExceptions is false, whereas a null context
            // returns null unless exceptions are allowed.
            if (type == null)
            {
                throw new ArgumentException("Argument must not be null", "type");
            }
            if (context == null)
            {
                if (!allowExceptions)
                {
                    return null;
                }
                throw new LicenseException(type, instance, "Invalid context");
            }

            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                string licensingPath = null;
                // Prefers the path that the designer's type resolution service reports for the
                // component's assembly, and otherwise uses the module's file location.
                var typeResolver = (ITypeResolutionService) context.GetService(typeof (ITypeResolutionService));
                if (typeResolver != null)
                {
                    licensingPath = Path.GetDirectoryName(typeResolver.GetPathOfAssembly(type.Assembly.GetName()));
                }
                if (licensingPath == null)
                {
                    licensingPath = Path.GetDirectoryName(type.Module.FullyQualifiedName);
                }
                m_LicensingPath = licensingPath;

                License designTimeLicence;
                try
                {
                    // The handler is attached only around the licensing call and removed in
                    // finally, so it is not left registered after an exception.
                    AppDomain.CurrentDomain.AssemblyResolve += Resolve;
                    designTimeLicence = DesignTimeToolkitLicenceProvider.GetDesignTimeLicence(type, instance, allowExceptions);
                    if (designTimeLicence != null)
                    {
                        // This lets the design-time licence context keep the key, which at run
                        // time GetSavedLicenseKey looks for in a .licenses resource.
                        context.SetSavedLicenseKey(type, designTimeLicence.LicenseKey);
                    }
                }
                finally
                {
                    AppDomain.CurrentDomain.AssemblyResolve -= Resolve;
                }
                // No exception is caught in this branch, so a missing licence surfaces as the
                // LicenseException from GetDesignTimeLicence even when allowExceptions is false.
                return designTimeLicence;
            }

            if (context.UsageMode == LicenseUsageMode.Runtime)
            {
                string savedKey = GetSavedLicenseKey(type);
                ToolkitLicence licence;
                // With no embedded key, the licensing client is asked directly. Its
                // LicenseException or a FileNotFoundException becomes null, or a not-valid
                // LicenseException, depending on allowExceptions.
                if (string.IsNullOrEmpty(savedKey))
                {
                    try
                    {
                        licence = DesignTimeToolkitLicenceProvider.GetDesignTimeLicence(type, instance, allowExceptions);
                    }
                    catch (LicenseException)
                    {
                        if (!allowExceptions)
                        {
                            return null;
                        }
                        throw new LicenseException(type, instance, LicensingStrings.LicenseNotValid);
                    }
                    catch (FileNotFoundException)
                    {
                        if (!allowExceptions)
                        {
                            return null;
                        }
                        throw new LicenseException(type, instance, LicensingStrings.LicenseNotValid);
                    }
                }
                else
                {
                    licence = new ToolkitLicence(savedKey);
                }

                // From here on, an invalid or expired licence throws whatever allowExceptions
                // says.
                if (licence == null || !licence.Valid)
                {
                    throw new LicenseException(type, instance, LicensingStrings.LicenseNotValid);
                }

                if (licence.IsTemporary)
                {
                    // Every temporary licence shows a dialog. For example, a trial from
                    // GetDesignTimeLicence lasts one day, so during that day it shows the
                    // will-expire notice and the licence is returned; afterwards the expired
                    // notice is followed by a LicenseException.
                    bool hasExpired = DateTime.Now > licence.ExpiryDate;
                    string message = hasExpired ? LicensingStrings.LicenseHasExpired : LicensingStrings.LicenseWillExpire;
                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, message, licence.ExpiryDate.ToShortDateString()),
                                    LicensingStrings.LicenseExpireTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    if (hasExpired)
                    {
                        throw new LicenseException(type, instance, LicensingStrings.LicenseNotValid);
                    }
                    return licence;
                }
                return licence;
            }
            return null;
        }

        private static string GetLongPathName(string filename)
        {
            var longPath = new StringBuilder(260);
            string path = filename;
            bool isFileUri = false;
            if (path.StartsWith("file:///"))
            {
                path = path.Substring("file:///".Length);
                isFileUri = true;
            }
            uint length = GetLongPathName(path, longPath, 260u);
            if (length == 0u)
            {
                return filename;
            }
            return (isFileUri ? "file:///" : "") + longPath;
        }

        private static string GetSavedLicenseKey(Type type)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            string typeName = type.AssemblyQualifiedName;
            typeName = typeName.Substring(0, typeName.IndexOf(", Version"));
            foreach (Assembly assembly in assemblies)
            {
                try
                {
                    // Assemblies without a code base are skipped, including those whose CodeBase
                    // throws NotSupportedException.
                    if (assembly.EscapedCodeBase == null || assembly.CodeBase.Length == 0)
                    {
                        continue;
                    }
                }
                catch (NotSupportedException)
                {
                    continue;
                }

                string[] resourceNames = assembly.GetManifestResourceNames();
                // The resource expected is the assembly's file name plus ".licenses", such as
                // "App.exe.licenses", compared without regard to case.
                string assemblyFileName = GetLongPathName(assembly.EscapedCodeBase);
                var uri = new Uri(assemblyFileName);
                var fileInfo = new FileInfo(uri.LocalPath);
                assemblyFileName = fileInfo.Name;
                string licensesResourceName = assemblyFileName + ".licenses";

                foreach (string resourceName in resourceNames)
                {
                    if (string.Compare(licensesResourceName, resourceName, true, CultureInfo.InvariantCulture) != 0)
                    {
                        continue;
                    }
                    using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                    {
                        // The content must be an object array whose first element is the assembly
                        // file name and whose second is a Hashtable of type names to keys;
                        // anything else moves on to the next resource.
                        var formatter = new BinaryFormatter();
                        object deserialized = formatter.Deserialize(stream);
                        var contents = deserialized as object[];
                        if (contents == null)
                        {
                            continue;
                        }
                        if (!(contents[0] is string))
                        {
                            continue;
                        }
                        if (string.Compare((string) contents[0], assemblyFileName, true, CultureInfo.InvariantCulture) != 0)
                        {
                            continue;
                        }
                        var licenseKeys = contents[1] as Hashtable;
                        if (licenseKeys == null)
                        {
                            continue;
                        }
                        foreach (DictionaryEntry entry in licenseKeys)
                        {
                            var key = (string) entry.Key;
                            int versionIndex = key.IndexOf(", Version");
                            // Entry keys are compared only when ", Version" appears after their
                            // first character, and the first match returns its value as the key.
                            if (versionIndex > 0)
                            {
                                key = key.Substring(0, versionIndex);
                                if (key == typeName)
                                {
                                    return (string) entry.Value;
                                }
                            }
                        }
                    }
                }
            }
            // Null here sends the runtime branch to the licensing client.
            return null;
        }
    }
}
