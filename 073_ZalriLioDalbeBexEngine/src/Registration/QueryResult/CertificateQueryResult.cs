/*
 * Converts each row of a certificate query into a CertificateQueryResult. Each result holds the
 * owner, name, id, thumbprint, serial number, issuer, validity dates, dialog flag, key encryption
 * type and subject. QueryResult.CreateFrom drives the reading, receiving the caller's cancellation
 * status and a lambda for each row.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class CertificateQueryResult
    {
        public string Subject { get; set; }
        public string KeyEncryptionType { get; set; }
        /// <summary>
        /// Read from the IsActive4Dialog column.
        /// </summary>
        public bool ActiveForDialog { get; set; }
        /// <summary>
        /// Both dates are unboxed straight to DateTime, so those columns must hold DateTime values;
        /// a NULL date throws InvalidCastException.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        public DateTime StartDate { get; set; }
        public string IssuerName { get; set; }
        public string SerialNumber { get; set; }
        public byte[] ThumbPrint { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }

        /// <summary>
        /// Every column is cast directly, including owner, so a NULL owner throws
        /// InvalidCastException here, whereas the asymmetric-key and contract readers turn a NULL
        /// owner into null.
        /// </summary>
        internal static IEnumerable<CertificateQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new CertificateQueryResult
                                                          {
                                                              Owner = (string)r["owner"],
                                                              Name = (string)r["name"],
                                                              ID = (int)r["id"],
                                                              ThumbPrint = (byte[])r["thumbPrint"],
                                                              SerialNumber = (string)r["SerialNumber"],
                                                              IssuerName = (string)r["Issuer"],
                                                              StartDate = (DateTime)r["startDate"],
                                                              ExpiryDate = (DateTime)r["expiryDate"],
                                                              ActiveForDialog = (bool)r["IsActive4Dialog"],
                                                              KeyEncryptionType = (string)r["KeyEncryptionType"],
                                                              Subject = (string)r["Subject"]
                                                          }
                         );
        }
    }
}
