/*
 * Holds the source text of a module row and exposes the row id as its cache key. It can also fetch
 * encrypted text through an IEncryptedTextReader. CreateFrom projects each row with
 * QueryResult.CreateFrom; when decryptObjects is set, it calls Decrypt with that same row before
 * returning the object.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class CommentQueryResult : ICacheableQueryResult
    {
        /// <summary>
        /// Backing store for EncryptedText; once it is non-null, Decrypt leaves it unchanged.
        /// </summary>
        byte[] m_EncryptedText;

        public byte[] EncryptedText
        {
            // Each read returns a fresh copy, so callers cannot alter the stored bytes; the
            // setter, however, keeps the caller's array as given.
            get 
            {
                if (m_EncryptedText == null)
                    return null;
                byte[] buf = new byte[m_EncryptedText.Length];
                m_EncryptedText.CopyTo(buf, 0);
                return buf;
            }
            set
            {
                m_EncryptedText = value;
            }
        }

        public byte[] CText { get; set; }
        public string Text { get; set; }
        public int ID { get; set; }
        public ushort Number { get; set; }
        public bool IsQuoted { get; set; }
        public bool IsDefault { get; set; }
        public bool Encrypted { get; set; }

        int ICacheableQueryResult.CacheKey { get { return ID; } }

        internal static IEnumerable<CommentQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet, IEncryptedTextReader encryptedTextReader, bool decryptObjects)
        {
            return QueryResult.CreateFrom(status, resultSet, r =>
                {
                    var a = new CommentQueryResult();
                    a.Encrypted = (bool) r["Encrypted"];
                    a.IsDefault = r.GetSafeValue<bool>("IsDefault");
                    a.IsQuoted = (bool) r["QuotedIdentifier"];
                    // Convert.ToUInt16 accepts any convertible numeric type, so a boxed short 3
                    // becomes 3, but a negative number throws OverflowException.
                    a.Number = System.Convert.ToUInt16(r["number"]);
                    a.ID = (int) r["id"];
                    a.Text = r.GetSafeValue<string>("text");
                    a.CText = r["ctext"] as byte[];

                    if (decryptObjects)
                        a.Decrypt(encryptedTextReader, r);

                    return a;
                }
                );
        }

        internal void Decrypt(IEncryptedTextReader encryptedTextReader, IResultSet resultSet)
        {
            // Fetches only when the row is encrypted, has no ctext, the reader reports it can
            // decrypt, and nothing is stored yet, so repeated calls do no extra work.
            if (Encrypted && CText == null && encryptedTextReader.CanDecrypt && m_EncryptedText == null)
            {
                m_EncryptedText = encryptedTextReader.GetEncryptedText(resultSet, ID);
            }
        }
    }
}
