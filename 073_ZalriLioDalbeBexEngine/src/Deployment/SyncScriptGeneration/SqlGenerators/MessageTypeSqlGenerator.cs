/*
 * Produces the script batches for message type creates, drops and alters. It reaches the planned
 * changes, the message log, the progress tracker and the canceler through the single
 * DeploymentScriptSectionsBuilder it holds. Each method returns at once on an empty list.
 * Otherwise it writes a print header and, for each message type, logs an informational message,
 * adds SQL to the given section builder and increments progress. Cancellation is checked once,
 * after the loop. An alter can yield two batches for one message type: an ALTER MESSAGE TYPE for a
 * validation difference, then an ALTER AUTHORIZATION for an owner difference.
 */
using System.Text;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class MessageTypeSqlGenerator
    {
        /// <summary>
        /// Sole dependency; every method reads WorkFields, ProgressTracker and Canceler through it
        /// at call time, so it sees whatever those hold when the method runs.
        /// </summary>
        private readonly DeploymentScriptSectionsBuilder m_DeploymentScriptSectionsBuilder;

        public MessageTypeSqlGenerator(DeploymentScriptSectionsBuilder deploymentScriptSectionsBuilder)
        {
            m_DeploymentScriptSectionsBuilder = deploymentScriptSectionsBuilder;
        }

        /// <summary>
        /// Generates the required DDL for creating new MessageTypes, using the IDatabaseObject.GetSql methods.
        /// </summary>
        public void BuildMessageTypesCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            // An empty create list produces no output, not even the print header.
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.MessageTypes.MessageTypesToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating message types");

            foreach (var messageType in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.MessageTypes.MessageTypesToCreate)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("MessageTypesCreate", null, messageType, WarningSeverity.Info, "Create message type {0}",
                    messageType.FullyQualifiedName));
                // The message type writes its own CREATE statements into the builder via GetSql.
                messageType.GetSql(sqlBuilder, options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }
        /// <summary>
        /// Generates the required DDL for dropping MessageTypes.
        /// </summary>
        public void BuildMessageTypesDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.MessageTypes.MessageTypesToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping message types");

            foreach (var messageType in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.MessageTypes.MessageTypesToDrop)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("MessageTypesDrop", null, messageType, WarningSeverity.Info, "Drop message type {0}",
                                             messageType.FullyQualifiedName));

                // Text is DROP MESSAGE TYPE followed by the FullyQualifiedName; ExistenceChecker
                // may add an existence test depending on the options.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(messageType, "DROP MESSAGE TYPE " + messageType.FullyQualifiedName, options), BatchType.DataDefinition, messageType.ObjectType));
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Generates the required DDL for altering the validation and authorization of MessageTypes.
        /// </summary>
        public void BuildMessageTypesAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.MessageTypes.MessageTypesToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Altering message types");

            // One buffer is reused for every message type in the loop and cleared after each batch
            // takes its text.
            var statement = new StringBuilder();

            foreach (MessageType messageType in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.MessageTypes.MessageTypesToAlter)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("MessageTypesAlter", null, messageType, WarningSeverity.Info, "Alter message type {0}",
                    messageType.FullyQualifiedName));
                // MessageTypeTargets maps each source message type to its counterpart on the
                // target side; the checks below compare the two.
                var target = m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.MessageTypes.MessageTypeTargets[messageType];


                // Owners, permissions and extended properties are ignored here, so an owner-only
                // change skips this batch and is left to the owner check below. Any other
                // difference emits a statement that restates the source's validation.
                if (target.Equals(messageType,
                        options.Plus(Options.IgnoreOwners, Options.IgnorePermissions).Plus(Options.IgnoreExtendedProperties))
                    == false)
                {
                    string validation = null;
                    // Maps the validation setting to its keyword. A value outside these three
                    // cases leaves validation null, which AppendFormat writes as an empty string
                    // after VALIDATION=.
                    switch (messageType.Validation)
                    {
                        case MessageTypeValidation.Empty:
                            validation = "EMPTY";
                            break;
                        case MessageTypeValidation.None:
                            validation = "NONE";
                            break;
                        case MessageTypeValidation.Xml:
                            // XML validation without a schema collection becomes WELL_FORMED_XML.
                            // With one, the text is VALID_XML WITH SCHEMA COLLECTION followed by
                            // the collection's FullyQualifiedName.
                            if (messageType.XmlCollection == null)
                            {
                                validation = "WELL_FORMED_XML";
                            }
                            else
                            {
                                validation = "VALID_XML WITH SCHEMA COLLECTION " + messageType.XmlCollection.FullyQualifiedName;
                            }
                            break;
                    }


                    // Uses QualifiedName. Example: XML validation with no collection yields ALTER
                    // MESSAGE TYPE, the name, a CRLF, then VALIDATION=WELL_FORMED_XML.
                    statement.AppendFormat("ALTER MESSAGE TYPE {0}\r\nVALIDATION={1}", messageType.QualifiedName, validation);

                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(statement.ToString(), BatchType.DataDefinition, messageType.ObjectType));
                    // Resetting the length empties the shared buffer, so the next message type's
                    // statement does not carry this one's text.
                    statement.Length = 0;
                }

                // Independent of the validation check, so one message type can get both batches,
                // with the validation batch added first.
                if (!Utils.IdenticalStrings(target.Owner, messageType.Owner, options))
                {
                    sqlBuilder.AddBatch(new AlterAuthorizationStatement(messageType));
                }

                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            // A cancel request is seen only after every message type in the list has been
            // processed.
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }
    }
}
