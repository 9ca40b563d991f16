/*
 * Builds the script batches for sequence creates, drops and alters from a SequencesChanges object.
 * Each step is logged to the shared message list, and the progress tracker advances once per
 * sequence. Each method returns with no output when its list is empty; otherwise it starts with a
 * print header. Drops and alters come from dedicated statement classes, each followed by an
 * error-handling call. The alter path also logs a warning when the target's start value lies
 * outside the source's MinValue–MaxValue range.
 */
using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class SequenceSqlGenerator
    {
        private readonly SequencesChanges m_SequencesChanges;
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;

        public SequenceSqlGenerator(SequencesChanges sequencesChanges, Messages messages, ProgressTracker progressTracker, Canceler canceler)
        {
            m_SequencesChanges = sequencesChanges;
            m_Messages = messages;
            m_ProgressTracker = progressTracker;
            m_Canceler = canceler;
        }

        /// <summary>
        /// Generates the required DDL for creating new Sequences, using the IDatabaseObject.GetSql methods.
        /// </summary>
        public void BuildSequencesCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            // An empty create list adds nothing to the section, not even the header.
            if (m_SequencesChanges.SequencesToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating sequences");

            foreach (var sequence in m_SequencesChanges.SequencesToCreate)
            {
                m_Messages.Add(new Message("SequenceCreate", null, sequence, WarningSeverity.Info, "Create sequence {0}",
                    sequence.FullyQualifiedName));

                // The sequence writes its own CREATE SEQUENCE SQL into the builder through GetSql.
                sequence.GetSql(sqlBuilder, options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }
        /// <summary>
        /// Generates the required DDL for dropping Sequences.
        /// </summary>
        public void BuildSequencesDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_SequencesChanges.SequencesToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping sequences");

            foreach (var sequence in m_SequencesChanges.SequencesToDrop)
            {
                m_Messages.Add(new Message("SequenceDrop", null, sequence, WarningSeverity.Info, "Drop sequence {0}",
                                             sequence.FullyQualifiedName));
               

                // DropSequenceStatement builds the drop text from the sequence and the options,
                // and error handling is added after each drop batch rather than once per section.
                sqlBuilder.AddBatch(new DropSequenceStatement(sequence, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }
        /// <summary>
        /// Generates the required DDL for altering Sequences.
        /// </summary>
        public void BuildSequencesAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_SequencesChanges.SequencesToAlter.Count == 0)
                return;
            
            sqlBuilder.AddPrintStatement(options, "Altering sequences");

            foreach (var sequence in m_SequencesChanges.SequencesToAlter)
            {
                m_Messages.Add(new Message("SequenceAlter", null, sequence, WarningSeverity.Info, "Alter sequence {0}",
                                sequence.FullyQualifiedName));

                // SequenceTargets maps each source sequence to its counterpart on the target side,
                // whose Start is checked against the source's range below.
                var target = m_SequencesChanges.SequenceTargets[sequence];

                // Owners, schema authorization and extended properties are ignored, so a sequence
                // that differs only in those gets no batch but still counts toward progress.
                if (sequence.Equals(target, options.Plus(Options.IgnoreOwners, Options.IgnoreSchemaObjectAuthorization, Options.IgnoreExtendedProperties)) == false)
                {
                    // Worked case: target Start 0 against a source range of MinValue 1 to MaxValue
                    // 100 gives 0 < 1, so the warning is logged; a Start of 50 logs nothing. The
                    // warning does not stop the alter batch that follows.
                    if ((target.Start < sequence.MinValue) || (target.Start > sequence.MaxValue))
                    {
                        m_Messages.Add(new Message("SequenceRestarting", "Sequence restarting", sequence,
                                WarningSeverity.Warning, "The sequence {0} needs to be restarted as the current start value falls outside of the new range. ",
                                sequence.FullyQualifiedName));
                    }
        
                    // The statement receives the source, the target and the options together, and
                    // builds the ALTER text from that pair.
                    sqlBuilder.AddBatch(new AlterSequenceStatement(sequence, target, options));

                    sqlBuilder.AddErrorHandling(options);
                }
                // Progress advances for every sequence in the alter list, whether or not a batch
                // was added.
                m_ProgressTracker.Increment();
            }
        }
    }
}
