/*
 * Warns about objects that reference, or are referenced by, selected objects but are not included
 * in the deployment. The check runs only when IncludeDependencies is off, and each reverse
 * dependency reported by the collector yields one high-priority warning.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.WarningGenerators
{
    /// <summary>
    /// Generates strong dependency warnings.
    /// </summary>
    internal class StrongDependencyWarningDeployer
    {
        private readonly DependenciesCollector m_Collector;
        private readonly Messages m_Warnings;

        public StrongDependencyWarningDeployer(DependenciesCollector collector, Messages warnings)
        {
            m_Collector = collector;
            m_Warnings = warnings;
        }

        public void GenerateStrongDependecyWarnings(Options options)
        {
            if (options.AreAnyEnabled(Options.IncludeDependencies)) return;

            foreach (Difference dependee in m_Collector.GetReverseDependencies())
            {
                // The deployed object is taken from the second side of the difference, falling
                // back to the first when the second is null.
                var deployee = dependee.ObjectIn2 ?? dependee.ObjectIn1;
                var reverseDependentObjects = m_Collector.GetReverseDependentObjects(dependee);

                // With no dependent objects, the message argument is a single empty name rather
                // than an empty array.
                var dependentObjectNames = new[] {""};
                if (reverseDependentObjects != null)
                {
                    dependentObjectNames = reverseDependentObjects.Select(x => x.Name).ToArray();
                }

                m_Warnings.AddHighPriorityWarning(
                    "StrongDependenciesNotDeployed",
                    "Referenced objects not included",
                    "The following objects that reference, or are referenced by, the objects you want to deploy aren’t included in the deployment:\r\n\r\n{0}\r\n\r\nIf you don't include these referenced objects, the deployment script may fail or produce unexpected results.",
                    deployee, dependentObjectNames);
            }
        }
    }
}
