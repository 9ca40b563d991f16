/*
 * Base for actions that modify one schema object difference; it reports that difference as the
 * top-level one and builds an identifier from the source and target object names.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    /// <summary>
    /// Abstract base class for a modify object action.
    /// </summary>
    public abstract class ModifyAction<TObj, TDiff> : SingleDifferenceAction<TDiff>
        where TObj : class, ISchemaObject
        where TDiff : SchemaObjectDifference<TObj>
    {
        internal ModifyAction(TDiff difference, SyncScriptInformation scriptinfo)
            : base(difference, scriptinfo)
        {
        }

        /// <summary>
        /// The outer difference of this modify action.
        /// </summary>
        public sealed override ISchemaObjectDifference TopLevelDifference => Difference;

        internal sealed override string ActionIdentifier
        {
            get
            {
                // Only the source part carries a trailing space. Source A.T with target B.T gives
                // "A.T B.T". A missing source gives "B.T", a missing target gives "A.T ", and both
                // missing give an empty string.
                string sourceName = Difference.ObjectInSource == null ? string.Empty : Difference.ObjectInSource.FullyQualifiedName + " ";
                string targetName = Difference.ObjectInTarget == null ? string.Empty : Difference.ObjectInTarget.FullyQualifiedName;
                return sourceName + targetName;
            }
        }
    }
}
