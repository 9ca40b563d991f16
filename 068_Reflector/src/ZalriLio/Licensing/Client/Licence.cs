using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZalriLio.Licensing.Client
{
    /// <summary>
    /// One product's licence as the engine stores it in the registry (ToBytes/Load) and as the
    /// activation service returns it: the product it is for, its trial dates, and, once activated,
    /// the serial number, edition and the signed activation key that proves it.
    /// </summary>
    [Serializable]
    public partial class Licence : ICloneable
    {
        /// <summary>Length of the trial that starts when a product's licence is first created.</summary>
        public const int TrialDays = 14;

        /// <summary>Days after the trial ends during which the status is EvaluationGrace.</summary>
        public const int GraceDays = 1;

        private const int FormatVersion = 1;

        private string productKey;
        private int productId;
        private string customerId;
        private bool invalidated;
        private DateTime evaluatedAt;

        private Licence()
        {
        }

        public string Product { get; private set; }

        public int Revision { get; private set; }

        public string RelationshipId { get; private set; }

        public int MajorType { get; private set; }

        public int MinorType { get; private set; }

        /// <summary>The registry value name the licence is stored under.</summary>
        public string Location { get; set; }

        public string SerialNumber { get; private set; }

        public string Edition { get; private set; }

        public int LicenceType { get; private set; }

        /// <summary>The signed activation response that proves an activated licence.</summary>
        public string PublicKeySignature { get; set; }

        /// <summary>When the licence was first created on this machine: the trial starts here.</summary>
        public DateTime Created { get; private set; }

        /// <summary>When the trial ends (UTC).</summary>
        public DateTime Expires { get; private set; }

        public DateTime ActivatedOn { get; private set; }

        public DateTime LastValidation { get; private set; }

        public DateTime LeaseInvalidAfter { get; private set; }

        public DateTime LicenceCheckRequestNextTry { get; private set; }

        public int LicenceCheckRequestResult { get; private set; }

        public string DisplayName
        {
            get { return string.Format("{0} {1}.{2}", Product, MajorType, MinorType); }
        }

        public bool Activated
        {
            get { return !invalidated && !string.IsNullOrEmpty(SerialNumber); }
        }

        public LicenceStatus Status
        {
            get
            {
                if (Activated)
                    return LicenceStatus.Licensed;
                switch (TrialStatus)
                {
                    case TrialStatus.Current:
                        return LicenceStatus.Trial;
                    case TrialStatus.ExpiredTrial:
                        return evaluatedAt.Date <= Expires.Date.AddDays(GraceDays) ? LicenceStatus.EvaluationGrace : LicenceStatus.Expired;
                    default:
                        return LicenceStatus.Expired;
                }
            }
        }

        public TrialStatus TrialStatus
        {
            get
            {
                if (Created == DateTime.MinValue)
                    return TrialStatus.NotStarted;
                // A clock set back before the trial started cannot extend the trial.
                if (evaluatedAt.Date < Created.Date)
                    return TrialStatus.ExpiredClockWarning;
                if (invalidated || evaluatedAt > Expires)
                    return TrialStatus.ExpiredTrial;
                return TrialStatus.Current;
            }
        }

        /// <summary>Whole days of trial left at the time the licence was evaluated; 0 once it has ended.</summary>
        public int DaysLeftInTrial
        {
            get
            {
                if (TrialStatus != TrialStatus.Current)
                    return 0;
                return Math.Max(0, (Expires.Date - evaluatedAt.Date).Days);
            }
        }

        /// <summary>
        /// A new, unactivated licence for a product whose trial starts at <paramref name="now"/>.
        /// </summary>
        public static Licence CreateLicence(string product, int revision, string relationshipId, string productKey, int majorType, int minorType, DateTime now, string location)
        {
            return new Licence
            {
                Product = product,
                Revision = revision,
                RelationshipId = relationshipId,
                productKey = productKey,
                productId = revision,
                MajorType = majorType,
                MinorType = minorType,
                Location = location,
                Created = now,
                Expires = now.AddDays(TrialDays),
                evaluatedAt = now
            };
        }

        /// <summary>
        /// Marks the licence activated with a serial number and the signed key the service returned.
        /// </summary>
        public void Activate(DateTime when, string serialNumber, string edition, int licenceType, string signature)
        {
            SerialNumber = serialNumber;
            Edition = edition;
            LicenceType = licenceType;
            PublicKeySignature = signature;
            ActivatedOn = when;
            LastValidation = when;
            evaluatedAt = when;
            invalidated = false;
        }

        /// <summary>
        /// Withdraws the activation (the key did not check out, or the licence belongs to another
        /// version): the licence falls back to its trial dates, and its trial is over.
        /// </summary>
        public void Invalidate(DateTime now)
        {
            invalidated = true;
            evaluatedAt = now;
        }

        public bool IsLicensed()
        {
            return Status == LicenceStatus.Licensed;
        }

        /// <summary>When the trial ends (UTC).</summary>
        public DateTime GetExpiryDate()
        {
            return Expires;
        }

        /// <summary>An activated licence is only good with its signed key file beside it.</summary>
        public bool RequiresEntitlement()
        {
            return Activated;
        }

        public bool IsValid(DateTime now, bool allowGrace)
        {
            evaluatedAt = now;
            LicenceStatus status = Status;
            return status == LicenceStatus.Licensed || status == LicenceStatus.Trial || (allowGrace && status == LicenceStatus.EvaluationGrace);
        }

        public int GetProductId()
        {
            return productId;
        }

        public void SetProductId(int value)
        {
            productId = value;
        }

        public string GetProductKey()
        {
            return productKey;
        }

        public int GetMajorVersion()
        {
            return MajorType;
        }

        public int GetMinorVersion()
        {
            return MinorType;
        }

        /// <summary>The customer the activation key must be tagged with; empty before activation.</summary>
        public string GetCustomerId()
        {
            return customerId ?? string.Empty;
        }

        public void SetSignedResponse(string signedResponse)
        {
            PublicKeySignature = signedResponse;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The licence as stored in the registry, sealed with a hash over the data and the product
        /// name, so data copied to another product or edited does not load.
        /// </summary>
        public byte[] ToBytes(string product)
        {
            var body = new MemoryStream();
            using (var writer = new BinaryWriter(body, Encoding.UTF8))
            {
                writer.Write(FormatVersion);
                writer.Write(Product ?? string.Empty);
                writer.Write(Revision);
                writer.Write(RelationshipId ?? string.Empty);
                writer.Write(productKey ?? string.Empty);
                writer.Write(productId);
                writer.Write(MajorType);
                writer.Write(MinorType);
                writer.Write(Location ?? string.Empty);
                writer.Write(SerialNumber ?? string.Empty);
                writer.Write(Edition ?? string.Empty);
                writer.Write(LicenceType);
                writer.Write(customerId ?? string.Empty);
                writer.Write(invalidated);
                writer.Write(Created.Ticks);
                writer.Write(Expires.Ticks);
                writer.Write(ActivatedOn.Ticks);
                writer.Write(LastValidation.Ticks);
                writer.Write(LeaseInvalidAfter.Ticks);
                writer.Write(LicenceCheckRequestNextTry.Ticks);
                writer.Write(LicenceCheckRequestResult);
            }
            byte[] data = body.ToArray();
            byte[] seal = Seal(data, product);
            var result = new byte[data.Length + seal.Length];
            Buffer.BlockCopy(data, 0, result, 0, data.Length);
            Buffer.BlockCopy(seal, 0, result, data.Length, seal.Length);
            return result;
        }

        /// <summary>
        /// Reads a licence written by ToBytes for <paramref name="product"/>, evaluated at
        /// <paramref name="now"/>; null when there is no data or it does not check out.
        /// </summary>
        public static Licence Load(byte[] data, string product, DateTime now)
        {
            const int sealLength = 32;
            if (data == null || data.Length <= sealLength)
                return null;
            var body = new byte[data.Length - sealLength];
            Buffer.BlockCopy(data, 0, body, 0, body.Length);
            byte[] seal = Seal(body, product);
            for (int i = 0; i < sealLength; i++)
            {
                if (seal[i] != data[body.Length + i])
                    return null;
            }
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8))
                {
                    if (reader.ReadInt32() != FormatVersion)
                        return null;
                    var licence = new Licence();
                    licence.Product = reader.ReadString();
                    licence.Revision = reader.ReadInt32();
                    licence.RelationshipId = reader.ReadString();
                    licence.productKey = reader.ReadString();
                    licence.productId = reader.ReadInt32();
                    licence.MajorType = reader.ReadInt32();
                    licence.MinorType = reader.ReadInt32();
                    licence.Location = reader.ReadString();
                    licence.SerialNumber = reader.ReadString();
                    licence.Edition = reader.ReadString();
                    licence.LicenceType = reader.ReadInt32();
                    licence.customerId = reader.ReadString();
                    licence.invalidated = reader.ReadBoolean();
                    licence.Created = new DateTime(reader.ReadInt64());
                    licence.Expires = new DateTime(reader.ReadInt64());
                    licence.ActivatedOn = new DateTime(reader.ReadInt64());
                    licence.LastValidation = new DateTime(reader.ReadInt64());
                    licence.LeaseInvalidAfter = new DateTime(reader.ReadInt64());
                    licence.LicenceCheckRequestNextTry = new DateTime(reader.ReadInt64());
                    licence.LicenceCheckRequestResult = reader.ReadInt32();
                    licence.evaluatedAt = now;
                    return licence;
                }
            }
            catch (EndOfStreamException)
            {
                return null;
            }
        }

        /// <summary>
        /// One product registered under a serial number, as listed for deactivation; a version of
        /// -1 means any version of the product.
        /// </summary>
        [Serializable]
        public class LicenceFeature
        {
            public string ProductName { get; set; }

            public string Identification { get; set; }

            public int Platform { get; set; }

            public int MajorVersion { get; set; }

            public int MinorVersion { get; set; }

            /// <summary>The name the product is registered under.</summary>
            public string GetName()
            {
                return ProductName;
            }

            public override string ToString()
            {
                if (MajorVersion < 0)
                    return ProductName;
                return string.Format("{0} {1}.{2}", ProductName, MajorVersion, Math.Max(0, MinorVersion));
            }
        }

        private static byte[] Seal(byte[] data, string product)
        {
            using (var sha = SHA256.Create())
            {
                byte[] name = Encoding.UTF8.GetBytes((product ?? string.Empty).ToUpperInvariant());
                var input = new byte[data.Length + name.Length];
                Buffer.BlockCopy(data, 0, input, 0, data.Length);
                Buffer.BlockCopy(name, 0, input, data.Length, name.Length);
                return sha.ComputeHash(input);
            }
        }
    }
}
