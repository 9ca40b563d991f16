/*
 * Shows the engine's statement-completion settings as check boxes, copies them between the boxes
 * and `_options.Engine`, and enables nested groups of boxes only while their parent box is ticked.
 * `PopulateUi` loads every box from the options. After that, any tick runs `UpdateOptionsFromUi`,
 * which writes all eleven boxes back. Three handlers wired in the designer recompute which panels
 * are enabled.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.Help;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
	public partial class AutoCompletePage : OptionsPageBase
	{
		public AutoCompletePage(AllOptions options) : base(options)
		{
			InitializeComponent();
		}

		public override string Title { get { return "Objects & statements"; } }
		public override HelpContextId HelpId => HelpContextId.OptionsObjectsAndStatements;

		/// <summary>
		/// Brings the panel enabled states in line with the boxes' current `Checked` values.
		/// </summary>
		protected override void InitialiseControls()
		{
			UpdatePanelsStatus();
		}

		protected override void PopulateUi()
		{
			var engineOptions = _options.Engine;

			// Detaching first stops each assignment below from running `UpdateOptionsFromUi`,
			// which would write a half-loaded set of boxes back into the options. Because `-=`
			// comes before `+=`, a repeated call still leaves one subscription per box.
			insertColumnListForIntoClause.CheckedChanged -= UpdateOptionsFromUi;
			autoGenerateAlterProcStatement.CheckedChanged -= UpdateOptionsFromUi;
			insertParameter.CheckedChanged -= UpdateOptionsFromUi;
			declareVariablesForOutputParameters.CheckedChanged -= UpdateOptionsFromUi;
			addDefaultValuesForParameters.CheckedChanged -= UpdateOptionsFromUi;
			insertTypeHintsForParameters.CheckedChanged -= UpdateOptionsFromUi;
			generateFullInsertStatement.CheckedChanged -= UpdateOptionsFromUi;
			includeValuesClauseForInsert.CheckedChanged -= UpdateOptionsFromUi;
			addDefaultValuesForInsert.CheckedChanged -= UpdateOptionsFromUi;
			includeTypeHints.CheckedChanged -= UpdateOptionsFromUi;
			showColumnNameHints.CheckedChanged -= UpdateOptionsFromUi;

			// The designer-wired panel handlers stay attached, so any value that changes here also
			// refreshes the enabled panels.
			insertColumnListForIntoClause.Checked = engineOptions.InsertOutputColumnList;
			autoGenerateAlterProcStatement.Checked = engineOptions.AutoGenerateAlterProcStatement;
			insertParameter.Checked = engineOptions.InsertInvocationSignatureForFunctionsAndSPs;
			declareVariablesForOutputParameters.Checked = engineOptions.DeclareVariablesForOutputParameters;
			addDefaultValuesForParameters.Checked = engineOptions.AddDefaultValuesForParameters;
			insertTypeHintsForParameters.Checked = engineOptions.InsertTypeHintsForParameters;
			generateFullInsertStatement.Checked = engineOptions.GenerateFullInsertStatement;
			includeValuesClauseForInsert.Checked = engineOptions.IncludeValuesClauseForInsert;
			addDefaultValuesForInsert.Checked = engineOptions.AddDefaultValuesForInsert;
			includeTypeHints.Checked = engineOptions.IncludeTypeHintsForInsertedValues;
			showColumnNameHints.Checked = engineOptions.IncludeColumnNameHints;

			insertColumnListForIntoClause.CheckedChanged += UpdateOptionsFromUi;
			autoGenerateAlterProcStatement.CheckedChanged += UpdateOptionsFromUi;
			insertParameter.CheckedChanged += UpdateOptionsFromUi;
			declareVariablesForOutputParameters.CheckedChanged += UpdateOptionsFromUi;
			addDefaultValuesForParameters.CheckedChanged += UpdateOptionsFromUi;
			insertTypeHintsForParameters.CheckedChanged += UpdateOptionsFromUi;
			generateFullInsertStatement.CheckedChanged += UpdateOptionsFromUi;
			includeValuesClauseForInsert.CheckedChanged += UpdateOptionsFromUi;
			addDefaultValuesForInsert.CheckedChanged += UpdateOptionsFromUi;
			includeTypeHints.CheckedChanged += UpdateOptionsFromUi;
			showColumnNameHints.CheckedChanged += UpdateOptionsFromUi;
		}

		/// <summary>
		/// Copies all eleven boxes, whichever one raised the event, so the options always mirror
		/// the whole page.
		/// </summary>
		private void UpdateOptionsFromUi(object sender, EventArgs e)
		{
			_options.Engine.InsertOutputColumnList = insertColumnListForIntoClause.Checked;
			_options.Engine.AutoGenerateAlterProcStatement = autoGenerateAlterProcStatement.Checked;
			_options.Engine.InsertInvocationSignatureForFunctionsAndSPs = insertParameter.Checked;
			_options.Engine.DeclareVariablesForOutputParameters = declareVariablesForOutputParameters.Checked;
			_options.Engine.AddDefaultValuesForParameters = addDefaultValuesForParameters.Checked;
			_options.Engine.InsertTypeHintsForParameters = insertTypeHintsForParameters.Checked;
			_options.Engine.GenerateFullInsertStatement = generateFullInsertStatement.Checked;
			_options.Engine.IncludeValuesClauseForInsert = includeValuesClauseForInsert.Checked;
			_options.Engine.AddDefaultValuesForInsert = addDefaultValuesForInsert.Checked;
			_options.Engine.IncludeTypeHintsForInsertedValues = includeTypeHints.Checked;
			_options.Engine.IncludeColumnNameHints = showColumnNameHints.Checked;
		}

		/// <summary>
		/// Disabling a panel greys out its boxes but keeps their `Checked` values, so those options
		/// stay as set. Example: full INSERT ticked and VALUES unticked leaves the VALUES box
		/// usable while the column-name, data-type and default-value boxes are disabled. Unticking
		/// full INSERT disables both panels.
		/// </summary>
		private void UpdatePanelsStatus()
		{
			InsertParametersPanel.Enabled = insertParameter.Checked;

			_includeValuesClausePanel.Enabled = generateFullInsertStatement.Checked;
			InsertInsertPanel.Enabled = generateFullInsertStatement.Checked && includeValuesClauseForInsert.Checked;
		}

		/// <summary>
		/// Fires when the parameters box changes, whether the user clicks it or `PopulateUi` sets
		/// it.
		/// </summary>
		private void InsertParameterCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePanelsStatus();
		}

		private void InsertInsertCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePanelsStatus();
		}

		/// <summary>
		/// Without this handler, the VALUES box would not toggle the nested column options.
		/// </summary>
		private void _insertValuesClauseCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePanelsStatus();
		}
	}
}
