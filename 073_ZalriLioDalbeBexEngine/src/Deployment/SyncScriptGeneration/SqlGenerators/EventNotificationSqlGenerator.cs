using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Writes the create and drop script sections for event notifications, logging one message
    /// and one progress step per notification in each list.
    /// </summary>
    internal class EventNotificationSqlGenerator
    {
        private readonly EventNotificationsChanges m_EventNotificationsChanges;
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;

        public EventNotificationSqlGenerator(EventNotificationsChanges eventNotificationsChanges, Messages messages, ProgressTracker progressTracker, Canceler canceler)
        {
            m_EventNotificationsChanges = eventNotificationsChanges;
            m_Messages = messages;
            m_ProgressTracker = progressTracker;
            m_Canceler = canceler;
        }

        /// <summary>
        /// Each notification writes its own CREATE through its GetSql.
        /// </summary>
        public void BuildEventNotificationsCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_EventNotificationsChanges.EventNotificationsToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating event notifications");

            foreach (var eventNotification in m_EventNotificationsChanges.EventNotificationsToCreate)
            {
                m_Messages.Add(new Message("EventNotificationCreate", null, eventNotification, WarningSeverity.Info, "Create event notification {0}",
                    eventNotification.FullyQualifiedName));

                eventNotification.GetSql(sqlBuilder, options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }

        public void BuildEventNotificationsDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_EventNotificationsChanges.EventNotificationsToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping event notifications");

            foreach (var eventNotification in m_EventNotificationsChanges.EventNotificationsToDrop)
            {
                m_Messages.Add(new Message("EventNotificationDrop", null, eventNotification, WarningSeverity.Info, "Drop event notification {0}",
                    eventNotification.FullyQualifiedName));

                sqlBuilder.AddBatch(new DropEventNotificationStatement(eventNotification, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }
    }
}
