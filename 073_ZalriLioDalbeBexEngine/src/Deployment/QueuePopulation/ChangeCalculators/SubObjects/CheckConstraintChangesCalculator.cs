/*
 * Fills the create and drop queues of a CheckConstraintsChanges object by comparing a target
 * table's check constraints with the source's. The first pass matches each source constraint to
 * the target and queues a create, a create-and-drop pair, or nothing. The second pass drops target
 * constraints that have no source match. Both queues use AddIfNotExists, so a constraint reached
 * by both passes is queued once.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;
using ZalriLio.DalbeBex.Engine.Deployment.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects
{
    internal class CheckConstraintChangesCalculator
    {
        private readonly CheckConstraintsChanges m_CheckConstraintsChanges;
        private readonly Options m_Options;
        private readonly bool m_GeneratingScriptActions;

        public CheckConstraintChangesCalculator(CheckConstraintsChanges checkConstraintsChanges, Options options, bool generatingScriptActions)
        {
            m_CheckConstraintsChanges = checkConstraintsChanges;

            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        public void CalculateWork(CheckConstraints sourceCheckConstraints, Table targetTable, bool needToForceTableBodyAlter)
        {
            foreach (CheckConstraint sourceCheckConstraint in sourceCheckConstraints)
            {
                // Matching goes through GetMatchForSystemNameableObject with the options, not
                // through a plain name lookup.
                CheckConstraint targetCheckConstraint = targetTable.CheckConstraints.GetMatchForSystemNameableObject(sourceCheckConstraint, m_Options);
                if (targetCheckConstraint == null)
                {
                    QueueObjectForCreate(sourceCheckConstraint);
                }
                else if (!sourceCheckConstraint.Equals(targetCheckConstraint, m_Options))
                {
                    QueueObjectForCreate(sourceCheckConstraint);
                    QueueObjectForDrop(targetCheckConstraint);
                }
                else if (needToForceTableBodyAlter)
                {
                    // When the table body is forced to be altered again, an equal constraint is
                    // queued for create only while generating script actions and only if the
                    // table's script covers its definition.
                    if (m_GeneratingScriptActions && targetTable.ScriptSource.IsCovering(targetCheckConstraint.ScriptSourceForDefinition))
                    {
                        QueueObjectForCreate(targetCheckConstraint);
                    }
                }
                else if (m_GeneratingScriptActions && ChangeOfInlining(targetTable, targetCheckConstraint, m_Options))
                {
					QueueObjectForCreate(sourceCheckConstraint);
					QueueObjectForDrop(targetCheckConstraint);
                }
            }
            
            foreach (CheckConstraint targetCheckConstraint in targetTable.CheckConstraints)
            {
                CheckConstraint sourceCheckConstraint = sourceCheckConstraints.GetMatchForSystemNameableObject(targetCheckConstraint, m_Options);
                if (sourceCheckConstraint == null)
                {
                    QueueObjectForDrop(targetCheckConstraint);
                }
            }
        }

        internal void QueueObjectForDrop(CheckConstraint check)
        {
            m_CheckConstraintsChanges.CheckConstraintsToDrop.AddIfNotExists(check);
        }

        internal void QueueObjectForCreate(CheckConstraint cc)
        {
            m_CheckConstraintsChanges.CheckConstraintsToCreate.AddIfNotExists(cc);
        }

		private bool ChangeOfInlining(Table targetTable, CheckConstraint checkConstraint, Options options)
		{
			var targetFeatures = targetTable.Database.GetSupportedFeatures();
			var inlineRules = InlineRules.Create(options, targetFeatures);

			var targetCoversTable = targetTable.ScriptSource.IsCovering(checkConstraint.ScriptSourceForDefinition);
			var sourceWillPutInTable = inlineRules.WillBeInlined(checkConstraint);
			// True when exactly one side holds. For example, the target script holds the
			// constraint in the table body but the rules say it will not be inlined, or the
			// reverse.
			return targetCoversTable ^ sourceWillPutInTable;
		}
    }
}
