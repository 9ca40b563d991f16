/*
 * A deployment warning, built either from an engine deployment message or from explicit values.
 * CompareTo orders warnings first by Severity, then by an integer warning type, and then by
 * object: among warnings that both have an object it compares names without case, and otherwise it
 * puts those without an object first.
 */
using System;
using System.Windows.Media;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using Image = System.Drawing.Image;

namespace ZalriLio.SqlServer.SharedGUI.Model
{
    public class Warning : IWarning
    {
        /// <summary>
        /// Used only in CompareTo. It holds MessageTypeID's hash code, or the caller's value, which
        /// defaults to 0.
        /// </summary>
        private readonly int m_WarningType;

        public Warning(IDeploymentMessage warning)
        {
            Title = warning.Title;
            Description = warning.Text;
            Severity = warning.WarningSeverity;
            // With no database object, HasDifference stays false and ObjectImage and
            // FullyQualifiedName stay null.
            if (warning.DatabaseObject != null)
            {
                HasDifference = true;
                IObjectTypeDescription objectDescription = ObjectTypeDescription.GetDescription(warning.DatabaseObject.ObjectType);
                ObjectImage = objectDescription.ObjectTypeImage.GetBitmapSource();
                FullyQualifiedName = warning.DatabaseObject.FullyQualifiedName;
            }
            m_WarningType = warning.MessageTypeID.GetHashCode();
        }

        public Warning(string title, string description, WarningSeverity severity, Image objectTypeImage,
            string fullyQualifiedName, bool hasDifference, int warningType = 0)
        {
            Title = title;
            Description = description;
            Severity = severity;
            // A null image leaves ObjectImage null instead of throwing.
            ObjectImage = objectTypeImage?.GetBitmapSource();
            FullyQualifiedName = fullyQualifiedName;
            HasDifference = hasDifference;
            m_WarningType = warningType;
        }

        public WarningSeverity Severity { get; }

        public string Title { get; }

        public string Description { get; }

        public bool HasDifference { get; }
        public string FullyQualifiedName { get; }
        public ImageSource ObjectImage { get; }
        public bool AppliesToScript => true;

        public int CompareTo(object otherObj)
        {
            Warning warningOther = otherObj as Warning;

            if (warningOther == null)
            {
                return 1;
            }

            // The operands are reversed, so a higher Severity value sorts first.
            int result = warningOther.Severity.CompareTo(Severity);
            if (result != 0)
            {
                return result;
            }

            result = m_WarningType.CompareTo(warningOther.m_WarningType);
            if (result != 0)
            {
                return result;
            }

            // Names are compared only when both warnings have an object.
            if (warningOther.HasDifference && HasDifference)
            {
                return string.Compare(FullyQualifiedName, warningOther.FullyQualifiedName, StringComparison.OrdinalIgnoreCase);
            }

            if (warningOther.HasDifference == HasDifference)
            {
                return 0;
            }

            // Example: if this warning has a difference and the other does not, it returns 1, so
            // this one sorts after.
            return HasDifference ? 1 : -1;
        }
    }
}
