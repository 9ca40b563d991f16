/*
 * Reads each row of an asymmetric-key query into an AsymmetricKeyQueryResult, filling the object
 * field by field inside a lambda passed to QueryResult.CreateFrom.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class AsymmetricKeyQueryResult
    {
        public string PrivateKeyEncryption { get; set; }
        public string KeyAlgorithm { get; set; }
        public int KeyLength { get; set; }
        public byte[] ThumbPrint { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }

        internal static IEnumerable<AsymmetricKeyQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r =>
                {
                    var a = new AsymmetricKeyQueryResult();
                    // A NULL owner becomes null through "as string", while name, id, thumbprint,
                    // key length and both algorithm columns are cast directly and throw
                    // InvalidCastException on NULL.
                    a.Owner = r["owner"] as string;
                    a.Name = (string)r["name"];
                    a.ID = (int)r["id"];
                    a.ThumbPrint = (byte[])r["ThumbPrint"];
                    a.KeyLength = (int)r["KeyLength"];
                    a.KeyAlgorithm = (string)r["EncryptionAlgorithm"];
                    a.PrivateKeyEncryption = (string)r["EncryptionType"];
                    return a;
                }
                );
        }
    }
}
