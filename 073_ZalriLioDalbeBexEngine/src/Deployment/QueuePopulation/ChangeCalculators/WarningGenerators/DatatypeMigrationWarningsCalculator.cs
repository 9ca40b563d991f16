/*
 * Adds an error message when an object uses a data type that the target database version cannot
 * hold. User-defined table types get their own message. Any other type is named by its enum text,
 * with (max) added when the length is -1. Supported types add nothing.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.WarningGenerators
{
    internal class DatatypeMigrationWarningsCalculator
    {
        private readonly Messages m_Warnings;

        public DatatypeMigrationWarningsCalculator(Messages warnings)
        {
            m_Warnings = warnings;
        }

        internal void AddUnsupportedDataTypeWarning(IDatabaseObject obj, SqlType type, int length, IFeatureChecker targetFeatures)
        {
            // This overload names the object by its fully qualified name.
            AddUnsupportedDataTypeWarning(obj, obj.FullyQualifiedName, type, length, targetFeatures);
        }

        internal void AddUnsupportedDataTypeWarning(IDatabaseObject obj, string objectName, SqlType type, int length, IFeatureChecker targetFeatures)
        {
            if (Datatype.TargetSupportsDatatype(targetFeatures.SupportsSystemDateAndTableTypes, type))
                return;

			if (type == SqlType.Table)
			{
				m_Warnings.Add(new Message(
					"TargetUnsupportedTableType",
					"User defined type table not supported",
					obj,
					WarningSeverity.Error,
                    "The user defined table type {0} is not supported in the target database version.",
					objectName
					));
				return;
			}

			string str = type.ToString();
            // A length of -1 marks a max-length type, so a type printed as X appears as X(max) in
            // the message.
            if (length == -1) str += "(max)";
            m_Warnings.Add(new Message(
                   "TargetUnsupportedDatatype",
                   "Unsupported datatype",
                   obj,
                   WarningSeverity.Error,
                   "The type {0} on object {1} is not supported in the target database version.", 
                   str, 
                   objectName
                   ));
        }
	}
}
