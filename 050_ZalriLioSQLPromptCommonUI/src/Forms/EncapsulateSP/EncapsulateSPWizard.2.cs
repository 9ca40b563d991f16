/*
 * Runs a two-page wizard that builds a new stored procedure from source SQL. Page one collects the
 * owner, the name and the parameter order, and previews the procedure; page two chooses whether
 * the source script is rewritten and previews that script. Every edit is pushed into the
 * EncapsulateStoredProcedureResult held in _encapsulator, which produces both previews, while
 * _arguments mirrors its parameter order for the grid, so each move swaps both lists at the same
 * indices. Assigning Refactoring fills the grid; the page-one load then clears InitializingForm so
 * that SetCodeText may render, and pressing Next on page one fills the page-two preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Refactor;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;


namespace ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP
{
    public partial class EncapsulateSPWizard : ActiproSoftware.Wizard.WizardDialogForm
    {
        /// <summary>
        /// Code longer than this many characters is shown as plain text, skipping the RTF syntax
        /// highlighting.
        /// </summary>
        private const int MAX_COLORIZED_TEXT_LEN = 100000;
        /// <summary>
        /// Produces the procedure text, the rewritten source and the argument details; it is null
        /// until Refactoring is set, and every preview method returns early while it is null.
        /// </summary>
        private EncapsulateStoredProcedureResult _encapsulator;
        /// <summary>
        /// Set by ValidateControlsStep1; while false, SetCodeText leaves the procedure preview
        /// untouched.
        /// </summary>
        private bool _validNameSupplied;
        /// <summary>
        /// Grid rows in the same order as the encapsulator's arguments; the move handlers keep the
        /// two aligned by index.
        /// </summary>
        private readonly List<Argument> _arguments = new List<Argument>();
        private bool _initializingForm = true;
        /// <summary>
        /// A shared 1x1 bitmap shown in the warning column for arguments with no problem, in place
        /// of the image column's default placeholder.
        /// </summary>
        private static readonly Bitmap _blankCellImage = new Bitmap(1, 1);

        public EncapsulateSPWizard()
        {
            InitializeComponent();
        }

        internal EncapsulateStoredProcedureResult Refactoring 
        {
            get => _encapsulator;
            set
            {
                _encapsulator = value;
                if (_encapsulator == null) return;

                // Builds one grid row per procedure argument: DataType is empty when no type is
                // found, and InOut is "input/output" only when the encapsulator reports the
                // argument as output.
                var arguments = _encapsulator.ProcedureArguments
                         .Select(argument => new 
                         {
                             argument, 
                             e = _encapsulator.GetDataTypeForVariable(argument)
                         })
                         .Select(a => new Argument
                         {
                             ArgName = a.argument,
                             DataType = a.e != null ? _encapsulator.DataTypeToString(a.e) : string.Empty,
                             InOut = _encapsulator.ArgumentIsOutput(a.argument) ? "input/output" : "input",
                             Warning = _encapsulator.ProblemWithVariable(a.argument),
                         });

                // Appends to the existing list, so each non-null assignment adds its rows after
                // any rows already present.
                _arguments.AddRange(arguments);
                argumentBindingSource.EndEdit();
                // Binds the grid straight to the list, replacing the binding source set by the
                // designer; because a List raises no change events, later swaps are shown by
                // calling Invalidate.
                dataGridView1.DataSource = _arguments;
                // Clears the initial current cell so that no row starts out highlighted.
                dataGridView1.CurrentCell = null;
                dataGridView1.Invalidate();
            }
        }

        internal void SetCodeText()
        {
            // Does nothing during form setup or while the owner or name is empty, so that partial
            // input never produces a preview.
            if (_encapsulator == null || InitializingForm || !_validNameSupplied)
                return;

            var code = _encapsulator.GetNewProcedureText();

            // A null result clears the preview instead of keeping text for an earlier name.
            if (code == null)
            {
                rtbStoredProcCode.Text = string.Empty;
                return;
            }

            try
            {
                if (code.Length > MAX_COLORIZED_TEXT_LEN)
                    rtbStoredProcCode.Text = code;
                else
                    rtbStoredProcCode.Rtf = SqlHighlighter.RtfStringFromSql(code, rtbStoredProcCode.ForeColor);
            }
            catch (antlr.ANTLRException)
            {
                rtbStoredProcCode.Text = code;
            }
        }

        internal void SetSourceRewriteText()
        {
            if (_encapsulator == null)
                return;

            // Shows the rewritten source when "Replace" is checked, otherwise the original text,
            // and places the caret at the encapsulator's SelectionStart and scrolls there in both
            // cases.
            rtbOriginalRewrittenCodeText.SuspendLayout();
            if (rbDoModify.Checked)
            {
                var code = _encapsulator.GetNewSourceText();

                // Only text within the length limit is highlighted; a parse error in the
                // highlighter falls back to plain text.
                if (code.Length <= MAX_COLORIZED_TEXT_LEN)
                {
                    try
                    {
                        rtbOriginalRewrittenCodeText.Rtf = SqlHighlighter.RtfStringFromSql(code, rtbOriginalRewrittenCodeText.ForeColor);
                    }
                    catch (antlr.ANTLRException)
                    {
                        rtbOriginalRewrittenCodeText.Text = code;
                    }
                }
                else
                {
                    rtbOriginalRewrittenCodeText.Text = code;
                }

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

        private void Wizard_NextButtonClick(object sender, ActiproSoftware.Wizard.WizardPageCancelEventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                // Runs only when leaving page one: it disables Finish and fills the page-two
                // preview from the current radio choice before that page is shown.
                if (Wizard.SelectedIndex == 0)
                {
                    Wizard.FinishButtonEnabled = false;
                    SetSourceRewriteText();
                }
            });
        }

        private void ValidateControlsStep1()
        {
            // Next is enabled only when both the name and the owner are non-empty; for example, an
            // empty owner disables Next, and SetCodeText then keeps the previous preview.
            _validNameSupplied = tbName.Text.Length != 0 && tbOwner.Text.Length != 0;
            Wizard.NextButtonEnabled = _validNameSupplied;

            // The name and schema are pushed even when invalid, so the encapsulator always holds
            // the current text box values.
            _encapsulator.NewProcedureName = tbName.Text;
            _encapsulator.NewProcedureSchema = tbOwner.Text;
        }

        private void tbOwner_TextChanged(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                ValidateControlsStep1();
                SetCodeText();
            });
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                ValidateControlsStep1();
                SetCodeText();
            });
        }

        internal void SetFocus()
        {
            // Selects the default name so that typing replaces it, then validates so that Next and
            // _validNameSupplied match the prefilled values; it runs from both the form load and
            // the page-one load.
            tbName.SelectAll();
            tbName.Select();
            ValidateControlsStep1();
            dataGridView1.CurrentCell = null;
            dataGridView1.Invalidate();
        }

        private void bHelpButtonClick(object sender, EventArgs e)
        {
            ErrorReporter.Do(() => HelpUtils.ShowHelpTopicByContextId(HelpContextId.EncapsulateAsStoredProcedure));
        }

        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                // Sets the tooltip on every cell in the row from its Warning; a row with no
                // problem gets the argument name as its tooltip.
                var args = dataGridView1.Rows[e.RowIndex].DataBoundItem as Argument;
                if (args == null)
                {
                    return;
                }

                switch (args.Warning)
                {
                    case ProcedureParameterProblem.NoProblem:
                        dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = args.ArgName;
                        break;
                    case ProcedureParameterProblem.DeclaredAfterUse:
                        dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText =
                            "This variable has been declared after its first use.";
                        break;
                    case ProcedureParameterProblem.IsTableVariable:
                        dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText =
                            "This is a table variable, therefore it cannot be used in stored procedure parameters.";
                        break;
                    case ProcedureParameterProblem.NotDefined:
                        dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText =
                            "This variable has not been declared.";
                        break;
                }

                // The warning column has no DataPropertyName, so its image is supplied here;
                // setting FormattingApplied keeps the grid from converting the value any further.
                if (dataGridView1.Columns[e.ColumnIndex].Name == "warningDataGridViewTextBoxColumn")
                {
                    switch (args.Warning)
                    {
                        case ProcedureParameterProblem.NoProblem:
                            e.Value = _blankCellImage;
                            break;
                        case ProcedureParameterProblem.DeclaredAfterUse:
                            e.Value = ResourceCache<global::ZalriLio.SqlPrompt.Metadata.Images>.GetBitmap(ImageResourceLookup.GetImageName(WarningSeverity.High));
                            break;
                        case ProcedureParameterProblem.IsTableVariable:
                            e.Value = ResourceCache<global::ZalriLio.SqlPrompt.Metadata.Images>.GetBitmap(ImageResourceLookup.GetImageName(WarningSeverity.NoInfo));
                            break;
                        case ProcedureParameterProblem.NotDefined:
                            e.Value = ResourceCache<global::ZalriLio.SqlPrompt.Metadata.Images>.GetBitmap(ImageResourceLookup.GetImageName(WarningSeverity.NoInfo));
                            break;
                    }
                    e.FormattingApplied = true;
                }
            });
        }

        private void rbDoNotModify_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons raise CheckedChanged when the choice flips, so the preview is
            // rebuilt once from each handler.
            ErrorReporter.Do(SetSourceRewriteText);
        }

        private void rbDoModify_CheckedChanged(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                // When the sender is a Label, "Replace" is checked before the preview is rebuilt.
                if (sender is Label)
                    rbDoModify.Checked = true;
                SetSourceRewriteText();
            });
        }

        //--- DataGridView Code ---

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            ErrorReporter.Do(() => SetArgumentMoveButtonEnabledness());
        }

        private void SetArgumentMoveButtonEnabledness()
        {
            // Enables each move button only when the selected row can move that way. With three
            // rows, selecting index 0 disables Up and enables Down; with one row, both are
            // disabled.
            if (dataGridView1.SelectedRows.Count == 0)
            {
                bMoveArgumentDown.Enabled = false;
                bMoveArgumentUp.Enabled = false;
                return;
            }

            var selectedRow = dataGridView1.SelectedRows[0];
            if (selectedRow.Index > 0)
            {
                bMoveArgumentUp.Enabled = true;
            }
            if (selectedRow.Index < dataGridView1.Rows.Count - 1)
            {
                bMoveArgumentDown.Enabled = true;
            }

            if (selectedRow.Index == 0)
            {
                // If the button that is about to be disabled has focus, focus moves to the other
                // button first so that it is not stranded on a disabled control.
                if (bMoveArgumentUp.Focused)
                {
                    bMoveArgumentDown.Select();
                }
                bMoveArgumentUp.Enabled = false;
            }

            if (selectedRow.Index == dataGridView1.Rows.Count - 1)
            {
                if (bMoveArgumentDown.Focused)
                {
                    bMoveArgumentUp.Select();
                }
                bMoveArgumentDown.Enabled = false;
            }
            // Clears the grid highlight when focus has already moved outside the grid and the move
            // buttons.
            dataGridView1_Leave(this, new EventArgs());
        }

        private void bMoveArgumentUp_Click(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                if (dataGridView1.SelectedRows.Count == 0) return;

                // Swaps the selected argument with the one above it in both the encapsulator and
                // _arguments, so the grid and the generated code stay in the same order. For
                // example, selecting index 2 swaps 2 and 1 and then selects row 1.
                var prevIndex = dataGridView1.SelectedRows[0].Index;
                if (prevIndex == 0) return;

                _encapsulator.SwapArgument(prevIndex, prevIndex - 1);
                var tempArg = _arguments[prevIndex - 1];
                _arguments[prevIndex - 1] = _arguments[prevIndex];
                _arguments[prevIndex] = tempArg;

                dataGridView1.Rows[prevIndex].Selected = false;
                dataGridView1.Rows[prevIndex - 1].Selected = true;
                // Invalidate repaints the swapped rows, and SetCodeText regenerates the procedure
                // with the new parameter order.
                dataGridView1.Invalidate();
                SetCodeText();
            });
        }

        private void wizardPage1_Load(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                // These focus hooks clear the grid's current cell whenever focus ends up outside
                // the grid and its move buttons.
                bMoveArgumentUp.LostFocus += dataGridView1_Leave;
                bMoveArgumentDown.LostFocus += dataGridView1_Leave;
                dataGridView1.LostFocus += dataGridView1_Leave;
                rtbStoredProcCode.GotFocus += dataGridView1_Leave;
                tbName.GotFocus += dataGridView1_Leave;
                // SetCodeText runs here after SetFocus has validated the owner and name and
                // InitializingForm is cleared, so a prefilled name shows its preview at once.
                SetFocus();
                InitializingForm = false;
                SetCodeText();
            });
        }

        private void bMoveArgumentDown_Click(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                if (dataGridView1.SelectedRows.Count == 0)
                    return;

                // Mirrors the move-up handler; the last row cannot move down, so oldIndex must be
                // below Rows.Count - 1.
                var maxIndex = dataGridView1.Rows.Count - 1;
                var oldIndex = dataGridView1.SelectedRows[0].Index;
                if (oldIndex >= maxIndex) return;

                _encapsulator.SwapArgument(oldIndex, oldIndex + 1);

                var tempArg = _arguments[oldIndex + 1];
                _arguments[oldIndex + 1] = _arguments[oldIndex];
                _arguments[oldIndex] = tempArg;

                dataGridView1.Rows[oldIndex].Selected = false;
                dataGridView1.Rows[oldIndex + 1].Selected = true;
                dataGridView1.Invalidate();
                SetCodeText();
            });
        }

        /// <summary>
        /// Tells the caller whether the source script should be replaced by a reference to the new
        /// procedure.
        /// </summary>
        public bool RewriteSourceCodeText
        {
            get { return rbDoModify.Checked; }
        }

        /// <summary>
        /// One grid row; its property names match the DataPropertyName values of the grid's
        /// columns.
        /// </summary>
        public class Argument
        {
            private string _name = string.Empty;
            private string _inOut = "input";
            private string _type = string.Empty;
            private ProcedureParameterProblem _warning;

            public string ArgName
            {
                get { return _name; }
                set { _name = value; }
            }

            public string InOut
            {
                get { return _inOut; }
                set { _inOut = value; }
            }

            public string DataType
            {
                get { return _type; }
                set { _type = value; }
            }

            public ProcedureParameterProblem Warning
            {
                get => _warning;
                set => _warning = value;
            }
        }

        /// <summary>
        /// Starts as true and is cleared only by the page-one load, which keeps SetCodeText from
        /// running while the form is being built.
        /// </summary>
        internal bool InitializingForm
        {
            get { return _initializingForm; }
            set { _initializingForm = value; }
        }

        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // F1 opens help from anywhere in the form. Ctrl+Up and Ctrl+Down move the selected
            // argument only while the grid or a move button has focus. handled stays null only if
            // the delegate ends before any assignment, and that case returns true, so the key
            // counts as consumed.
            bool? handled = null;
            ErrorReporter.Do(() =>
            {
                if (keyData == Keys.F1)
                {
                    HelpUtils.ShowHelpTopicByContextId(HelpContextId.EncapsulateAsStoredProcedure);
                    handled = true;
                    return;
                }

                if (dataGridView1.Focused ||
                    bMoveArgumentUp.Focused ||
                    bMoveArgumentDown.Focused)
                {
                    if (keyData == (Keys.Up | Keys.Control))
                    {
                        bMoveArgumentUp_Click(bMoveArgumentUp, new EventArgs());
                        handled = true;
                        return;
                    }

                    if (keyData == (Keys.Down | Keys.Control))
                    {
                        bMoveArgumentDown_Click(bMoveArgumentDown, new EventArgs());
                        handled = true;
                        return;
                    }
                }

                handled = false;
            });
            if (handled == false)
                return base.ProcessCmdKey(ref m, keyData);
            return handled ?? true;
        }

        private void dataGridView1_Leave(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                // Keeps the selection while focus moves between the grid and its move buttons, so
                // a selected row can be moved repeatedly.
                if (!dataGridView1.Focused && !bMoveArgumentUp.Focused && !bMoveArgumentDown.Focused)
                {
                    dataGridView1.CurrentCell = null;
                    dataGridView1.Invalidate();
                }
            });
        }

        private void EncapsulateSPWizard_Load(object sender, EventArgs e)
        {
            // Validates and focuses the name box when the form loads.
            ErrorReporter.Do(SetFocus);
        }
    }
}
