using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    // 087 declares a LineDivider in the global namespace, which would hide this one.
    using LineDivider = ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider;

    public partial class AutoCompletePage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            lineDivider4 = new LineDivider();
            tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            insertColumnListForIntoClause = new System.Windows.Forms.CheckBox();
            lineDivider1 = new LineDivider();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            autoGenerateAlterProcStatement = new System.Windows.Forms.CheckBox();
            interactiveHelpAnchor1 = new InteractiveHelpAnchor();
            lineDivider2 = new LineDivider();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            insertParameter = new System.Windows.Forms.CheckBox();
            InsertParametersPanel = new System.Windows.Forms.TableLayoutPanel();
            declareVariablesForOutputParameters = new System.Windows.Forms.CheckBox();
            addDefaultValuesForParameters = new System.Windows.Forms.CheckBox();
            insertTypeHintsForParameters = new System.Windows.Forms.CheckBox();
            lineDivider3 = new LineDivider();
            tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            generateFullInsertStatement = new System.Windows.Forms.CheckBox();
            _includeValuesClausePanel = new System.Windows.Forms.TableLayoutPanel();
            includeValuesClauseForInsert = new System.Windows.Forms.CheckBox();
            InsertInsertPanel = new System.Windows.Forms.TableLayoutPanel();
            addDefaultValuesForInsert = new System.Windows.Forms.CheckBox();
            includeTypeHints = new System.Windows.Forms.CheckBox();
            showColumnNameHints = new System.Windows.Forms.CheckBox();
            label1 = new System.Windows.Forms.Label();
            tableLayoutPanel1.SuspendLayout();
            lineDivider4.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            lineDivider1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            lineDivider2.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            InsertParametersPanel.SuspendLayout();
            lineDivider3.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            _includeValuesClausePanel.SuspendLayout();
            InsertInsertPanel.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lineDivider4, 0, 4);
            tableLayoutPanel1.Controls.Add(lineDivider1, 0, 1);
            tableLayoutPanel1.Controls.Add(lineDivider2, 0, 3);
            tableLayoutPanel1.Controls.Add(lineDivider3, 0, 2);
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(687, 471);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lineDivider4
            // 
            lineDivider4.AutoSize = true;
            lineDivider4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            lineDivider4.Controls.Add(tableLayoutPanel5);
            lineDivider4.Dock = System.Windows.Forms.DockStyle.Top;
            lineDivider4.HelpFileName = null;
            lineDivider4.LineColor = System.Drawing.SystemColors.ControlDark;
            lineDivider4.LineText = "OUTPUT clauses";
            lineDivider4.Location = new System.Drawing.Point(0, 418);
            lineDivider4.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            lineDivider4.Name = "lineDivider4";
            lineDivider4.Padding = new System.Windows.Forms.Padding(14, 6, 0, 6);
            lineDivider4.PostImage = null;
            lineDivider4.Size = new System.Drawing.Size(687, 53);
            lineDivider4.TabIndex = 4;
            lineDivider4.TabStop = false;
            lineDivider4.Text = "OUTPUT clauses";
            lineDivider4.TextColor = System.Drawing.Color.Black;
            lineDivider4.Vertical = false;
            // 
            // tableLayoutPanel5
            // 
            tableLayoutPanel5.AutoSize = true;
            tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel5.ColumnCount = 2;
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel5.Controls.Add(insertColumnListForIntoClause, 0, 0);
            tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel5.Location = new System.Drawing.Point(14, 22);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.RowCount = 1;
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel5.Size = new System.Drawing.Size(673, 25);
            tableLayoutPanel5.TabIndex = 0;
            // 
            // insertColumnListForIntoClause
            // 
            insertColumnListForIntoClause.Anchor = System.Windows.Forms.AnchorStyles.Left;
            insertColumnListForIntoClause.AutoSize = true;
            insertColumnListForIntoClause.Location = new System.Drawing.Point(3, 3);
            insertColumnListForIntoClause.Name = "insertColumnListForIntoClause";
            insertColumnListForIntoClause.Size = new System.Drawing.Size(200, 19);
            insertColumnListForIntoClause.TabIndex = 0;
            insertColumnListForIntoClause.Tag = ("Engine.InsertOutputColumnList");
            insertColumnListForIntoClause.Text = "Insert &column list for INTO clause";
            insertColumnListForIntoClause.UseVisualStyleBackColor = true;
            // 
            // lineDivider1
            // 
            lineDivider1.AutoSize = true;
            lineDivider1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            lineDivider1.Controls.Add(tableLayoutPanel2);
            lineDivider1.Dock = System.Windows.Forms.DockStyle.Top;
            lineDivider1.HelpFileName = null;
            lineDivider1.LineColor = System.Drawing.SystemColors.ControlDark;
            lineDivider1.LineText = "ALTER statements";
            lineDivider1.Location = new System.Drawing.Point(0, 33);
            lineDivider1.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            lineDivider1.Name = "lineDivider1";
            lineDivider1.Padding = new System.Windows.Forms.Padding(14, 6, 0, 6);
            lineDivider1.PostImage = null;
            lineDivider1.Size = new System.Drawing.Size(687, 53);
            lineDivider1.TabIndex = 0;
            lineDivider1.TabStop = false;
            lineDivider1.Text = "ALTER statements";
            lineDivider1.TextColor = System.Drawing.Color.Black;
            lineDivider1.Vertical = false;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(autoGenerateAlterProcStatement, 0, 0);
            tableLayoutPanel2.Controls.Add(interactiveHelpAnchor1, 1, 0);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel2.Location = new System.Drawing.Point(14, 22);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel2.Size = new System.Drawing.Size(673, 25);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // autoGenerateAlterProcStatement
            // 
            autoGenerateAlterProcStatement.Anchor = System.Windows.Forms.AnchorStyles.Left;
            autoGenerateAlterProcStatement.AutoSize = true;
            autoGenerateAlterProcStatement.Location = new System.Drawing.Point(3, 3);
            autoGenerateAlterProcStatement.Name = "autoGenerateAlterProcStatement";
            autoGenerateAlterProcStatement.Size = new System.Drawing.Size(166, 19);
            autoGenerateAlterProcStatement.TabIndex = 0;
            autoGenerateAlterProcStatement.Tag = ("Engine.AutoGenerateAlterProcStatement");
            autoGenerateAlterProcStatement.Text = "Insert full &ALTER statement";
            autoGenerateAlterProcStatement.UseVisualStyleBackColor = true;
            // 
            // interactiveHelpAnchor1
            // 
            interactiveHelpAnchor1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            interactiveHelpAnchor1.Cursor = System.Windows.Forms.Cursors.Hand;
            interactiveHelpAnchor1.FileName = "SPT_IH_Insert_Full_ALTER_Statement";
            interactiveHelpAnchor1.HelpFormSize = new System.Drawing.Size(0, 0);
            interactiveHelpAnchor1.Location = new System.Drawing.Point(172, 3);
            interactiveHelpAnchor1.Margin = new System.Windows.Forms.Padding(0);
            interactiveHelpAnchor1.MaximumSize = new System.Drawing.Size(19, 18);
            interactiveHelpAnchor1.MinimumSize = new System.Drawing.Size(19, 18);
            interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
            interactiveHelpAnchor1.Padding = new System.Windows.Forms.Padding(8, 3, 3, 3);
            interactiveHelpAnchor1.ResourceName = "SPT_IH_Insert_Full_ALTER_Statement";
            interactiveHelpAnchor1.Size = new System.Drawing.Size(19, 18);
            interactiveHelpAnchor1.TabIndex = 1;
            // 
            // lineDivider2
            // 
            lineDivider2.AutoSize = true;
            lineDivider2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            lineDivider2.Controls.Add(tableLayoutPanel3);
            lineDivider2.Dock = System.Windows.Forms.DockStyle.Top;
            lineDivider2.HelpFileName = null;
            lineDivider2.LineColor = System.Drawing.SystemColors.ControlDark;
            lineDivider2.LineText = "EXEC statements";
            lineDivider2.Location = new System.Drawing.Point(0, 278);
            lineDivider2.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            lineDivider2.Name = "lineDivider2";
            lineDivider2.Padding = new System.Windows.Forms.Padding(14, 6, 0, 6);
            lineDivider2.PostImage = null;
            lineDivider2.Size = new System.Drawing.Size(687, 128);
            lineDivider2.TabIndex = 1;
            lineDivider2.TabStop = false;
            lineDivider2.Text = "EXEC statements";
            lineDivider2.TextColor = System.Drawing.Color.Black;
            lineDivider2.Vertical = false;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel3.Controls.Add(insertParameter, 0, 0);
            tableLayoutPanel3.Controls.Add(InsertParametersPanel, 0, 1);
            tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel3.Location = new System.Drawing.Point(14, 22);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 2;
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            tableLayoutPanel3.Size = new System.Drawing.Size(673, 100);
            tableLayoutPanel3.TabIndex = 0;
            // 
            // insertParameter
            // 
            insertParameter.AutoSize = true;
            insertParameter.Location = new System.Drawing.Point(3, 3);
            insertParameter.Name = "insertParameter";
            insertParameter.Size = new System.Drawing.Size(309, 19);
            insertParameter.TabIndex = 1;
            insertParameter.Tag = ("Engine.InsertInvocationSignatureForFunctionsAndSPs");
            insertParameter.Text = "Insert &parameters for functions and stored procedures";
            insertParameter.UseVisualStyleBackColor = true;
            insertParameter.CheckedChanged += InsertParameterCheckBox_CheckedChanged;
            // 
            // InsertParametersPanel
            // 
            InsertParametersPanel.AutoSize = true;
            InsertParametersPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            InsertParametersPanel.ColumnCount = 1;
            InsertParametersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            InsertParametersPanel.Controls.Add(declareVariablesForOutputParameters, 0, 0);
            InsertParametersPanel.Controls.Add(addDefaultValuesForParameters, 0, 1);
            InsertParametersPanel.Controls.Add(insertTypeHintsForParameters, 0, 2);
            InsertParametersPanel.Location = new System.Drawing.Point(19, 25);
            InsertParametersPanel.Margin = new System.Windows.Forms.Padding(19, 0, 0, 0);
            InsertParametersPanel.Name = "InsertParametersPanel";
            InsertParametersPanel.RowCount = 3;
            InsertParametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            InsertParametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            InsertParametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            InsertParametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            InsertParametersPanel.Size = new System.Drawing.Size(296, 75);
            InsertParametersPanel.TabIndex = 3;
            // 
            // declareVariablesForOutputParameters
            // 
            declareVariablesForOutputParameters.AutoSize = true;
            declareVariablesForOutputParameters.Location = new System.Drawing.Point(3, 3);
            declareVariablesForOutputParameters.Name = "declareVariablesForOutputParameters";
            declareVariablesForOutputParameters.Size = new System.Drawing.Size(290, 19);
            declareVariablesForOutputParameters.TabIndex = 0;
            declareVariablesForOutputParameters.Tag = ("Engine.DeclareVariablesForOutputParameters");
            declareVariablesForOutputParameters.Text = "Insert DECLARE statement for &OUTPUT parameters";
            declareVariablesForOutputParameters.UseVisualStyleBackColor = true;
            // 
            // addDefaultValuesForParameters
            // 
            addDefaultValuesForParameters.AutoSize = true;
            addDefaultValuesForParameters.Location = new System.Drawing.Point(3, 28);
            addDefaultValuesForParameters.Name = "addDefaultValuesForParameters";
            addDefaultValuesForParameters.Size = new System.Drawing.Size(229, 19);
            addDefaultValuesForParameters.TabIndex = 1;
            addDefaultValuesForParameters.Tag = ("Engine.AddDefaultValuesForParameters");
            addDefaultValuesForParameters.Text = "Insert de&fault value for each parameter";
            addDefaultValuesForParameters.UseVisualStyleBackColor = true;
            // 
            // insertTypeHintsForParameters
            // 
            insertTypeHintsForParameters.AutoSize = true;
            insertTypeHintsForParameters.Location = new System.Drawing.Point(3, 53);
            insertTypeHintsForParameters.Name = "insertTypeHintsForParameters";
            insertTypeHintsForParameters.Size = new System.Drawing.Size(169, 19);
            insertTypeHintsForParameters.TabIndex = 2;
            insertTypeHintsForParameters.Tag = ("Engine.InsertTypeHintsForParameters");
            insertTypeHintsForParameters.Text = "Show para&meter data types";
            insertTypeHintsForParameters.UseVisualStyleBackColor = true;
            // 
            // lineDivider3
            // 
            lineDivider3.AutoSize = true;
            lineDivider3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            lineDivider3.Controls.Add(tableLayoutPanel4);
            lineDivider3.Dock = System.Windows.Forms.DockStyle.Top;
            lineDivider3.HelpFileName = null;
            lineDivider3.LineColor = System.Drawing.SystemColors.ControlDark;
            lineDivider3.LineText = "INSERT statements";
            lineDivider3.Location = new System.Drawing.Point(0, 98);
            lineDivider3.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            lineDivider3.Name = "lineDivider3";
            lineDivider3.Padding = new System.Windows.Forms.Padding(14, 6, 0, 6);
            lineDivider3.PostImage = null;
            lineDivider3.Size = new System.Drawing.Size(687, 168);
            lineDivider3.TabIndex = 2;
            lineDivider3.TabStop = false;
            lineDivider3.Text = "INSERT statements";
            lineDivider3.TextColor = System.Drawing.Color.Black;
            lineDivider3.Vertical = false;
            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.AutoSize = true;
            tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel4.ColumnCount = 1;
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel4.Controls.Add(generateFullInsertStatement, 0, 0);
            tableLayoutPanel4.Controls.Add(_includeValuesClausePanel, 0, 1);
            tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel4.Location = new System.Drawing.Point(14, 22);
            tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 2;
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            tableLayoutPanel4.Size = new System.Drawing.Size(673, 140);
            tableLayoutPanel4.TabIndex = 0;
            // 
            // generateFullInsertStatement
            // 
            generateFullInsertStatement.AutoSize = true;
            generateFullInsertStatement.Location = new System.Drawing.Point(3, 3);
            generateFullInsertStatement.Name = "generateFullInsertStatement";
            generateFullInsertStatement.Size = new System.Drawing.Size(170, 19);
            generateFullInsertStatement.TabIndex = 2;
            generateFullInsertStatement.Tag = ("Engine.GenerateFullInsertStatement");
            generateFullInsertStatement.Text = "Insert full &INSERT statement";
            generateFullInsertStatement.UseVisualStyleBackColor = true;
            generateFullInsertStatement.CheckedChanged += InsertInsertCheckBox_CheckedChanged;
            // 
            // _includeValuesClausePanel
            // 
            _includeValuesClausePanel.ColumnCount = 1;
            _includeValuesClausePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _includeValuesClausePanel.Controls.Add(includeValuesClauseForInsert, 0, 0);
            _includeValuesClausePanel.Controls.Add(InsertInsertPanel, 0, 1);
            _includeValuesClausePanel.Location = new System.Drawing.Point(19, 25);
            _includeValuesClausePanel.Margin = new System.Windows.Forms.Padding(19, 0, 0, 0);
            _includeValuesClausePanel.Name = "_includeValuesClausePanel";
            _includeValuesClausePanel.RowCount = 2;
            _includeValuesClausePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            _includeValuesClausePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            _includeValuesClausePanel.Size = new System.Drawing.Size(233, 115);
            _includeValuesClausePanel.TabIndex = 5;
            // 
            // includeValuesClauseForInsert
            // 
            includeValuesClauseForInsert.AutoSize = true;
            includeValuesClauseForInsert.Location = new System.Drawing.Point(3, 3);
            includeValuesClauseForInsert.Name = "includeValuesClauseForInsert";
            includeValuesClauseForInsert.Size = new System.Drawing.Size(144, 19);
            includeValuesClauseForInsert.TabIndex = 5;
            includeValuesClauseForInsert.Tag = ("Engine.IncludeValuesClauseForInsert");
            includeValuesClauseForInsert.Text = "Include VAL&UES clause";
            includeValuesClauseForInsert.UseVisualStyleBackColor = true;
            includeValuesClauseForInsert.CheckedChanged += _insertValuesClauseCheckBox_CheckedChanged;
            // 
            // InsertInsertPanel
            // 
            InsertInsertPanel.AutoSize = true;
            InsertInsertPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            InsertInsertPanel.ColumnCount = 1;
            InsertInsertPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            InsertInsertPanel.Controls.Add(addDefaultValuesForInsert, 0, 2);
            InsertInsertPanel.Controls.Add(includeTypeHints, 0, 1);
            InsertInsertPanel.Controls.Add(showColumnNameHints, 0, 0);
            InsertInsertPanel.Location = new System.Drawing.Point(19, 25);
            InsertInsertPanel.Margin = new System.Windows.Forms.Padding(19, 0, 0, 0);
            InsertInsertPanel.Name = "InsertInsertPanel";
            InsertInsertPanel.RowCount = 3;
            InsertInsertPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            InsertInsertPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            InsertInsertPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            InsertInsertPanel.Size = new System.Drawing.Size(214, 75);
            InsertInsertPanel.TabIndex = 4;
            // 
            // addDefaultValuesForInsert
            // 
            addDefaultValuesForInsert.AutoSize = true;
            addDefaultValuesForInsert.Location = new System.Drawing.Point(3, 53);
            addDefaultValuesForInsert.Name = "addDefaultValuesForInsert";
            addDefaultValuesForInsert.Size = new System.Drawing.Size(208, 19);
            addDefaultValuesForInsert.TabIndex = 0;
            addDefaultValuesForInsert.Tag = ("Engine.AddDefaultValuesForInsert");
            addDefaultValuesForInsert.Text = "Insert default &value for each column";
            addDefaultValuesForInsert.UseVisualStyleBackColor = true;
            // 
            // includeTypeHints
            // 
            includeTypeHints.AutoSize = true;
            includeTypeHints.Location = new System.Drawing.Point(3, 28);
            includeTypeHints.Name = "includeTypeHints";
            includeTypeHints.Size = new System.Drawing.Size(156, 19);
            includeTypeHints.TabIndex = 1;
            includeTypeHints.Tag = ("Engine.IncludeTypeHintsForInsertedValues");
            includeTypeHints.Text = "Show column &data types";
            includeTypeHints.UseVisualStyleBackColor = true;
            // 
            // showColumnNameHints
            // 
            showColumnNameHints.AutoSize = true;
            showColumnNameHints.Location = new System.Drawing.Point(3, 3);
            showColumnNameHints.Name = "showColumnNameHints";
            showColumnNameHints.Size = new System.Drawing.Size(137, 19);
            showColumnNameHints.TabIndex = 2;
            showColumnNameHints.Tag = ("Engine.IncludeColumnNameHints");
            showColumnNameHints.Text = "Show column &names";
            showColumnNameHints.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(0, 3);
            label1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(388, 15);
            label1.TabIndex = 3;
            label1.Text = "SQL Prompt can automatically complete the syntax of some statements.";
            // 
            // AutoCompletePage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "AutoCompletePage";
            Size = new System.Drawing.Size(687, 538);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            lineDivider4.ResumeLayout(false);
            lineDivider4.PerformLayout();
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            lineDivider1.ResumeLayout(false);
            lineDivider1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            lineDivider2.ResumeLayout(false);
            lineDivider2.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            InsertParametersPanel.ResumeLayout(false);
            InsertParametersPanel.PerformLayout();
            lineDivider3.ResumeLayout(false);
            lineDivider3.PerformLayout();
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            _includeValuesClausePanel.ResumeLayout(false);
            _includeValuesClausePanel.PerformLayout();
            InsertInsertPanel.ResumeLayout(false);
            InsertInsertPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.CheckBox autoGenerateAlterProcStatement;
        private System.Windows.Forms.CheckBox insertParameter;
        private System.Windows.Forms.CheckBox generateFullInsertStatement;
        private System.Windows.Forms.TableLayoutPanel InsertParametersPanel;
        private System.Windows.Forms.CheckBox addDefaultValuesForParameters;
        private System.Windows.Forms.CheckBox insertTypeHintsForParameters;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.CheckBox insertColumnListForIntoClause;
        private System.Windows.Forms.TableLayoutPanel _includeValuesClausePanel;
        private System.Windows.Forms.CheckBox includeValuesClauseForInsert;
        private System.Windows.Forms.TableLayoutPanel InsertInsertPanel;
        private System.Windows.Forms.CheckBox addDefaultValuesForInsert;
        private System.Windows.Forms.CheckBox includeTypeHints;
        private System.Windows.Forms.CheckBox showColumnNameHints;
        private System.Windows.Forms.CheckBox declareVariablesForOutputParameters;
        private LineDivider lineDivider4;
        private InteractiveHelpAnchor interactiveHelpAnchor1;
        private LineDivider lineDivider2;
        private LineDivider lineDivider1;
        private LineDivider lineDivider3;
    }
}
