/*
 * Holds an asymmetric key from a database snapshot and lets it be read and written in a versioned
 * binary format, compared with another key, and scripted. The reading constructor reads fields in
 * the same order that Serialize writes them. Script sources are read only from data at version
 * 11.45 or later. After reading, PatchUpAfterDeserialization attaches the owning Database and
 * rebinds the permissions. CompareWith lazily yields differences, and Equals treats two keys as
 * equal when it yields none. Scripting only produces a commented description of the key, never a
 * CREATE statement. AsymmetricKeys routes each item's serialization through these methods.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Encapsulates information about a asymmetric key
    /// </summary>
    public sealed class AsymmetricKey : DatabaseObjectWithAuthorization, IHasPermissions, ZalriLio.Shared.ComparisonInterfaces.TSql.ITSqlObject, Model.ISqlComparable
    {
        /// <summary>
        /// Creates a key with an empty permission set bound to this instance, and leaves every
        /// other property at its default.
        /// </summary>
        internal AsymmetricKey()
        {
            Permissions = new Permissions(this);
        }

		internal AsymmetricKey(NullableBinaryReader reader)
		{
            // The format version is the first field written, and it decides whether the trailing
            // script sources are present.
            var version = reader.ReadSingle();
		    Name = reader.ReadString();
            Owner = reader.ReadString();

            // Length prefix for the thumbprint bytes that follow.
            int count = reader.ReadInt32();
            ThumbPrint = ReadThumbPrint(reader, count);
            KeyLength = reader.ReadInt32();
            // Both enums are stored as plain ints and the casts do not validate them, so an
            // undefined number becomes an unnamed enum value that GetSql reports under its
            // fallback text.
            KeyAlgorithm = (AsymmetricKeyEncryptionAlgorithm) reader.ReadInt32();
            PrivateKeyEncryption = (AsymmetricKeyKeyEncryption) reader.ReadInt32();
            Permissions = new Permissions(reader);

            // Older snapshots end after the permissions. Serialize always writes 13.32, so newly
            // written data always includes the script sources.
            if (version >= 11.45f)
                DeserializeScriptSources(reader);
        }

        /// <summary>
        /// Reads the thumbprint in pieces of at most 4096 bytes once count exceeds that size. For
        /// example, count 10000 is read as 4096, 4096 and 1808 bytes.
        /// </summary>
        private static byte[] ReadThumbPrint(NullableBinaryReader reader, int count)
        {
            const int chunkSize = 4096;
            if (count <= chunkSize)
                return reader.ReadBytes(count);

            using (var content = new System.IO.MemoryStream())
            {
                var remaining = count;
                while (remaining > 0)
                {
                    var wanted = Math.Min(remaining, chunkSize);
                    var chunk = reader.ReadBytes(wanted);
                    content.Write(chunk, 0, chunk.Length);
                    remaining -= chunk.Length;
                    // A short piece means the input ran out, so the loop stops and returns what
                    // was read without throwing, which can be fewer than count bytes.
                    if (chunk.Length < wanted)
                        break;
                }
                return content.ToArray();
            }
        }

        /// <summary>
        /// ScriptSource is read before ScriptSourceAuthorization, the same order
        /// SerializeScriptSources writes them.
        /// </summary>
        private void DeserializeScriptSources(NullableBinaryReader reader)
        {
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            ScriptSourceAuthorization = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        /// <summary>
        /// Writes the current version first, then the fields in the exact order the reading
        /// constructor expects. ThumbPrint must be non-null here because its Length is written as
        /// the prefix.
        /// </summary>
        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);

            writer.Write(ThumbPrint.Length);
            writer.Write(ThumbPrint);
            writer.Write(KeyLength);
            writer.Write((int)KeyAlgorithm);
            writer.Write((int)PrivateKeyEncryption);
            Permissions.Serialize(writer);

            SerializeScriptSources(writer);
        }

        private void SerializeScriptSources(NullableBinaryWriter writer)
        {
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceAuthorization);
        }

        /// <summary>
        /// Must run after the reading constructor, which never sets Database, so that the
        /// permissions are bound to this key again.
        /// </summary>
        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
        }

        public override ObjectType ObjectType
		{
			get { return ObjectType.AsymmetricKey; }
		}

		/// <summary>
		/// Hash signature that identifies an asymmetric key in an SQL instance
		/// </summary>
		public byte[] ThumbPrint { get; internal set; }

		/// <summary>
		/// Encryption algorithm used to encode the asymmetric key
		/// </summary>
		public AsymmetricKeyEncryptionAlgorithm KeyAlgorithm { get; internal set; }

		/// <summary>
		/// Size of the asymmetric key encryption key
		/// </summary>
		public int KeyLength { get; internal set; }

		/// <summary>
		/// Key used to encrypt the pivate key
		/// </summary>
        public AsymmetricKeyKeyEncryption PrivateKeyEncryption { get; internal set; }

        public Permissions Permissions { get; private set; }

        /// <summary>
        /// Returns false when the target is null or is not an asymmetric key. Otherwise Any stops
        /// at the first difference that CompareWith produces.
        /// </summary>
        public override bool Equals(IDatabaseObject targetObject, ComparisonContext context)
        {
            var candidate = targetObject as AsymmetricKey;
            return candidate != null &&
                   !CompareWith(candidate, context).Any();
        }

        IEnumerable<EqualityDifference> Model.ISqlComparable.CompareWith(Model.ISqlComparable target, ComparisonContext context)
        {
            // The cast throws for a target that is not an AsymmetricKey.
            return CompareWith((AsymmetricKey)target, context);
        }

        /// <summary>
        /// Iterator, so differences are produced only as the caller enumerates. Only name, owner,
        /// thumbprint and permissions are compared. KeyLength, KeyAlgorithm and
        /// PrivateKeyEncryption take no part.
        /// </summary>
        internal IEnumerable<EqualityDifference> CompareWith(AsymmetricKey target, ComparisonContext context)
        {
            var options = context.Options;

            if(!Utils.IdenticalStrings(Name, target.Name, options))
                yield return Difference(x=>x.Name, target);

            // The owner difference is skipped entirely when the IgnoreOwners option is enabled.
            if (!options.AreAllEnabled(Options.IgnoreOwners) &&
                !Utils.IdenticalStrings(target.Owner, Owner, options))
                yield return Difference(x => x.Owner, target);

            // Thumbprints are compared byte by byte rather than by reference.
            if (!new ByteArrayComparer().Equals(ThumbPrint, target.ThumbPrint))
                yield return Difference("Thumb print", x => x.ThumbPrint, target);
            
            // Each permission difference is tagged with both keys so the report shows which key it
            // belongs to.
            foreach (EqualityDifference permissionsDifference in Permissions.CompareWith(target.Permissions, context))
                yield return permissionsDifference.AddContext(this, target);
        }

        /// <summary>
        /// The reported property name is taken from the accessor expression.
        /// </summary>
        private EqualityDifference Difference<T>(System.Linq.Expressions.Expression<Func<AsymmetricKey, T>> propertyAccessorExpression,
            AsymmetricKey other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(propertyAccessorExpression, this, other), other);
        }

        /// <summary>
        /// Same as above, but with an explicit label that replaces the expression-derived name.
        /// </summary>
        private EqualityDifference Difference<T>(string name, System.Linq.Expressions.Expression<Func<AsymmetricKey, T>> expr,
            AsymmetricKey other)
        {
           return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        /// <summary>
        /// Wraps a difference with the "Asymmetric key" label and both compared objects.
        /// </summary>
        private EqualityDifference AddContext(EqualityDifference diff, AsymmetricKey other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Asymmetric key", this, other);
        }

        /// <summary>
        /// Produces one "Asymmetric key" region holding the comment block, then lets the
        /// permissions add their own regions using the same writer.
        /// </summary>
        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();

            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);

            GetSql(writer, options);

            regions.Add(new Region("Asymmetric key", writer.ToString()));

            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            return regions;
        }

       

        /// <summary>
        /// Builds a comment block describing the key (name, owner, thumbprint, private key
        /// protection, algorithm and length). It is added as a Comment batch followed by error
        /// handling, so the key itself is reported but never recreated.
        /// </summary>
        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("-- ");
            sb.AppendFormat("Asymmetric key {0}", FullyQualifiedName);
            sb.Append("\r\n--   ");
            sb.Append("Authorization: ");
            sb.Append(Owner);
            sb.Append("\r\n--   ");
            sb.Append("Thumbprint: ");
            sb.Append(SqlScriptsHelper.SQLBinary(ThumbPrint));
            sb.Append("\r\n--   ");
            sb.Append("Private key encryption type: ");
            // Unknown, and any undefined value, falls through to the final else branch.
            if (PrivateKeyEncryption == AsymmetricKeyKeyEncryption.ServiceKey)
                sb.Append("Encrypted by service master key");
            else if (PrivateKeyEncryption == AsymmetricKeyKeyEncryption.MasterKey)
                sb.Append("Encrypted by master key");
            else if (PrivateKeyEncryption == AsymmetricKeyKeyEncryption.PrivateKey)
                sb.Append("Encrypted by password");
            else if (PrivateKeyEncryption == AsymmetricKeyKeyEncryption.NotAvailable)
                sb.Append("No private key");
            else
                sb.Append("Encrypted by Other Encryption (e.g. Hardware Crypto Device)");
            sb.Append("\r\n--   ");
            sb.Append("Key encryption algorithm: ");
            // Unknown, and any undefined value, gets the fallback text.
            if (KeyAlgorithm == AsymmetricKeyEncryptionAlgorithm.RSA2048)
                sb.Append("RSA 2048");
            else if (KeyAlgorithm == AsymmetricKeyEncryptionAlgorithm.RSA1024)
                sb.Append("RSA 1024");
            else if (KeyAlgorithm == AsymmetricKeyEncryptionAlgorithm.RSA512)
                sb.Append("RSA 512");
            else
                sb.Append("Unknown Algorithm - possibly hardware?");
            sb.Append("\r\n--   ");
            sb.Append("Key length: ");
            sb.Append(KeyLength);
            sb.Append("\r\n-- ");
            sb.Append("This asymmetric key cannot be synchronized.");

            sqlBuilder.AddBatch(new ArbitrarySqlStatement(sb.ToString(), BatchType.Comment, ObjectType));
            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// The securable class name used when scripting authorization for this object type.
        /// </summary>
        public override string AlterAuthorizationClassType
        {
            get
            {
                return "ASYMMETRIC KEY";
            }
        }

        /// <summary>
        /// Asymmetrickey Encryption algorithm used for the asymmetric key
        /// </summary>
        public enum AsymmetricKeyEncryptionAlgorithm
        {
            /// <summary>
            /// These values are stored as ints in snapshots, so reordering the members would change
            /// the meaning of data that was written earlier.
            /// </summary>
            RSA512,
            RSA1024,
            RSA2048,
			Unknown,
        }

        /// <summary>
        /// Asymmetrickey Encryption type used for the asymmetric key
        /// </summary>
        public enum AsymmetricKeyKeyEncryption
        {
            /// <summary>
            ///Public key only
            /// </summary>
            NotAvailable,
            /// <summary>
            /// Also stored as ints in snapshots, so the member order must stay fixed.
            /// </summary>
            MasterKey,
            PrivateKey,
            ServiceKey,
            Unknown
        }
    }

    /// <summary>
    /// collection of <see cref="AsymmetricKey"/> objects
    /// </summary>
	public sealed class AsymmetricKeys : SerializableDatabaseObjectCollection<AsymmetricKey>, IPatchUpAfterDeserialization
    {
        /// <summary>
        /// Items are read through the base collection, and DeserializeItem supplies the per-key
        /// reading.
        /// </summary>
        internal AsymmetricKeys(NullableBinaryReader reader) : base(reader) { }
        internal AsymmetricKeys(bool caseSensitive)
            : base(caseSensitive)
        {
        }
        protected internal override void SerializeItem(AsymmetricKey value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override AsymmetricKey DeserializeItem(NullableBinaryReader reader)
        {
            return new AsymmetricKey(reader);
        }

        /// <summary>
        /// Patches every key first, then calls the collection's own patch-up.
        /// </summary>
        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (var value in this)
            {
                value.PatchUpAfterDeserialization(database);
            }
            this.PatchUpAfterDeserialization();
        }
    }
}
