/*
 * Gathers reported messages and keeps two lists: every message ever reported, and the subset whose
 * severity is at or above Threshold. The indexer, Count, CopyTo and the enumerator expose only the
 * filtered subset. Messages enter through Log, then LogDetailed, then Report, which appends to the
 * full list and raises MessageReceived only for messages that pass the threshold. Changing
 * Threshold prunes or rebuilds the filtered list and raises ThresholdChanged, and Clear empties
 * both lists. Most members lock the private syncRoot object, and every event is raised while that
 * lock is still held.
 */
using System;
using System.Collections;
using Dependencies;

namespace ZalriLio.DependencyViewer.Engine
{
    /// <summary>Class defining a collection of <see cref="Message"/>.</summary>
    /// <exclude/>
    [Serializable]
    public class Messages : ICollection, IMessageSink
    {
        /// <summary>
        /// Holds every reported message in arrival order, including those below the threshold, so
        /// that a later lower threshold can show them again.
        /// </summary>
        private readonly ArrayList m_AllMessages;
        /// <summary>
        /// Always a subset of m_AllMessages in the same order, holding only those with Severity
        /// &gt;= m_Threshold.
        /// </summary>
        private readonly ArrayList m_FilteredMessages;

        private MessageSeverity m_Threshold = MessageSeverity.Information;
        private readonly object syncRoot = new object();

        internal Messages()
        {
            m_AllMessages = new ArrayList();
            m_FilteredMessages = new ArrayList();
        }

        /// <summary>
        /// <see cref="Message"/> threshold (filter). Only <see cref="Message"/>'s having a severity higher or equal than the threshold are listed.
        /// </summary>
        public MessageSeverity Threshold
        {
            get { return m_Threshold; }
            set
            {
                // Assigning the current value returns early, so ThresholdChanged is not raised.
                if (value == m_Threshold)
                    return;

                lock (SyncRoot)
                {
                    MessageSeverity previous = m_Threshold;
                    m_Threshold = value;

                    // A lower threshold can admit messages that sit anywhere in the full list, so
                    // the list is rebuilt from scratch to keep report order. A higher one can only
                    // remove entries. For example, going from Warning to Information rebuilds,
                    // while going the other way prunes in place.
                    if (value < previous)
                        RebuildFilteredList();                    
                    else
                    {
                        //use a backward loop to avoid shifting index issue
                        for (int i = m_FilteredMessages.Count - 1; i >= 0; i--)
                            if (((Message)m_FilteredMessages[i]).Severity < m_Threshold)
                                m_FilteredMessages.RemoveAt(i);
                    }

                    // Handlers run while SyncRoot is held.
                    OnThresholdChanged();
                }
            }
        }

        /// <summary>Get the <see cref="Message"/> at the index specified.</summary>        
        /// <returns>The filtered <see cref="Message"/>.</returns>
        public Message this[int index]
        {
            get
            {
                lock (SyncRoot)
                {
                    // The index counts filtered messages only. An index out of range throws from
                    // ArrayList.
                    return (Message)m_FilteredMessages[index];
                }
            }
        }
        #region ICollection Members

        #region CopyTo
        /// <summary><see cref="ICollection.CopyTo"/>.</summary>        
        public void CopyTo(Array array, int index)
        {
            lock (SyncRoot)
            {
                m_FilteredMessages.CopyTo(array, index);
            }
        }

        #endregion
        #region Count
        /// <summary><see cref="ICollection.Count"/>.</summary>        
        public int Count
        {
            // Read without taking SyncRoot.
            get { return m_FilteredMessages.Count; }
        }

        #endregion
        #region SyncRoot
        /// <summary><see cref="ICollection.SyncRoot"/>.</summary>        
        public object SyncRoot
        {
            get { return syncRoot; }
        }
        #endregion
        #region IsSynchronized
        /// <summary><see cref="ICollection.IsSynchronized"/>.</summary>        
        public bool IsSynchronized
        {
            // Returns true because the other members take SyncRoot themselves.
            get { return true; }
        }
        #endregion
        #endregion

        #region IEnumerable Members

        #region GetEnumerator
        /// <summary><see cref="IEnumerable.GetEnumerator"/>.</summary>
        public IEnumerator GetEnumerator()
        {
            lock (SyncRoot)
            {
                // Enumerates a copy of the filtered list, so reports or threshold changes during
                // iteration do not disturb it. They also do not show up in it.
                return ((ArrayList)m_FilteredMessages.Clone()).GetEnumerator();
            }
        }
        #endregion

        #endregion

        #region IMessageSink Members

        #region Log
        /// <summary>
        /// Records the message with no details.
        /// </summary>
        public void Log(MessageCategory category, MessageSeverity severity, string message)
        {
            ((IMessageSink) this).LogDetailed(category, severity, message, null);
        }
        #endregion
        #region LogDetailed
        public void LogDetailed(MessageCategory category, MessageSeverity severity, string message, string details)
        {
            ((IMessageSink)this).Report(new Message(category, severity, message, details));
        }
        #endregion
        #region Report
        /// <summary>
        /// Every message is stored even when it falls below the threshold. Only messages that pass
        /// are listed and announced.
        /// </summary>
        public void Report(Message message)
        {
            lock (SyncRoot)
            {
                m_AllMessages.Add(message);

                if (message.Severity >= Threshold)
                {
                    m_FilteredMessages.Add(message);
                    OnMessageReceived(message);                    
                }
            }
        }
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// This event is send if a <see cref="Message"/> is received (filtered) by the user.
        /// </summary>
        public event MessageEventHandler MessageReceived;

        /// <summary>
        /// This event is send if the <see cref="Messages"/> are cleared.
        /// </summary>
        public event EventHandler Cleared;

        /// <summary>
        /// This event is send if the Threshold is changed.
        /// </summary>
        public event EventHandler ThresholdChanged;
        #endregion


        /// <summary>
        /// Get the messages that meet the criteria defined by the <see cref="MessageCategory"/>.
        /// </summary>        
        /// <param name="messageCategory"><see cref="MessageCategory"/>.</param>
        /// <returns>The filtered messages.</returns>
        public Messages FilterByCategory(MessageCategory messageCategory)
        {
            // MessageCategory.None is rejected.
            if (messageCategory == MessageCategory.None)
                throw new ArgumentOutOfRangeException("category");

            // All returns this same instance rather than a copy, so later reports and Clear calls
            // show through to the caller.
            if (MessageCategory.All == messageCategory)
                return this;

            // The result is a separate snapshot. Messages reported to this instance afterwards do
            // not reach it, and it carries no event subscribers.
            Messages messages = new Messages();
            // Sets the field directly, bypassing the setter's rebuild and event, since the new
            // instance has no messages yet.
            messages.m_Threshold = m_Threshold;
            // Reads m_AllMessages while holding SyncRoot.
            lock (SyncRoot)
            {
                foreach (Message message in m_AllMessages)
                    if (message.Includes(messageCategory))
                        messages.m_AllMessages.Add(message);
            }

            // Called outside any lock because the new instance has not been handed to anyone else
            // yet.
            messages.RebuildFilteredList();
            return messages;
        }

        /// <summary>
        /// Removes the messages.
        /// </summary>
        public void Clear()
        {
            lock (SyncRoot)
            {
                // Clearing when no messages were ever reported does nothing and raises no Cleared
                // event.
                if (m_AllMessages.Count > 0)
                {
                    m_AllMessages.Clear();
                    m_FilteredMessages.Clear();
                    OnCleared();
                }
            }
        }

        private void OnMessageReceived(Message e)
        {
            // The null check covers the case where nothing has subscribed.
            if (MessageReceived != null)
                MessageReceived(this, new MessageEventArgs(e));
        }

        private void OnCleared()
        {
            if (Cleared != null)
                Cleared(this, System.EventArgs.Empty);
        }

        private void OnThresholdChanged()
        {
            if (ThresholdChanged != null)
                ThresholdChanged(this, System.EventArgs.Empty);
        }        

        /// <summary>
        /// Keeps report order. Callers either hold SyncRoot or own an instance that is not yet
        /// shared.
        /// </summary>
        private void RebuildFilteredList()
        {
            m_FilteredMessages.Clear();

            foreach (Message message in m_AllMessages)
                if (message.Severity >= m_Threshold)
                    m_FilteredMessages.Add(message);
        }
    }
}
