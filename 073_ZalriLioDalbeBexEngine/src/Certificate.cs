/*
 * Models a database certificate inside a snapshot. It reads and writes its fields in one fixed
 * binary order, lists its differences from another certificate field by field, and scripts itself
 * only as a descriptive comment block. A certificate read from a snapshot gets its Database link
 * and its permissions' owner set later, through PatchUpAfterDeserialization. Equality means
 * CompareWith yields no differences. ScriptObject puts the comment batch and the permission
 * scripts into separate regions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.Dependencies;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class Certificate : DatabaseObjectWithAuthorization, IHasPermissions, IPatchUpAfterDeserialization, ISqlComparable
    {
        /// <summary>
        /// Stored as the enum's int value (NotAvailable 0, MasterKey 1, PrivateKey 2, ServiceKey
        /// 3), so reordering these members changes what existing snapshots decode to.
        /// </summary>
        public enum CertificateKeyEncryption { NotAvailable, MasterKey, PrivateKey, ServiceKey };

        /// <summary>
        /// Backing store for ThumbPrint, read directly by Serialize and GetSql.
        /// </summary>
        private byte[] m_ThumbPrint;

        /// <summary>
        /// Used when building a certificate outside a snapshot; it starts with an empty permission
        /// set owned by this instance.
        /// </summary>
        internal Certificate()
        {
            Permissions = new Permissions(this);
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them; any change to one side must be
        /// mirrored on the other or every later field is misread.
        /// </summary>
        internal Certificate(NullableBinaryReader reader)
        {
            // The leading float is the snapshot format version and decides which trailing sections
            // exist.
            float version = reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            KeyEncryptionType = (CertificateKeyEncryption)reader.ReadInt32();
            ActiveForDialog = reader.ReadBoolean();
            IssuerName = reader.ReadString();
            Subject = reader.ReadString();
            // Dates travel as raw ticks, so only the tick count survives a round trip, and the
            // restored DateTime has an unspecified Kind.
            StartDate = new DateTime(reader.ReadInt64());
            ExpiryDate = new DateTime(reader.ReadInt64());
            SerialNumber = reader.ReadString();
            // The thumbprint is length-prefixed: an int count, then that many bytes.
            int length = reader.ReadInt32();
            m_ThumbPrint = reader.ReadBytes(length);
            Permissions = new Permissions(reader);
            // Only snapshots at version 11.45 or later carry script sources. Serialize stamps
            // 13.32, which passes this check, so anything this class writes is read back with its
            // sources.
            if (version >= 11.45f)
                DeserializeScriptSources(reader);
        }

        private void DeserializeScriptSources(NullableBinaryReader reader) {
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            ScriptSourceAuthorization = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            // The version stamp that the reading constructor checks against 11.45.
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write((int)KeyEncryptionType);
            writer.Write(ActiveForDialog);
            writer.Write(IssuerName);
            writer.Write(Subject);
            writer.Write(StartDate.Ticks);
            writer.Write(ExpiryDate.Ticks);
            writer.Write(SerialNumber);
            writer.Write(m_ThumbPrint.Length);
            writer.Write(m_ThumbPrint);
            Permissions.Serialize(writer);
            SerializeScriptSources(writer);
        }

        private void SerializeScriptSources(NullableBinaryWriter writer) {
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceAuthorization);
        }

        /// <summary>
        /// Completes a certificate built from a reader by attaching it to its database and handing
        /// it to its permissions.
        /// </summary>
        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.Certificate; }
        }

        public string SerialNumber { get; internal set; }

        public DateTime StartDate { get; internal set; }

        public DateTime ExpiryDate { get; internal set; }

        public bool ActiveForDialog { get; internal set; }

        public string IssuerName { get; internal set; }

        public CertificateKeyEncryption KeyEncryptionType { get; internal set; }

        public string Subject { get; internal set; }

        public byte[] ThumbPrint {
            get { return m_ThumbPrint; }
            internal set { m_ThumbPrint = value; }
        }

        public Permissions Permissions { get; private set; }

        /// <summary>
        /// A target that is not a Certificate is never equal. Otherwise Any() stops the lazy
        /// CompareWith iterator at the first difference found.
        /// </summary>
        public override bool Equals(IDatabaseObject targetObject, ComparisonContext context)
        {
            var target = targetObject as Certificate;
            if (target == null) {
                return false;
            }

            return !CompareWith(target, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable target, ComparisonContext context) {
            return CompareWith((Certificate) target, context);
        }

        /// <summary>
        /// Yields differences lazily, in a fixed order: name, owner, dialog flag, key encryption,
        /// issuer, subject, thumbprint, then permissions. SerialNumber, StartDate and ExpiryDate
        /// are not compared.
        /// </summary>
        internal IEnumerable<EqualityDifference> CompareWith(Certificate target, ComparisonContext context)
        {
            Options options = context.Options;

            // Name goes through Utils.IdenticalStrings with the comparison options, while issuer
            // and subject below use plain ordinal string inequality.
            if (!Utils.IdenticalStrings(Name, target.Name, options)) {
                yield return Difference(x => x.Name, target);
            }

            // Owner differences are dropped entirely when the IgnoreOwners option is enabled.
            if (!options.AreAllEnabled(Options.IgnoreOwners)) {
                if (!Utils.IdenticalStrings(target.Owner, Owner, options)) {
                    yield return Difference(x => x.Owner, target);
                }
            }

            if (target.ActiveForDialog != ActiveForDialog) {
                yield return Difference("Active for dialog", x => x.ActiveForDialog, target);
            }

            if (target.KeyEncryptionType != KeyEncryptionType) {
                yield return Difference("Key encryption type", x => x.KeyEncryptionType, target);
            }

            if (target.IssuerName != IssuerName) {
                yield return Difference("Issuer name", x => x.IssuerName, target);
            }

            if (target.Subject != Subject) {
                yield return Difference(x => x.Subject, target);
            }

            // Thumbprints are arrays, and != on arrays compares references, so ByteArrayComparer
            // is used here instead.
            if (!(new ByteArrayComparer()).Equals(ThumbPrint, target.ThumbPrint)) {
                yield return Difference("Thumb print", x => x.ThumbPrint, target);
            }

            foreach (EqualityDifference difference in Permissions.CompareWith(target.Permissions, context)) {
                // Permission differences are tagged with this certificate and the target so they
                // report under the owning object.
                yield return difference.AddContext(this, target);
            }
        }

        /// <summary>
        /// Builds a difference whose label comes from the property expression alone.
        /// </summary>
        private EqualityDifference Difference<T>(Expression<Func<Certificate, T>> propertyAccessorExpression, Certificate other) {
            return EqualityDifferenceFactory.Difference(propertyAccessorExpression, this, other).AddContext(this, other);
        }

        /// <summary>
        /// Builds a difference with an explicit display label and tags it as a Certificate
        /// difference.
        /// </summary>
        private EqualityDifference Difference<T>(string name, Expression<Func<Certificate, T>> expr, Certificate other) {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Certificate other) {
            return EqualityDifferenceFactory.AddContext(diff, "Certificate", this, other);
        }

        /// <summary>
        /// The certificate text becomes the "Certificate" region first. The same writer is then
        /// passed on, so permission scripts are added to the result after it.
        /// </summary>
        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var result = new Regions();
            StringWriter certificateWriter = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(certificateWriter, options);
            result.Add(new Region("Certificate", certificateWriter.ToString()));
            this.Permissions.ScriptObjectPermissions(certificateWriter, result, options, targetFeatures);
            return result;
        }

        /// <summary>
        /// Emits only a comment batch describing the certificate, one "--" line per field separated
        /// by CRLF, ending with a note that it cannot be synchronized. Error handling is added
        /// after the batch.
        /// </summary>
        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options) {
            StringBuilder buffer = new StringBuilder();
            buffer.Append("-- ");
            buffer.AppendFormat("Certificate {0}", FullyQualifiedName);
            buffer.Append("\r\n--   ");
            buffer.Append("Authorization: ");
            buffer.Append(Owner);
            buffer.Append("\r\n--   ");
            buffer.Append("Subject: ");
            buffer.Append(Subject);
            buffer.Append("\r\n--   ");
            buffer.Append("Thumbprint: ");
            buffer.Append(SqlScriptsHelper.SQLBinary(m_ThumbPrint));
            buffer.Append("\r\n--   ");
            buffer.Append("Start date: ");
            // Dates use the invariant culture's universal sortable pattern, so the output does not
            // vary with the machine's locale.
            buffer.Append(StartDate.ToString(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.UniversalSortableDateTimePattern, System.Globalization.CultureInfo.InvariantCulture));
            buffer.Append("\r\n--   ");
            buffer.Append("Expiry date: ");
            buffer.Append(ExpiryDate.ToString(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.UniversalSortableDateTimePattern, System.Globalization.CultureInfo.InvariantCulture));
            buffer.Append("\r\n--   ");
            buffer.Append("Issuer: ");
            buffer.Append(IssuerName);
            buffer.Append("\r\n--   ");
            buffer.Append("Private key encryption: ");
            if (KeyEncryptionType == CertificateKeyEncryption.ServiceKey) {
                buffer.Append("Encrypted by service master key");
            } else if (KeyEncryptionType == CertificateKeyEncryption.MasterKey) {
                buffer.Append("Encrypted by master key");
            } else if (KeyEncryptionType == CertificateKeyEncryption.PrivateKey) {
                buffer.Append("Encrypted by password");
            } else {
                buffer.Append("No private key");
            }
            buffer.Append("\r\n--   ");
            buffer.Append("Active for dialog: ");
            buffer.Append(ActiveForDialog ? "ON" : "OFF");
            buffer.Append("\r\n-- ");
            buffer.Append("This certificate cannot be synchronized.");
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(buffer.ToString(), BatchType.Comment, ObjectType));

            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// The securable class keyword used for this object in authorization statements.
        /// </summary>
        public override string AlterAuthorizationClassType => "CERTIFICATE";
    }
}
