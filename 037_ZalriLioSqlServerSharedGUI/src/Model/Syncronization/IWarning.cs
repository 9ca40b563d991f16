/*
 * Describes one deployment warning for display: its severity, title, description, object name and
 * image, and whether it applies to the script. Being IComparable, warnings can be ordered.
 */
using System;
using System.Windows.Media;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
    public interface IWarning : IComparable
    {
        WarningSeverity Severity { get; }

        string Title { get; }

        string Description { get; }

        bool HasDifference { get; }

        string FullyQualifiedName { get; }

        ImageSource ObjectImage { get; }

        bool AppliesToScript { get; }
    }
}
