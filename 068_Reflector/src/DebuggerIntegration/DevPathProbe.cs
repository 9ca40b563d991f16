/*
 * Reports whether the environment variable named in the string table exists at all, so even an
 * empty value counts as Set; ReportUsage records feature 240 and then disables the dev path.
 */
using System;
using Annotations;
using App.Resources;
using ReflectorCustomDialog.FeatureReporting;

namespace DebuggerIntegration
{
    internal class DevPathProbe : IDevPathProbe
    {
        public DevPathMode GetState()
        {
            string devPath = Environment.GetEnvironmentVariable(StringTable2.TextAt26152Len14());
            if (devPath != null)
                return DevPathMode.Set;
            return DevPathMode.NotSet;
        }

        [FeatureUsage]
        public void ReportUsage()
        {
            ReflectorUsageReporter.FeatureUsed(240u);
            DevPathLauncher.DisableDevPath();
        }
    }
}
