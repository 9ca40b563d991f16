using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Windows.Forms;

sealed class ProductLicense : System.ComponentModel.License
{
    string _licenseKey = "";

    public ProductLicense(string licenseKey)
    {
        _licenseKey = licenseKey;
    }

    public ProductLicense(DateTime expiryDate)
    {
        _licenseKey = "T:" + expiryDate.ToString(CultureInfo.InvariantCulture);
    }

    static uint ComputeCyclicRedundancyCode(string s)
    {
        long checksum = 0;
        for (int i = 0; i < s.Length; i++)
        {
            int data = s[i];
            for (int j = 7; j >= 0; j--)
            {
                bool bit = ((checksum & (1 << 15)) == (1 << 15)) ^ ((data & (1 << j)) != 0);
                checksum &= (1 << 15) - 1;
                checksum <<= 1;
                if (bit)
                    checksum ^= 0x1021;
            }
        }
        return (uint) checksum;
    }

    static bool ValidLicenseKey(string key)
    {
        key = key.ToUpper(CultureInfo.InvariantCulture).Trim();

        Regex format = new Regex(@"\d{3}-\d{3}-\d{6}-[0-9A-F]{4}");
        if (format.IsMatch(key))
        {
            string productAndId = key.Substring(0, 14);
            string expectedCheck = String.Format(CultureInfo.InvariantCulture, "{0:X4}", ComputeCyclicRedundancyCode(productAndId));
            if (!key.EndsWith(expectedCheck))
                return false;

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsValid
    {
        get
        {
            if (_licenseKey == null || _licenseKey.Length == 0)
            {
                return false;
            }

            if (IsTrial)
            {
                return true;
            }

            if (ValidLicenseKey(_licenseKey))
            {
                return true;
            }
            return false;
        }
    }

    public bool IsTrial
    {
        get
        {
            if (_licenseKey == null || _licenseKey.Length == 0)
            {
                return false;
            }

            if (_licenseKey.StartsWith("T:"))
            {
                return true;
            }
            return false;
        }
    }

    public DateTime ExpiryDate
    {
        get
        {
            if (!IsTrial)
            {
                //Return a date in the distant future
                return new DateTime(2050, 1, 1);
            }
            else
            {
                if (_licenseKey == null || _licenseKey.Length == 0)
                {
                    return DateTime.Now;
                }
                return DateTime.Parse(_licenseKey.Substring(2), CultureInfo.InvariantCulture);
            }
        }
    }

    public override void Dispose()
    {
    }

    public override string LicenseKey
    {
        get { return _licenseKey; }
    }
}

sealed class ProductLicenseProvider : LicenseProvider
{
    private static ResourceManager resourceManager = new ResourceManager(typeof (LicenseDialog));
    string _binPath = "";

    public ProductLicenseProvider() {}

    Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
    {
        if (!args.Name.StartsWith("ZalriLio.Licensing."))
        {
            return null;
        }

        string assemblyName = args.Name.Substring(0, args.Name.IndexOf(',')) + ".dll";
        Assembly newAssembly = Assembly.LoadFrom(_binPath + "\\" + assemblyName);

        return newAssembly;
    }

    /// <summary>
    /// Return a license object for the specified type. If you provide an instance, then this must be a
    /// valid instance of that type.
    /// </summary>
    /// <param name="context">The LicenseContext object that will be used to store license keys</param>
    /// <param name="type">The component for which a license is required</param>
    /// <param name="instance">If not null, must be an instance of type specified</param>
    /// <param name="allowExceptions">Whether we are allowed to throw exceptions or should return null if the license is invalid.</param>
    /// <returns>a License object if the license is valid; otherwise null, or a LicenseException is thrown
    /// when exceptions are allowed</returns>
    /// <remarks>The general pattern for this method is: look in the appropriate places to find a license key; validate the key we've found;
    /// if it's not valid then throw an exception, else return a License object.</remarks>
    public override System.ComponentModel.License GetLicense(LicenseContext context,
                                                             Type type,
                                                             object instance,
                                                             bool allowExceptions)
    {
        if (type == null)
        {
            throw new ArgumentException("Argument must not be null", "type");
        }

        if (context == null)
        {
            // We return null or throw an exception, since we don't want to disrupt the user unnecessarily
            //  in this case, where there is some odd runtime environment hosting the component
            if (allowExceptions == false)
            {
                return null;
            }
// ReSharper disable ThrowingSystemException
            throw new LicenseException(type, instance, "Invalid context");
// ReSharper restore ThrowingSystemException
        }

        if (context.UsageMode == LicenseUsageMode.Designtime)
        {
            string binPath = null;

            ITypeResolutionService typeResolver = (ITypeResolutionService) context.GetService(typeof (ITypeResolutionService));
            if (typeResolver != null)
            {
                binPath = Path.GetDirectoryName(typeResolver.GetPathOfAssembly(type.Assembly.GetName()));
            }
            if (binPath == null)
            {
                binPath = Path.GetDirectoryName(type.Module.FullyQualifiedName);
            }

            _binPath = binPath;

            ProductLicense license = null;
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainAssemblyResolve;
                license = LicenseDialog.EnsureLicensed(type, instance, allowExceptions);

                if (license != null)
                {
                    context.SetSavedLicenseKey(type, license.LicenseKey);
                }
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomainAssemblyResolve;
            }

            return license;
        }
        else if (context.UsageMode == LicenseUsageMode.Runtime)
        {
            string licenseKey = GetKey(type);

            ProductLicense license = null;
            if ((licenseKey == null) || (licenseKey.Length == 0))
            {
                // Try and get a key for this component
                try
                {
                    license = LicenseDialog.EnsureLicensed(type, instance, allowExceptions);
                }
                catch (LicenseException)
                {
                    // we typically get here when the component we are lincenced as supporting is not in
                    // a licence file (i.e component not supported), or it is in the licence file, but
                    // but with a MissingKey key. In either case, we are not able to run.
                    if (allowExceptions == false)
                    {
                        return null;
                    }
// ReSharper disable ThrowingSystemException
                    throw new LicenseException(type, instance, resourceManager.GetString("LicenseNotValid"));
// ReSharper restore ThrowingSystemException
                }
                catch (FileNotFoundException)
                {
                    // in this case we can't locate the component we are licensed as supporting, so we
                    // are in an unknown state
                    if (allowExceptions == false)
                    {
                        return null;
                    }
// ReSharper disable ThrowingSystemException
                    throw new LicenseException(type, instance, resourceManager.GetString("LicenseNotValid"));
// ReSharper restore ThrowingSystemException
                }
            }
            else
            {
                license = new ProductLicense(licenseKey);
            }

            if (license == null || !license.IsValid)
            {
// ReSharper disable ThrowingSystemException
                throw new LicenseException(type, instance, resourceManager.GetString("LicenseNotValid"));
// ReSharper restore ThrowingSystemException
            }

            if (license.IsTrial)
            {
                bool expired = (DateTime.Now > license.ExpiryDate);

                string licenseMessage = expired
                                            ? resourceManager.GetString("LicenseHasExpired")
                                            : resourceManager.GetString("LicenseWillExpire");

                MessageBox.Show(
                    string.Format(CultureInfo.CurrentCulture, licenseMessage,
                                  license.ExpiryDate.ToShortDateString()), resourceManager.GetString("LicenseExpireTitle"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                if (expired)
                {
// ReSharper disable ThrowingSystemException
                    throw new LicenseException(type, instance, resourceManager.GetString("LicenseNotValid"));
// ReSharper restore ThrowingSystemException
                }
                else
                {
                    return license;
                }
            }
            else
            {
                return license;
            }
        }
        else
        {
            return null;
        }
    }

    static string GetKey(Type type)
    {
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        string typeName = type.AssemblyQualifiedName;
        int versionStart = typeName.IndexOf(", Version");
        typeName = typeName.Substring(0, versionStart);

        // Look in all assemblies, and try and find a .licenses in the manifest
        foreach (Assembly a in assemblies)
        {
            // Skip assemblies that can't report a code base
            try
            {
                if (a.EscapedCodeBase == null || a.CodeBase.Length == 0)
                    continue;
            }
            catch (NotSupportedException)
            {
                continue;
            }

            string[] resources = a.GetManifestResourceNames();

            string assemblyName = a.EscapedCodeBase;
            Uri u = new Uri(assemblyName);
            FileInfo fileInfo = new FileInfo(u.LocalPath);
            assemblyName = fileInfo.Name;

            String licenseList = assemblyName + ".licenses";

            foreach (String s in resources)
            {
                if (String.Compare(licenseList, s, true,
                                    CultureInfo.InvariantCulture) != 0)
                    continue;

                Stream stream = a.GetManifestResourceStream(s);
                BinaryFormatter formatter = new BinaryFormatter();
                Object o = formatter.Deserialize(stream);

                object[] objects = null;
                if ((objects = o as Object[]) != null && objects[0] is String && (String.Compare((String) objects[0], assemblyName, true, CultureInfo.InvariantCulture) == 0))
                {
                    System.Collections.Hashtable h = null;
                    if ((h = objects[1] as System.Collections.Hashtable) != null)
                    {
                        foreach (System.Collections.DictionaryEntry licenseEntry in h)
                        {
                            var key = (string) licenseEntry.Key;
                            int index = key.IndexOf(", Version");
                            if (index > 0)
                            {
                                key = key.Substring(0, index);
                                if (key == typeName)
                                {
                                    stream.Close();
                                    return (string) licenseEntry.Value;
                                }
                            }
                        }
                    }
                }
                stream.Close();
            }
        }
        return null;
    }
}
