/*
 * Writes the drop, create and alter sections for database users. The planned lists, target map,
 * messages, warnings, progress tracker and canceler are all read through the
 * DeploymentScriptSectionsBuilder. Every emitted user statement is followed by the builder's error
 * handling for the given options. The user named guest, matched case-insensitively, gets a REVOKE
 * CONNECT instead of a drop and is exempt from the login warning on create. Alter only ever
 * changes the default schema.
 */
using System.Text;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class UserSqlGenerator
    {
        private readonly DeploymentScriptSectionsBuilder m_DeploymentScriptSectionsBuilder;

        public UserSqlGenerator(DeploymentScriptSectionsBuilder deploymentScriptSectionsBuilder)
        {
            m_DeploymentScriptSectionsBuilder = deploymentScriptSectionsBuilder;
        }

        public void BuildUsersDrop(ISqlSectionBuilder sqlBuilder, Options options, IFeatureChecker targetFeatures)
        {
            // Cancellation is checked before anything is written in this method, with no further
            // check after the drop loop.
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Users.UsersToDrop.Count == 0)
            {
                return;
            }

            sqlBuilder.AddPrintStatement(options, string.Format("Dropping users"));

            foreach (User user in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Users.UsersToDrop)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("UsersDrop", null, user, WarningSeverity.NoWarning, "Drop user {0}", user.FullyQualifiedName));

                // ToUpper makes guest, Guest and GUEST all take this branch, revoking CONNECT
                // instead of adding a DropUserStatement.
                if (user.Name.ToUpper() == "GUEST")
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement("REVOKE CONNECT FROM [" + user.FullyQualifiedName + "]", BatchType.DataDefinition, user.ObjectType));
                else //real users
                    sqlBuilder.AddBatch(new DropUserStatement(user, options));

                // This comes after both branches, so the revoke and the drop each get the same
                // error handling.
                sqlBuilder.AddErrorHandling(options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }
        }

        public void BuildUsersCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Users.UsersToCreate.Count == 0)
            {
                return;
            }

            // No print header is added for this section, unlike the drop section.
            foreach (User user in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Users.UsersToCreate)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("UsersCreate", null, user, WarningSeverity.NoWarning, "Create user {0}", user.FullyQualifiedName));

                user.GetSql(sqlBuilder, options, true);
                sqlBuilder.AddErrorHandling(options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();

                // A non-guest SqlUser with a login name gets a LowWarning added to Warnings rather
                // than Messages. Other user types, and users with a null or empty login name, get
                // none.
                if (user.Name.ToUpper() != "GUEST" && user.UserType == UserType.SqlUser &&
                    !string.IsNullOrEmpty(user.LoginName))
                {
                    m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Warnings.Add(new Message("LoginMayNotExistForUser","Login may not exist", user, WarningSeverity.LowWarning, "The login for user {0} may not exist in the target database.", user.FullyQualifiedName));
                }
                // This is cleared for each created user, so a single creation clears the shared
                // flag.
                m_DeploymentScriptSectionsBuilder.WorkFields.CanRollBackOnFailure = false;
            }
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildUsersAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            // When AreAllEnabled reports IgnoreUserProperties on, the alter section is skipped
            // even if users are listed.
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Users.UsersToAlter.Count == 0 || options.AreAllEnabled(Options.IgnoreUserProperties))
            {
                return;
            }
            /*We can only change the default schema*/
            foreach (User user in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Users.UsersToAlter)
            {
                // UserTargets must hold an entry for every user being altered, or the indexer
                // throws.
                User target = m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Users.UserTargets[user];

                // The default schema is compared with the string != operator, so case differences
                // count. A user whose default schema is null on either side gets no statement and
                // no message.
                if (user.DefaultSchema != target.DefaultSchema && user.DefaultSchema != null && target.DefaultSchema != null)
                {
                    m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("UsersAlter", null, user, WarningSeverity.NoWarning, "Alter user {0}", user.FullyQualifiedName));

                    StringBuilder alterUserStatementStringBuilder = new StringBuilder();
                    alterUserStatementStringBuilder.Append("ALTER USER [");
                    alterUserStatementStringBuilder.Append(user.FullyQualifiedName);
                    alterUserStatementStringBuilder.Append("] WITH DEFAULT_SCHEMA=[");
                    // Closing brackets in the schema name are doubled. For user u and schema dbo,
                    // the batch reads ALTER USER [u] WITH DEFAULT_SCHEMA=[dbo].
                    alterUserStatementStringBuilder.Append(user.DefaultSchema.Replace("]", "]]"));
                    alterUserStatementStringBuilder.Append("]");

                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(alterUserStatementStringBuilder.ToString(), BatchType.DataDefinition, user.ObjectType));
                    sqlBuilder.AddErrorHandling(options);
                }
            }
            m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }
    }
}
