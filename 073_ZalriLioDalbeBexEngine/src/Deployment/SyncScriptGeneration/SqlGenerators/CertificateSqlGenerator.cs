/*
 * Turns the planned certificate changes into script batches, with one method for creates, one for
 * drops and one for owner changes. Each method writes into the section builder the caller passes
 * in. When its list is empty, a method returns without writing anything. Otherwise it adds one
 * print header, then for each certificate logs an informational message, emits SQL and advances
 * the progress tracker. Cancellation is checked once, after the whole list. The alter path also
 * writes to the shared work fields, clearing their rollback flag.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class CertificateSqlGenerator
    {
        private readonly CertificatesChanges m_CertificatesChanges;
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;
        /// <summary>
        /// Shared work state; in this class only the alter path writes to it, and it only sets
        /// CanRollBackOnFailure to false.
        /// </summary>
        private readonly WorkFields m_WorkFields;

        public CertificateSqlGenerator(WorkFields workFields, CertificatesChanges certificatesChanges, Messages messages, ProgressTracker progressTracker, Canceler canceler)
        {
            m_WorkFields = workFields;
            m_CertificatesChanges = certificatesChanges;
            m_Messages = messages;
            m_ProgressTracker = progressTracker;
            m_Canceler = canceler;
        }

        /// <summary>
        /// Generates the required DDL for creating new Certificates, using the IDatabaseObject.GetSql methods.
        /// </summary>
        public void BuildCertificatesCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            // An empty list adds nothing, not even the print header, so the script gets no empty
            // "Creating certificates" section.
            if (m_CertificatesChanges.CertificatesToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating certificates");

            foreach (var cert in m_CertificatesChanges.CertificatesToCreate)
            {
                m_Messages.Add(new Message("CertificatesCreate", null, cert, WarningSeverity.Info, "Create certificate {0}",
                    cert.FullyQualifiedName));
                // The certificate object writes its own CREATE statements into the builder, so the
                // batch content depends on that object and on the options.
                cert.GetSql(sqlBuilder, options);
                m_ProgressTracker.Increment();
            }

            // Checked once after the loop, so a cancel request takes effect only after every
            // certificate in the list has been emitted.
            m_Canceler.ThrowIfCancelled();
        }
        /// <summary>
        /// Generates the required DDL for dropping Certificates.
        /// </summary>
        public void BuildCertificatesDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_CertificatesChanges.CertificatesToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping certificates");

            foreach (var cert in m_CertificatesChanges.CertificatesToDrop)
            {
                m_Messages.Add(new Message("CertificatesDrop", null, cert, WarningSeverity.Info, "Drop certificate {0}",
                                             cert.FullyQualifiedName));

                // The drop is built as plain text, e.g. a FullyQualifiedName of [Cert1] gives DROP
                // CERTIFICATE [Cert1], which ExistenceChecker may wrap in an existence test
                // depending on the options.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(cert, "DROP CERTIFICATE " + cert.FullyQualifiedName, options), BatchType.DataDefinition, cert.ObjectType));
                sqlBuilder.AddErrorHandling(options);

                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }
        /// <summary>
        /// Generates the required DDL for altering the authorization of Certificates whose owner differs.
        /// </summary>
        public void BuildCertificatesAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_CertificatesChanges.CertificatesToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Altering certificates");

            foreach (Certificate cert in m_CertificatesChanges.CertificatesToAlter)
            {
                m_Messages.Add(new Message("CertificatesAlter", null, cert, WarningSeverity.Info, "Alter certificate {0}",
                                cert.FullyQualifiedName));

                // CertificateTargets maps each certificate to its counterpart on the target side.
                // Only an owner difference, compared under the options' string rules, produces an
                // ALTER AUTHORIZATION batch, so a certificate that differs in other ways emits no
                // SQL here.
                if (!Utils.IdenticalStrings(m_CertificatesChanges.CertificateTargets[cert].Owner, cert.Owner, options))
                {
                    sqlBuilder.AddBatch(new AlterAuthorizationStatement(cert));
                    sqlBuilder.AddErrorHandling(options);
                }

                m_ProgressTracker.Increment();

                // This runs on every iteration, even when no batch was added, so any certificate
                // in the alter list turns off rollback on failure.
                m_WorkFields.CanRollBackOnFailure = false;
            }

            m_Canceler.ThrowIfCancelled();
        }
    }
}
