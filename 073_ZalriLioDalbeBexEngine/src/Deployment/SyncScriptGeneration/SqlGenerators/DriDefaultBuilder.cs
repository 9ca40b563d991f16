/*
 * Turns the planned DRI default additions and removals into object/SQL pairs, yielded lazily, so
 * nothing is built until a caller enumerates the result. Each enumeration builds new pairs. Each
 * pair carries a low-severity message that goes with it rather than into WorkResult.
 */
using System.Collections.Generic;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class DriDefaultBuilder
    {
        private readonly WorkFields m_WorkFields;

        public DriDefaultBuilder(WorkFields workFields)
        {
            m_WorkFields = workFields;
        }

        public IEnumerable<IObjectSqlPair> GetDriDefaultsToCreate()
        {
            // The default expression is the default's own Text, or the field's DefaultText when
            // Text is null or empty. For example, bound name DF_x with Text "(0)" gives
            // "CONSTRAINT [DF_x] DEFAULT (0) FOR " followed by the field's QualifiedName.
            foreach (var driDefault in m_WorkFields.PlannedChanges.DriDefaults.DRIDefaultsToCreate)
            {
                var message = new Message("ConstraintsAdd", null, driDefault.Table, WarningSeverity.Low,
                                          "Add constraint [{0}] to {1}", driDefault.BoundObjectName, driDefault.Table.FullyQualifiedName);

                yield return new FieldBindingSqlPair(driDefault, driDefault.Table,
                    "CONSTRAINT [" + driDefault.BoundObjectName + "] DEFAULT " + (string.IsNullOrEmpty(driDefault.Text) ? driDefault.Field.DefaultText : driDefault.Text) + " FOR " + driDefault.Field.QualifiedName, message);
            }
        }

        public IEnumerable<IObjectSqlPair> GetDriDefaultsToDrop()
        {
            foreach (var driDefault in m_WorkFields.PlannedChanges.DriDefaults.DRIDefaultsToDrop)
            {
                var message = new Message("DefaultsColumnDrop", null, driDefault.Table, WarningSeverity.Low, "Drop default {0} from column [{1}] on table {2}", driDefault.BoundObjectName, driDefault.Field.Name, driDefault.Table.FullyQualifiedName);

                // For drops, the pair's SQL text is only the bound object's name, not a full
                // statement.
                yield return new FieldBindingSqlPair(driDefault, driDefault.Table, driDefault.BoundObjectName, message);
            }
        }
    }
}
