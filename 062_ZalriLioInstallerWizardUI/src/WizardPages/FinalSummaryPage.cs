/*
 * Final wizard page: it lists each product that was to be installed with an outcome icon and text
 * and any error message, offers one checkbox to launch installed programs, and starts them when
 * the user moves on. The constructor decides whether the checkbox is shown and writes CheckBoxOn
 * into each product's PostInstallConfiguration; RunSpecifiedInstalledPrograms, reached through
 * GetNext, reads those flags back. Navigation picks Finish, Reboot or Finish-and-launch from the
 * controller's reboot state and the product results, and ValidateBeforeContinuing uses it to show
 * the reboot prompt and store the answer in WantToReboot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using ZalriLio.InstallerWizard.Engine;

namespace ZalriLio.InstallerWizard.UI.WizardPages
{
	internal class FinalSummaryPage : WizardPageBase
	{
		private class OutcomeCellType : TextImageCell
		{
			/// <summary>
			/// Flags are tested in priority order: reboot, failed, cancelled, completed. A result
			/// with both Completed and NeedsReboot therefore shows the reboot icon. Extraction
			/// results use their own strings, and a result with none of these flags shows as not
			/// run.
			/// </summary>
			private TextImagePair ChooseImageFromResults(Product product)
			{
				RunResults results = product.RunResults;
			    if ((results & RunResults.IsForExtraction) == RunResults.IsForExtraction)
			    {
                    if ((results & RunResults.NeedsReboot) != 0)
                        return new TextImagePair(Resources.Restart16, Resources.ResultExtractNeedsToReboot);
                    if ((results & RunResults.Failed) != 0)
                        return new TextImagePair(Resources.Stop16, Resources.ResultExtractFailed);
                    if ((results & RunResults.Cancelled) != 0)
                        return new TextImagePair(Resources.Stop16, Resources.ResultCancelledExtract);
                    if ((results & RunResults.Completed) != 0)
                        return new TextImagePair(Resources.Tick16, Resources.ResultExtractSucceeded);
                    return new TextImagePair(Resources.Disallowed16, Resources.ResultExtractNotRun);
			        
			    }
				if ( (results & RunResults.NeedsReboot) != 0)
					return new TextImagePair(Resources.Restart16, Resources.ResultNeedsToReboot);
				if ( (results & RunResults.Failed) != 0)
					return new TextImagePair(Resources.Stop16, Resources.ResultFailed);
				if ( (results & RunResults.Cancelled) != 0)
					return new TextImagePair(Resources.Stop16, Resources.ResultCancelled);
				if ( (results & RunResults.Completed) != 0)
                {
                    Bitmap bitmap = Resources.Tick16;
                    string s = Resources.ResultSucceeded;
                    // An extract-only item replaces the success text and icon. A non-empty
                    // DisplayText then replaces the text again but keeps whichever icon was
                    // chosen.
                    if(product.ProjectItem.ExtractOnly)
                    {
                        s = "Extraction succeeded";
                        bitmap = Resources.info16;
                    }
                    if (!string.IsNullOrEmpty(product.ProjectItem.PostInstallConfiguration.DisplayText))
                    {
                        s = product.ProjectItem.PostInstallConfiguration.DisplayText;
                    }
                    return new TextImagePair(bitmap, s);
                }
				return new TextImagePair(Resources.Disallowed16, Resources.ResultNotRun);
			}

			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
				DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
				DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
				DataGridViewPaintParts paintParts)
			{
				// The constructor puts the Product itself into this column. Any other value paints
				// with a null pair.
				Product product = value as Product;
				TextImagePair pair1 = product == null ? null : ChooseImageFromResults(product);
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, pair1, formattedValue, errorText,
						 cellStyle, advancedBorderStyle, paintParts);
			}

			/// <summary>
			/// Reporting Product as the formatted type lets the grid hand the Product through as
			/// the formatted value instead of expecting a string.
			/// </summary>
			public override Type FormattedValueType
			{
				get { return typeof (Product); }
			}
		}

		private class OutcomeColumnType : DataGridViewColumn
		{
			public OutcomeColumnType() : base(new OutcomeCellType())
			{
			}
		}

		private InstallerWizard m_Controller;
		private System.ComponentModel.IContainer components;
		private DataListView ProductListView;
		private System.Windows.Forms.DataGridViewTextBoxColumn ProductColumn;
		private OutcomeColumnType OutcomeColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn DetailsColumns;
		private CheckBox CheckBox;

		public FinalSummaryPage(InstallerWizard controller)
		{
			m_Controller = controller;

			InitializeComponent();
            // Stays true unless the checkbox is shown; when true, every product's launch flag is
            // cleared below.
            bool resetCheckBoxes = true;
            var checkBoxes = GetProductsThatHaveInstalledAndDisplayCheckBox();

            // The checkbox is shown only when no reboot is pending and at least one completed,
            // non-extraction product asks for it.
            if (!m_Controller.NeedReboot && checkBoxes.Count > 0)
            {
                resetCheckBoxes = false;
                // One checkbox drives all listed products: each toggle writes the same state to
                // every one of them.
                CheckBox.CheckedChanged += delegate
                                               {
                                                   foreach (Product product in checkBoxes)
                                                   {
                                                       product.ProjectItem.PostInstallConfiguration.CheckBoxOn = CheckBox.Checked;
                                                   }
                                               };
                // The box starts checked only if every listed product has CheckBoxOn set. The
                // handler is attached before Checked is assigned. If the box starts checked, the
                // change from the default unchecked state fires the handler and writes true to all
                // products. If it starts unchecked, no event fires and the products keep their
                // mixed flags until the user toggles the box.
                bool initiallyChecked = true;
                List<string> names = new List<string>();
                foreach (var product in checkBoxes)
                {
                    if(string.IsNullOrEmpty(product.ProjectItem.PostInstallConfiguration.InstallDisplayText))
                        names.Add(product.ToString());
                    else
                        names.Add(product.ProjectItem.PostInstallConfiguration.InstallDisplayText);
                    if (!product.ProjectItem.PostInstallConfiguration.CheckBoxOn)
                    {
                        initiallyChecked = false;
                    }
                }
                CheckBox.Checked = initiallyChecked;
                // Names are joined with a bare comma, for example "A,B", and placed into the
                // Launch resource format.
                CheckBox.Text = string.Format(Resources.Launch, string.Join(",", names.ToArray()));
            }
            else
            {
                CheckBox.Visible = false;
            }
		    // With the checkbox hidden, clearing CheckBoxOn keeps the checkbox path of
		    // RunSpecifiedInstalledPrograms from launching anything. The CFU update path can still
		    // run a file.
		    if (resetCheckBoxes)
		    {
                foreach (var product in m_Controller.Products)
                {
                    product.ProjectItem.PostInstallConfiguration.CheckBoxOn = false;
                }
		    }
            // The list is sized to end just above the checkbox, allowing for both margins, or to
            // the page bottom when the checkbox is hidden.
            if(CheckBox.Visible)
            {
                ProductListView.Height = CheckBox.Top - CheckBox.Margin.Top - ProductListView.Margin.Bottom - ProductListView.Top;
            }
            else
            {
                ProductListView.Height = Height- ProductListView.Top;
            }

			// If none have variable results, don't show it.
			bool showVariableResult = false;
            foreach (var product in m_Controller.GetProductsForInstall())
			{
				string variableResult;
				if (product.RunException != null)
				{
					variableResult = product.RunException.Message;
					showVariableResult = true;
				}
				else
				{
					variableResult = null;
				}

				// The product fills both the Tool text column and the OutcomeCellType column,
				// which reads the product's results itself.
				ProductListView.Rows.Add(product, product, variableResult);
			}
			// The Details column appears only if at least one product has a RunException;
			// otherwise Outcome fills the freed width.
			if (!showVariableResult)
			{
				DetailsColumns.Visible = false;
				OutcomeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			}
		}

		/// <summary>
		/// A product counts as installed when its Completed flag is set and its IsForExtraction
		/// flag is clear.
		/// </summary>
		private IList<Product> GetProductsThatHaveInstalled()
		{
			List<Product> result = new List<Product>();
			foreach (var product in m_Controller.Products)
			{
				if ((product.RunResults & RunResults.IsForExtraction) == 0)
				{
					if ((product.RunResults & RunResults.Completed) != 0)
					{
						result.Add(product);
					}
				}
			}
			return result;
		}
        /// <summary>
        /// Uses the same installed test as GetProductsThatHaveInstalled, limited to items whose
        /// post-install configuration asks for a checkbox.
        /// </summary>
        private IList<Product> GetProductsThatHaveInstalledAndDisplayCheckBox()
        {
            List<Product> result = new List<Product>();
            foreach (var product in m_Controller.Products)
            {
                if (product.ProjectItem.PostInstallConfiguration.DisplayCheckBox)
                {
                    if ((product.RunResults & RunResults.IsForExtraction) == 0)
                    {
                        if ((product.RunResults & RunResults.Completed) != 0)
                        {
                            result.Add(product);
                        }
                    }
                }
            }
            return result;

        }
		public override NavigationOptions Navigation
		{
			get
			{

				NavigationOptions navigationOptions = NavigationOptions.NextToFinish;

				if (m_Controller.NeedReboot)
				{
					navigationOptions = NavigationOptions.NextToReboot;
				}
				else
				{
					// Finish-and-launch is offered if any installed product's item is
					// extract-only; a pending reboot takes precedence over it.
					bool isExtract = false;
					foreach (var product in GetProductsThatHaveInstalled())
					{
						if(product.ProjectItem.ExtractOnly)
						{
							isExtract = true;
						}
					}
					if (isExtract)
					{
						navigationOptions = NavigationOptions.NextToFinishAndLaunch;
					}
				}

				// Going back is blocked in every case.
				return NavigationOptions.CannotMoveBack | navigationOptions;
			}
		}

		public override bool ValidateBeforeContinuing()
		{
			if (! base.ValidateBeforeContinuing())
			{
				return false;
			}
			// Cancel keeps the user on this page; Yes requests a reboot; any other answer, such as
			// No, records that no reboot is wanted.
			if ((Navigation & NavigationOptions.NextToReboot) != 0)
			{
				DialogResult result = new RebootBox(m_Controller.ProductSet.GetRebootProductsText()).ShowDialog(
					ParentForm);
				switch (result)
				{
					case DialogResult.Cancel:
						return false;
					case DialogResult.Yes:
						m_Controller.WantToReboot = true;
						break;
					default:
						m_Controller.WantToReboot = false;
						break;
				}
			}
			return true;
		}

		public override IWizardSequence GetNext()
		{
		    // The chosen programs start as the user leaves this page.
		    RunSpecifiedInstalledPrograms();
			return null;
		}

		private void RunSpecifiedInstalledPrograms()
		{
			foreach (var product in m_Controller.Products)
			{

                // A checked product runs its FileToExecute. An unchecked product runs it only when
                // the controller treats it as a CFU-style update and a file is configured.
                if (product.ProjectItem.PostInstallConfiguration.CheckBoxOn)
                {
                    string fileToExecute = product.ProjectItem.PostInstallConfiguration.FileToExecute;
                    RunInstalledFile(fileToExecute, product);
                }
                else
                {
                    if(m_Controller.IsCfuStyleUpdateForProduct(product.ProjectItem.ProductName))
                    {
                        Logging.Log("Item {0} CFU Update", product.ProjectItem.ProductName);
                        string fileToExecute = product.ProjectItem.PostInstallConfiguration.FileToExecute;
                        if(!string.IsNullOrEmpty(fileToExecute))
                        {
                            Logging.Log("Run Item {0} ", fileToExecute);
                            RunInstalledFile(fileToExecute, product);
                        }
                    }
                    else
                    {
                        Logging.Log("Item {0} is to be ignored", product.ProjectItem.ProductName);
                    }
                }
			}
		}

		private static void RunInstalledFile(string fileToExecute, Product product)
		{
			// [INSTALLDIR] becomes the install location plus a backslash. For example,
			// "[INSTALLDIR]bin\tool.exe" with location "C:\App" gives "C:\App\bin\tool.exe", and
			// the working directory is then set to "C:\App\bin".
			string transformedFileName = fileToExecute.Replace("[INSTALLDIR]", product.InstallLocation + "\\");
			try
			{
                ProcessStartInfo processStartInfo = new ProcessStartInfo(transformedFileName);
                string workingDirectory = Path.GetDirectoryName(transformedFileName);
                if(!string.IsNullOrEmpty(workingDirectory ))
                {
                    Logging.Log("Set Working directory for task {0} to {1}", product.ProjectItem.PostInstallConfiguration.FileToExecute,workingDirectory);

                    processStartInfo.WorkingDirectory = workingDirectory;
                }

                // The process is started without waiting for it to exit, and the Process handle is
                // released at once. A null result from Process.Start is allowed in a using
                // statement.
                using (Process.Start(processStartInfo))
                {
                }
			}
			catch (Exception ex)
			{
				// The failure is logged and swallowed, so one failed launch does not stop the loop
				// from trying the remaining products.
				Logging.Log("Failed to execute project file {0}", fileToExecute);
				Logging.Log("Transformed file {0}", transformedFileName);
				Logging.Log(ex);
			}
		}

		public override string Title
		{
			get
			{
				// The title depends only on the controller's ExtractOnly flag, not on individual
				// product results.
				if (m_Controller.ExtractOnly)
				{
					return Resources.FinalSummaryTitleExtract;
				}
                return Resources.FinalSummaryTitle;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
		    this.ProductListView = new DataListView();
            this.CheckBox = new System.Windows.Forms.CheckBox();
			this.ProductColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.OutcomeColumn = new OutcomeColumnType();
			this.DetailsColumns = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.ProductListView)).BeginInit();
			this.SuspendLayout();
			// 
			// ProductListView
			// 
			this.ProductListView.AllowUserToAddRows = false;
			this.ProductListView.AllowUserToDeleteRows = false;
			this.ProductListView.AllowUserToResizeColumns = false;
			this.ProductListView.AllowUserToResizeRows = false;
			this.ProductListView.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ProductListView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.ProductListView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.ProductListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.ProductListView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
			this.ProductListView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ProductListView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ProductColumn,
            this.OutcomeColumn,
            this.DetailsColumns});
			this.ProductListView.DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle() {
			                                                                                         	Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft,
			                                                                                         	BackColor = System.Drawing.SystemColors.Window,
			                                                                                         	ForeColor = System.Drawing.SystemColors.ControlText,
			                                                                                         	Padding = new System.Windows.Forms.Padding(3, 2, 3, 2),
			                                                                                         	SelectionBackColor = System.Drawing.SystemColors.Window,
			                                                                                         	SelectionForeColor = System.Drawing.SystemColors.ControlText,
			                                                                                         	WrapMode = System.Windows.Forms.DataGridViewTriState.True
			                                                                                         };
			this.ProductListView.GridColor = System.Drawing.SystemColors.Control;
			this.ProductListView.Location = new System.Drawing.Point(0, 3);
			this.ProductListView.Name = "ProductListView";
			this.ProductListView.ReadOnly = true;
			this.ProductListView.RowHeadersVisible = false;
			this.ProductListView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.ProductListView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.ProductListView.Size = new System.Drawing.Size(571, 262);
			this.ProductListView.StandardTab = true;
			this.ProductListView.TabIndex = 4;

            // 
            // Checkbox
            // 
            this.CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom| System.Windows.Forms.AnchorStyles.Left)));
            this.CheckBox.AutoSize = true;
            this.CheckBox.Location = new System.Drawing.Point(0, 248);
            this.CheckBox.Name = "CheckBox";
            this.CheckBox.Size = new System.Drawing.Size(80, 17);
            this.CheckBox.TabIndex = 5;
            this.CheckBox.Text = "checkBox1";
            this.CheckBox.UseVisualStyleBackColor = true;

			// 
			// ProductColumn
			// 
			this.ProductColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.ProductColumn.HeaderText = "Tool";
			this.ProductColumn.Name = "ProductColumn";
			this.ProductColumn.ReadOnly = true;
			this.ProductColumn.Width = 170;
			this.ProductColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// OutcomeColumn
			// 
			this.OutcomeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.OutcomeColumn.HeaderText = "Outcome";
			this.OutcomeColumn.Name = "OutcomeColumn";
			this.OutcomeColumn.ReadOnly = true;
			this.OutcomeColumn.Width = 150;
			this.OutcomeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// DetailsColumns
			// 
			this.DetailsColumns.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.DetailsColumns.HeaderText = "Details";
			this.DetailsColumns.Name = "DetailsColumns";
			this.DetailsColumns.ReadOnly = true;
			this.DetailsColumns.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// FinalSummaryPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.CheckBox);

			this.Controls.Add(this.ProductListView);
			this.Name = "FinalSummaryPage";
			this.Size = new System.Drawing.Size(571, 265);
			((System.ComponentModel.ISupportInitialize)(this.ProductListView)).EndInit();
			this.ResumeLayout(false);
            this.PerformLayout();
		}

		#endregion
	}
}
