/*
 * Checks whether CLR-based user-defined types, triggers and stored procedures can go to a target
 * database, and records an error-severity message when the target's feature checker reports no CLR
 * support. Each method asks the target for its supported features, adds at most one message to the
 * shared collection, and returns true only when it added one, so callers can branch on whether a
 * warning was raised.
 */
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.Utils;
namespace ZalriLio.DalbeBex.Engine
{
    public class CLRDowngradeWarningsCalculator
    {
        /// <summary>
        /// Supplied by the caller and only appended to here, so messages from every check made
        /// through this instance build up in the caller's collection.
        /// </summary>
        private readonly Messages m_Warnings;

        public CLRDowngradeWarningsCalculator(Messages warnings)
        {
            m_Warnings = warnings;
        }

        public bool TryWarnAboutCLRUDT(UserDefinedType type, IDatabase targetDatabase)
        {
            IFeatureChecker targetFeatures = targetDatabase.GetSupportedFeatures();

            // Both conditions must hold: a non-CLR type never warns, and neither does a CLR type
            // on a target that supports CLR features.
            if (type.CLRObject && !targetFeatures.SupportsClrFeatures)
            {
                m_Warnings.Add(new Message("TargetUnsupportedCLRUDT", type, ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity.Error,  SqlScriptWarnings.TargetUnsupportedCLRUDT, type.FullyQualifiedName));
                return true;
            }

            return false;
        }

        public bool TryWarnAboutCLRTrigger(Trigger trigger, IDatabaseObject owner, IDatabase targetDatabase, Options options)
        {
            IFeatureChecker targetFeatures = targetDatabase.GetSupportedFeatures();

            if (trigger.CLRObject && !targetFeatures.SupportsClrFeatures)
            {
                // This message is attached to the owning object rather than the trigger, and its
                // text arguments are the trigger's short name followed by the owner's fully
                // qualified name.
                m_Warnings.Add(new Message("TargetUnsupportedCLRTrigger", owner, ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity.Error, SqlScriptWarnings.TargetUnsupportedCLRTrigger, trigger.Name, owner.FullyQualifiedName));
                return true;
            }
            return false;
        }

        internal bool TryWarnAboutCLRSproc(StoredProcedure procedure, IDatabase targetDatabase)
        {
            IFeatureChecker targetFeatures = targetDatabase.GetSupportedFeatures();
            if (procedure.CLRObject && !targetFeatures.SupportsClrFeatures)
            {
                m_Warnings.Add(new Message("TargetUnsupportedCLRProcedure", procedure, ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity.Error,  SqlScriptWarnings.TargetUnsupportedCLRProcedure, procedure.FullyQualifiedName));
                return true;
            }

            return false;
        }
    }
}
