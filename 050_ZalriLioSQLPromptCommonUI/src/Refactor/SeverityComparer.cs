/*
 * Orders deployment messages so that a message whose type matches StickyMessageKey comes before
 * one whose type doesn't. After that, higher severity sorts first (the comparison is negated),
 * then object name, then message type.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    internal class SeverityComparer : IComparer<IDeploymentMessage>
    {
        public SeverityComparer()
        {
            StickyMessageKey = null;
        }

        public string StickyMessageKey { get; set; }

        public int Compare(IDeploymentMessage x, IDeploymentMessage y)
        {
            if (x is null) throw new ArgumentException("Invalid data type for message comparer.", nameof(x));

            if (y is null) throw new ArgumentException("Invalid data type for message comparer.", nameof(y));

            // The sticky rule applies only when the two types differ. If both carry the key,
            // ordering falls through to severity, so an x with the key and lower severity still
            // returns -1 against a y without it.
            if (StickyMessageKey != null && (x.MessageTypeID == StickyMessageKey || y.MessageTypeID == StickyMessageKey))
            {
                if (x.MessageTypeID != y.MessageTypeID)
                {
                    return x.MessageTypeID == StickyMessageKey ? -1 : 1;
                }
            }

            // Sort by warning severity first
            var returnVal = -x.WarningSeverity.CompareTo(y.WarningSeverity);

            // Next, sort on Object Name and if same object name, then sort by message type id
            if (returnVal == 0 && x.DatabaseObject != null && y.DatabaseObject != null)
                returnVal = x.DatabaseObject.FullyQualifiedName.CompareTo(y.DatabaseObject.FullyQualifiedName);

            // Type IDs are compared only when x has one, and object names only when both messages
            // have a database object.
            if (returnVal == 0 && x.MessageTypeID != null)
                returnVal = x.MessageTypeID.CompareTo(y.MessageTypeID);

            return returnVal;
        }
    }
}
