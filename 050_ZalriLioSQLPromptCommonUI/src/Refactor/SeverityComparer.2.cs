/*
 * Orders deployment messages so that any message whose MessageTypeID equals StickyMessageKey sorts
 * first, then by descending WarningSeverity, then by the database object's fully qualified name,
 * then by MessageTypeID. Null messages throw ArgumentException.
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
            if (x == null)
            {
                throw new ArgumentException("Invalid data type for message comparer.", nameof(x));
            }
            if (y == null)
            {
                throw new ArgumentException("Invalid data type for message comparer.", nameof(y));
            }

            if (StickyMessageKey != null)
            {
                if (x.MessageTypeID == StickyMessageKey || y.MessageTypeID == StickyMessageKey)
                {
                    // When both messages carry the sticky key they fall through to the normal
                    // ordering.
                    if (x.MessageTypeID != y.MessageTypeID)
                    {
                        return x.MessageTypeID == StickyMessageKey
                            ? -1
                            : 1;
                    }
                }
            }

            // Negation makes severity descending: comparing severity 3 with 1 gives a negative
            // result, so 3 sorts first.
            var result = -x.WarningSeverity.CompareTo(y.WarningSeverity);

            // Names are compared only when severities tie and both messages have a database
            // object.
            if (result == 0 && x.DatabaseObject != null && y.DatabaseObject != null)
            {
                result = x.DatabaseObject.FullyQualifiedName.CompareTo(y.DatabaseObject.FullyQualifiedName);
            }

            if (result == 0 && x.MessageTypeID != null)
            {
                result = x.MessageTypeID.CompareTo(y.MessageTypeID);
            }

            return result;
        }
    }
}
