/*
 * Turns the planned service changes held in the shared sections builder's work fields into SQL
 * batches on a section builder. Each of the three Build methods returns early when its list is
 * empty; otherwise it adds a print statement, then for each service records a low-severity
 * message, appends batches and advances the progress tracker, and checks for cancellation once
 * after the loop. Altering compares each service with its entry in ServiceTargets. A queue change
 * emits an ALTER SERVICE, each added or removed contract gets its own ALTER SERVICE batch built by
 * AddOrDropContract, and an owner difference emits an authorization change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using Contract = ZalriLio.DalbeBex.Engine.Contract;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class ServiceSqlGenerator
    {
        /// <summary>
        /// Shared across the Build methods: supplies the planned changes, the message list, the
        /// progress tracker and the canceler.
        /// </summary>
        readonly DeploymentScriptSectionsBuilder m_DeploymentScriptSectionsBuilder;

        public ServiceSqlGenerator(DeploymentScriptSectionsBuilder deploymentScriptSectionsBuilder)
        {
            m_DeploymentScriptSectionsBuilder = deploymentScriptSectionsBuilder;
        }

        public void BuildServicesCreate(ISqlSectionBuilder sqlBuilder, Engine.Options options)
        {
            if (!m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Services.ServicesToCreate.Any())
                return;

            sqlBuilder.AddPrintStatement(options, "Creating services");
            foreach (Service service in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Services.ServicesToCreate)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("ServiceCreate", null, service, WarningSeverity.Low, "Create service {0}", service.FullyQualifiedName));
                // The service writes its own creation SQL into the builder.
                service.GetSql(sqlBuilder, options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }
            // Cancellation is checked only after every service has been emitted, so a cancel stops
            // work between sections rather than mid-loop.
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildServicesDrop(ISqlSectionBuilder sqlBuilder, Engine.Options options)
        {
            if (!m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Services.ServicesToDrop.Any())
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping services");
            foreach (Service service in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Services.ServicesToDrop)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("ServicesDrop", null, service, WarningSeverity.Low, "Drop service {0}", service.FullyQualifiedName));
                // The DROP SERVICE text goes through ExistenceChecker.AddDropTestIfNeeded with the
                // options, and the result is added as one data-definition batch.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(service, "DROP SERVICE " + service.FullyQualifiedName, options), BatchType.DataDefinition, service.ObjectType));
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildServicesAlter(ISqlSectionBuilder sqlBuilder, Engine.Options options)
        {
            if (!m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Services.ServicesToAlter.Any())
                return;

            sqlBuilder.AddPrintStatement(options, "Altering services");
            var sb = new StringBuilder();
            foreach (Service service in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Services.ServicesToAlter)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("ServicesAlter", null, service, WarningSeverity.Low, "Alter service {0}", service.FullyQualifiedName));

                // Each service in ServicesToAlter is looked up in ServiceTargets by the service
                // object itself to get the target it is compared against.
                Service target = m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Services.ServiceTargets[service];
                sb.Length = 0;
                // Owners, permissions and extended properties are ignored here so that an
                // owner-only difference skips the queue and contract work. Owners are handled
                // separately below.
                if (!service.Equals(target, options.Plus(Options.IgnoreOwners, 
                    Options.IgnorePermissions,
                    Options.IgnoreExtendedProperties)))
                {
                    // The queue change is detected by object identity, not by comparing queue
                    // values.
                    if (!ReferenceEquals(service.Queue, target.Queue))
                        sqlBuilder.AddBatch(new AlterServiceStatement(service, options));

                    // Contracts are matched by fully qualified name. For example, source {A, B}
                    // and target {B, C} give add A and drop C.
                    var contractsToAdd = service.Contracts.Where(contract => !target.Contracts.ContainsKey(contract.FullyQualifiedName)).ToList();
                    var contractsToDrop = target.Contracts.Where(contract => !service.Contracts.ContainsKey(contract.FullyQualifiedName)).ToList();

                    foreach (Contract contractToAdd in contractsToAdd)
                    {
                        // The builder is reset before each contract because AddOrDropContract only
                        // appends.
                        sb.Length = 0;
                        AddOrDropContract(sb, contractToAdd, service, true);
                        sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(service, contractToAdd, sb.ToString(), options), BatchType.DataDefinition, service.ObjectType));
                    }

                    foreach (Contract contractToDrop in contractsToDrop)
                    {
                        sb.Length = 0;
                        AddOrDropContract(sb, contractToDrop, service, false);
                        sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(service, contractToDrop, sb.ToString(), options), BatchType.DataDefinition, service.ObjectType));
                    }
                }

                // This runs even when the comparison above found no other difference. The owner
                // strings are compared under the caller's options.
                if (!Utils.IdenticalStrings(service.Owner, target.Owner, options))
                    sqlBuilder.AddBatch(new AlterAuthorizationStatement(service));

                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Appends an ALTER SERVICE for a single contract, e.g. "ALTER SERVICE s\r\nON QUEUE
        /// q\r\n(\r\n ADD CONTRACT c\r\n)\r\n". It does not clear the builder first.
        /// </summary>
        static void AddOrDropContract(StringBuilder sb, Contract contract, Service service, bool add)
        {
            sb.Append("ALTER SERVICE ");
            sb.Append(service.FullyQualifiedName);
            sb.Append("\r\n");
            sb.Append("ON QUEUE ");
            // The queue name comes from Queue.BuildQueueName, given both the queue object and the
            // name kept from deserialization.
            sb.Append(Queue.BuildQueueName(service.Queue, service.QueueNameFromDeserialization));
            sb.Append("\r\n");
            sb.Append("(\r\n");
            sb.Append(add ? " ADD" : " DROP");
            sb.Append(" CONTRACT ");
            sb.Append(contract.FullyQualifiedName);
            sb.Append("\r\n)\r\n");
        }
    }
}
