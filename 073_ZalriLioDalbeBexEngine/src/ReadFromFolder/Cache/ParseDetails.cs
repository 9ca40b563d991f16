/*
 * Describes one cached parse: where its ASTs start in the AST cache file, how many there are and
 * how many bytes they take. It also holds the hash of the source contents, the last time the entry
 * was read, and the parser errors. Equality and hashing use only Sha1, which is what lets
 * CacheMetadata keep one entry per content hash in each bucket.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache
{
    public class ParseDetails : IZalriLioSerializable, IEquatable<ParseDetails>
    {
        /// <summary>
        /// Set when the entry is written and again on every cache hit; RePack keeps the most
        /// recently read entries.
        /// </summary>
        internal DateTime LastReadTime;
        private const string c_LastReadTime = "LastReadTime";
        /// <summary>
        /// Byte position in the AST file; RePack rewrites it when entries are moved into the new
        /// file.
        /// </summary>
        internal long AstOffset;
        private const string c_AstOffset = "AstOffset";
        internal int AstCount;
        private const string c_AstCount = "AstCount";
        internal long AstLength;
        private const string c_AstLength = "AstLength";
        internal string Sha1;
        private const string c_Sha1 = "Sha1";

        public int Version
        {
            get { return 1; }
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            if (versionId == 1)
            {
                LastReadTime = formatter.ReadDateTime(c_LastReadTime);
                AstOffset = formatter.ReadInt64(c_AstOffset);
                AstCount = formatter.ReadInt(c_AstCount);
                AstLength = formatter.ReadInt(c_AstLength);
                Sha1 = formatter.ReadString(c_Sha1);
                return true;
            }
            return false;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write(c_LastReadTime, LastReadTime);
            formatter.Write(c_AstOffset, AstOffset);
            formatter.Write(c_AstCount, AstCount);
            formatter.Write(c_AstLength, AstLength);
            formatter.Write(c_Sha1, Sha1);
        }

        #region Gunk for dictionary
        public bool Equals(ParseDetails other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Two instances with different offsets but the same hash count as equal.
            return Equals(other.Sha1, Sha1);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type check, so an instance of a derived type never equals a ParseDetails.
            if (obj.GetType() != typeof(ParseDetails)) return false;
            return Equals((ParseDetails)obj);
        }

        public override int GetHashCode()
        {
            // A null Sha1 hashes to 0, consistent with Equals treating two null hashes as equal.
            return Sha1 == null ? 0 : Sha1.GetHashCode();
        }

        public static bool operator ==(ParseDetails left, ParseDetails right)
        {
            // object.Equals handles nulls and then calls the override, so comparing with null
            // never throws.
            return Equals(left, right);
        }

        public static bool operator !=(ParseDetails left, ParseDetails right)
        {
            return !Equals(left, right);
        }
        #endregion

        internal List<ParserError> ParserErrors = new List<ParserError>();
    }
}
