/*
 * Builds, signs and sends a request to deactivate every licence that shares one serial number. The
 * constructor collects the matching licences once, and every later step works from that list.
 * DeactivateFromWebService deactivates clones of those licences, pushes the clones into the
 * licence engine, then calls ExecuteRequest. If that call throws, it pushes the untouched
 * originals back. GetDeactivationRequest validates the list, writes it as XML and appends an
 * RSA/SHA-1 signature made with PrivateKey.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using App.Licensing.Activation2;
using ZalriLio.Licensing.Client.Providers;

using ZalriLio.Licensing;

namespace ZalriLio.Licensing.Client.WebService
{
    public abstract class DeactivationEngineBase : ServiceEngineBase<bool>
    {
        #region Protected fields

        /// <summary>
        /// XML RSA key parameters loaded by FromXmlString. SignData needs the private part of the
        /// key.
        /// </summary>
        protected string PrivateKey;

        #endregion

        #region Private fields

        /// <summary>
        /// Fixed when the engine is built. It holds the licences whose serial number equals the
        /// given licence's and whose method_0() returns true.
        /// </summary>
        private readonly List<Licence> matchingLicences;

        #endregion

        #region Constructors

        protected DeactivationEngineBase(LicenceEngineBase licenceEngine, Licence licence, IRegistryProvider registryProvider)
            : base(licenceEngine, registryProvider)
        {
            // Taken from Protection.Key at construction, so every request from this instance is
            // signed with that key.
            PrivateKey = Protection.Key;

            matchingLicences = new List<Licence>(licenceEngine.FindLicences(Predicate));

            bool Predicate(Licence candidate)
            {
                return (candidate.SerialNumber.Equals(licence.SerialNumber) && candidate.method_0());
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Returns the internal list itself, not a copy, so a caller's edits change what is
        /// deactivated and signed.
        /// </summary>
        public IList<Licence> Licences
        {
            get
            {
                return matchingLicences;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each entry of matchingLicences is compared against licences[0]. If matchingLicences is
        /// empty, TrueForAll returns true without calling any lambda, so no check fails.
        /// </summary>
        protected void CheckLicences(IList<Licence> licences)
        {
            #region Validation

            if (!matchingLicences.TrueForAll(licence => licence.method_0()))
            {
                throw new ArgumentException(Class74.string_34, Class75.string_41);
            }

            if (!matchingLicences.TrueForAll(licence => licence.SerialNumber.Equals(licences[0].SerialNumber)))
            {
                throw new ArgumentException(Class74.string_35, Class75.string_41);
            }

            var flag = matchingLicences.TrueForAll((licence) => licence.method_4().Equals(licences[0].method_4()));

            var flag2 = matchingLicences.TrueForAll((licence) => KeyHasher.smethod_1(licence.method_29(), licences[0].method_29()));
            // This throws only when both tests fail. Matching method_4 values alone, or matching
            // method_29 values under KeyHasher.smethod_1 alone, are enough to pass.
            if (!flag2 && !flag)
            {
                throw new ArgumentException(Class74.string_36, Class75.string_41);
            }
            #endregion
        }

        public bool DeactivateFromWebService()
        {
            // Copying into a list makes every clone up front, so only the clones are deactivated
            // and the originals stay unchanged for the rollback.
            var licencesToDeactivate = new List<Licence>(UnProcessedLicences);
            foreach (var licence in licencesToDeactivate)
            {
                licence.Deactivate(LicenceEngine.GetEditionProvider().imethod_0());
                LicenceEngine.RefreshLicence(licence);
            }
            try
            {
                return ExecuteRequest();
            }
            catch (Exception)
            {
                // On failure the unmodified originals are passed back to RefreshLicence before the
                // exception is rethrown.
                foreach (var licence2 in Licences)
                {
                    LicenceEngine.RefreshLicence(licence2);
                }

                throw;
            }
        }

        private IEnumerable<Licence> UnProcessedLicences
        {
            get
            {
                foreach (var licence in Licences)
                {
                    yield return (Licence)licence.Clone();
                }
            }
        }

        public virtual string GetDeactivationRequest()
        {
            CheckLicences(Licences);
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("<DeactivateRequest>");
            stringBuilder.Append("<Licences><Licence>");
            stringBuilder.Append(string.Concat("<SerialNumber>", Licences[0].SerialNumber, "</SerialNumber>"));
            stringBuilder.Append(string.Concat("<RegistrationCode>", GetSessionId(), "</RegistrationCode>"));

            var safeLicenceHash = Licences[0].method_29();
            var clockProvider = new ns18.ClockProvider();
            var safeLicenceHash2 = clockProvider.imethod_0();

            // The hash starts as the first licence's method_29. It is replaced by each later one
            // that differs from the clock value, so the last such value wins. For hashes A, X, B
            // where X equals the clock value, the result is B. If all equal the clock value, A
            // stays.
            foreach (var licence in matchingLicences)
            {
                if (licence.method_29() != safeLicenceHash2)
                {
                    safeLicenceHash = licence.method_29();
                }
            }
            stringBuilder.Append(string.Concat("<Hash>", safeLicenceHash, "</Hash>"));
            stringBuilder.Append("<Attributes>");
            stringBuilder.Append(string.Concat("<Attribute><Name>", Licences[0].method_4(), "</Name><Value></Value></Attribute>"));
            // The first licence's method_4 is written first, then every licence whose value
            // differs from it. Repeats among those are kept, so E1, E2, E2 gives three attributes.
            foreach (var licence2 in matchingLicences.FindAll((licence) => !licence.method_4().Equals(Licences[0].method_4())))
            {
                stringBuilder.Append(string.Concat("<Attribute><Name>", licence2.method_4(), "</Name><Value></Value></Attribute>"));
            }
            stringBuilder.Append("</Attributes>");
            stringBuilder.Append("</Licence></Licences></DeactivateRequest>");
            var request = stringBuilder.ToString();
            var rsacryptoServiceProvider = new RSACryptoServiceProvider(new CspParameters
            { Flags = CspProviderFlags.UseMachineKeyStore });
            rsacryptoServiceProvider.FromXmlString(PrivateKey);
            var bytes = Encoding.UTF8.GetBytes(request);
            // Signs the exact UTF-8 bytes of the request, so the receiver must check the request
            // text byte for byte.
            var array = rsacryptoServiceProvider.SignData(bytes, new SHA1CryptoServiceProvider());
            rsacryptoServiceProvider.Clear();
            var data = Convert.ToBase64String(array);
            return string.Concat(new string[]
            {
                "<PromptDeactivateRequest>",
                request,
                "<Signature type=\"sha1RSA\">",
                data,
                "</Signature>",
                "</PromptDeactivateRequest>"
            });
        }

        /// <summary>
        /// Any response counts as success; the result text is ignored.
        /// </summary>
        protected override bool ProcessResult(string result)
        {
            return true;
        }

        protected override void ThrowFailure(bool useMessage, string message)
        {
            if (useMessage)
            {
                throw new DeactivationException(message);
            }
            // Without useMessage, the raw message is formatted through
            // ServiceMessages.ResourceString5 before it is thrown.
            throw new DeactivationException(Class79.smethod_0(ServiceMessages.ResourceString5, message), true);
        }

        #endregion
    }
}
