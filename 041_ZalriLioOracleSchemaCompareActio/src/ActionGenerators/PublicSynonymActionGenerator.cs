/*
 * Builds the actions for public synonym differences. Each dropped synonym gets a DropPublicSynonym
 * warning, a drop action, and a processed count. Each changed synonym gets exactly one
 * ModifyObjectAction. It uses the drop-and-recreate script when the editionable setting differs
 * and the target is version 12c or later, and the alter script otherwise.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(PublicSynonymDifference))]
	sealed class PublicSynonymActionGenerator : DatabaseObjectActionGenerator<IPublicSynonym, PublicSynonymDifference>
	{
		public PublicSynonymActionGenerator() : base(PublicSynonymScripter.ScriptObject, false)
		{ }

        #region DatabaseObjectActionGenerator Implementations

		/// <summary>
		/// Add actions required to drop a supplied list of difference objects.
		/// </summary>
		/// <param name="differences">List of PublicSynonymDifferences</param>
		/// <param name="state">The <see cref="ActionState"/></param>
		protected override void AddDropActions(IEnumerable<PublicSynonymDifference> differences, ActionState state)
		{
			foreach (var difference in differences)
			{
				// The warning is recorded for every synonym dropped, before its drop action is
				// added.
				state.Warnings.Add(WarningType.DropPublicSynonym, difference);
				state.AddAction(difference, new DropPublicSynonymAction(difference, state.ScriptInfo));
				state.ObjectProcessed();
			}
		}

        /// <summary>
        /// Add the relevant actions to Alter Public Synonyms
        /// </summary>
        /// <param name="differences">IEnumerable of types <see cref="PublicSynonymDifference"/></param>
        /// <param name="state">The <see cref="ActionState"/></param>
        protected override void AddModifyActions(IEnumerable<PublicSynonymDifference> differences, ActionState state)
        {
            foreach (var difference in differences)
            {
                // Both conditions must hold. For example, an editionable difference on a target
                // below 12c still uses the alter script, and so does a 12c target with no
                // editionable difference.
                if (difference.EditionableDifferent && state.ScriptInfo.TargetDatabaseVersion >= ZalriLio.Oracle.Common.DatabaseVersion.TwelveC)
                {
                    state.AddAction(difference, new ModifyObjectAction<IPublicSynonym, PublicSynonymDifference>(
                        difference, state.ScriptInfo, PublicSynonymDifferenceScripter.ScriptDropAndRecreateObject, ActionType.ModifySynonym, false));
                }
                else
                {
                    state.AddAction(difference, new ModifyObjectAction<IPublicSynonym, PublicSynonymDifference>(
                        difference, state.ScriptInfo, PublicSynonymDifferenceScripter.ScriptAlterObject, ActionType.ModifySynonym, false));
                }
            }
        }
        #endregion
	}
}
