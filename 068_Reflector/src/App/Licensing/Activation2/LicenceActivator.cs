/*
 * Turns a signed XML activation response into activated Licence objects. ActivateLicences parses
 * the XML, has GetResponseNode check the RSA signature over the normalised document, rejects
 * responses from a newer format version than this client supports, and checks the product code,
 * owner and version against the base licence through CheckProductVersion before reading the
 * activation key with RetrieveActivationKey. A renewal yields only the base licence. Otherwise it
 * yields the main activated licence and then one licence per licence node in the response.
 * CreateOfflineLicences first builds the base licence from a product file name, and GetLicences
 * passes straight through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using App.Resources;
using ns18;
using ZalriLio.Licensing.Client;

namespace App.Licensing.Activation2
{
	/// <summary>
	/// Holds no fields; every method works only on its arguments, the parsed response and static
	/// lookups.
	/// </summary>
	internal static class LicenceActivator
	{
        /// <summary>
        /// Reads the activation key from the customer node of a response that has already been
        /// verified. Throws if the node is missing or its text is not a public key according to
        /// KeyHasher. A null or empty customerID skips the tag check; otherwise the key's tag must
        /// match it.
        /// </summary>
        private static string RetrieveActivationKey(string customerID, XmlNode licenceResponseNode)
        {
            XmlNode customerNode = licenceResponseNode.SelectSingleNode(StringTable2.CustomerNodePath());
            if (customerNode == null)
                throw new ActivationException(ServiceMessages.ResourceString8);

            // The node is known to be non-null here, so this returns its InnerText, which may be
            // empty.
            string activationKey = GetXmlNodeValue(customerNode, "");
                
            if (!KeyHasher.IsPublicKey(activationKey))
                throw new ActivationException(ServiceMessages.ResourceString8);

            if ((!string.IsNullOrEmpty(customerID))
                && (!KeyHasher.PublicKeyTagEquals(activationKey, customerID)))
                throw new ActivationException(ServiceMessages.ResourceString11);

            return activationKey;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. A file name that
        /// does not parse gives an empty sequence rather than an exception.
        /// </summary>
        public static IEnumerable<Licence> CreateOfflineLicences(IKeyProvider keyProvider, string publicKey, DateTime activationDate, string productFileName, string licenceXml)
        {
            string parsedProductName;
            int majorVersion;
            int minorVersion;
            string machineHash;
            if (!ParseProductFileName(productFileName, out parsedProductName, out majorVersion, out minorVersion, out machineHash))
                yield break;

            // Passes -1 where ActivateLicences passes the response's product id.
            // CheckProductVersion treats a product id of -1 as unknown and fills it in from the
            // response by product key.
            Licence fileLicence = Licence.CreateLicence(machineHash, -1, parsedProductName, keyProvider.GetProductKey(parsedProductName), majorVersion, minorVersion, activationDate, "");

            // Null productCode and requiredOwner turn off the product code and owner checks in
            // ActivateLicences.
            foreach (Licence enumeratedLicence in ActivateLicences(keyProvider, publicKey, activationDate, fileLicence, null, null, licenceXml))
            {
                yield return enumeratedLicence;
            }
        }

        public static bool ParseProductFileName(string fileName, out string productName, out int majorVersion, out int minorVersion, out string machineHash)
        {
            // RightToLeft makes the regex scan from the end of the name, so a match is found
            // nearest the end.
            Regex fileNamePattern = new Regex(StringTable2.ProductFileNamePattern(), RegexOptions.RightToLeft);
            if (fileNamePattern.IsMatch(fileName))
            {
                Match match = fileNamePattern.Match(fileName);
                GroupCollection groups = match.Groups;
                productName = groups[StringTable2.ProductNameGroup()].Value;
                // Convert.ToInt32 throws a FormatException if a version group holds text that is
                // not an integer.
                majorVersion = Convert.ToInt32(groups[StringTable2.TextAt2108Len10()].Value);
                minorVersion = Convert.ToInt32(groups[StringTable2.TextAt1696Len10()].Value);
                machineHash = groups[StringTable2.MachineHashGroup()].Value;
                return true;
            }

            // On no match the outputs are set to empty strings and -1 so every out parameter is
            // assigned before returning false.
            productName = "";
            majorVersion = -1;
            minorVersion = -1;
            machineHash = "";
            return false;
        }

        public static IEnumerable<Licence> GetLicences(IKeyProvider keyProvider, string publicKey, DateTime activationDate, Licence licence, string responseXml)
        {
            // Same as ActivateLicences with no product code or owner checks, and just as lazy.
            return ActivateLicences(keyProvider, publicKey, activationDate, licence, null, null, responseXml);
        }

        /// <summary>
        /// This is an iterator, so parsing, signature checking and every validation run only on the
        /// first MoveNext. Any ActivationException appears during enumeration, not when the method
        /// is called. A renewal yields one licence; otherwise the count is one plus the number of
        /// licence nodes.
        /// </summary>
        public static IEnumerable<Licence> ActivateLicences(IKeyProvider keyProvider, string publicKey, DateTime activationDate, Licence baseLicence, string productCode, string requiredOwner, string responseXml)
        {
            XmlDocument responseDocument = new XmlDocument();
            // With no resolver the parser does not fetch external DTDs or entities while loading
            // the response.
            responseDocument.XmlResolver = null;
            try
            {
                responseDocument.InnerXml = responseXml;
            }
            catch
            {
                // Every parse failure is turned into the same ActivationException, and the
                // original exception is dropped.
                throw new ActivationException(ServiceMessages.ResourceString10);
            }

            string cleanedResponseXml;
            // The signature is checked before any field of the response is read.
            XmlNode responseNode = GetResponseNode(responseDocument, publicKey, out cleanedResponseXml);

            // A missing or non-numeric node defaults to LatestSupportedVersion and so passes. For
            // example, if the client supports 3 and the server sends 4, activation is refused.
            int serverMaxVersion = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.TextAt1706Len14()), LicenceFileFilter.LatestSupportedVersion);
            if (serverMaxVersion > LicenceFileFilter.LatestSupportedVersion)
                throw new ActivationException(ServiceMessages.ResourceString14);

            bool isRenewal = responseNode.SelectSingleNode(StringTable2.RenewalNodePath()) != null;
            string productName = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.ProductCodeNodePath()), "");
            // The machine hash is trimmed and uppercased, but the comparison with requiredOwner
            // below is case-sensitive against requiredOwner exactly as given.
            string machineHashUpper = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.MachineHashNodePath()), "").Trim().ToUpper();
            string licenceOwner = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.OwnerNodePath()), "").Trim();
            int userCount = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.UserCountNodePath()), 1);

            // Renewals skip this check.
            if (!isRenewal && !string.IsNullOrEmpty(requiredOwner) && !machineHashUpper.Equals(requiredOwner))
                throw new ActivationException(ServiceMessages.ResourceString8);

            if (!string.IsNullOrEmpty(productCode) && !productName.Equals(productCode))
                throw new ActivationException(ServiceMessages.ResourceString12);

            // For a renewal the product code must match exactly, so a null productCode always
            // rejects a renewal.
            if (isRenewal && !productName.Equals(productCode))
                throw new ActivationException(ServiceMessages.ResourceString12);

            // CheckProductVersion may set the base licence's product id, and the comparison
            // further down reads that id, so it must run first.
            CheckProductVersion(baseLicence, responseNode);
            // The key is read even for a renewal, so a renewal response without a valid key is
            // also rejected.
            string licenceFileText = RetrieveActivationKey(baseLicence.GetCustomerId(), responseNode);

            if (isRenewal)
            {
                // A renewal returns the base licence unchanged, without calling Activate, and only
                // if it is valid at activationDate.
                if (!baseLicence.IsValid(activationDate, true))
                    throw new ActivationException(ServiceMessages.ResourceString15);

                yield return baseLicence;
                yield break;
            }

            int licenceTypeId = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.ProductIdNodePath()), -1);
            int licenceMajorVersion = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.MajorVersionNodePath()), -1);
            int licenceMinorVersion = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.MinorVersionNodePath()), -1);

            Licence activatedLicence;
            // If the product matches the base licence, a clone keeps the base details and only the
            // signed response is replaced. Otherwise a new licence is built from the response's id
            // and versions, with an empty product name and key.
            if (licenceTypeId.Equals(baseLicence.GetProductId()))
            {
                activatedLicence = (Licence)baseLicence.Clone();
                activatedLicence.SetSignedResponse(licenceFileText);
            }
            else
            {
                activatedLicence = Licence.CreateLicence(licenceFileText, licenceTypeId, "", "", licenceMajorVersion, licenceMinorVersion, activationDate, "");
            }
            // The normalised XML from GetResponseNode is stored, not the raw input string.
            activatedLicence.Activate(activationDate, machineHashUpper, licenceOwner, userCount, cleanedResponseXml);
            yield return activatedLicence;

            // Each licence node yields another licence with the same activation key, machine hash
            // and response XML, but its own product, owner, seat count and version. Missing
            // numbers default to -1.
            foreach (XmlNode licenceNode in responseNode.SelectNodes(StringTable2.LicenceNodesPath()))
            {
                string licenceProductName = GetXmlNodeValue(licenceNode.SelectSingleNode(StringTable2.ProductNameNodePath()), "");
                int licenceId = GetXmlNodeValue(licenceNode.SelectSingleNode(StringTable2.ProductIdNodePath()), -1);
                string licenceOwnerName = GetXmlNodeValue(licenceNode.SelectSingleNode(StringTable2.OwnerNodePath()), "").Trim();
                int licenceSeats = GetXmlNodeValue(licenceNode.SelectSingleNode(StringTable2.UserCountNodePath()), -1);
                int licenceYear = GetXmlNodeValue(licenceNode.SelectSingleNode(StringTable2.MajorVersionNodePath()), -1);
                int licenceMonth = GetXmlNodeValue(licenceNode.SelectSingleNode(StringTable2.MinorVersionNodePath()), -1);

                Licence clonedLicence;
                if (licenceOwnerName.Equals(baseLicence.GetProductId()))
                {
                    clonedLicence = (Licence)baseLicence.Clone();
                    clonedLicence.SetSignedResponse(licenceFileText);
                }
                else
                {
                    clonedLicence = Licence.CreateLicence(licenceFileText, licenceId, licenceProductName, keyProvider.GetProductKey(licenceProductName), licenceYear, licenceMonth, activationDate, "");
                }
                clonedLicence.Activate(activationDate, machineHashUpper, licenceOwnerName, licenceSeats, cleanedResponseXml);
                yield return clonedLicence;
            }
        }

        /// <summary>
        /// Changes the licence: when its product id is -1, the id is set from the node found by
        /// product key, or else from the response's top-level product id. The licence's product id,
        /// major and minor versions must then equal the top-level values or the values of some
        /// licence node. For example, a licence (7, 2, 1) with top-level values (7, 3, 0) and a
        /// node (7, 2, 1) matches.
        /// </summary>
        private static void CheckProductVersion(Licence licence, XmlNode responseNode)
        {
            int productId = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.ProductIdNodePath()), -1);
            int majorVersion = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.MajorVersionNodePath()), -1);
            int minorVersion = GetXmlNodeValue(responseNode.SelectSingleNode(StringTable2.MinorVersionNodePath()), -1);

            if (licence.GetProductId() == -1)
            {
                XmlNode productIdNode = responseNode.SelectSingleNode(string.Format(StringTable2.ProductIdByKeyPathFormat(), licence.GetProductKey()));
                if (productIdNode != null)
                    licence.SetProductId(Convert.ToInt32(productIdNode.InnerText));
                else
                    licence.SetProductId(productId);
            }

            bool matched = false;
            if (licence.GetProductId() == productId && licence.GetMajorVersion() == majorVersion && licence.GetMinorVersion() == minorVersion)
            {
                matched = true;
            }
            else
            {
                foreach (XmlNode licenceNode in responseNode.SelectNodes(StringTable2.LicenceNodesPath()))
                {
                    int nodeProductId = GetXmlNodeValue(licenceNode.SelectSingleNode(StringTable2.ProductIdNodePath()), -1);
                    int nodeMajorVersion = GetXmlNodeValue(licenceNode.SelectSingleNode(StringTable2.MajorVersionNodePath()), -1);
                    int nodeMinorVersion = GetXmlNodeValue(licenceNode.SelectSingleNode(StringTable2.MinorVersionNodePath()), -1);
                    if (licence.GetProductId() == nodeProductId && licence.GetMajorVersion() == nodeMajorVersion && licence.GetMinorVersion() == nodeMinorVersion)
                    {
                        matched = true;
                        break;
                    }
                }
            }

            if (!matched)
                throw new ActivationException(ServiceMessages.ResourceString8);
        }

        /// <summary>
        /// A missing node gives the default; a node that is present but empty gives an empty
        /// string.
        /// </summary>
        private static string GetXmlNodeValue(XmlNode xmlNode, string defaultValue)
        {
            if (xmlNode == null)
                return defaultValue;

            return xmlNode.InnerText;
        }

        private static int GetXmlNodeValue(XmlNode xmlNode, int defaultValue)
        {
            int tempValue;
            // The default is formatted and then parsed back, so a missing node and non-numeric
            // text both return defaultValue. For example, "abc" gives the default, while " 12 "
            // gives 12 because the default integer style allows surrounding whitespace.
            if (int.TryParse(GetXmlNodeValue(xmlNode, defaultValue.ToString()), out tempValue))
                return tempValue;
            return defaultValue;
        }

        /// <summary>
        /// Needs both the response node and a non-empty signature. Reserialises the whole document
        /// with zero indentation so the signed text always has the same layout, and returns that
        /// text as cleanedResponseXml.
        /// </summary>
        private static XmlNode GetResponseNode(XmlNode document, string publicKey, out string cleanedResponseXml)
        {
            XmlNode responseNode = document.SelectSingleNode(StringTable2.ResponseNodePath());
            XmlNode signatureNode = document.SelectSingleNode(StringTable2.SignatureNodePath());
            if (responseNode == null || signatureNode == null)
                throw new ActivationException(ServiceMessages.ResourceString10);

            string signature = signatureNode.InnerText.Trim();
            if (signature.Length == 0)
                throw new ActivationException(ServiceMessages.ResourceString9);

            StringBuilder builder = new StringBuilder();
            XmlTextWriter writer = new XmlTextWriter(new StringWriter(builder));
            writer.Indentation = 0;
            writer.Formatting = Formatting.Indented;
            document.WriteTo(writer);
            cleanedResponseXml = builder.ToString();

            // The key container goes in the machine key store rather than the user profile, and
            // the public key is loaded from its XML form.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(new CspParameters { Flags = CspProviderFlags.UseMachineKeyStore });
            rsa.FromXmlString(publicKey);
            try
            {
                byte[] signatureBytes;
                try
                {
                    signatureBytes = Convert.FromBase64String(signature);
                }
                catch (FormatException)
                {
                    // Bad Base64 is reported with the same message as an empty signature.
                    throw new ActivationException(ServiceMessages.ResourceString9);
                }

                // The signed bytes are the UTF-8 encoding of the text from the start marker to the
                // end marker's index plus seven characters. If either marker is missing, Substring
                // throws ArgumentOutOfRangeException.
                int signedStart = cleanedResponseXml.IndexOf(StringTable2.SignedContentStart());
                int signedEnd = cleanedResponseXml.IndexOf(StringTable2.SignedContentEnd());
                byte[] signedBytes = Encoding.UTF8.GetBytes(cleanedResponseXml.Substring(signedStart, signedEnd - signedStart + 7));

                if (!SignatureVerifier.VerifySignatureWithFallback(rsa, signedBytes, new SHA1CryptoServiceProvider(), signatureBytes))
                    throw new ActivationException(ServiceMessages.ResourceString13);
            }
            finally
            {
                // Runs even when verification throws, so the key's resources are always released.
                rsa.Clear();
            }

            return responseNode;
        }
    }
}
