/*
 * Describes one schema-comparison warning as a WarningType, the difference it concerns and a
 * positional list of extra arguments, and turns these into user-facing text. Severity is worked
 * out from the type rather than stored. Title and description strings are looked up in resource
 * tables by the enum name. Each description's placeholders are filled from the difference and
 * ExtraArgs in an order fixed per type. GetWarningFullyQualifiedName supplies the object name
 * shown in text and also used as the last sort key in CompareTo, so warnings order by severity,
 * then type, then name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Text;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Warnings
{
    /// <summary>
    /// All three fields are set once in the constructor and have no setters; every other member
    /// reads from them.
    /// </summary>
    public sealed class Warning : IComparable<Warning> {
        private readonly ISchemaObjectDifference m_Difference;
        /// <summary>
        /// Positional arguments whose meaning depends on the type: GetWarningDescription casts them
        /// by index, e.g. index 0 must be an IColumn for AddNotNullConstraintColumn, so whoever
        /// creates a warning must pass them in that order.
        /// </summary>
        private readonly ReadOnlyCollection<object> m_ExtraArgs;
        private readonly WarningType m_Type;

        /// <summary>
        /// Internal so only this assembly creates warnings; Array.AsReadOnly wraps the params array
        /// rather than copying it, and a call with no extra arguments gives an ExtraArgs with Count
        /// 0.
        /// </summary>
        internal Warning(WarningType type, ISchemaObjectDifference difference, params object[] extraArgs)
        {
            m_Type = type;
            m_Difference = difference;
            m_ExtraArgs = Array.AsReadOnly(extraArgs);
        }

        public WarningType WarningType
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Computed on every read from the type, so two warnings of the same type always report the
        /// same severity.
        /// </summary>
        public WarningSeverity Severity {
            get { return GetSeverity(WarningType); }
        }

        /// <summary>
        /// May be null; CompareTo and the SchemaRequired description guard against that, while the
        /// other name and description paths dereference it.
        /// </summary>
        public ISchemaObjectDifference Difference {
            get { return m_Difference; }
        }

        public ReadOnlyCollection<object> ExtraArgs {
            get { return m_ExtraArgs; }
        }

        /// <summary>
        /// Maps each type to a fixed severity; any type not listed here falls to the default and is
        /// treated as High.
        /// </summary>
        private static WarningSeverity GetSeverity(WarningType type) {
            switch (type) {
                case WarningType.DropColumnsDuringRebuild:
                case WarningType.AddNotNullConstraintColumn:
                case WarningType.PartitioningChange:
                case WarningType.SystemPartitioningChange:
                case WarningType.RefConstraintChange:
                case WarningType.UnsupportedDatatypeConversion:
                case WarningType.CertainDataTruncation:
                case WarningType.SequenceNumberReset:
                case WarningType.DatatypeUnsupported:
                case WarningType.LogGroupTypeUnsupported:
                case WarningType.PartitioningTypeUnsupported:
                case WarningType.VirtualColumnUnsupported:
                case WarningType.TableCompressionUnsupported:
                case WarningType.DomainIndexPreferenceMayExistNotSupported:
                case WarningType.TargetUserDoesNotExist:
                case WarningType.GrantTargetMissing:
                case WarningType.ConstraintNameClash:
                case WarningType.IndexNameClash:
                case WarningType.DropColumn:
                case WarningType.DropTable:
                case WarningType.DropPublicSynonym:
                case WarningType.IdentitySequenceNumberLost:
                case WarningType.AddNotNullIdentityColumn:
                case WarningType.SequenceUnsupported:
                case WarningType.IlmReadFromBuggyDictionaryView:
                case WarningType.RebuildDependentsToIndex:
                    return WarningSeverity.High;
                case WarningType.AlterType:
                case WarningType.RebuildTable:
                case WarningType.PossibleDataTruncation:
                case WarningType.NotSupportedInTargetVersion:
                case WarningType.EnsureDataFormat:
                case WarningType.CompressedTableDropColumn:
                case WarningType.SecurefileLobUnsupported:
                case WarningType.InvisibleIndexUnsupported:
                case WarningType.ReadonlyTableUnsupported:
                case WarningType.ClustersUnsupported:
                case WarningType.UniqueIndexCreatedInTable:
                case WarningType.GrantorIsNotObjectOwner:
                case WarningType.ColumnRename:
                case WarningType.RequiredReferencedSchema:
                case WarningType.DefaultOptionAssumed:
                case WarningType.InMemoryColumns:
                    return WarningSeverity.Medium;
                case WarningType.AddingDefaultForIssue:
                case WarningType.NonstandardTablespace:
                case WarningType.EditionMayNotExist:
                case WarningType.EncryptedData:
                case WarningType.DeprecatedOracleVersion:
                case WarningType.SchemaRequired:
                    return WarningSeverity.Low;
                default:
                    return WarningSeverity.High;
            }
        }

        /// <summary>
        /// Produces "Severity: title" from the severity's enum name and the title found under the
        /// type's enum name in WarningTitles; a missing resource is formatted as empty text, giving
        /// e.g. "High: ".
        /// </summary>
        public static string GetWarningTitle(Warning warning) {
            return string.Format("{0}: {1}", warning.Severity, Text.WarningTitles.ResourceManager.GetString(warning.WarningType.ToString()));
        }

        /// <summary>
        /// Chooses which object's name to show: renames, column drops and table rebuilds prefer the
        /// target object, a public synonym drop uses only the short Name, the deprecated-version
        /// warning has no object and yields an empty string, and every other type prefers the
        /// source object.
        /// </summary>
        public static string GetWarningFullyQualifiedName(Warning warning) {
            string ret;

            // Prefers the target-side object and falls back to the source when the object is
            // absent from the target.
            ISchemaObject TargetOrSource()
            {
                return (ISchemaObject)warning.Difference.ObjectInTarget ?? warning.Difference.ObjectInSource;
            }

            switch (warning.WarningType) {
                case WarningType.ColumnRename:
                    ret = ((IDatabaseObject)TargetOrSource()).FullyQualifiedName;
                    break;
                case WarningType.DropColumn:
                    ret = ((IDatabaseObject)TargetOrSource()).FullyQualifiedName;
                    break;
                case WarningType.RebuildTable:
                    ret = ((IDatabaseObject)TargetOrSource()).FullyQualifiedName;
                    break;
                case WarningType.DropPublicSynonym:
                    ret = ((IDatabaseObject)TargetOrSource()).Name;
                    break;
                case WarningType.DeprecatedOracleVersion:
                    ret = string.Empty;
                    break;
                default:
                    // Source-first here, the reverse of TargetOrSource; at least one side of the
                    // difference must be set.
                    ret = (((IDatabaseObject)warning.Difference.ObjectInSource) ??
                           (IDatabaseObject)warning.Difference.ObjectInTarget).FullyQualifiedName;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Fills the type's resource format string with values taken from the difference and
        /// ExtraArgs; each case's argument order must match that resource's placeholders. A type
        /// with no description resource returns an empty string before any cast, so its ExtraArgs
        /// are never read.
        /// </summary>
        public static string GetWarningDescription(Warning warning) {
            string description = WarningDescriptions.ResourceManager.GetString(warning.WarningType.ToString());
            if (description == null) {
                return string.Empty;
            }
            switch (warning.WarningType) {
                // The table name comes from the target side of the difference and the column from
                // ExtraArgs[0], the layout WarningUtils builds.
                case WarningType.AddNotNullConstraintColumn:
                case WarningType.AddingDefaultForIssue:
                case WarningType.AddNotNullIdentityColumn:
                    return string.Format(description,
                                         ((IDatabaseObject) warning.Difference.ObjectInTarget).FullyQualifiedName,
                                         ((IColumn) warning.ExtraArgs[0]).FullyQualifiedName);

                case WarningType.CompressedTableDropColumn:
                    // Every extra argument is a dropped column; two columns give their two
                    // qualified names joined by ", " in the second placeholder.
                    var dropped = new String[warning.ExtraArgs.Count];
                    for (int i = 0; i < dropped.Length; ++i) {
                        dropped[i] = ((IColumn) warning.ExtraArgs[i]).FullyQualifiedName;
                    }

                    return string.Format(description,
                                         ((IDatabaseObject) warning.Difference.ObjectInTarget).FullyQualifiedName,
                                         string.Join(", ", dropped));

                // The kind word is found by the difference's exact runtime type in
                // s_ObjectTypeSingularNames; a type missing from that table throws
                // KeyNotFoundException, so only listed kinds may raise this warning.
                case WarningType.PartitioningChange:
                    return string.Format(description,
                                         ((IDatabaseObject) warning.Difference.ObjectInTarget).FullyQualifiedName,
                                         s_ObjectTypeSingularNames[warning.Difference.GetType()]);

                // ExtraArgs holds the column followed by two values passed straight to the format;
                // the cast to IColumn throws InvalidCastException if the first argument is
                // anything else.
                case WarningType.UnsupportedDatatypeConversion:
                    return string.Format(description,
                        ((IDatabaseObject) (IColumn) warning.ExtraArgs[0]).FullyQualifiedName,
                        warning.ExtraArgs[1],
                        warning.ExtraArgs[2]);

                case WarningType.CertainDataTruncation:
                case WarningType.PossibleDataTruncation:
                case WarningType.EnsureDataFormat:
                    return string.Format(description,
                        ((IDatabaseObject) (IColumn) warning.ExtraArgs[0]).FullyQualifiedName,
                        warning.ExtraArgs[1]);

                case WarningType.SequenceNumberReset:
                case WarningType.IdentitySequenceNumberLost:
                    return string.Format(description,
                        warning.ExtraArgs[0],
                        warning.ExtraArgs[1],
                        warning.ExtraArgs[2]);

                // The datatype in ExtraArgs[0] is rendered as script text by DatatypeScripter
                // rather than by ToString.
                case WarningType.DatatypeUnsupported:
                    return string.Format(description, DatatypeScripter.ScriptDatatype(
                        (ZalriLio.Oracle.Common.Datatypes.Datatype) warning.ExtraArgs[0]));

                case WarningType.LogGroupTypeUnsupported:
                    return string.Format(description, ((ILogGroup) warning.ExtraArgs[0]).Name);

                case WarningType.ClustersUnsupported:
                    return string.Format(description, warning.ExtraArgs[0]);

                // These types concern a feature found on the source object, so the source side is
                // named and must be present.
                case WarningType.SecurefileLobUnsupported:
                case WarningType.PartitioningTypeUnsupported:
                case WarningType.TableCompressionUnsupported:
                case WarningType.InvisibleIndexUnsupported:
                case WarningType.ReadonlyTableUnsupported:
                case WarningType.DomainIndexPreferenceMayExistNotSupported:
                case WarningType.UniqueIndexCreatedInTable:
                case WarningType.EncryptedData:
                case WarningType.InMemoryColumns:
                case WarningType.IlmReadFromBuggyDictionaryView:
                    return string.Format(description,
                        ((IDatabaseObject) warning.Difference.ObjectInSource).FullyQualifiedName);

                case WarningType.VirtualColumnUnsupported:
                    return string.Format(description,
                        ((IDatabaseObject) warning.Difference.ObjectInSource).FullyQualifiedName,
                        ((IDatabaseObject) (IColumn) warning.ExtraArgs[0]).FullyQualifiedName);

                // All extra arguments become the format array, so the resource's highest
                // placeholder decides how many are needed; fewer throws FormatException.
                case WarningType.DefaultOptionAssumed:
                    return string.Format(description, warning.ExtraArgs.ToArray());

                case WarningType.NotSupportedInTargetVersion:
                    return string.Format(description, warning.m_ExtraArgs[0], warning.m_ExtraArgs[1]);

                case WarningType.NonstandardTablespace:
                case WarningType.TargetUserDoesNotExist:
                case WarningType.GrantTargetMissing:
                case WarningType.ConstraintNameClash:
                case WarningType.IndexNameClash:
                    return string.Format(description, warning.ExtraArgs[0]);

                case WarningType.GrantorIsNotObjectOwner:
                    return string.Format(description, warning.ExtraArgs[0], warning.ExtraArgs[1]);

                // ExtraArgs[0] is passed as is, without a cast, and appears through its ToString.
                case WarningType.DropColumnsDuringRebuild:
                case WarningType.ColumnRename:
                case WarningType.DropColumn:
                    return string.Format(description,
                        ((IDatabaseObject) warning.Difference.ObjectInTarget).FullyQualifiedName,
                        warning.ExtraArgs[0]);

                case WarningType.DropPublicSynonym:
                    return string.Format(description, ((IDatabaseObject) warning.Difference.ObjectInTarget).Name);

                // ExtraArgs[0] and [1] must be boxed booleans or the unboxing throws; each true
                // flag adds a keyword with a leading space, e.g. keep true and session false give
                // " KEEP" and "".
                case WarningType.SequenceUnsupported:
                    var keep = (bool) warning.ExtraArgs[0];
                    var session = (bool) warning.ExtraArgs[1];
                    return string.Format(description,
                        GetWarningFullyQualifiedName(warning),
                        keep ? " KEEP" : "",
                        session ? " SESSION" : "");

                case WarningType.EditionMayNotExist:
                    return string.Format(description,
                                         warning.ExtraArgs[0]);

                case WarningType.DeprecatedOracleVersion:
                    // Builds grammatical agreement: one argument X gives "X", "is an", ""; two
                    // give "X and Y", "are", "s"; three join as "X and Y and Z".
                    var detected = string.Join(" and ", warning.ExtraArgs);
                    var verb = warning.ExtraArgs.Count == 1 ? "is an" : "are";
                    var plural = warning.ExtraArgs.Count == 1 ? "" : "s";
                    return string.Format(description, detected, verb, plural);

                case WarningType.SchemaRequired:
                    // Null-conditional reads tolerate a missing difference or side; a null or
                    // empty name falls back to the literal below.
                    var schema = warning.Difference?.ObjectInSource?.Name ?? warning.Difference?.ObjectInTarget?.Name;
                    return string.Format(description, string.IsNullOrEmpty(schema) ? "AQ" : schema);

                case WarningType.RequiredReferencedSchema:
                    return string.Format(description, warning.ExtraArgs[0]);

                // Every remaining type names the target-side object, so its difference must have
                // ObjectInTarget set.
                default:
                    return string.Format(description,
                        ((IDatabaseObject) warning.Difference.ObjectInTarget).FullyQualifiedName);
            }
        }

        /// <summary>
        /// Order: severity compared in reverse, so the larger WarningSeverity value comes first,
        /// then WarningType ascending, then the name ignoring case. A null other sorts before this
        /// one, and a warning without a difference sorts before one with a difference.
        /// </summary>
        public int CompareTo(Warning other) {
            if (other == null) {
                return 1;
            }

            int result = other.Severity.CompareTo(this.Severity);
            if (result != 0) {
                return result;
            }

            result = WarningType.CompareTo(other.WarningType);
            if (result != 0) {
                return result;
            }

            // Names are compared only when both differences exist, because
            // GetWarningFullyQualifiedName reads Difference for most types.
            if (other.Difference != null && Difference != null) {
                return string.Compare(GetWarningFullyQualifiedName(this), GetWarningFullyQualifiedName(other), StringComparison.OrdinalIgnoreCase);
            } 

            if (Difference != null) {
                return 1;
            } 

            if (other.Difference != null) {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Returns false for warnings meant only for the general list and true for those about the
        /// generated script; unlisted types count as script warnings.
        /// </summary>
        public static bool AppliesToScript(Warning warning) {
            // Some warnings are ok to show in generic warnings window, but do not relate directly to the script. 
            switch (warning.WarningType) {
                case WarningType.AlterType:
                case WarningType.RebuildTable:
                case WarningType.DropColumnsDuringRebuild:
                case WarningType.AddNotNullConstraintColumn:
                case WarningType.PartitioningChange:
                case WarningType.SystemPartitioningChange:
                case WarningType.RefConstraintChange:
                case WarningType.UnsupportedDatatypeConversion:
                case WarningType.CertainDataTruncation:
                case WarningType.PossibleDataTruncation:
                case WarningType.NotSupportedInTargetVersion:
                case WarningType.EnsureDataFormat:
                case WarningType.AddingDefaultForIssue:
                case WarningType.NonstandardTablespace:
                case WarningType.SequenceNumberReset:
                case WarningType.CompressedTableDropColumn:
                case WarningType.DomainIndexPreferenceMayExistNotSupported:
                case WarningType.TargetUserDoesNotExist:
                case WarningType.GrantTargetMissing:
                case WarningType.GrantorIsNotObjectOwner:
                case WarningType.ConstraintNameClash:
                case WarningType.IndexNameClash:
                case WarningType.ColumnRename:
                case WarningType.DropColumn:
                case WarningType.DropTable:
                case WarningType.IdentitySequenceNumberLost:
                case WarningType.AddNotNullIdentityColumn:
                case WarningType.EditionMayNotExist:
                case WarningType.InMemoryColumns:
                case WarningType.IlmReadFromBuggyDictionaryView:
                case WarningType.DeprecatedOracleVersion:
                case WarningType.SchemaRequired:
                    return false;

                // These warning messages are only applicable when there was a script.
                case WarningType.DatatypeUnsupported:
                case WarningType.LogGroupTypeUnsupported:
                case WarningType.PartitioningTypeUnsupported:
                case WarningType.SecurefileLobUnsupported:
                case WarningType.VirtualColumnUnsupported:
                case WarningType.TableCompressionUnsupported:
                case WarningType.InvisibleIndexUnsupported:
                case WarningType.ReadonlyTableUnsupported:
                case WarningType.ClustersUnsupported:
                case WarningType.DropPublicSynonym:
                case WarningType.SequenceUnsupported:
                case WarningType.EncryptedData:
                case WarningType.RebuildDependentsToIndex:
                    return true;
                default:
                    return true;    // By default, the warning is applicable to the script
            }
        }
        
        /// <summary>
        /// Kind words for PartitioningChange descriptions, keyed by exact runtime type, so a
        /// subclass of a listed difference type is not found.
        /// </summary>
        private static readonly Dictionary<Type, string> s_ObjectTypeSingularNames = 
            new Dictionary<Type, string>
                {
                    { typeof(TableDifference), "table" },
                    { typeof(IndexDifference), "index"},
                    { typeof(ProcedureDifference), "procedure" },
                    { typeof(FunctionDifference), "function" },
                    { typeof(TypeDifference), "type" },
                    { typeof(PackageDifference), "package" },
                    { typeof(PackageBodyDifference), "package body" },
                    { typeof(MaterializedViewDifference), "materialized view" },
                    { typeof(MaterializedViewLogDifference), "materialized view log" },
                    { typeof(ViewDifference), "view" },
                    { typeof(TriggerDifference), "trigger" },
                    { typeof(SequenceDifference), "sequence" },
                    { typeof(SynonymDifference), "synonym"},
                    { typeof(PublicSynonymDifference), "public synonym"},
                    { typeof(UserObjectPrivilegesDifference), "grant"},
                    { typeof(QueueTableDifference), "queue table" },
                    { typeof(QueueDifference), "queue" },
                };
    }
}
