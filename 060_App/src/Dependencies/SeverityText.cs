/*
 * Turns each engine MessageSeverity value into localized display text, with one method returning a
 * short name and the other a longer description. Both look the text up by key in a single
 * ResourceManager that the static constructor builds through ResourceManagerFactory for this type,
 * so it exists before either method can run. A value outside the five named severities throws
 * ArgumentOutOfRangeException instead of returning text.
 */
using System;
using System.Resources;

namespace Dependencies
{
    internal class SeverityText
    {
        /// <summary>
        /// Private so no instances are made; every member is static.
        /// </summary>
        private SeverityText()
        {
        }

        /// <summary>
        /// Returns the short label for a severity by its SEVERITY_ resource key. What comes back
        /// for a key the resources lack depends on the ResourceManager.
        /// </summary>
        public static string GetSeverityName(ZalriLio.DependencyViewer.Engine.MessageSeverity severity)
        {
            switch (severity)
            {
                case ZalriLio.DependencyViewer.Engine.MessageSeverity.ExtraInformation:
                    return SeverityText.resourceManager.GetString("SEVERITY_EXTRAINFO");

                case ZalriLio.DependencyViewer.Engine.MessageSeverity.Information:
                    return SeverityText.resourceManager.GetString("SEVERITY_INFO");

                case ZalriLio.DependencyViewer.Engine.MessageSeverity.Warning:
                    return SeverityText.resourceManager.GetString("SEVERITY_WARNING");

                case ZalriLio.DependencyViewer.Engine.MessageSeverity.NonCriticalError:
                    return SeverityText.resourceManager.GetString("SEVERITY_NONCRITICALERROR");

                case ZalriLio.DependencyViewer.Engine.MessageSeverity.CriticalError:
                    return SeverityText.resourceManager.GetString("SEVERITY_CRITICALERROR");

                default:
                    // Reached by a severity value that is not one of the five named members, for
                    // example an integer cast to MessageSeverity.
                    throw new ArgumentOutOfRangeException("severity");
            }
        }

        /// <summary>
        /// Works like GetSeverityName but reads the DESCRIPTION_ keys, so each severity also has a
        /// longer explanatory text.
        /// </summary>
        public static string GetSeverityDescription(ZalriLio.DependencyViewer.Engine.MessageSeverity severity)
        {
            switch (severity)
            {
                case ZalriLio.DependencyViewer.Engine.MessageSeverity.ExtraInformation:
                    return SeverityText.resourceManager.GetString("DESCRIPTION_EXTRAINFO");

                case ZalriLio.DependencyViewer.Engine.MessageSeverity.Information:
                    return SeverityText.resourceManager.GetString("DESCRIPTION_INFO");

                case ZalriLio.DependencyViewer.Engine.MessageSeverity.Warning:
                    return SeverityText.resourceManager.GetString("DESCRIPTION_WARNING");

                case ZalriLio.DependencyViewer.Engine.MessageSeverity.NonCriticalError:
                    return SeverityText.resourceManager.GetString("DESCRIPTION_NONCRITICALERROR");

                case ZalriLio.DependencyViewer.Engine.MessageSeverity.CriticalError:
                    return SeverityText.resourceManager.GetString("DESCRIPTION_CRITICALERROR");

                default:
                    throw new ArgumentOutOfRangeException("severity");
            }
        }

        /// <summary>
        /// Runs once before the first use of the class, so both lookup methods always find
        /// resourceManager already set.
        /// </summary>
        static SeverityText()
        {
            SeverityText.resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(SeverityText));
        }

        private const string SeverityExtraInfoKey = "SEVERITY_EXTRAINFO";
        private const string SeverityInfoKey = "SEVERITY_INFO";
        private const string SeverityWarningKey = "SEVERITY_WARNING";
        private const string SeverityNonCriticalErrorKey = "SEVERITY_NONCRITICALERROR";
        private const string SeverityCriticalErrorKey = "SEVERITY_CRITICALERROR";
        private const string DescriptionExtraInfoKey = "DESCRIPTION_EXTRAINFO";
        private const string DescriptionInfoKey = "DESCRIPTION_INFO";
        private const string DescriptionWarningKey = "DESCRIPTION_WARNING";
        private const string DescriptionNonCriticalErrorKey = "DESCRIPTION_NONCRITICALERROR";
        private const string DescriptionCriticalErrorKey = "DESCRIPTION_CRITICALERROR";
        /// <summary>
        /// Shared by both lookup methods. Assigned only in the static constructor.
        /// </summary>
        private static readonly ResourceManager resourceManager;
    }
}
