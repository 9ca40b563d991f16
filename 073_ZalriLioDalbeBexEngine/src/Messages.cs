/*
 * Collects deployment messages raised during synchronization and lets callers add, remove, sort,
 * clear and enumerate them. Message builds a concrete message and formats its text with
 * string.Format before handing it to MessageBase. The warning helpers on Messages build a Message
 * at a fixed severity and route it through Add, which logs every non-Information message before
 * storing it. AddMigrationScriptSuggestions is a separate pass that wraps matching stored messages
 * in MigScriptPlugMessageDecorator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine {
    public sealed class Message : MessageBase {
        /// <summary>
        /// MessageBase takes its arguments in a different order from this constructor (id, object,
        /// text, severity, title), so keep that mapping when changing either side.
        /// </summary>
        public Message(string messageTypeID, string title, IDatabaseObject dbobject, WarningSeverity severity,
                       string text) : base(messageTypeID, dbobject, text, severity, title) {
        }

        /// <summary>
        /// The text is a composite format string, so literal braces in it must be doubled or
        /// string.Format throws a FormatException.
        /// </summary>
        public Message(string messageTypeID, string title, IDatabaseObject dbobject, WarningSeverity severity,
                       string text, object arg0) : this(messageTypeID, title, dbobject, severity, string.Format(text, arg0)) {
        }

        public Message(string messageTypeID, string title, IDatabaseObject dbobject, WarningSeverity severity,
                       string text, object arg0, object arg1) : this(messageTypeID, title, dbobject, severity, string.Format(text, arg0, arg1)) {
        }

        /// <summary>
        /// The untitled constructor below passes its args array here, because an object[] matches
        /// this params parameter exactly in normal form.
        /// </summary>
        public Message(string messageTypeID, string title, IDatabaseObject dbobject, WarningSeverity severity,
                       string text, params object[] args) : this(messageTypeID, title, dbobject, severity, string.Format(text, args)) {
        }

        /// <summary>
        /// A message without a title, as the change calculators raise them.
        /// </summary>
        public Message(string messageTypeID, IDatabaseObject dbobject, WarningSeverity severity,
                       string text, params object[] args) : this(messageTypeID, null, dbobject, severity, text, args) {
        }
    }

    /// <summary>
    /// Holds messages in insertion order until Sort is called; duplicates are allowed unless
    /// AddIfNotExists is used.
    /// </summary>
    public sealed class Messages : IEnumerable<IDeploymentMessage> {
        readonly List<IDeploymentMessage> m_Messages = new List<IDeploymentMessage>();
        /// <summary>
        /// Message type IDs that qualify for a migration script plug; List.Contains compares them
        /// ordinally and case-sensitively.
        /// </summary>
        static readonly List<string> migScriptPlugAppendableMessageTypes = new List<string>
            {
                "TableDropDataLoss",
                "TableColumnDropDataLoss",
                "TableAddColumnNoDefaultNoNull",
                "ColumnFieldNotNullNoDefault"
            };

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Messages() {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Add(IDeploymentMessage value) {
            // Only Low, Medium and High messages reach the engine log; Information messages are
            // stored silently.
            if (value.WarningSeverity != WarningSeverity.Information) {
                EngineLogger.Engine.LogWarning(string.Format("Synchronization Warning {0}::{1}.",
                    value.WarningSeverity, value.Text));
            }
            m_Messages.Add(value);
        }

        /// <summary>
        /// Contains relies on the message's Equals, so a duplicate is whatever that equality
        /// considers equal.
        /// </summary>
        internal void AddIfNotExists(IDeploymentMessage value) {
            if (!m_Messages.Contains(value))
                Add(value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Add(Messages messages) {
            // Copies straight into the list rather than calling Add, so merged warnings are not
            // logged a second time.
            foreach (IDeploymentMessage message in messages.m_Messages) {
                m_Messages.Add(message);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Remove(IDeploymentMessage message) {
            m_Messages.Remove(message);
        }

        public void AddLowPriorityWarning(string messageTypeId, string title, string messageBody, IDatabaseObject ownerObject, params object[] referencedObjects) {
            // In debug builds this checks that the type ID names a non-public static property of
            // SqlScriptWarnings; release builds skip the check.
            Debug.Assert(typeof(SqlScriptWarnings).GetProperty(messageTypeId, BindingFlags.NonPublic | BindingFlags.Static) != null);

            Add(new Message(messageTypeId, title, ownerObject, WarningSeverity.Low, messageBody, referencedObjects));
        }

        public void AddMediumPriorityWarning(string messageTypeId, string title, string messageBody, IDatabaseObject ownerObject, params object[] referencedObjects) {
            Debug.Assert(typeof(SqlScriptWarnings).GetProperty(messageTypeId, BindingFlags.NonPublic | BindingFlags.Static) != null);

            Add(new Message(messageTypeId, title, ownerObject, WarningSeverity.Medium, messageBody, referencedObjects));
        }

        public void AddHighPriorityWarning(string messageTypeId, string title, string messageBody,
                                           IDatabaseObject ownerObject, params object[] referencedObjects) {
            Debug.Assert(typeof(SqlScriptWarnings).GetProperty(messageTypeId, BindingFlags.NonPublic | BindingFlags.Static) != null);

            Add(new Message(messageTypeId, title, ownerObject, WarningSeverity.High, messageBody, referencedObjects));
        }

        /// <summary>
        /// These overloads attach no database object and perform no type ID assertion.
        /// </summary>
        public void AddLowPriorityWarning(string messageTypeId, string title, string messageBody, params object[] referencedObjects) {
            Add(new Message(messageTypeId, title, null, WarningSeverity.Low, messageBody, referencedObjects));
        }

        public void AddMediumPriorityWarning(string messageTypeId, string title, string messageBody, params object[] referencedObjects) {
            Add(new Message(messageTypeId, title, null, WarningSeverity.Medium, messageBody, referencedObjects));
        }

        public void AddHighPriorityWarning(string messageTypeId, string title, string messageBody, params object[] referencedObjects) {
            Add(new Message(messageTypeId, title, null, WarningSeverity.High, messageBody, referencedObjects));
        }

        public void Sort(IComparer<IDeploymentMessage> comparer) {
            m_Messages.Sort(comparer);
        }

        /// <summary>
        /// The index loop replaces elements in place without changing Count, whereas setting an
        /// element while a foreach runs over the List would make its enumerator throw.
        /// </summary>
        public void AddMigrationScriptSuggestions() {
            for (int i = 0; i < m_Messages.Count; i++) {
                if (CanAppendMigScriptPlug(m_Messages[i])) {
                    // Wrap the message with a class that will append the plug
                    m_Messages[i] = new MigScriptPlugMessageDecorator(m_Messages[i]);
                }
            }
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// This enumerates the live list, so adding, removing or wrapping messages during
        /// enumeration makes the enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<IDeploymentMessage> GetEnumerator() {
            return m_Messages.GetEnumerator();
        }

        #endregion

        private static bool CanAppendMigScriptPlug(IDeploymentMessage message) {
            return migScriptPlugAppendableMessageTypes.Contains(message.MessageTypeID);
        }

        /// <summary>
        /// Empties the collection without logging.
        /// </summary>
        public void Clear() {
            m_Messages.Clear();
        }
    }
}
