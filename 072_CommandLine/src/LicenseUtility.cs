/*
 * Checks serial, license and deactivation codes against fixed patterns and a four-hex-digit
 * checksum, collects legacy serial numbers and their products from the registry, and talks to the
 * licensing web service. The registry readers share one dictionary keyed by serial number.
 * GetLegacySerialNumbers(product, flag) creates it, GetLegacyStandaloneSerialNumbers walks the
 * product subkeys, and each subkey goes to both the per-version reader and the Regfree reader,
 * which append features to the same lists. ProductRenames pairs server names with product names
 * and drives the conversions in both directions, including inside GenerateDeactivationPayload.
 * ExecuteAuthenticatedRequest spots a signed payload from that method by its outer tag and retries
 * when a proxy asks for authentication.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Net;
using ZalriLio.Licensing.Client;
using System.Web.Services.Protocols;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Cryptography;

/// <summary>
///  Utilities / Common methods used by @licensing code.
/// </summary>
internal static class LicenseUtility
{
    /// <summary>
    /// Validates serial number
    /// </summary>
    /// <returns>true, if valid serial number</returns>
    /// <remarks>The serial number is validated through a regular expression and a checksum verification.</remarks>
    internal static bool ValidateSerialNumber(string str)
    {
        // check for a valid serial number
        Regex r = new Regex("[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}");
        // The pattern accepts four groups of four uppercase hex digits split by hyphens. The
        // characters after the fourth group are checked only through the EndsWith test below.
        if (!r.IsMatch(str))
            return false;

        // extract the first 14 characters...
        string substr = str.Substring(0, 14);

        // ...then compute the checksum 
        string checksum = string.Format("{0:X4}",
            StringHasher.CalculateCheckSum(substr));

        // check the serial number ends with the correct checksum
        if (!str.EndsWith(checksum))
            return false;

        // Reached only when the pattern matched and the string ends with the computed checksum.
        return true;
    }

    internal static void ValidateArgumentForNull(object arg, string name)
    {
        if (arg == null)
            throw new ArgumentNullException(name);
    }

    /// <summary>
    /// A null value is accepted when isRequired is false, and the length limits are then skipped.
    /// Both limits are inclusive: with a minimum of 4 and a maximum of 8, lengths 4 to 8 pass.
    /// </summary>
    internal static void ValidateStringArgument(string str, bool isRequired, int minLength, int maxLength, string name)
    {
        if (str == null)
            if (!isRequired)
                return;
            else
                throw new ArgumentNullException(name);

        if (str.Length < minLength)
            throw new ArgumentOutOfRangeException(name, str, "Str Length is less than " + minLength);

        if (str.Length > maxLength)
            throw new ArgumentOutOfRangeException(name, str, "Str Length is greater than " + maxLength);
    }

    /// <summary>
    /// Both bounds are inclusive. The exception carries the rejected value and the parameter name.
    /// </summary>
    internal static void ValidateIntegerArgument(int iVal, int minVal, int maxVal, string name)
    {
        if (iVal < minVal)
            throw new ArgumentOutOfRangeException(name, iVal, "Value is less than " + minVal);

        if (iVal > maxVal)
            throw new ArgumentOutOfRangeException(name, iVal, "Value is greater than " + maxVal);
    }

    /// <summary>
    /// Passing in two different serial number, we wish to determine if they are likely
    /// related to the same organization
    /// </summary>
    /// <param name="sNumber1">Serial number</param>
    /// <param name="sNumber2">Serial number</param>
    /// <returns>true, if both serial numbers seem to be related</returns>
    internal static bool ValidateRelatedSerialNumbers(string sNumber1, string sNumber2)
    {
        // Both numbers must pass the full pattern and checksum test before their groups are
        // compared.
        if (!ValidateSerialNumber(sNumber1))
            return false;

        if (!ValidateSerialNumber(sNumber2))
            return false;

        // At least one of the first three sections must match in both numbers
        if ((sNumber1.Substring(0, 4) == sNumber2.Substring(0, 4)) ||
             (sNumber1.Substring(5, 4) == sNumber2.Substring(5, 4)) ||
             (sNumber1.Substring(10, 4) == sNumber2.Substring(10, 4)))
            return true;

        return false;
    }

    internal static bool ValidateDeactivationCode(string strDeactivationCode)
    {
        // The trial text is compared exactly as given, with no trimming or change of case. Any
        // other input goes through the normalising serial or license check.
        return (TrialKeyValue == strDeactivationCode) || ValidateSerialOrLicenseCode(strDeactivationCode);
    }

    internal static bool ValidateSerialOrLicenseCode(string code)
    {
        // Upper-casing and trimming first means lowercase or padded input still matches the
        // patterns and the uppercase checksum.
        code = code.ToUpper().Trim();
        // Serial form: two letters, two single characters, five digits, then the checksum, for
        // example "AB-1-C-12345-cccc".
        Regex serialnumber = new Regex(@"^[A-Z]{2}-[0-9A-Z]{1}-[0-9A-Z]{1}-\d{5}-[0-9A-F]{4}$");
        Regex licensenumber = new Regex(@"^\d{3}-\d{3}-\d{6}-[0-9A-F]{4}$");
        if (serialnumber.IsMatch(code))
        {
            // In "AB-1-C-12345-cccc", the first 12 characters are "AB-1-C-12345", so the hyphen
            // before the checksum is left out of the hash.
            string substr = code.Substring(0, 12);
            string correct_checksum = String.Format("{0:X4}", StringHasher.CalculateCheckSum(substr));
            if (!code.EndsWith(correct_checksum))
                return false;
        }
        else if (licensenumber.IsMatch(code))
        {
            // In "123-456-123456-cccc", the first 14 characters are "123-456-123456", which is
            // everything before the checksum group.
            string substr = code.Substring(0, 14);
            string correct_checksum = String.Format("{0:X4}", StringHasher.CalculateCheckSum(substr));
            if (!code.EndsWith(correct_checksum))
                return false;
        }
        else
            return false;

        return true;
    }

    /// <summary>
    /// The directory sits under the machine-wide application data folder. It is created, and given
    /// permissions, only when missing, so existing permissions are left alone.
    /// </summary>
    internal static string GetDefaultLicensePath()
    {
        string defaultDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            @"ZalriLio\Licenses");
        if (!Directory.Exists(defaultDir))
        {
            try
            {
                Directory.CreateDirectory(defaultDir);
                StringHasher.SetLicenseDirectoryPermissions(defaultDir);
            }
            catch
            {
                // Any failure to create the directory or set its permissions is turned into a
                // ConnectionException, and the original exception is discarded.
                throw new ConnectionException(ClientResources.LicenseFormatInvalid);
            }
        }
        return defaultDir;
    }

    internal static string GenerateValidationKey(string sProduct, string productId, int iMajorVersion, int iMinorVersion)
    {
        // For productId "P", product "Tool" and version 2.1, the result is "PTool_v2_1.lic". A
        // null or empty product simply drops out, giving "P_v2_1.lic".
        return string.Format("{0}{1}_v{2}_{3}.{4}",
            productId,
            string.IsNullOrEmpty(sProduct) ? "" : sProduct,
            iMajorVersion, iMinorVersion,
            "lic");
    }

    /// <summary>
    /// Returns legacy serial numbers generated for the current PC
    /// Key is the serial number, the values of the dictionary are the related products
    /// </summary>
    /// <returns>Dictionary containing legacy serial numbers along with the dependent products</returns>
    internal static IDictionary<string, IList<Licence.LicenceFeature>> GetLegacySerialNumbers(bool includeUnactivated)
    {
        // Passing null as the filter means every serial number found is returned.
        return GetLegacySerialNumbers(null, includeUnactivated);
    }

    internal static string ToRedFormat(string productName)
    {
        var productNameStringBuilder = new System.Text.StringBuilder(productName);
        // Every pair is applied in order as a substring replacement. A server name embedded in a
        // longer string is therefore rewritten in place.
        foreach (string[] conversion in ProductRenames)
        {
            if (conversion.Length == 2)
            {
                productNameStringBuilder.Replace(conversion[0], conversion[1]);
            }
        }
        return productNameStringBuilder.ToString();
    }

    /// <summary>
    /// Maps a product-side name back to the server-side name. Unlike ToRedFormat, only a
    /// whole-string match counts, and the first match wins.
    /// </summary>
    internal static string ToRegfreeFormat(string productName)
    {
        foreach (string[] conversion in ProductRenames)
        {
            if (conversion.Length == 2)
            {
                if (productName == conversion[1])
                {
                    return conversion[0];
                }
            }
        }
        return productName;
    }

    /// <summary>
    /// The reverse of ToRegfreeFormat: a whole server-side name becomes the product-side name, and
    /// unmatched names come back unchanged.
    /// </summary>
    internal static string ToZalrilioName(string regfreeProduct)
    {
        foreach (string[] conversion in ProductRenames)
        {
            if (conversion.Length == 2)
            {
                if (regfreeProduct == conversion[0])
                {
                    return conversion[1];
                }
            }
        }
        return regfreeProduct;
    }

    /// <summary>
    /// Each subkey of productKey is treated as a version named "major.minor". Its "Serial number"
    /// value decides which list the product is added to.
    /// </summary>
    internal static void GetLegacySerialNumbers(Dictionary<string, IList<Licence.LicenceFeature>> existingNumbers, string sn, string product, RegistryKey productKey, bool deactivate)
    {
        foreach (string versionKeyName in productKey.GetSubKeyNames())
        {
            RegistryKey versionKey = productKey.OpenSubKey(versionKeyName, false);

            if (versionKey != null)
            {
                try
                {
                    // A non-string value makes this cast throw. The catch below then skips that
                    // version.
                    string serialNumber = (string)versionKey.GetValue(@"Serial number");

                    if (serialNumber != null && serialNumber != string.Empty)
                    {
                        // sn acts as a filter: null accepts every serial number, and anything else
                        // keeps only an exact match.
                        if (null == sn || serialNumber == sn)
                        {
                            if (!existingNumbers.ContainsKey(serialNumber))
                            {
                                existingNumbers.Add(serialNumber, new List<Licence.LicenceFeature>());
                            }

                            IList<Licence.LicenceFeature> listProducts = null;
                            // The entry was made just above if it was missing, so listProducts is
                            // never null here.
                            existingNumbers.TryGetValue(serialNumber, out listProducts);

                            string productName = ToZalrilioName(product);

                            // With the flag set, one feature is added per version. Without it, one
                            // feature is added per product name, with -1 versions marking "any
                            // version".
                            if (deactivate)
                            {
                                Licence.LicenceFeature p = new Licence.LicenceFeature();
                                p.ProductName = productName;
                                p.Identification = string.Empty;
                                p.Platform = -1;
                                // For the key name "5.2", major is 5 and minor is 2. A name
                                // without a dot makes Substring throw, and the catch skips that
                                // version.
                                p.MajorVersion = int.Parse(versionKeyName.Substring(0, versionKeyName.IndexOf('.')));
                                p.MinorVersion = int.Parse(versionKeyName.Substring(versionKeyName.IndexOf('.') + 1));
                                listProducts.Add(p);
                            }
                            else
                            {
                                // Avoids a second version-less entry when several versions of one
                                // product share a serial number.
                                bool productAlreadyExists = false;
                                foreach (Licence.LicenceFeature details in listProducts)
                                {
                                    if (details.ProductName == productName)
                                    {
                                        productAlreadyExists = true;
                                        break;
                                    }
                                }
                                if (!productAlreadyExists)
                                {
                                    Licence.LicenceFeature p = new Licence.LicenceFeature();
                                    p.ProductName = productName;
                                    p.Identification = string.Empty;
                                    p.Platform = -1;
                                    p.MajorVersion = -1;
                                    p.MinorVersion = -1;
                                    listProducts.Add(p);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure while reading one version skips just that version. The finally
                    // block still closes its key.
                    continue;
                }
                finally
                {
                    versionKey.Close();
                }
            }
        }
    }

    /// <summary>
    /// Get legacy serial numbers from the registry, restricted to the supplied serial number if one is given.
    /// If null then all serial numbers will be returned.
    /// </summary>
    internal static IDictionary<string, IList<Licence.LicenceFeature>> GetLegacySerialNumbers(string product, bool includeUnactivated)
    {
        // Callers always get a dictionary, even when nothing is found.
        Dictionary<string, IList<Licence.LicenceFeature>> existingNumbers = new Dictionary<string, IList<Licence.LicenceFeature>>();
        try
        {
            GetLegacyStandaloneSerialNumbers(product, includeUnactivated, ref existingNumbers);
        }
        catch (ConfigurationFailureException)
        {
            // A configuration failure yields an empty result rather than a partly filled one.
            // Other exceptions reach the caller.
            existingNumbers.Clear();
        }
        return existingNumbers;
    }

    internal static void GetLegacyStandaloneSerialNumbers(string product, bool includeUnactivated, ref Dictionary<string, IList<Licence.LicenceFeature>> existingNumbers)
    {
        // Returns without change when the licensing key cannot be opened.
        RegistryKey distributorKey = Licence.OpenKey(Licence.RegistryRoot.Classic, @"ZalriLio\Licensing", true, false);
        if (distributorKey == null)
        {
            return;
        }
        foreach (string productKeyName in distributorKey.GetSubKeyNames())
        {
            // Subkeys whose names pass the serial number check are skipped. Only product-named
            // subkeys are read.
            if (!ValidateSerialNumber(productKeyName))
            {
                RegistryKey productKey = distributorKey.OpenSubKey(productKeyName, false);
                if (productKey != null)
                {
                    // Both readers add to the same dictionary for the same subkey, so one serial
                    // number can collect features from each.
                    GetLegacySerialNumbers(existingNumbers, product, productKeyName, productKey, includeUnactivated);
                    RegfreeGetLegacySerialNumbers(existingNumbers, product, productKeyName, productKey, includeUnactivated);
                    productKey.Close();
                }
            }
        }
        distributorKey.Close();
    }

    internal static void RegfreeGetLegacySerialNumbers(Dictionary<string, IList<Licence.LicenceFeature>> existingNumbers, string product, string productKeyName, RegistryKey productKey, bool includeUnactivated)
    {
        // Here the serial number is read from the product key itself, not from its version
        // subkeys.
        string serialNumber = (string)productKey.GetValue(@"Serial number");

        if (serialNumber != null && serialNumber != string.Empty)
        {
            if (null == product || serialNumber == product)
            {
                string productName = ToZalrilioName(productKeyName);
                List<Licence.LicenceFeature> productList = new List<Licence.LicenceFeature>();
                // With the flag set, the versions taken are those listed under a second registry
                // path for this product but not present as subkeys of productKey.
                if (includeUnactivated)
                {
                    List<string> listVersions = new List<string>();
                    RegistryKey s = Licence.OpenKey(Licence.RegistryRoot.Classic, @"Thingummy Software\Licensing\" +
                            productKeyName, false);
                    if (s == null)
                    {
                        // When the second key is missing, nothing is added for this product.
                        return;
                    }
                    foreach (string versionKeyName in s.GetSubKeyNames())
                    {
                        listVersions.Add(versionKeyName);
                    }
                    s.Close();
                    // Removing the versions that appear under productKey leaves only those known
                    // solely from the second path.
                    foreach (string versionKeyName in productKey.GetSubKeyNames())
                    {
                        listVersions.Remove(versionKeyName);
                    }
                    foreach (string versionKeyName in listVersions)
                    {
                        Licence.LicenceFeature p = new Licence.LicenceFeature();
                        p.ProductName = productName;
                        p.Identification = string.Empty;
                        p.Platform = -1;
                        // Parses "major.minor" the same way as the per-version reader. Here,
                        // though, no catch protects against a name without a dot.
                        p.MajorVersion = int.Parse(versionKeyName.Substring(0, versionKeyName.IndexOf('.')));
                        p.MinorVersion = int.Parse(versionKeyName.Substring(versionKeyName.IndexOf('.') + 1));
                        productList.Add(p);
                    }
                }
                else
                {
                    bool productAlreadyExists = false;
                    foreach (Licence.LicenceFeature details in productList)
                    {
                        if (details.ProductName == productName)
                        {
                            productAlreadyExists = true;
                            break;
                        }
                    }
                    if (!productAlreadyExists)
                    {
                        Licence.LicenceFeature p = new Licence.LicenceFeature();
                        p.ProductName = productName;
                        p.Identification = string.Empty;
                        p.Platform = -1;
                        p.MajorVersion = -1;
                        p.MinorVersion = -1;
                        productList.Add(p);
                    }
                }
                // A new serial number takes the list built here. A known one has these features
                // appended to its existing list.
                if (!existingNumbers.ContainsKey(serialNumber))
                {
                    existingNumbers.Add(serialNumber, productList);
                }
                else
                {
                    IList<Licence.LicenceFeature> listProducts = null;
                    existingNumbers.TryGetValue(serialNumber, out listProducts);

                    foreach (Licence.LicenceFeature p in productList)
                    {
                        listProducts.Add(p);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Extracts the realm from a proxy authentication header
    /// </summary>
    internal static string GetRealmFromResponseHeader(string proxyHeader)
    {
        // The default realm is used when the header is missing or has no quoted realm.
        string realm = ClientResources.ProxyDefaultRealm;

        if (proxyHeader != null && proxyHeader.IndexOf("realm=\"") >= 0)
        {
            // For the header Basic realm="Corp", iStart points at C and the next quote ends the
            // value, giving "Corp".
            int iStart = proxyHeader.IndexOf("realm=\"") + "realm=\"".Length;
            int iEnd = proxyHeader.IndexOf("\"", iStart + 1);

            realm = proxyHeader.Substring(iStart, iEnd - iStart);
        }

        return realm;
    }

    internal static bool ExecuteAuthenticatedRequest(IntPtr owner, LicensingServiceWrapper service, string payload, out string server, out string errors)
    {
        server = "";
        errors = "";
        // Uses the system proxy with the current user's default credentials first. Typed
        // credentials replace these only after a 407 response.
        service.Proxy = WebRequest.DefaultWebProxy;
        service.Proxy.Credentials = CredentialCache.DefaultCredentials;
        service.Timeout = 15000; //15s



        string username = "";
        string password = "";
        string domain = "";
        bool bAuthenticated = false;
        bool result = false;
        // Allows up to four calls: the first one plus three more after proxy authentication
        // challenges.
        for (int n = 0; n <= 3; n++)
        {
            try
            {
                // Payloads built by GenerateDeactivationPayload carry this tag and go to
                // Deactivate. Anything else is treated as a serial verification.
                if (payload.Contains(@"<deactivationrequest>"))
                {
                    result = service.Deactivate(payload, out errors);
                }
                else
                {
                    result = service.VerifySerial(payload, out server, out errors);
                }
                // bAuthenticated is set only through the credential prompt below. Cached
                // credentials are handled only when a prompted attempt succeeded.
                if (bAuthenticated)
                {
                    UnAuthProxy.ClearCachedProxyCredentials(((WebProxy)service.Proxy).Address.AbsoluteUri, true);
                }
                // The loop ends only by this break or by a throw, so result always comes from a
                // completed service call.
                break;
            }
            catch (WebException webEx)
            {
                // Only HTTP 407 Proxy Authentication Required is retried. Every other failure is
                // rethrown unchanged.
                if (webEx.Status != WebExceptionStatus.ProtocolError)
                    throw;

                if (((HttpWebResponse)webEx.Response).StatusCode != HttpStatusCode.ProxyAuthenticationRequired)
                    throw;

                // A 407 on the fourth call ends the attempts, wrapping the last exception and
                // keeping its status and response.
                if (n == 3)
                {
                    throw new WebException(ClientResources.ProxyAuthFailed, webEx, webEx.Status, webEx.Response);
                }

                // Without an owner window no prompt can be shown, so the original 407 is rethrown.
                if (owner == IntPtr.Zero)
                    throw;

                // Windows versions up to 5.0 use the application's own dialog. Later versions use
                // the credential prompt wrapped by UnAuthProxy.
                if (Environment.OSVersion.Version.Major < 5 ||
                    ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor == 0)))
                {
                    ProxyCredentialsDialog dlFrm = new ProxyCredentialsDialog(GetRealmFromResponseHeader(webEx.Response.Headers["PROXY-AUTHENTICATE"]));
                    DialogResult dr = dlFrm.ShowDialog();
                    // Cancel gets its own message so callers can tell a user's choice apart from a
                    // dialog failure.
                    if (dr != DialogResult.OK)
                    {
                        if (dr == DialogResult.Cancel)
                        {
                            throw new WebException(ClientResources.UserCancelled);
                        }
                        throw new WebException(ClientResources.ProxyCredentialsDialogFailed);
                    }
                    password = dlFrm.GetPassword();
                    username = dlFrm.GetUserName();
                    domain = dlFrm.GetDomain();
                }
                else
                {
                    UnAuthProxy.UserCredentials userCredentials = new UnAuthProxy.UserCredentials();
                    userCredentials.pszCaption = ClientResources.DeactivateAuthenticationCaption;
                    userCredentials.pszMessage = GetRealmFromResponseHeader(webEx.Response.Headers["PROXY-AUTHENTICATE"]);
                    userCredentials.hwndOwner = owner;
                    string enteredUserName = "";
                    UnAuthProxy.CredentialFlags flags = UnAuthProxy.CredentialFlags.ShowSaveCheckBox | UnAuthProxy.CredentialFlags.ExpectConfirmation | UnAuthProxy.CredentialFlags.GenericCredentials;
                    // On retries the prompt is forced to show rather than reusing credentials that
                    // were just refused.
                    if (n > 0)
                        flags |= UnAuthProxy.CredentialFlags.AlwaysShowUI;
                    // The credential target is the host name of the proxy chosen for the service
                    // URL, not the service itself.
                    UnAuthProxy.RESULT res = UnAuthProxy.GetProxyAuthenticationCredentials(userCredentials,
                                WebRequest.DefaultWebProxy.GetProxy(new Uri(service.Url)).DnsSafeHost,
                                0, ref enteredUserName,
                                ref password, ref bAuthenticated, flags);
                    if (res != UnAuthProxy.RESULT.RESULT_OK)
                    {
                        if (res == UnAuthProxy.RESULT.ERROR_CANCELLED)
                            throw new WebException(ClientResources.UserCancelled);
                        throw new WebException(String.Format(ClientResources.ProxyAuthFail, res));
                    }
                    res = UnAuthProxy.ExtractUsernameAndDomain(enteredUserName, out username, out domain);
                    if (res == UnAuthProxy.RESULT.RESULT_OK)
                    {
                    }
                    else if (res == UnAuthProxy.RESULT.ERROR_USERNAME_NO_DOMAIN)
                    {
                        username = enteredUserName;
                        domain = "";
                    }
                    else
                    {
                        throw new WebException(String.Format(ClientResources.CouldNotExtractDomainUser, res));
                    }
                }
                // The next pass of the loop repeats the same call with these credentials.
                service.Proxy.Credentials = new NetworkCredential(username, password, domain);
            }
        }
        return result;
    }
    internal static string GenerateDeactivationPayload(string serialNum, string sessionData, List<Licence.LicenceFeature> productsToRemove, String hardwarehash)
    {
        StringBuilder sb = new StringBuilder();
        // The version, machine hash, serial number and session are written in a fixed order with
        // CRLF line ends. The signature covers these exact bytes.
        sb.Append("<data>\r\n");
        sb.Append("<version>3</version>\r\n");
        sb.Append("<machinehash>" + hardwarehash + "</machinehash>\r\n");

        sb.Append("<serialnumber>" + serialNum + "</serialnumber>\r\n");
        sb.Append("<session>" + sessionData + "</session>\r\n");
        // A null list leaves out the products element altogether. An empty list produces an empty
        // products element.
        if (productsToRemove != null)
        {
            sb.Append("<products>\r\n");
            foreach (Licence.LicenceFeature p in productsToRemove)
            {
                string sProduct = p.ProductName;
                // Product names are mapped back to the names the server knows, the reverse of
                // ToZalrilioName.
                foreach (string[] conversion in ProductRenames)
                {
                    if (conversion.Length == 2)
                    {
                        // Every pair is checked, so a name is turned back into its server-side
                        // form before it is written.
                        if (sProduct == conversion[1])
                        {
                            sProduct = conversion[0];
                        }
                    }
                }

                sb.Append("<product name=\"" + sProduct + "\"" + " />\r\n");
            }

            sb.Append("</products>\r\n");
        }
        sb.Append(@"</data>");

        string payload = sb.ToString();

        // The key container lives in the machine key store rather than the user's profile.
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(
            new CspParameters { Flags = CspProviderFlags.UseMachineKeyStore });
        const string rsaXml = "<RSAKeyValue>RSA_PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";
        rsa.FromXmlString(rsaXml);
        byte[] toSign = Encoding.UTF8.GetBytes(payload);

        // SHA-1 hashes the UTF-8 bytes of the payload, and the hash is signed with PKCS#1 v1.5
        // padding. Any change to the payload text after this point invalidates the signature.
        byte[] signedHashData = rsa.SignData(toSign, new SHA1Managed());
        string signedHash = Convert.ToBase64String(signedHashData);

        // The opening deactivationrequest tag is what ExecuteAuthenticatedRequest looks for when
        // it routes the request to Deactivate.
        string signedPayload = "<deactivationrequest>\r\n"
                          + payload
                          + "\r\n<signature>\r\n"
                          + signedHash
                          + "\r\n</signature>\r\n</deactivationrequest>\r\n";
        return signedPayload;
    }

    #region workaround defects in server

    /// <summary>
    /// ValidateDeactivationCode accepts this text only as an exact, case-sensitive match, so
    /// surrounding spaces or lowercase letters make it fail.
    /// </summary>
    internal static string TrialKeyValue = "I NEED MORE TIME";


    /// <remarks>
    /// The lhs name is the one the server knows, while the rhs name is the one used by the product.
    /// </remarks>
    internal static string[][] ProductRenames = new string[][]
    {
        new string[] { "SQL Dependency Viewer", "SQL Dependency Tracker" },
        new string[] { "SQL DOC", "SQL Doc" },
        new string[] { "SQL Toolkit", "SQL Comparison SDK" }
    };
    #endregion
}
