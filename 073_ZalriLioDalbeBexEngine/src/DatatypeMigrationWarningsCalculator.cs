/*
 * Reports errors when a column or parameter type cannot be deployed to the target database
 * version. Both overloads do the same check; the shorter one just uses the object's fully
 * qualified name as the name in the message. Messages are added to the collection passed to the
 * constructor, so results accumulate in the caller's list instead of being returned.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    public class DatatypeMigrationWarningsCalculator
    {
        private readonly Messages m_Warnings;

        public DatatypeMigrationWarningsCalculator(Messages warnings)
        {
            m_Warnings = warnings;
        }

        public void CalculateWorkCheckDatatypeMigration(IDatabaseObject obj, SqlType type, int length, IFeatureChecker targetFeatures)
        {
            CalculateWorkCheckDatatypeMigration(obj, obj.FullyQualifiedName, type, length, targetFeatures);
        }

        public void CalculateWorkCheckDatatypeMigration(IDatabaseObject obj, string objectName, SqlType type, int length, IFeatureChecker targetFeatures)
        {
            // Nothing is reported when the target supports the type; a user defined table type
            // gets its own message, which names only the object and not a column type.
            if (!Datatype.TargetSupportsDatatype(targetFeatures.SupportsSystemDateAndTableTypes, type))
            {
                if (type == SqlType.Table)
                {
                    m_Warnings.Add(new Message("TargetUnsupportedTableType", obj, WarningSeverity.Error,
                                        "The user defined table type {0} is not supported in the target database version.",
                                        objectName));
                }
                else
                {
                    string typeName = type.ToString();

                    // A length of -1 marks a max-length declaration, so a type whose ToString() is
                    // T is reported as T(max); any other length is left out of the reported name.
                    if (length == -1) // support for the max keyword
                    {
                        typeName += "(max)";
                    }

                    m_Warnings.Add(new Message("TargetUnsupportedDatatype", obj, WarningSeverity.Error,
                                                "The type {0} on object {1} is not supported in the target database version.",
                                                typeName, objectName));
                }
            }
        }
    }
}
