using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A deployment warning or note: its kind (message type id), title, text and severity, and the
    /// object it is about, if any. Two messages are equal when all of these are.
    /// </summary>
    public abstract class MessageBase : IDeploymentMessage, IEquatable<MessageBase>
    {
        protected MessageBase(string messageTypeID, IDatabaseObject dbobject, string text, WarningSeverity severity, string title)
        {
            MessageTypeID = messageTypeID;
            DatabaseObject = dbobject;
            Text = text;
            WarningSeverity = severity;
            Title = title;
        }

        public string MessageTypeID { get; private set; }

        public string Title { get; private set; }

        public string Text { get; private set; }

        public WarningSeverity WarningSeverity { get; private set; }

        public IDatabaseObject DatabaseObject { get; private set; }

        ITSqlObject IDeploymentMessage.DatabaseObject
        {
            get { return DatabaseObject; }
        }

        public bool Equals(MessageBase other)
        {
            return other != null
                   && GetType() == other.GetType()
                   && MessageTypeID == other.MessageTypeID
                   && Title == other.Title
                   && Text == other.Text
                   && WarningSeverity == other.WarningSeverity
                   && ReferenceEquals(DatabaseObject, other.DatabaseObject);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MessageBase);
        }

        public override int GetHashCode()
        {
            return (MessageTypeID ?? "").GetHashCode() ^ (Text ?? "").GetHashCode() ^ (int)WarningSeverity;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
