/*
 * Runs a two-page wizard in which the user names and schemas a new stored procedure built from an
 * EncapsulateStoredProcedureResult, reorders its parameters and previews the generated procedure,
 * then chooses whether the source script is rewritten to call it. The Refactoring setter fills the
 * _arguments row list and binds the parameter grid. Name and owner edits push the name and schema
 * into the result and rebuild the first-page preview through SetCodeText. The move buttons swap
 * the argument in the result and in _arguments at the same indexes. Leaving the first page renders
 * the second-page preview through SetSourceRewriteText. InitializingForm and _validNameSupplied
 * hold back preview generation until the first page has loaded with a non-empty name and owner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ActiproSoftware.Wizard;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Engine.Refactor;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP
{
    public partial class EncapsulateSpWizard : WizardDialogForm
    {
        public EncapsulateSpWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backing field for Refactoring. SetCodeText and SetSourceRewriteText return early while
        /// it is null.
        /// </summary>
        private EncapsulateStoredProcedureResult _encapsulator;

        internal EncapsulateStoredProcedureResult Refactoring
        {
            get => _encapsulator;
            // Builds one Argument per entry of ProcedureArguments, in the same order, so grid row
            // i and argument i in the result refer to the same parameter. Assigning null leaves
            // the grid untouched.
            set
            {
                _encapsulator = value;
                if (_encapsulator != null)
                {
                    // Pairs each argument with its data-type lookup so the null test and the
                    // string conversion below reuse a single call.
                    var converted =
                        from argument in _encapsulator.ProcedureArguments
                        select new {argument, e = _encapsulator.GetDataTypeForVariable(argument)};
                    var arguments =
                        from a in converted
                        select new Argument
                        {
                            // A null data type shows as an empty cell. Arguments the result
                            // reports as output are labelled "input/output" and all others
                            // "input".
                            ArgName = a.argument,
                            DataType = a.e == null ? string.Empty : _encapsulator.DataTypeToString(a.e),
                            InOut = _encapsulator.ArgumentIsOutput(a.argument) ? "input/output" : "input",
                            Warning = _encapsulator.ProblemWithVariable(a.argument)
                        };
                    // The row order of _arguments must keep matching the result's argument order,
                    // because the move handlers swap both by the same index.
                    _arguments.AddRange(arguments);
                    argumentBindingSource.EndEdit();
                    dataGridView1.DataSource = _arguments;
                    // Clearing the current cell leaves no row highlighted when the grid first
                    // appears.
                    dataGridView1.CurrentCell = null;
                    dataGridView1.Invalidate();
                }
            }
        }

        /// <summary>
        /// Row model for the parameter grid. The designer's columns bind to ArgName, DataType and
        /// InOut by property name, while Warning is turned into an icon in
        /// dataGridView1_CellFormatting.
        /// </summary>
        public class Argument
        {
            string _name = string.Empty, _inOut = "input", _type = string.Empty;
            ProcedureParameterProblem _warning;

            public string ArgName
            {
                get => _name;
                set => _name = value;
            }

            public string InOut
            {
                get => _inOut;
                set => _inOut = value;
            }

            public string DataType
            {
                get => _type;
                set => _type = value;
            }

            public ProcedureParameterProblem Warning
            {
                get => _warning;
                set => _warning = value;
            }
        }

        /// <summary>
        /// Character count above which a preview is shown as plain text instead of highlighted RTF.
        /// </summary>
        private const int _maxColorizedTextLen = 100000;

        /// <summary>
        /// Regenerates the first-page preview of the new procedure. For example, a 150000-character
        /// script goes in as plain text, while a 2000-character one is converted to RTF by
        /// SqlHighlighter. A null script clears the box.
        /// </summary>
        internal void SetCodeText()
        {
            if (_encapsulator == null || InitializingForm || !_validNameSupplied)
                return;

            var stringSql = _encapsulator.GetNewProcedureText();
            if (stringSql == null)
            {
                rtbStoredProcCode.Text = string.Empty;
                return;
            }

            try
            {
                //Skip syntax highlighting for very long queries for performance reasons.
                if (stringSql.Length > _maxColorizedTextLen)
                    rtbStoredProcCode.Text = stringSql;
                else
                    rtbStoredProcCode.Rtf = SqlHighlighter.RtfStringFromSql(stringSql, rtbStoredProcCode.ForeColor);
            }
            catch (antlr.ANTLRException)
            {
                // When the highlighter cannot parse the SQL, the script is still shown, only
                // without highlighting.
                rtbStoredProcCode.Text = stringSql;
            }
        }

        /// <summary>
        /// Fills the second-page preview. With rbDoModify checked it shows the rewritten source,
        /// highlighted only up to the length limit. Otherwise it shows the original text,
        /// highlighted whatever its length. In both cases the caret moves to SelectionStart and
        /// scrolls into view.
        /// </summary>
        internal void SetSourceRewriteText()
        {
            if (_encapsulator == null)
                return;

            // Layout stays suspended while the content is swapped and is resumed at the end.
            rtbOriginalRewrittenCodeText.SuspendLayout();

            if (rbDoModify.Checked)
            {
                var modifiedText = _encapsulator.GetNewSourceText();
                if (modifiedText.Length <= _maxColorizedTextLen)
                {
                    try
                    {
                        rtbOriginalRewrittenCodeText.Rtf = SqlHighlighter.RtfStringFromSql(modifiedText, rtbOriginalRewrittenCodeText.ForeColor);
                    }
                    catch (antlr.ANTLRException)
                    {
                        rtbOriginalRewrittenCodeText.Text = modifiedText;
                    }
                }
                else
                {
                    rtbOriginalRewrittenCodeText.Text = modifiedText;
                }
                // A zero-length selection places the caret at the start of the rewritten region
                // without highlighting any text.
                rtbOriginalRewrittenCodeText.Select(_encapsulator.SelectionStart, 0);
                rtbOriginalRewrittenCodeText.ScrollToCaret();
            }
            else
            {
                try
                {
                    rtbOriginalRewrittenCodeText.Rtf = SqlHighlighter.RtfStringFromSql(_encapsulator.OriginalText, rtbOriginalRewrittenCodeText.ForeColor);
                }
                catch (antlr.ANTLRException)
                {
                    rtbOriginalRewrittenCodeText.Text = _encapsulator.OriginalText;
                }
                rtbOriginalRewrittenCodeText.Select(_encapsulator.SelectionStart, 0);
                rtbOriginalRewrittenCodeText.ScrollToCaret();
			}
            rtbOriginalRewrittenCodeText.ResumeLayout();
        }

        /// <summary>
        /// Acts only when moving on from the first page. It disables Finish and renders the
        /// second-page preview so that page is current when it appears.
        /// </summary>
        private void Wizard_NextButtonClick(object sender, WizardPageCancelEventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    if (Wizard.SelectedIndex != 0)
                        return;
                    Wizard.FinishButtonEnabled = false;
                    SetSourceRewriteText();
                }
            );
        }

        /// <summary>
        /// Name and owner must both be non-empty for Next to be enabled. They are written to the
        /// result even when empty, so _validNameSupplied, not the result, decides whether
        /// SetCodeText builds a preview.
        /// </summary>
        private void ValidateControlsStep1()
        {
            _validNameSupplied = tbName.Text.Length > 0 && tbOwner.Text.Length > 0;
            Wizard.NextButtonEnabled = _validNameSupplied;

            _encapsulator.NewProcedureName = tbName.Text;
            _encapsulator.NewProcedureSchema = tbOwner.Text;
        }

        private void tbOwner_TextChanged(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    // Validation runs first because SetCodeText reads the flag it sets.
                    ValidateControlsStep1();
                    SetCodeText();
                }
            );
		}

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    ValidateControlsStep1();
                    SetCodeText();
				}
            );
        }

        /// <summary>
        /// Selecting all of the name text lets typing replace the default name. The validation call
        /// sets the Next state and copies the current name and owner into the result.
        /// </summary>
        internal void SetFocus()
        {
            tbName.SelectAll();
            tbName.Select();
            ValidateControlsStep1();
	        dataGridView1.CurrentCell = null;
	        dataGridView1.Invalidate();
		}

        private void BHelpButtonClick(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    HelpUtils.ShowHelpTopicByContextId(HelpContextId.EncapsulateAsStoredProcedure);
                }
            );
        }

        /// <summary>
        /// True when the user chose to replace the source with a reference to the new procedure.
        /// </summary>
        public bool RewriteSourceCodeText => rbDoModify.Checked;

        private readonly List<Argument> _arguments = new List<Argument>();
        /// <summary>
        /// A 1×1 bitmap shown in the warning column for arguments with no problem, so the cell
        /// shows no visible icon.
        /// </summary>
        private static readonly Bitmap _blankCellImage = new Bitmap(1, 1);
        /// <summary>
        /// Set by ValidateControlsStep1 and read by SetCodeText.
        /// </summary>
        private bool _validNameSupplied;

        /// <summary>
        /// Starts true, so SetCodeText does nothing until wizardPage1_Load clears it.
        /// </summary>
        internal bool InitializingForm { get; set; } = true;

        /// <summary>
        /// F1 opens help. Ctrl+Up and Ctrl+Down move the selected argument while the grid or a move
        /// button has focus. handled stays null if the lambda does not finish; the key then counts
        /// as handled. Only false passes the key on to the base form.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            bool? handled = null;

            ErrorReporterWithUI.Do(
                () =>
                {
                    if (keyData == Keys.F1)
                    {
                        HelpUtils.ShowHelpTopicByContextId(HelpContextId.EncapsulateAsStoredProcedure);
                        handled = true;
                        return;
                    }
                    if (dataGridView1.Focused || bMoveArgumentUp.Focused || bMoveArgumentDown.Focused)
                    {
                        if (keyData == (Keys.Control | Keys.Up))
                        {
                            bMoveArgumentUp_Click(bMoveArgumentUp, new EventArgs());
                            handled = true;
                            return;
                        }
                        if (keyData == (Keys.Control | Keys.Down))
                        {
                            bMoveArgumentDown_Click(bMoveArgumentDown, new EventArgs());
                            handled = true;
                            return;
                        }
                    }
                    handled = false;
                }
            );

            if (handled == false)
                return base.ProcessCmdKey(ref m, keyData);
            return handled ?? true;
        }

        /// <summary>
        /// Enables Up unless the first row is selected and Down unless the last row is. For
        /// example, with three rows and index 2 selected, Up is on and Down is off. If the focused
        /// button is about to be disabled, focus first moves to the other button.
        /// </summary>
        private void SetArgumentMoveButtonEnabledness()
        {
            if (dataGridView1.SelectedRows.Count == 0)
            {
                bMoveArgumentDown.Enabled = false;
                bMoveArgumentUp.Enabled = false;
                return;
            }
            var thisRowIndex = dataGridView1.SelectedRows[0].Index;
            if (thisRowIndex != 0)
            {
                bMoveArgumentUp.Enabled = true;
            }
            if (thisRowIndex != dataGridView1.Rows.Count - 1)
            {
                bMoveArgumentDown.Enabled = true;
            }
            if (thisRowIndex == 0)
            {
                if (bMoveArgumentUp.Focused)
                    bMoveArgumentDown.Select();
                bMoveArgumentUp.Enabled = false;
            }
            if (thisRowIndex == dataGridView1.Rows.Count - 1)
            {
                if (bMoveArgumentDown.Focused)
                    bMoveArgumentUp.Select();
                bMoveArgumentDown.Enabled = false;
            }
            // Clears the grid highlight when focus is no longer on the grid or the move buttons.
            dataGridView1_Leave(this, new EventArgs());
        }

        /// <summary>
        /// For example, with index 2 selected, positions 2 and 1 are swapped in the result and in
        /// _arguments, and row 1 becomes selected. The preview is then rebuilt with the new
        /// parameter order.
        /// </summary>
        private void bMoveArgumentUp_Click(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    if (dataGridView1.SelectedRows.Count == 0)
                    {
                        return;
                    }
                    var currIdx = dataGridView1.SelectedRows[0].Index;
                    if (currIdx == 0)
                    {
                        return;
                    }
                    _encapsulator.SwapArgument(currIdx, currIdx - 1);
                    var arg = _arguments[currIdx - 1];
                    _arguments[currIdx - 1] = _arguments[currIdx];
                    _arguments[currIdx] = arg;
                    dataGridView1.Rows[currIdx].Selected = false;
                    dataGridView1.Rows[currIdx - 1].Selected = true;
                    // The grid is bound to a plain List, which raises no change notifications, so
                    // a repaint is needed to show the swapped rows.
                    dataGridView1.Invalidate();
                    SetCodeText();
                }
            );
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(SetArgumentMoveButtonEnabledness);
        }

        /// <summary>
        /// Hooks focus events so the grid highlight clears when focus moves elsewhere.
        /// InitializingForm must be cleared before SetCodeText; otherwise the first preview would
        /// not be built.
        /// </summary>
        private void wizardPage1_Load(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    bMoveArgumentUp.LostFocus += dataGridView1_Leave;
                    bMoveArgumentDown.LostFocus += dataGridView1_Leave;
                    dataGridView1.LostFocus += dataGridView1_Leave;
                    rtbStoredProcCode.GotFocus += dataGridView1_Leave;
                    tbName.GotFocus += dataGridView1_Leave;
                    SetFocus();
                    InitializingForm = false;
                    SetCodeText();
                }
            );
		}

        /// <summary>
        /// Mirrors bMoveArgumentUp_Click one row downward. Selections at or beyond the last index
        /// are ignored.
        /// </summary>
        private void bMoveArgumentDown_Click(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    if (dataGridView1.SelectedRows.Count == 0)
                    {
                        return;
                    }
                    var maxIdx = dataGridView1.Rows.Count - 1;
                    var currIdx = dataGridView1.SelectedRows[0].Index;
                    if (currIdx >= maxIdx)
                    {
                        return;
                    }
                    _encapsulator.SwapArgument(currIdx, currIdx + 1);
                    var arg = _arguments[currIdx + 1];
                    _arguments[currIdx + 1] = _arguments[currIdx];
                    _arguments[currIdx] = arg;
                    dataGridView1.Rows[currIdx].Selected = false;
                    dataGridView1.Rows[currIdx + 1].Selected = true;
                    dataGridView1.Invalidate();
                    SetCodeText();
                }
            );
        }

        /// <summary>
        /// Sets a tooltip on every cell of a row: the argument name when there is no problem, a
        /// message for each known warning, and the existing tooltip otherwise. Only in the warning
        /// column is the value replaced by an icon: high for undeclared or table variables, medium
        /// for inconsistent scope, and the blank bitmap for none.
        /// </summary>
        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    var arg = dataGridView1.Rows[e.RowIndex].DataBoundItem as Argument;
                    if (arg == null) return;
                    var toolTip = arg.Warning == ProcedureParameterProblem.None
                        ? arg.ArgName
                        : arg.Warning == ProcedureParameterProblem.UndeclaredVariable 
                            ? "This variable has not been declared." 
                            : arg.Warning == ProcedureParameterProblem.TableVariable 
                                ? "This is a table variable, therefore it cannot be used in stored procedure parameters." 
                                : arg.Warning == ProcedureParameterProblem.InconsistentScope 
                                    ? "This variable has been declared after its first use." 
                                    : dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText;
                    dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = toolTip;
                    if (dataGridView1.Columns[e.ColumnIndex].Name != "warningDataGridViewTextBoxColumn")
                        return;
                    e.Value = arg.Warning == ProcedureParameterProblem.None
                        ? _blankCellImage
                        : arg.Warning == ProcedureParameterProblem.UndeclaredVariable
                            ? WarningIcons.High
                            : arg.Warning == ProcedureParameterProblem.TableVariable
                                ? WarningIcons.High
                                : arg.Warning == ProcedureParameterProblem.InconsistentScope
                                    ? WarningIcons.Medium
                                    : e.Value;
                    e.FormattingApplied = true;
                }
            );
        }

        /// <summary>
        /// Redraws the second-page preview when this option changes.
        /// </summary>
        private void rbDoNotModify_CheckedChanged(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(SetSourceRewriteText);
        }

        /// <summary>
        /// When called with a Label as sender, the option is checked before the preview is redrawn.
        /// </summary>
        private void rbDoModify_CheckedChanged(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    if (sender is Label)
                        rbDoModify.Checked = true;
                    SetSourceRewriteText();
                }
            );
        }

        /// <summary>
        /// Clears the current cell only when focus is outside the grid and both move buttons.
        /// Moving between the grid and the buttons therefore keeps the selected row visible.
        /// </summary>
        private void dataGridView1_Leave(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(
                () =>
                {
                    if (dataGridView1.Focused || bMoveArgumentUp.Focused || bMoveArgumentDown.Focused)
                        return;
                    dataGridView1.CurrentCell = null;
                    dataGridView1.Invalidate();
                }
            );
        }

        /// <summary>
        /// On form load, puts focus in the name box and sets the initial Next state.
        /// </summary>
        private void EncapsulateSPWizard_Load(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(SetFocus);
        }
    }
}
