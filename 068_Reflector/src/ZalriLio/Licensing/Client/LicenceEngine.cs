/*
 * Resolves, stores and lists product licences kept as binary values under the LocalMachine
 * registry hive and as key or activation files in a licence store. CreateLicenceCore reads the
 * registry value for a product and, if none is there, looks for an activation file. If the value
 * is keyed, it checks the licence against its signature file through LicenceActivator. Nearly
 * every path it takes ends in RefreshLicence, which writes the serial number, the signature file
 * and the licence bytes back. FindLicences walks the registry recursively through
 * EnumerateLicences and then merges in licences built from the stored files. The registry and file
 * providers set by the constructors are shared by all of these, and the static edition table maps
 * edition names to ids.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using ZalriLio.Licensing.Client.Providers;
using App.Licensing.Activation2;
using App.Licensing.Storage;
using App.Resources;

namespace ZalriLio.Licensing.Client
{
    /// <summary>
    /// Stores details about the serial number in the registry and in licence files
    /// </summary>
    public class LicenceEngine : LicenceEngineBase, ILicenceService
    {
        /// <summary>
        /// Built once per type. Its comparer makes name lookups case-insensitive, both for
        /// EnumerateLicences turning a key name into an edition id and for GetEditionName searching
        /// the other way.
        /// </summary>
        private static readonly Dictionary<string, int> editions = CreateEditionTable();

        /// <summary>
        /// Accessor for the wrapper used to access the registry.
        /// </summary>
        public IRegistryProvider RegistryProvider { get; protected set; }
        /// <summary>
        /// Accessor for the store used to access the licence files
        /// </summary>
        public IFileSystemProvider LicenceStore { get; protected set; }

        #region "Constructors"
        /// <summary>
        /// Wires the concrete providers; DefaultLicenceValidator is the object passed in the
        /// edition provider slot.
        /// </summary>
        public LicenceEngine():this(new RegistryProvider(), new FileLicenceStore(), new DefaultLicenceValidator(), new ClockProvider())
        {
            
        }

        /// <summary>
        /// Supplies DefaultLicenceSigner as the key provider for callers that inject only the four
        /// main providers.
        /// </summary>
        public LicenceEngine(IRegistryProvider registryProvider, IFileSystemProvider licenceStore, IEditionProvider editionProvider, IClockProvider clockProvider) : this(registryProvider, licenceStore, editionProvider, clockProvider, new DefaultLicenceSigner())
        {
            
        }

        /// <summary>
        /// The edition, clock and key providers go to the base class; only the registry and file
        /// providers are kept here.
        /// </summary>
        public LicenceEngine(IRegistryProvider registryProvider, IFileSystemProvider licenceStore, IEditionProvider editionProvider, IClockProvider clockProvider, IKeyProvider keyProvider) : base(editionProvider, clockProvider, keyProvider)
        {
            this.RegistryProvider = registryProvider;
            this.LicenceStore = licenceStore;
        }

        #endregion

        #region "Methods"
        #region "Licence"
        /// <summary>
        /// Determines if a particular product is currently licensed
        /// </summary>
        /// <param name="productCode">The product code</param>
        /// <param name="revision">The revision number of the software</param>
        /// <param name="relationshipGuid">A string serialization of the Guid used to identify the product family</param>
        /// <param name="typeMajor">The major type of the software</param>
        /// <param name="typeMinor">The minor type of the software</param>
        /// <param name="productName">The name under which the licence is stored</param>
        /// <returns>The <see cref="Licence"/> found on this machine, or a new
        /// one for the product if none could be loaded</returns>
        protected override Licence CreateLicenceCore(string productCode, int revision, string relationshipGuid, int typeMajor, int typeMinor, string productName)
        {
            Trace.TraceInformation(StringTable2.RetrievingLicenceFormat(), relationshipGuid, typeMajor, typeMinor, productName);

            // alias is null when productCode matches the product name by KeyHasher.AreEqual, and
            // null selects the unaliased registry and file paths.
            string alias = ExcludeExistingName(productCode);
            Trace.TraceInformation(StringTable2.AliasFormat(), alias ?? StringTable2.NullAliasText());
            Trace.TraceInformation(StringTable2.ProductNameFormat(), GetProductInfoSource().GetProductName());

            // try to find the installation by guid
            if (alias != null)
            {
                // With a null alias this is the parent key for the relationship and types, and its
                // subkeys are the aliased installs. The first subkey accepted by
                // KeyHasher.AreEqual replaces alias, so the path built below uses the name exactly
                // as it is stored in the registry.
                string guid_key_match = RegistryKeyHelper.GetLicenceKey(RegistryHive.LocalMachine, RegistryProvider, null, relationshipGuid, typeMajor, typeMinor);
                foreach (string key in RegistryProvider.GetKeys(RegistryHive.LocalMachine, guid_key_match))
                {
                    string subkey = key;
                    // LastIndexOf gives -1 when there is no backslash, so the +1 keeps the whole
                    // key name.
                    subkey = subkey.Substring(subkey.LastIndexOf('\\') + 1);
                    if (KeyHasher.AreEqual(subkey, alias))
                    {
                        alias = subkey;
                        Trace.TraceInformation(StringTable2.AliasMatchedFormat(), alias);
                        break;
                    }
                }
            }
            string path = RegistryKeyHelper.GetLicenceKey(RegistryHive.LocalMachine, RegistryProvider, alias, relationshipGuid, typeMajor, typeMinor);

            // The `as` cast turns a missing value, or data that is not binary, into null rather
            // than throwing.
            object registryValue = RegistryProvider.GetValue(RegistryHive.LocalMachine, path, productName);
            var serialNumber = registryValue as byte[];

            // Built before the try so the catch can return it. It also supplies the path for the
            // activation file lookup.
            var productLicence = Licence.Create(productCode, revision, relationshipGuid, GetProductCodeResolver().ResolveProductCode(relationshipGuid), typeMajor, typeMinor, GetEditionProvider().GetCurrentTime(), productName);
            var serialLicence = Licence.Load(serialNumber, productCode, GetEditionProvider().GetCurrentTime());

            try
            {
                // No registry licence could be loaded, so the fallback is an activation file, or
                // else the fresh product licence.
                if (serialLicence == null)
                {
                    Trace.TraceInformation(StringTable2.NoInstalledLicenceMessage());
                    if (alias != null)
                    {
                        // Every file whose parsed name matches the relationship, both types and
                        // the product code makes its alias spelling current. There is no break, so
                        // the last match found wins.
                        foreach (string license_file_path in LicenceStore.GetFiles(LicenceStore.LicencesDirectory, LicenceFileFilter.FilePattern))
                        {
                            int file_type_major, file_type_minor;
                            string file_relGuid, file_alias;
                            if (LicenceActivator.ParseProductFileName(license_file_path, out file_relGuid, out file_type_major, out file_type_minor, out file_alias))
                                if (file_relGuid == relationshipGuid)
                                    if (file_type_major == typeMajor)
                                        if (file_type_minor == typeMinor)
                                            if (KeyHasher.AreEqual(file_alias, productCode))
                                                // found a matching licence file, and its alias
                                                alias = file_alias;
                        }
                    }

                    string activationFilePath = LicenceStore.GetLicenceFilePath(productLicence, alias);
                    if (LicenceStore.FileExists(activationFilePath))
                    {
                        Trace.TraceInformation(StringTable2.ActivationFileFoundMessage());
                        try
                        {
                            // The first activated licence matching revision, types and product
                            // gets the registry value name as its Location, so RefreshLicence
                            // writes its bytes back under that name. An ActivationException drops
                            // to the plain product licence below.
                            foreach (var activationLicence in LicenceActivator.GetLicences(GetProductCodeResolver(), PublicKey, GetEditionProvider().GetCurrentTime(), productLicence, LicenceStore.ReadText(activationFilePath)))
                            {
                                if (activationLicence.Revision == revision && activationLicence.MajorType == typeMajor && activationLicence.MinorType == typeMinor && KeyHasher.AreEqual(activationLicence.Product, productCode))
                                {
                                    activationLicence.Location = productName;
                                    Trace.TraceInformation(StringTable2.ActivationCompletedMessage());
                                    return RefreshLicence(activationLicence);
                                }
                            }
                        }
                        catch (ActivationException)
                        {
                            Trace.TraceInformation(StringTable2.ActivationFailedMessage());
                        }
                    }

                    // Persisting the fresh licence here means later calls find a registry value
                    // instead of repeating the file search.
                    return RefreshLicence(productLicence);
                }

                // A stored licence for another revision or type is invalidated at the current
                // time, but processing continues so it is still refreshed and returned.
                if (serialLicence.Revision != revision || serialLicence.RelationshipId != relationshipGuid || serialLicence.MajorType != typeMajor || serialLicence.MinorType != typeMinor)
                {
                    Trace.TraceInformation(StringTable2.LicenceMismatchMessage());
                    serialLicence.Invalidate(GetEditionProvider().GetCurrentTime());
                }

                // A keyed licence must have its signature file. Without it, NotSupportedException
                // goes to the outer catch, which returns the fresh product licence.
                if (serialLicence.RequiresEntitlement())
                {
                    Trace.TraceInformation(StringTable2.KeyLicenceMessage());
                    string keyFilePath = LicenceStore.GetLicenceFilePath(serialLicence, alias);
                    if (!LicenceStore.FileExists(keyFilePath))
                        throw new NotSupportedException();
                    serialLicence.PublicKeySignature = LicenceStore.ReadText(keyFilePath);

                    // Every activated licence from the signature text that matches revision, types
                    // and product calls Activate. With no break, the last match sets the final
                    // serial, edition and type.
                    bool activated = false;
                    try
                    {
                        foreach (var keyLicence in LicenceActivator.GetLicences(GetProductCodeResolver(), PublicKey, GetEditionProvider().GetCurrentTime(), serialLicence, serialLicence.PublicKeySignature))
                        {
                            if (keyLicence.Revision == revision)
                                if (keyLicence.MajorType == typeMajor)
                                    if (keyLicence.MinorType == typeMinor)
                                        if (KeyHasher.AreEqual(keyLicence.Product, productCode))
                                        {
                                            serialLicence.Activate(GetEditionProvider().GetCurrentTime(), keyLicence.SerialNumber, keyLicence.Edition, keyLicence.LicenceType, keyLicence.PublicKeySignature);
                                            activated = true;
                                            Trace.TraceInformation(StringTable2.KeyActivatedMessage());
                                        }
                        }
                    }
                    catch (ActivationException)
                    {
                    }

                    // Reached when there was no match, or when the activator threw before any
                    // match.
                    if (!activated)
                    {
                        Trace.TraceInformation(StringTable2.KeyNotActivatedMessage());
                        serialLicence.Invalidate(GetEditionProvider().GetCurrentTime());
                    }
                }

                return RefreshLicence(serialLicence);
            }
            catch (Exception ex)
            {
                // Any failure here, including UnauthorizedAccessException or ArgumentException
                // from RefreshLicence, is only traced. The caller then gets the product licence,
                // which has not been written anywhere.
                Trace.TraceInformation(string.Format(StringTable2.RetrievalFailedFormat(), ex.Message));
                return productLicence;
            }
        }

        /// <summary>
        /// Returns productId unchanged unless KeyHasher.AreEqual finds it equal to the product
        /// name, in which case it returns null. Every caller uses the result as the alias, and null
        /// means the unaliased key and file.
        /// </summary>
        public string ExcludeExistingName(string productId)
        {
            if (!KeyHasher.AreEqual(GetProductInfoSource().GetProductName(), productId))
                return productId;
            return null;
        }

        /// <summary>
        /// Any status other than licensed, trial or expired falls to the unknown name.
        /// </summary>
        private static string GetStatusName(LicenceStatus status)
        {
            switch (status)
            {
                case LicenceStatus.Licensed:
                    return StringTable2.LicensedStatusName();
                case LicenceStatus.Trial:
                    return StringTable2.TrialStatusName();
                case LicenceStatus.Expired:
                    return StringTable2.ExpiredStatusName();
                default:
                    return StringTable2.UnknownStatusName();
            }
        }

        /// <summary>
        /// Null and empty pass through, and anything else becomes the same number of asterisks, so
        /// "AB12" traces as "****".
        /// </summary>
        private static string MaskSecret(string secret)
        {
            return string.IsNullOrEmpty(secret) ? secret : new string('*', secret.Length);
        }

        /// <summary>
        /// Installs a serial number for the specified product
        /// </summary>
        /// <param name="licence">The <see cref="Licence"/> to install</param>
        /// <returns>The actual <see cref="Licence"/> installed.</returns>
        /// <exception cref="UnauthorizedAccessException">Thrown if current
        /// user doesn't have permission to access the relevant parts of the registry</exception>
        /// <exception cref="ArgumentException">Thrown if a keyed licence has no public key signature.</exception>
        public override Licence RefreshLicence(Licence licence)
        {
            Trace.TraceInformation(StringTable2.RefreshingLicenceMessage());
            Trace.TraceInformation(StringTable2.RelationshipIdFormat(), licence.RelationshipId);
            Trace.TraceInformation(StringTable2.RequiresEntitlementFormat(), licence.RequiresEntitlement());
            Trace.TraceInformation(StringTable2.EditionFormat(), licence.Edition);
            Trace.TraceInformation(StringTable2.SerialNumberFormat(), MaskSecret(licence.SerialNumber));
            Trace.TraceInformation(StringTable2.LocationFormat(), licence.Location);
            Trace.TraceInformation(StringTable2.ProductFormat(), licence.Product);
            Trace.TraceInformation(StringTable2.StatusFormat(), GetStatusName(licence.Status));
            Trace.TraceInformation(StringTable2.ExpiresFormat(), licence.Expires.ToString(StringTable2.RoundTripDateFormat()) + StringTable2.UtcSuffix());
            Trace.TraceInformation(StringTable2.CheckRequestResultFormat(), licence.LicenceCheckRequestResult);
            Trace.TraceInformation(StringTable2.CheckRequestNextTryFormat(), licence.LicenceCheckRequestNextTry.ToString(StringTable2.RoundTripDateFormat()) + StringTable2.UtcSuffix());
            Trace.TraceInformation(StringTable2.LeaseInvalidAfterFormat(), licence.LeaseInvalidAfter.ToString(StringTable2.RoundTripDateFormat()) + StringTable2.UtcSuffix());
            Trace.TraceInformation(StringTable2.LastValidationFormat(), licence.LastValidation.ToString(StringTable2.RoundTripDateFormat()) + StringTable2.UtcSuffix());

            // The file path is derived from the same alias rule, so a licence for the main product
            // name uses the unaliased file.
            var alias = ExcludeExistingName(licence.Product);
            var aliasedLocation = LicenceStore.GetLicenceFilePath(licence, alias);

            // Holds each deleted file's path and text so the UnauthorizedAccessException handler
            // can write them back.
            Dictionary<string, string> filesDeleted = new Dictionary<string, string>();

            try
            {
                // For keyed licences the serial number is written to the registry before the
                // signature check below, and the signature file is written only when it is absent
                // or its text differs.
                if (licence.RequiresEntitlement())
                {
                    //Store the serial number associating the product code to our alias
                    string serialKey = RegistryKeyHelper.GetSerialNumberKey(RegistryHive.LocalMachine, RegistryProvider, alias, licence.RelationshipId, licence.MajorType, licence.MinorType);
                    RegistryProvider.SetValue(RegistryHive.LocalMachine, serialKey, RegistryKeyHelper.SerialNumberValueName, licence.SerialNumber);

                    if (!string.IsNullOrEmpty(licence.PublicKeySignature))
                    {
                        //check it doesn't already exist
                        if (!LicenceStore.FileExists(aliasedLocation))
                            LicenceStore.WriteText(aliasedLocation, licence.PublicKeySignature);
                        else
                        {
                            var existingPublicKeyForAlias = LicenceStore.ReadText(aliasedLocation);
                            // The comparison is ordinal and case-sensitive, so any textual change
                            // rewrites the file.
                            if (!existingPublicKeyForAlias.Equals(licence.PublicKeySignature))
                            {
                                Trace.TraceInformation(StringTable2.ActivationKeyChangedMessage());
                                LicenceStore.WriteText(aliasedLocation, licence.PublicKeySignature);
                            }
                        }
                    }

                    // An empty signature stops the install with ArgumentException. This is not
                    // caught here, and CreateLicenceCore's catch absorbs it.
                    if (string.IsNullOrEmpty(licence.PublicKeySignature))
                    {
                        Trace.TraceInformation(StringTable2.MissingActivationKeyMessage());
                        throw new ArgumentException(StringTable2.MissingActivationKeyMessage());
                    }
                }
                else
                {
                    //delete any old licence files we don't need any more.
                    if (LicenceStore.FileExists(aliasedLocation))
                    {
                        filesDeleted.Add(aliasedLocation, LicenceStore.ReadText(aliasedLocation));
                        Trace.TraceInformation(StringTable2.DeletingActivationFileMessage());
                        LicenceStore.DeleteFile(aliasedLocation);
                    }
                    // Files for the same relationship and types are deleted when their name
                    // matches the product. A differently named file is deleted only when both the
                    // alias and the file's own name are empty. So with a null alias, a file named
                    // "" goes, while one named for another product stays.
                    foreach (string key in LicenceStore.GetFiles(LicenceStore.LicencesDirectory, LicenceFileFilter.FilePattern))
                    {
                        int typeMajor, typeMinor;
                        string relGuid, relName;
                        if (LicenceActivator.ParseProductFileName(key, out relGuid, out typeMajor, out typeMinor, out relName)
                            && relGuid == licence.RelationshipId
                            && typeMajor == licence.MajorType
                            && typeMinor == licence.MinorType)
                        {
                            if (!KeyHasher.AreEqual(relName, licence.Product))
                            {
                                if (!string.IsNullOrEmpty(alias))
                                    continue;
                                if (!string.IsNullOrEmpty(relName))
                                    continue;
                            }
                            Trace.TraceInformation(StringTable2.DeletingLicenceFileMessage());
                            filesDeleted.Add(key, LicenceStore.ReadText(key));
                            LicenceStore.DeleteFile(key);
                        }
                    }
                }

                // When a Location is known, the bytes are written under that value name and then
                // read back. The returned licence is therefore the reloaded one, with the
                // signature copied over from the input.
                if (!string.IsNullOrEmpty(licence.Location))
                {
                    string licenceKey = RegistryKeyHelper.GetLicenceKey(RegistryHive.LocalMachine, RegistryProvider, alias, licence.RelationshipId, licence.MajorType, licence.MinorType);
                    RegistryProvider.SetValue(RegistryHive.LocalMachine, licenceKey, licence.Location, licence.ToBytes(licence.Product));

                    byte[] registryLicenceBytes = (byte[])RegistryProvider.GetValue(RegistryHive.LocalMachine, licenceKey, licence.Location);

                    //Check we still have the licence
                    var licenceJustWritten = Licence.Load(registryLicenceBytes, licence.Product, GetEditionProvider().GetCurrentTime());
                    licenceJustWritten.PublicKeySignature = licence.PublicKeySignature;

                    Trace.TraceInformation(StringTable2.LicenceInstalledMessage());
                    return licenceJustWritten;
                }

                // Without a Location, installed licences with the same types and product are
                // looked for so the new licence can reuse their value name.
                string licences_path = RegistryKeyHelper.GetLicencesRoot(RegistryHive.LocalMachine, RegistryProvider);

                // The list is filled before any writes, so the lazy registry walk finishes before
                // values under the same keys change.
                List<Licence> licencesInstalled = new List<Licence>(EnumerateLicences(licences_path, "", licence.MajorType, licence.MinorType, licence.Product));

                foreach (Licence existingLicence in licencesInstalled) // Migrate existing serials
                {
                    // Each installed licence with the same revision lends its Location, and the
                    // bytes are written there. If several match, each one writes, and the last
                    // sets licence.Location.
                    if (licence.Revision == existingLicence.Revision)
                    {
                        licence.Location = existingLicence.Location;
                        string licenceKey = RegistryKeyHelper.GetLicenceKey(RegistryHive.LocalMachine, RegistryProvider, alias, licence.RelationshipId, licence.MajorType, licence.MinorType);
                        RegistryProvider.SetValue(RegistryHive.LocalMachine, licenceKey, licence.Location, licence.ToBytes(licence.Product));
                        Trace.TraceInformation(StringTable2.LicenceMigratedFormat(), licence.DisplayName, licence.Location);
                    }
                }

                Trace.TraceInformation(StringTable2.InstallFinishedMessage());
                // Unlike the Location branch, this returns the input licence without reloading it.
                return licence;
            }
            catch(UnauthorizedAccessException e)
            {
                // Only an access failure restores the deleted files; other exceptions leave them
                // deleted. The new exception keeps the original as its inner exception.
                if (filesDeleted.Count > 0)
                {
                    foreach(var filesDeletedPair in filesDeleted)
                    {
                        LicenceStore.WriteText(filesDeletedPair.Key, filesDeletedPair.Value);
                    }
                }
                Trace.TraceInformation(ServiceMessages.ResourceString17);
                throw new UnauthorizedAccessException(ServiceMessages.ResourceString17, e);
            }
        }

        /// <summary>
        /// Obtains all installed licences that match the predicate
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public override IList<Licence> FindLicences(Predicate<Licence> predicate)
        {
            // The walk passes -1 for both types, so EnumerateLicences parses them from key names,
            // and the product name is used as the product filter.
            string installsRoot = RegistryKeyHelper.GetLicencesRoot(RegistryHive.LocalMachine, RegistryProvider);
            List<Licence> resultLicences = new List<Licence>();

            foreach(Licence result in EnumerateLicences(installsRoot, "", -1, -1, GetProductInfoSource().GetProductName()))
            {
                if(predicate(result))
                    resultLicences.Add(result);
            }

            try
            {
                // Each file's text is treated as a key or serial number and expanded into offline
                // licences.
                foreach(string filePath in LicenceStore.GetFiles(LicenceStore.LicencesDirectory, LicenceFileFilter.FilePattern))
                {
                    string keyOrSerialNumber = LicenceStore.ReadText(filePath);
                    try
                    {
                        foreach(var licence in LicenceActivator.CreateOfflineLicences(GetProductCodeResolver(), PublicKey, GetEditionProvider().GetCurrentTime(), filePath, keyOrSerialNumber))
                        {
                            bool doesMatch = false;
                            // Registry licences with the same revision, types and product are
                            // activated with the file's data and its text as signature. Only a
                            // file licence with no such match is added, and only when the
                            // predicate accepts it.
                            var licencesToAddToFinalCollection = resultLicences.FindAll((Licence suitableLicence) => { return (suitableLicence.Revision == licence.Revision) && (suitableLicence.MajorType == licence.MajorType) && (suitableLicence.MinorType == licence.MinorType) && KeyHasher.AreEqual(suitableLicence.Product, licence.Product); });
                            foreach(var licenceToAdd in licencesToAddToFinalCollection)
                            {
                                // This uses the system UTC time, not the edition provider's clock
                                // used elsewhere.
                                licenceToAdd.Activate(DateTime.UtcNow, licence.SerialNumber, licence.Edition, licence.LicenceType, keyOrSerialNumber);
                                doesMatch = true;
                            }
                            if(!doesMatch)
                                if(predicate(licence))
                                    resultLicences.Add(licence);
                        }
                    }
                    catch(ActivationException) { }
                }
            }
            catch(UnauthorizedAccessException) { }
            return resultLicences;
        }

        /// <summary>
        /// Linear search over the values, returning the first name with that id. An id not in the
        /// table, such as 0, gives an empty string.
        /// </summary>
        public static string GetEditionName(int editionId)
        {
            foreach (KeyValuePair<string, int> edition in editions)
            {
                if (edition.Value == editionId)
                    return edition.Key;
            }
            return "";
        }

        /// <summary>
        /// The initializer calls Add. If two names were equal under the case-insensitive comparer,
        /// it would throw, and initializing the static field would fail.
        /// </summary>
        private static Dictionary<string, int> CreateEditionTable()
        {
            return new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase)
            {
                { StringTable2.EditionName1(), 1 },
                { StringTable2.EditionName2(), 2 },
                { StringTable2.EditionName3(), 3 },
                { StringTable2.EditionName4(), 4 },
                { StringTable2.EditionName5(), 5 },
                { StringTable2.EditionName6(), 6 },
                { StringTable2.EditionName7(), 7 },
                { StringTable2.EditionName8(), 8 },
                { StringTable2.EditionName9(), 9 },
                { StringTable2.EditionName10(), 10 },
                { StringTable2.EditionName11(), 11 },
                { StringTable2.EditionName12(), 12 },
                { StringTable2.EditionName13(), 13 },
                { StringTable2.EditionName14(), 14 },
                { StringTable2.EditionName15(), 15 },
                { StringTable2.EditionName16(), 16 },
                { StringTable2.EditionName17(), 17 },
                { StringTable2.EditionName18(), 18 },
                { StringTable2.EditionName19(), 19 },
                { StringTable2.EditionName20(), 20 },
                { StringTable2.EditionName21(), 21 },
                { StringTable2.EditionName22(), 22 },
                { StringTable2.EditionName23(), 23 },
                { StringTable2.TextAt1562Len28(), 24 },
                { StringTable2.EditionName25(), 25 },
                { StringTable2.EditionName26(), 26 },
                { StringTable2.EditionName28(), 28 },
                { StringTable2.EditionName29(), 29 },
                { StringTable2.EditionName30(), 30 },
                { StringTable2.EditionName31(), 31 },
                { StringTable2.EditionName32(), 32 }
            };
        }

        /// <summary>
        /// Recursive and lazy, so registry reads happen only as the caller enumerates. At the top
        /// level (empty nameFilter), each key's own name becomes productName, and that name is
        /// passed down as nameFilter to every descendant.
        /// </summary>
        private IEnumerable<Licence> EnumerateLicences(string rootKey, string nameFilter, int majorVersion, int minorVersion, string productFilter)
        {
            foreach (string registryKey in RegistryProvider.GetKeys(RegistryHive.LocalMachine, rootKey))
            {
                string productName = nameFilter;
                string keyName = registryKey.Substring(registryKey.LastIndexOf('\\') + 1);
                if (string.IsNullOrEmpty(productName))
                    productName = keyName;

                int parsedMajor = majorVersion;
                int parsedMinor = minorVersion;
                // Types are parsed from the key name only while the caller passed -1. A key that
                // does not match the pattern keeps -1, so its children try again.
                if (parsedMajor == -1)
                {
                    Regex versionPattern = new Regex(StringTable2.VersionKeyPattern());
                    if (versionPattern.IsMatch(keyName))
                    {
                        GroupCollection groups = versionPattern.Match(keyName).Groups;
                        parsedMajor = Convert.ToInt32(groups[StringTable2.TextAt2108Len10()].Value);
                        parsedMinor = Convert.ToInt32(groups[StringTable2.TextAt1696Len10()].Value);
                    }
                }

                // The check uses the incoming majorVersion, not the parsed one. At the top of a
                // FindLicences walk this never fires, but in children of a parsed version key it
                // does. Because the parameter itself is reassigned, the new filter also applies to
                // later sibling keys in this loop.
                if (majorVersion != -1 && KeyHasher.IsProductCode(keyName))
                    productFilter = keyName;

                foreach (string valueName in RegistryProvider.GetValues(RegistryHive.LocalMachine, registryKey))
                {
                    object valueData = RegistryProvider.GetValue(RegistryHive.LocalMachine, registryKey, valueName);
                    // Only binary values are considered. A value that does not load as a licence
                    // is built from the edition table instead, but only when the name is known and
                    // a major type was found, and the value name becomes its Location.
                    if (valueData is byte[])
                    {
                        Licence loadedLicence = Licence.Load((byte[])valueData, productFilter, GetEditionProvider().GetCurrentTime());
                        int editionId;
                        if (loadedLicence != null)
                            yield return loadedLicence;
                        else if (!string.IsNullOrEmpty(productName) && parsedMajor != -1 && editions.TryGetValue(productName, out editionId))
                            yield return Licence.Create(productFilter, editionId, productName, nameFilter, parsedMajor, parsedMinor, GetEditionProvider().GetCurrentTime(), valueName);
                    }
                }

                foreach (Licence nestedLicence in EnumerateLicences(registryKey, productName, parsedMajor, parsedMinor, productFilter))
                    yield return nestedLicence;
            }
        }

        /// <summary>
        /// Installs the licence supplied by the callback when the product has not been registered yet
        /// </summary>
        public override void BeginLicenceRequest(int revision, string relationshipGuid, int typeMajor, int typeMinor, Guid registrationId, string productName, LicenceCallback createLicence)
        {
            // The registration key under ClassesRoot is keyed by registrationId. When CreateKey
            // reports false, the method returns before changing licence state or calling the
            // callback.
            string subkey = RegistryKeyHelper.GetRegistrationKey(RegistryHive.ClassesRoot, RegistryProvider, registrationId);
            LicenceStore.AssureFolderExistance(LicenceStore.LicencesDirectory);
            if(!RegistryProvider.CreateKey(RegistryHive.ClassesRoot, subkey))
                return;

            try
            {
                // Failures setting permissions on the licence and serial roots are ignored, and
                // the install continues.
                RegistryProvider.SetPermission(RegistryHive.LocalMachine, RegistryKeyHelper.GetLicencesRoot(RegistryHive.LocalMachine, RegistryProvider));
                RegistryProvider.SetPermission(RegistryHive.LocalMachine, RegistryKeyHelper.GetSerialNumbersRoot(RegistryHive.LocalMachine, RegistryProvider));
            }
            catch { }
            var basicInstallDataKey = RegistryKeyHelper.GetLicenceKey(RegistryHive.LocalMachine, RegistryProvider, null, relationshipGuid, typeMajor, typeMinor);
            var existingLicenceData = (byte[])RegistryProvider.GetValue(RegistryHive.LocalMachine, basicInstallDataKey, productName);
            // An existing unaliased registry value for productName means the product is already
            // installed, so the callback is never invoked.
            if (existingLicenceData != null)
                return;

            Licence licenceSource = createLicence();
            // An existing unaliased licence file also counts as installed, so the callback's
            // licence is not written.
            if(LicenceStore.FileExists(LicenceStore.GetLicenceFilePath(licenceSource, null)))
                return;
            RefreshLicence(licenceSource);
        }

        /// <summary>
        /// Returns the serial number of the licence, or the one stored in the registry.
        /// </summary>
        /// <param name="licence"></param>
        /// <returns></returns>
        public override string GetSerialNumber(Licence licence)
        {
            // The licence's own serial number wins. Otherwise the registry value under the aliased
            // serial key is used, and a missing key or a null value gives an empty string.
            if(!string.IsNullOrEmpty(licence.SerialNumber))
                return licence.SerialNumber;
            string alias = ExcludeExistingName(licence.Product);
            string subkey = RegistryKeyHelper.GetSerialNumberKey(RegistryHive.LocalMachine, RegistryProvider, alias, licence.RelationshipId, licence.MajorType, licence.MinorType);
            if (RegistryProvider.ExistsKey(RegistryHive.LocalMachine, subkey))
                return (string)RegistryProvider.GetValue(RegistryHive.LocalMachine, subkey, RegistryKeyHelper.SerialNumberValueName) ?? string.Empty;
            return string.Empty;
        }

        #endregion
        #endregion

    }
}
