/*
 * Decides, for one pair of matched partition functions, whether to drop, create, rebuild or alter
 * the function, and records that choice in the shared PartitionFunctionsChanges lists.
 * CalculateWork is the entry point. A missing source means drop and a missing target means create.
 * Otherwise a comparison that ignores extended properties, optionally widened to the dependent
 * partition schemes, picks rebuild over alter over leaving the function as it is. A rebuild also
 * queues the dependent partition schemes through the partition scheme calculator, and every path
 * that keeps a target hands extended properties to the extended property calculator.
 */
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	internal class PartitionFunctionChangesCalculator : IChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly PartitionFunctionsChanges m_PartitionFunctionsChanges;
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
		private readonly PartitionSchemeChangesCalculator m_PartitionSchemeChangesCalculator;
	    private readonly Options m_Options;
	    private readonly bool m_GeneratingScriptActions;

		public PartitionFunctionChangesCalculator(Messages warnings,
			PartitionFunctionsChanges partitionFunctionsChanges,
			ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
			PartitionSchemeChangesCalculator partitionSchemeChangesCalculator,
            Options options,
            bool generatingScriptActions)
		{
			m_Warnings = warnings;
			m_PartitionFunctionsChanges = partitionFunctionsChanges;
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_PartitionSchemeChangesCalculator = partitionSchemeChangesCalculator;
		    m_Options = options;
		    m_GeneratingScriptActions = generatingScriptActions;
		}

		public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
		{
			var sourcePartitionFunction = sourceObject as PartitionFunction;
			var targetPartitionFunction = targetObject as PartitionFunction;

			if (sourcePartitionFunction == null)
			{
				QueueObjectForDrop(targetPartitionFunction);
				return;
			}
			if (targetPartitionFunction == null)
			{
				QueueObjectForCreate(sourcePartitionFunction);
				return;
			}

			var rebuild = false;
		    var alter = false;
            
            // Extended properties are excluded here because QueueSubObjectsForAlter queues them
            // separately. A difference only in them leaves both flags false.
            var equals = sourcePartitionFunction.Equals(targetPartitionFunction, m_Options.Plus(Options.IgnoreExtendedProperties));
            if (!equals)
            {
                // Any other difference means at least an alter, and NeedsRebuild decides whether
                // it becomes a rebuild.
                rebuild = NeedsRebuild(sourcePartitionFunction, targetPartitionFunction);
			    alter = true;
            }

		    if (m_Options.AreAnyEnabled(Options.IncludeDependencies))
		    {
				// The short-circuit skips the scheme check once a rebuild is already chosen. The
				// alter flag that the check could set would not matter then, because rebuild takes
				// priority below.
				rebuild = rebuild || PartitionSchemeNeedsRebuild(sourcePartitionFunction, targetPartitionFunction, ref alter);
		    }

		    if (m_GeneratingScriptActions)
		    {
                // Script-action generation never rebuilds, so any change found above is expressed
                // as an alter.
                rebuild = false;
		    }

			if (rebuild)
			{
				QueueObjectForRebuild(sourcePartitionFunction, targetPartitionFunction);
                return;
			}

            if (alter)
            {
                QueueObjectForAlter(sourcePartitionFunction, targetPartitionFunction);
				return;
            }
            
			// Reached when the functions match apart from extended properties, so only those are
			// diffed.
			QueueSubObjectsForAlter(sourcePartitionFunction, targetPartitionFunction);
		}

		private void QueueObjectForDrop(PartitionFunction targetPartitionFunction, bool rebuild = false)
		{
			if (!rebuild)
			{
                // The note is raised only for a plain drop. A drop that is half of a rebuild
                // passes rebuild: true and stays silent.
                m_Warnings.Add(new Message("PartitionFunctionDrop", "Drop partition function", targetPartitionFunction, WarningSeverity.Note, 
                    "Dropping a partition function is a potentially dangerous operation. Dependencies for the {0} partition function are not selected automatically. " + "If you are sure you want to drop this partition function please select the objects that use this partition function manually.",
				targetPartitionFunction.FullyQualifiedName));
			}

			m_PartitionFunctionsChanges.PartitionFunctionsToDrop.AddIfNotExists(targetPartitionFunction);
		}

		private void QueueObjectForCreate(PartitionFunction sourcePartitionFunction)
		{
			m_PartitionFunctionsChanges.PartitionFunctionsToCreate.AddIfNotExists(sourcePartitionFunction);
			// Null is passed for the target collection and object, so the source's extended
			// properties are handed over with nothing to compare against.
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourcePartitionFunction.ExtendedProperties, null, null);
		}

		private void QueueObjectForAlter(PartitionFunction sourcePartitionFunction, PartitionFunction targetPartitionFunction)
		{
			// The source-to-target mapping is recorded together with the alter entry, so both
			// exist for every altered function.
			m_PartitionFunctionsChanges.PartFuncTargets[sourcePartitionFunction] = targetPartitionFunction;
			m_PartitionFunctionsChanges.PartitionFunctionsToAlter.AddIfNotExists(sourcePartitionFunction);

			QueueSubObjectsForAlter(sourcePartitionFunction, targetPartitionFunction);
		}

		private void QueueObjectForRebuild(PartitionFunction sourcePartitionFunction, PartitionFunction targetPartitionFunction)
		{
			QueueObjectForDrop(targetPartitionFunction, rebuild: true);
			QueueObjectForCreate(sourcePartitionFunction);

            // Target schemes are dropped and source schemes are created because they depend on the
            // function being replaced. The partition scheme calculator owns those lists.
            foreach (var partitionScheme in targetPartitionFunction.DependentPartitionSchemes)
            {
                m_PartitionSchemeChangesCalculator.QueueObjectForDrop(partitionScheme);
            }

            foreach (var partitionScheme in sourcePartitionFunction.DependentPartitionSchemes)
            {
                m_PartitionSchemeChangesCalculator.QueueObjectForCreate(partitionScheme);
            }

			// Extended properties are processed again, this time against the target, after
			// QueueObjectForCreate has already passed them with no target.
			QueueSubObjectsForAlter(sourcePartitionFunction, targetPartitionFunction);

		}

        private bool NeedsRebuild(PartitionFunction sourcePartitionFunction, PartitionFunction targetPartitionFunction)
        {
            // A change of OnRight forces a rebuild on its own. Otherwise the first parameter
            // decides: if either side has no parameters, or the first parameters differ under the
            // current options, the function is rebuilt. Example: both OnRight false and both first
            // parameters equal gives false, so other differences lead only to an alter.
            var needsRebuild = (sourcePartitionFunction.OnRight != targetPartitionFunction.OnRight);

            if (!needsRebuild)
			{
			    var possibleValuesOWhenOff = sourcePartitionFunction.Parameters.Count < 1 
                    || targetPartitionFunction.Parameters.Count < 1
                    || !sourcePartitionFunction.Parameters[0].Equals(targetPartitionFunction.Parameters[0], m_Options);
                needsRebuild = possibleValuesOWhenOff;
			}
            return needsRebuild;
        }

        private bool PartitionSchemeNeedsRebuild(PartitionFunction sourcePartitionFunction, PartitionFunction targetPartitionFunction, ref bool needsAlter)
		{
			var needsRebuild = false;
			foreach (var sourcePartitionScheme in sourcePartitionFunction.DependentPartitionSchemes)
			{
			    // Schemes are matched by fully qualified name, and a source scheme with no target
			    // counterpart is skipped.
			    var targetDependentPartitionScheme = targetPartitionFunction.DependentPartitionSchemes[sourcePartitionScheme.FullyQualifiedName];
			    if (targetDependentPartitionScheme != null) 
			    {
                    // The length check compares the two functions' Values, not the schemes. When
                    // those counts differ, say 4 in the source against 3 in the target, every
                    // matched scheme counts as needing work.
                    var dependentPartitionSchemeNeedsWork = !sourcePartitionScheme.Equals(targetDependentPartitionScheme, m_Options.Plus(Options.IgnoreExtendedProperties))
                        || !(sourcePartitionFunction.Values.Length == targetPartitionFunction.Values.Length);

                    if (dependentPartitionSchemeNeedsWork)
                    {
                        // A scheme that cannot be altered forces a rebuild of the whole function,
                        // and the loop stops because the answer can no longer change. Otherwise
                        // the scheme only sets the caller's alter flag through the ref parameter.
                        if (!sourcePartitionScheme.CanUseAlter(targetDependentPartitionScheme, m_Options))
                        {
                            needsRebuild = true;
                            break;
                        }

                        needsAlter = true;
                    }
			    }
            }
			return needsRebuild;
		}

		private void QueueSubObjectsForAlter(PartitionFunction sourcePartitionFunction, PartitionFunction targetPartitionFunction)
		{
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourcePartitionFunction.ExtendedProperties, targetPartitionFunction.ExtendedProperties, targetPartitionFunction);
		}


	}
}
