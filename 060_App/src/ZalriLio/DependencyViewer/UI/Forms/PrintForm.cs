/*
 * A print setup dialog that edits one shared PageLayout (printer, paper, orientation, page count
 * and node colouring) and previews how many pages will actually be used. Most handlers change
 * m_data, call InvalidatePageBounds and then ResetPrintData. ResetPrintData cancels any pending
 * job and starts a new background job on a clone of the layout. That job waits, prints through a
 * progress controller, then marshals back to the UI thread to show the used-page count and page
 * grid and to enable Print. The finished document is exposed through Document with its original
 * print controller restored.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Printing;
using App.Core;
using App.Controls;
using App.Diagram;

namespace ZalriLio.DependencyViewer.UI.Forms
{
	class PrintForm : System.Windows.Forms.Form
	{
		#region Fields

        /// <summary>
        /// Layout owned by the caller and changed in place by every handler; background jobs and
        /// the full preview work on the result of m_data.Clone().
        /// </summary>
        readonly PageLayout m_data;
		/// <summary>
		/// Last completed job's document, exposed through Document; RecalculateData disposes it
		/// before starting the next job.
		/// </summary>
		GraphPrintDocument m_previewDoc = null;
		/// <summary>
		/// Job currently being calculated; set to null once its result has been applied to the UI.
		/// </summary>
		PrintJob m_graphicsPrintController;
		/// <summary>
		/// While true, ResetPrintData returns at once, so several controls can be updated together
		/// and recalculated only once.
		/// </summary>
		bool m_bSuppressRecalculateData;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private DevExpress.XtraEditors.SimpleButton m_btnPrint;
		private DevExpress.XtraEditors.SimpleButton m_btnCancel;
		private DevExpress.XtraEditors.SimpleButton m_btnPreview;
		private DevExpress.XtraEditors.SimpleButton m_btnPrinterProperties;
		private System.Windows.Forms.ComboBox m_printerCombo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		private App.Controls.PreviewControl m_MiniPrintPreviewControl;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private DevExpress.XtraEditors.SimpleButton m_btnIncrease;
		private DevExpress.XtraEditors.SimpleButton m_btnDecrease;
		private System.Windows.Forms.ComboBox m_comboPaper;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.RadioButton m_radioLandscape;
		private System.Windows.Forms.RadioButton m_radioPortrait;
		private System.Windows.Forms.Label m_lblPagesRequired;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.RadioButton m_radioColor;
		private System.Windows.Forms.RadioButton m_radioWhite;
		private System.Windows.Forms.ProgressBar m_pagesProgress;
		private System.Windows.Forms.Label label4;
		private App.Controls.BevelPanel bevelPanel1;
		#endregion

		public PrintForm(PageLayout data)
		{
			InitializeComponent();

            this.m_data      = data;
			// Checking White here raises m_radioWhite_CheckedChanged, which sets the static
			// NodeRenderer.UseNodeColorsWhenPrinting flag to false for each new dialog.
			m_radioWhite.Checked  = true;
		}

		public GraphPrintDocument Document
		{
			get { return m_previewDoc; }
			private set { m_previewDoc = value; }
		}

		private void m_btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;			
		}

		private void m_btnPrint_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Clears the old page grid, swaps the page count label for a zeroed progress bar, and
		/// starts a new background calculation.
		/// </summary>
		private void ResetPrintData()
		{
			if (m_bSuppressRecalculateData)
				return;

			m_MiniPrintPreviewControl.SetPageSelection(null);
			m_lblPagesRequired.Hide();
			m_pagesProgress.Value = 0;
			m_pagesProgress.Show();
			RecalculateData();

			m_MiniPrintPreviewControl.Invalidate();
			this.Invalidate();
		}

		/// <summary>
		/// Lists the current printer's paper sizes, skipping any with zero width or height. It then
		/// selects the one whose RawKind matches the page settings, or else the first. Because the
		/// combo is sorted, the first is alphabetical by paper name. A change of selection runs
		/// m_comboPaper_SelectedIndexChanged, which writes the size back to m_data.
		/// </summary>
		private void FillPaperSizeCombo()
		{
			m_comboPaper.Items.Clear();

			PaperSizeItem wrapper = null;

			int kind = m_data.DefaultPageSettings.PaperSize.RawKind;

			foreach (PaperSize size in m_data.PrinterSettings.PaperSizes)
			{
				if (size.Height == 0 || size.Width == 0)
					continue;

				PaperSizeItem w = new PaperSizeItem(size);

				m_comboPaper.Items.Add(w);

				if (kind == size.RawKind)
					wrapper = w;
			}

			if (wrapper != null)
			{
				m_comboPaper.SelectedItem = wrapper;
			}
			else
			{
				m_comboPaper.SelectedIndex = 0;
			}
		}


        /// <summary>
        /// Each fitting call changes m_data, so the chosen fit must be applied again unless it was
        /// the last call. Horizontal wins only with strictly fewer pages than both others. Example:
        /// zoom 12, horizontal 8, vertical 10 gives horizontal. With zoom 12, horizontal 9,
        /// vertical 6, the vertical fit is kept without another call. With zoom 4, horizontal 6,
        /// vertical 6, zoom 1.0 is reapplied.
        /// </summary>
        private void PrintForm_Load(object sender, System.EventArgs e)
		{
            //Attempt to fit the area to the paper without changing pages
		    PageCount status = m_data.PagesForZoom(1.0f);
			
            //Attempt to fit the area to the paper with 10 horiz pages
			PageCount horizStatus = m_data.FitPagesToWidth(10);

		    //Attempt to fit the area to the paper with 10 vert pages
			PageCount vertStatus = m_data.FitPagesToHeight(10);

            //Found a better fit for horiz?
			if(horizStatus.TotalPages < status.TotalPages
				&& horizStatus.TotalPages < vertStatus.TotalPages)
			{
				m_data.FitPagesToWidth(10);
			}
            //Otherwise keep the vert fit only if it is better than the original one
			else if(status.TotalPages <= vertStatus.TotalPages)
			{
				m_data.PagesForZoom(1.0f);
			}

			m_MiniPrintPreviewControl.PrintData = m_data;

			// Selects the printer whose name matches the layout, or index 0. The selection change
			// runs m_printerCombo_SelectedIndexChanged, which applies the name and refills the
			// paper sizes.
			PrinterSettings.StringCollection printers = PrinterSettings.InstalledPrinters;
			int sel = 0;
			foreach( string p in printers) 
			{
				int idx = m_printerCombo.Items.Add(p);
				if(m_data.PrinterSettings.PrinterName == p)
					sel = idx;
			}

			m_printerCombo.SelectedIndex = sel;
			m_lastSelectedPrinter = m_printerCombo.SelectedItem;
			
			(m_data.DefaultPageSettings.Landscape ? m_radioLandscape : m_radioPortrait).Checked = true;
			// Each of these steps can start a recalculation; each new one cancels the job before
			// it.
			FillPaperSizeCombo();
			ResetPrintData();
		}

        /// <summary>
        /// Opens the native printer dialog. Then it copies the printer's default page settings back
        /// into the radio buttons and paper combo, with recalculation suppressed. The finally block
        /// clears the flag even if syncing throws, and one ResetPrintData follows.
        /// </summary>
        private void m_btnPrinterProperties_Click(object sender, System.EventArgs e)
		{
			if (DialogResult.Cancel == NativeMethods.ConfigurePrinter(this.Handle, m_data.PrinterSettings, m_data.DefaultPageSettings))
				return;

			//User might have changed the paper size, make sure new settings 
			//are applied.
			m_data.InvalidatePageBounds();

			//Update the UI based on the users selection.
			m_bSuppressRecalculateData = true;

			try
			{
				(m_data.PrinterSettings.DefaultPageSettings.Landscape ? m_radioLandscape : m_radioPortrait).Checked = true;

				//Find our paper size in the combo box.
				PaperSizeItem wrapper = null;

				// The last match wins; if nothing matches, the current paper selection stays.
				foreach (PaperSizeItem w in m_comboPaper.Items)
				{
					if (m_data.PrinterSettings.DefaultPageSettings.PaperSize.RawKind == w.paperSize.RawKind)
						wrapper = w;
				}

				if (wrapper != null)
					m_comboPaper.SelectedItem = wrapper;
			}
			finally
			{
				m_bSuppressRecalculateData = false;
			}

			ResetPrintData();
		}

		/// <summary>
		/// The last time that the selection was changed, was it a successful
		/// selection?
		/// </summary>
		private object m_lastSelectedPrinter;

		/// <summary>
		/// Reading PrintableArea is where an unusable printer raises InvalidPrinterException, so a
		/// bad choice is caught before any layout work.
		/// </summary>
		private void m_printerCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				m_data.PrinterSettings.PrinterName = m_printerCombo.Items[m_printerCombo.SelectedIndex].ToString();
				System.Drawing.RectangleF printableArea = m_data.PrinterSettings.DefaultPageSettings.PrintableArea;
			} 
			catch (InvalidPrinterException exc)
			{
				// Reports the error, removes the failing printer from the list and reselects the
				// last good one. Reselecting runs this handler again for that printer.
				AppHost.ShowPrintError(exc);
				m_printerCombo.Items.RemoveAt(m_printerCombo.SelectedIndex);
				m_printerCombo.SelectedItem = m_lastSelectedPrinter;
				if (m_printerCombo.SelectedIndex >= 0)
					m_data.PrinterSettings.PrinterName = m_printerCombo.Items[m_printerCombo.SelectedIndex].ToString();
				return;
			}

			// Only reached for a working printer, so this becomes the fallback for later failures.
			m_lastSelectedPrinter = m_printerCombo.SelectedItem;
			m_data.InvalidatePageBounds();
			FillPaperSizeCombo();
			ResetPrintData();
		}

		private void m_comboPaper_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Applies the chosen paper; cached page bounds must be dropped so the new size is
			// used.
			m_data.DefaultPageSettings.PaperSize = ((PaperSizeItem)m_comboPaper.SelectedItem).paperSize;
			m_data.InvalidatePageBounds();
			ResetPrintData();
		}

		private void m_radioPortrait_CheckedChanged(object sender, System.EventArgs e)
		{
			// Orientation is written to the layout's page settings and page bounds are rebuilt
			// before recalculating.
			m_data.DefaultPageSettings.Landscape = false;
			m_data.InvalidatePageBounds();
			ResetPrintData();
		}

		private void m_radioLandscape_CheckedChanged(object sender, System.EventArgs e)
		{
			m_data.DefaultPageSettings.Landscape = true;
			m_data.InvalidatePageBounds();
			ResetPrintData();
		}

		private void m_btnPreview_Click(object sender, System.EventArgs e)
		{
			// The full preview uses its own clone and document, and the using blocks dispose both.
			// Confirming it closes this dialog with OK.
			using (GraphPrintPreviewDialog dlg = new GraphPrintPreviewDialog())
			
            using (GraphPrintDocument document = dlg.Document = new GraphPrintDocument(m_data.Clone() as PageLayout))
            {
			    if (dlg.ShowDialog() == DialogResult.OK)
				    this.DialogResult = DialogResult.OK;
            }
		}

		/// <summary>
		/// Decrease the number of pages that are printed.
		/// </summary>
		private void m_btnDecrease_Click(object sender, System.EventArgs e)
		{
			// Shrinks the layout to use fewer pages. Each FitPagesToWidth or FitPagesToHeight call
			// changes m_data, so the starting zoom is saved in case neither direction helps.
			PageCount current = m_data.PagesNeeded;
			PageCount tryH = current;
			PageCount tryV = current;

			int horizDecrease = 0;
			int vertDecrease = 0;

		    float area = m_data.ZoomFactor;

            //Make sure the change of pages are going to alter the results
            //This creates a situation where by the change we make actually
            //changes the results.
			while (current.Across > horizDecrease + 1 && tryH.TotalPages == current.TotalPages)
				tryH = m_data.FitPagesToWidth(current.Across - ++horizDecrease);

			while (current.Down > vertDecrease + 1 && tryV.TotalPages == current.TotalPages)
				tryV = m_data.FitPagesToHeight(current.Down - ++vertDecrease);

            //Neither dimension reduces the page count, so restore the zoom and stop decreasing
            if (tryH.TotalPages >= current.TotalPages &&  tryV.TotalPages >= current.TotalPages)
            {
                m_data.PagesForZoom(area);
                m_btnDecrease.Enabled = false;
                m_btnIncrease.Enabled = true;
                Invalidate();
                return;
            }

            //Between the two try's, decrease the dimension that would result in the smallest number of total pages.
            //Unless the results would make one dimension overly long, in which case choose the other one
			if ( (tryH.TotalPages > tryV.TotalPages && tryH.TotalPages < current.TotalPages) 
                || tryV.TotalPages >= current.TotalPages)
			{
			    // The search loop never ran because Across was already 1, so nothing changes and
			    // Decrease is disabled.
			    if (tryH.Across == current.Across && tryH.Down == current.Down)
			        m_btnDecrease.Enabled = false;
			    else
			        m_data.FitPagesToWidth( current.Across - horizDecrease);
			}
			else
			{
			    if (tryV.Across == current.Across && tryV.Down == current.Down)
			        m_btnDecrease.Enabled = false;
			    else
			        m_data.FitPagesToHeight( current.Down - vertDecrease);
			}

		    //if the number of pages changes is 1, then there is no need to dec again (ie its got smaller...)
			if (m_data.PagesNeeded.TotalPages == 1)
				m_btnDecrease.Enabled = false;

			m_btnIncrease.Enabled = true;
			ResetPrintData();
		}

		/// <summary>
		/// Increase the number of pages that are printed.
		/// </summary>
		private void m_btnIncrease_Click(object sender, System.EventArgs e)
		{
			// Mirror of Decrease. Across or Down grows by 1, 2, … until the total changes, with a
			// cap of 1000 pages. The direction with the smaller new total is applied, and vertical
			// wins ties. Example: at 4 pages, horizontal 9 and vertical 6 gives FitPagesToHeight.
			PageCount current = m_data.PagesNeeded;
			PageCount tryH = current;
			PageCount tryV = current;

			int horizIncrease = 0;
			int vertIncrease = 0;

            //Make sure the change of pages are going to alter the results
            //This creates a situation where by the change we make actually
            //changes the results.
			while(tryH.TotalPages < 1000 && (current.TotalPages == tryH.TotalPages) )
				tryH = m_data.FitPagesToWidth(current.Across + ++horizIncrease);

			// This loop tests tryV for the cap, so it stops once tryV's total differs or reaches
			// the cap.
			while(tryV.TotalPages < 1000 && (current.TotalPages == tryV.TotalPages) )
                tryV = m_data.FitPagesToHeight(current.Down + ++vertIncrease);

            //Between the two tries, increase the dimension that would result in the minimum number of pages
			if(tryH.TotalPages < tryV.TotalPages)
			    m_data.FitPagesToWidth(current.Across + horizIncrease);
			else
			    m_data.FitPagesToHeight(current.Down + vertIncrease);

		    //Too big to make use of this button
			if(tryH.TotalPages >= 1000 || tryV.TotalPages >= 1000)
				m_btnIncrease.Enabled = false;

			m_btnDecrease.Enabled = true;
			ResetPrintData();
		}

		private void m_radioWhite_CheckedChanged(object sender, System.EventArgs e)
		{
		    // Static setting read by NodeRenderer; it starts no recalculation here.
		    NodeRenderer.UseNodeColorsWhenPrinting = false;
		}

		private void m_radioColor_CheckedChanged(object sender, System.EventArgs e)
		{
		    NodeRenderer.UseNodeColorsWhenPrinting = true;
		}

		/// <summary>
		/// Marks the running job cancelled and asks its document to stop, and disposes the previous
		/// finished document. It then runs CreatePrintDocument on a thread-pool thread through the
		/// delegate's BeginInvoke. Print stays disabled until the new job's result is shown.
		/// </summary>
		private void RecalculateData()
		{
			m_btnPrint.Enabled = false;
			
			if (m_graphicsPrintController != null)
			{
				m_graphicsPrintController.isCancelled = true;
				m_graphicsPrintController.document.RequestCancel();
			}

			if (Document != null)
			{
				Document.Dispose();
				Document = null;
			}

			PrintJob graphicsPrintController = new PrintJob();
			graphicsPrintController.document = new GraphPrintDocument(m_data.Clone() as PageLayout);
			m_graphicsPrintController = graphicsPrintController;
			PrintJobCallback longRunning = new PrintJobCallback(CreatePrintDocument);
			longRunning.BeginInvoke(graphicsPrintController, new AsyncCallback(CreatePrintDocument_Complete), longRunning);
		}
		
		private void CreatePrintDocument(PrintJob graphicsPrintController)
		{
			// The delay lets rapid setting changes mark this job cancelled before any printing
			// work starts.
			Thread.Sleep(500);
			
			try
			{
				if (!graphicsPrintController.isCancelled)
				{
					// The original controller is saved so it can be restored once counting is
					// done. The progress controller reports each finished page to
					// UpdateProgressBar.
					graphicsPrintController.originalController = graphicsPrintController.document.PrintController;
					graphicsPrintController.document.PrintController = new PrintPreviewPanel.ProgressPreviewController(new PrintPreviewPanel.ProgressPreviewController.PagesCompleteHandler(UpdateProgressBar));
				    graphicsPrintController.document.Print();
				}
			}
			catch (InvalidPrinterException ex)
            {
				AppHost.ShowPrintError(ex);
				graphicsPrintController.document.Dispose();
				return;
			}
			catch (Exception exception)
			{
				AppHost.ShowUnhandledError(exception, null);
				graphicsPrintController.document.Dispose();
				return;
			}

			// Without a window handle, Invoke cannot marshal, so the document is just disposed.
			if (!IsHandleCreated)
			{
				graphicsPrintController.document.Dispose();
				return;
			}

			Invoke((MethodInvoker)delegate
            {
                ShowPrintPagesRequiredAndPopulateGridPreview(graphicsPrintController);
            });
		}
		
		/// <summary>
		/// Runs on the UI thread. The job is checked again here because a newer RecalculateData may
		/// have cancelled it since printing ended. It counts true cells over the Across × Down
		/// grid; for example, a 3×2 grid with four printed cells shows 4.
		/// </summary>
		private void ShowPrintPagesRequiredAndPopulateGridPreview(PrintJob graphicsPrintController)
		{
			//Deal with aysncronous concurrency issue that can crash this method
			//when its called!!

			if (!graphicsPrintController.isCancelled)
			{
				bool[,] printedPages = (bool[,]) graphicsPrintController.document.PrintedPages.Clone();
				int pagesRequired = 0;
				
				for (int i = 0; i < graphicsPrintController.document.PrintData.PagesNeeded.Across; i++)
				{
					for (int j = 0; j < graphicsPrintController.document.PrintData.PagesNeeded.Down; j++)
					{
						if (printedPages[i, j])
						{
							pagesRequired++;
						}
					}
				}

				m_lblPagesRequired.Text = pagesRequired.ToString();
				m_lblPagesRequired.Show();
				m_pagesProgress.Hide();
				m_MiniPrintPreviewControl.SetPageSelection(printedPages);
				m_MiniPrintPreviewControl.Invalidate();
				// An uncancelled job is the current one, so the current job's document becomes the
				// document Print will use.
				Document = m_graphicsPrintController.document;
				m_graphicsPrintController = null;
				m_btnPrint.Enabled = true;
				Document.PrintController = graphicsPrintController.originalController;
				Invalidate();
			}
			else
			{
				graphicsPrintController.document.Dispose();
			}
		}

		/// <summary>
		/// Worker calls are reposted to the UI thread. Percent = PagesComplete / TotalPages × 100;
		/// for example, 3 of 12 pages sets the bar to 25.
		/// </summary>
		void UpdateProgressBar(int i)
		{
			if (InvokeRequired)
			{
				BeginInvoke((MethodInvoker)delegate
				{
					UpdateProgressBar(i);
				});
				return;
			}

			if (m_graphicsPrintController != null && m_graphicsPrintController.document.PagesComplete != 0)
			{
				float vals = m_graphicsPrintController.document.PrintData.PagesNeeded.TotalPages;
				vals = ((float) m_graphicsPrintController.document.PagesComplete / vals) * 100f;
				m_pagesProgress.Value = (int) vals;
			}
			else
			{
				m_pagesProgress.Value = 0;
			}

            Invalidate();
		}

		/// <summary>
		/// Ends the asynchronous delegate call that RecalculateData started.
		/// </summary>
		private void CreatePrintDocument_Complete(IAsyncResult asyncResult)
		{
		    ((PrintJobCallback)asyncResult.AsyncState).EndInvoke(asyncResult);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintForm));
            this.m_btnPrint = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnPreview = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnPrinterProperties = new DevExpress.XtraEditors.SimpleButton();
            this.m_printerCombo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_MiniPrintPreviewControl = new App.Controls.PreviewControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_comboPaper = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_radioLandscape = new System.Windows.Forms.RadioButton();
            this.m_radioPortrait = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_pagesProgress = new System.Windows.Forms.ProgressBar();
            this.m_lblPagesRequired = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btnIncrease = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnDecrease = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_radioColor = new System.Windows.Forms.RadioButton();
            this.m_radioWhite = new System.Windows.Forms.RadioButton();
            this.bevelPanel1 = new App.Controls.BevelPanel();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnPrint
            // 
            this.m_btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnPrint.Location = new System.Drawing.Point(551, 473);
            this.m_btnPrint.Name = "m_btnPrint";
            this.m_btnPrint.Size = new System.Drawing.Size(75, 23);
            this.m_btnPrint.TabIndex = 6;
            this.m_btnPrint.Text = "&Print";
            this.m_btnPrint.Click += new System.EventHandler(this.m_btnPrint_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(632, 473);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 7;
            this.m_btnCancel.Text = "&Cancel";
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnPreview
            // 
            this.m_btnPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnPreview.Location = new System.Drawing.Point(542, 411);
            this.m_btnPreview.Name = "m_btnPreview";
            this.m_btnPreview.Size = new System.Drawing.Size(156, 23);
            this.m_btnPreview.TabIndex = 5;
            this.m_btnPreview.Text = "&Full Size Print Preview";
            this.m_btnPreview.Click += new System.EventHandler(this.m_btnPreview_Click);
            // 
            // m_btnPrinterProperties
            // 
            this.m_btnPrinterProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnPrinterProperties.Location = new System.Drawing.Point(515, 15);
            this.m_btnPrinterProperties.Name = "m_btnPrinterProperties";
            this.m_btnPrinterProperties.Size = new System.Drawing.Size(86, 23);
            this.m_btnPrinterProperties.TabIndex = 1;
            this.m_btnPrinterProperties.Text = "Pr&operties...";
            this.m_btnPrinterProperties.Click += new System.EventHandler(this.m_btnPrinterProperties_Click);
            // 
            // m_printerCombo
            // 
            this.m_printerCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_printerCombo.FormattingEnabled = true;
            this.m_printerCombo.Location = new System.Drawing.Point(55, 17);
            this.m_printerCombo.Name = "m_printerCombo";
            this.m_printerCombo.Size = new System.Drawing.Size(454, 21);
            this.m_printerCombo.TabIndex = 0;
            this.m_printerCombo.SelectedIndexChanged += new System.EventHandler(this.m_printerCombo_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(12, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Printer:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(12, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 20;
            this.label2.Text = "Pages:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Controls.Add(this.m_MiniPrintPreviewControl);
            this.groupBox1.Location = new System.Drawing.Point(55, 44);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(454, 413);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            // 
            // m_MiniPrintPreviewControl
            // 
            this.m_MiniPrintPreviewControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_MiniPrintPreviewControl.Location = new System.Drawing.Point(6, 10);
            this.m_MiniPrintPreviewControl.Name = "m_MiniPrintPreviewControl";
            this.m_MiniPrintPreviewControl.PrintData = null;
            this.m_MiniPrintPreviewControl.Size = new System.Drawing.Size(442, 397);
            this.m_MiniPrintPreviewControl.TabIndex = 0;
            this.m_MiniPrintPreviewControl.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.BackColor = System.Drawing.Color.White;
            this.groupBox2.Controls.Add(this.m_comboPaper);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.m_radioLandscape);
            this.groupBox2.Controls.Add(this.m_radioPortrait);
            this.groupBox2.Location = new System.Drawing.Point(515, 54);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(183, 124);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Tag = "";
            this.groupBox2.Text = "Layout";
            // 
            // m_comboPaper
            // 
            this.m_comboPaper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboPaper.DropDownWidth = 180;
            this.m_comboPaper.FormattingEnabled = true;
            this.m_comboPaper.Location = new System.Drawing.Point(48, 74);
            this.m_comboPaper.Name = "m_comboPaper";
            this.m_comboPaper.Size = new System.Drawing.Size(129, 21);
            this.m_comboPaper.Sorted = true;
            this.m_comboPaper.TabIndex = 2;
            this.m_comboPaper.SelectedIndexChanged += new System.EventHandler(this.m_comboPaper_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 77);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(39, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Paper:";
            // 
            // m_radioLandscape
            // 
            this.m_radioLandscape.AutoSize = true;
            this.m_radioLandscape.Location = new System.Drawing.Point(10, 45);
            this.m_radioLandscape.Name = "m_radioLandscape";
            this.m_radioLandscape.Size = new System.Drawing.Size(76, 17);
            this.m_radioLandscape.TabIndex = 1;
            this.m_radioLandscape.TabStop = true;
            this.m_radioLandscape.Text = "&Landscape";
            this.m_radioLandscape.UseVisualStyleBackColor = true;
            this.m_radioLandscape.CheckedChanged += new System.EventHandler(this.m_radioLandscape_CheckedChanged);
            // 
            // m_radioPortrait
            // 
            this.m_radioPortrait.AutoSize = true;
            this.m_radioPortrait.Location = new System.Drawing.Point(10, 22);
            this.m_radioPortrait.Name = "m_radioPortrait";
            this.m_radioPortrait.Size = new System.Drawing.Size(61, 17);
            this.m_radioPortrait.TabIndex = 0;
            this.m_radioPortrait.TabStop = true;
            this.m_radioPortrait.Text = "Por&trait";
            this.m_radioPortrait.UseVisualStyleBackColor = true;
            this.m_radioPortrait.CheckedChanged += new System.EventHandler(this.m_radioPortrait_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.BackColor = System.Drawing.Color.White;
            this.groupBox3.Controls.Add(this.m_pagesProgress);
            this.groupBox3.Controls.Add(this.m_lblPagesRequired);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.m_btnIncrease);
            this.groupBox3.Controls.Add(this.m_btnDecrease);
            this.groupBox3.Location = new System.Drawing.Point(515, 184);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(185, 109);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Tag = "";
            this.groupBox3.Text = "Print Size";
            // 
            // m_pagesProgress
            // 
            this.m_pagesProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pagesProgress.Location = new System.Drawing.Point(112, 70);
            this.m_pagesProgress.Name = "m_pagesProgress";
            this.m_pagesProgress.Size = new System.Drawing.Size(67, 13);
            this.m_pagesProgress.TabIndex = 2;
            // 
            // m_lblPagesRequired
            // 
            this.m_lblPagesRequired.AutoSize = true;
            this.m_lblPagesRequired.Location = new System.Drawing.Point(93, 70);
            this.m_lblPagesRequired.Name = "m_lblPagesRequired";
            this.m_lblPagesRequired.Size = new System.Drawing.Size(13, 13);
            this.m_lblPagesRequired.TabIndex = 27;
            this.m_lblPagesRequired.Text = "5";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 70);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(83, 13);
            this.label3.TabIndex = 26;
            this.label3.Text = "Pages required:";
            // 
            // m_btnIncrease
            // 
            this.m_btnIncrease.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnIncrease.Location = new System.Drawing.Point(96, 31);
            this.m_btnIncrease.Name = "m_btnIncrease";
            this.m_btnIncrease.Size = new System.Drawing.Size(75, 23);
            this.m_btnIncrease.TabIndex = 1;
            this.m_btnIncrease.Text = "&Increase";
            this.m_btnIncrease.Click += new System.EventHandler(this.m_btnIncrease_Click);
            // 
            // m_btnDecrease
            // 
            this.m_btnDecrease.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnDecrease.Location = new System.Drawing.Point(11, 31);
            this.m_btnDecrease.Name = "m_btnDecrease";
            this.m_btnDecrease.Size = new System.Drawing.Size(75, 23);
            this.m_btnDecrease.TabIndex = 0;
            this.m_btnDecrease.Text = "&Decrease";
            this.m_btnDecrease.Click += new System.EventHandler(this.m_btnDecrease_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.BackColor = System.Drawing.Color.White;
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.m_radioColor);
            this.groupBox4.Controls.Add(this.m_radioWhite);
            this.groupBox4.Location = new System.Drawing.Point(515, 299);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(183, 94);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Color Printing";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 25);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(112, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Color to print objects:";
            // 
            // m_radioColor
            // 
            this.m_radioColor.AutoSize = true;
            this.m_radioColor.Location = new System.Drawing.Point(15, 64);
            this.m_radioColor.Name = "m_radioColor";
            this.m_radioColor.Size = new System.Drawing.Size(50, 17);
            this.m_radioColor.TabIndex = 1;
            this.m_radioColor.TabStop = true;
            this.m_radioColor.Text = "Colo&r";
            this.m_radioColor.UseVisualStyleBackColor = true;
            this.m_radioColor.CheckedChanged += new System.EventHandler(this.m_radioColor_CheckedChanged);
            // 
            // m_radioWhite
            // 
            this.m_radioWhite.AutoSize = true;
            this.m_radioWhite.Location = new System.Drawing.Point(15, 41);
            this.m_radioWhite.Name = "m_radioWhite";
            this.m_radioWhite.Size = new System.Drawing.Size(53, 17);
            this.m_radioWhite.TabIndex = 0;
            this.m_radioWhite.TabStop = true;
            this.m_radioWhite.Text = "&White";
            this.m_radioWhite.UseVisualStyleBackColor = true;
            this.m_radioWhite.CheckedChanged += new System.EventHandler(this.m_radioWhite_CheckedChanged);
            // 
            // bevelPanel1
            // 
            this.bevelPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bevelPanel1.BevelShape = App.Controls.BevelPanel.BevelStyle.Rounded;
            this.bevelPanel1.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.bevelPanel1.Location = new System.Drawing.Point(6, 6);
            this.bevelPanel1.Name = "bevelPanel1";
            this.bevelPanel1.Size = new System.Drawing.Size(707, 459);
            this.bevelPanel1.TabIndex = 25;
            // 
            // PrintForm
            // 
            this.AcceptButton = this.m_btnPrint;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(719, 508);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_btnPreview);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnPrint);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_printerCombo);
            this.Controls.Add(this.m_btnPrinterProperties);
            this.Controls.Add(this.bevelPanel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Print";
            this.Load += new System.EventHandler(this.PrintForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region Nested type: PrintJob

		/// <summary>
		/// State shared between the UI thread and the worker. The UI sets isCancelled, and both
		/// CreatePrintDocument and the UI callback read it.
		/// </summary>
		class PrintJob
		{
			public bool isCancelled;
			public GraphPrintDocument document;
			public PrintController originalController;
		}

		#endregion

        #region Nested type: PaperSizeItem

        /// <summary>
        /// Combo entry around a PaperSize; ToString supplies the paper name that the sorted combo
        /// displays.
        /// </summary>
        class PaperSizeItem
        {
            public readonly PaperSize paperSize;

            public PaperSizeItem(PaperSize s)
            {
                paperSize = s;
            }

            public override string ToString()
            {
                return paperSize.PaperName;
            }
        }

        #endregion

        /// <summary>
        /// Signature used to run CreatePrintDocument asynchronously.
        /// </summary>
        private delegate void PrintJobCallback(PrintJob data);
	}
}
