/*
 * Builds the statement that adds a foreign key constraint, taking the constraint from the source
 * for a normal create or from the target when recreate is set. In recreate mode, GetSql scripts
 * through a wrapper that inherits its schema mapping from IdentitySchemaMapper and forwards every
 * other setting to the wrapped SyncScriptInformation. As an IDependencyBreaker, it lazily builds a
 * non-recreate copy of itself as its cleanup action and offers no free-dependencies action.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System;
    using System.Collections.Generic;
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.Scripters;

    internal sealed class CreateForeignKeyConstraintAction : ConstraintAction<IForeignKeyConstraint>, IDependencyBreaker
    {
        #region IdentityScriptInformation Class
        /// <summary>
        /// Override ScriptInformation to map column names.
        /// </summary>
        private class IdentityScriptInformation : IdentitySchemaMapper, IScriptInformation
        {
            /// <summary>
            /// Wrapped settings; every member this class declares forwards to it, and only the
            /// schema mapping comes from the IdentitySchemaMapper base.
            /// </summary>
            private readonly SyncScriptInformation m_SyncScriptInformation;

            public IdentityScriptInformation(SyncScriptInformation syncScriptInformation)
            {
                m_SyncScriptInformation = syncScriptInformation;
            }

            public DatabaseVersion TargetDatabaseVersion => m_SyncScriptInformation.TargetDatabaseVersion;

            public bool UseSystemConstraintName(string fqn)
            {
                return m_SyncScriptInformation.UseSystemConstraintName(fqn);
            }

            public bool UseGeneratedNameForIndex(string fqn)
            {
                return m_SyncScriptInformation.UseGeneratedNameForIndex(fqn);
            }

            public Options Options => m_SyncScriptInformation.Options;

            public bool UseConstraintDefWithTableDef => m_SyncScriptInformation.UseConstraintDefWithTableDef;
        }
        #endregion

        /// <summary>
        /// Fixed at construction; it selects both the constraint (target or source) and the script
        /// information used by GetSql.
        /// </summary>
        private readonly bool m_Recreate;
        /// <summary>
        /// Cache for CleanupAction, filled on first read so later reads return the same instance.
        /// </summary>
        private Action? m_CleanupAction;

        /// <summary>
        /// Construct CreateForeignKeyConstraintAction to add foreign key constraints.
        /// If recreate is specified, the script is generated to be placed in the cleanup mdiff.
        /// </summary>
        /// <param name="difference">difference corresponding to the constraint.</param>
        /// <param name="recreate">is the script needed to recreate the constraints that had to be dropped</param>
        /// <param name="scriptInfo">object name mapping</param>
        internal CreateForeignKeyConstraintAction(ForeignKeyConstraintDifference difference, bool recreate, SyncScriptInformation scriptInfo)
            : base(difference, recreate ? difference.ObjectInTarget : difference.ObjectInSource, scriptInfo)
        {
            m_Recreate = recreate;
        }

        public override ActionType ActionType => ActionType.CreateForeignKeyConstraint;

        internal override IList<string> GetSql()
        {
            // Recreate mode swaps in the wrapper; otherwise ScriptInfo is passed through
            // unchanged.
            IScriptInformation scriptInfo = m_Recreate ? new IdentityScriptInformation(ScriptInfo) : (IScriptInformation)ScriptInfo;
            // A view parent gets the view form of the statement; any other parent gets the table
            // form.
            var sql = Constraint.Parent is IView ? ForeignKeyConstraintScripter.GetAlterViewConstraintSql(Constraint, new ConstraintScriptOptions(false), scriptInfo) :
                  ForeignKeyConstraintScripter.GetAlterTableConstraintSql(Constraint, new ConstraintScriptOptions(false), scriptInfo);
            return new[] { sql };
        }

        /// <summary>
        /// The cleanup action is built with recreate false, so it scripts the source constraint
        /// with the plain ScriptInfo; the cast relies on the constructor accepting only a
        /// ForeignKeyConstraintDifference.
        /// </summary>
        Action IDependencyBreaker.CleanupAction => m_CleanupAction ?? (m_CleanupAction = new CreateForeignKeyConstraintAction((ConstraintDifference as ForeignKeyConstraintDifference)!, false, ScriptInfo));

        /// <summary>
        /// This breaker needs no separate step to free dependencies.
        /// </summary>
        Action? IDependencyBreaker.FreeDependenciesAction => null;
    }
}
