/*
 * Shows the command line for a deploy run and streams the tool's output into a read-only text box.
 * ReadOutput clears the box, stores the reader and starts a background thread running ReadStream.
 * ReadStream reads line by line and hands each line to the UI thread with Invoke, where
 * UpdateOutputBox appends it and scrolls to the end. AbortThread stops that thread, and Dispose
 * calls it; OnPaint draws one line along the top edge.
 */
namespace ZalriLio.SQLToolsUI.DeployDialog
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Threading;
	using System.ComponentModel;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Displays and collects the command line for Deploy
	/// </summary>
	public class CommandLinePanel : UserControl
	{
		#region Instance Variables
		/// <summary>
		/// Reader thread created by ReadOutput; each call replaces it, and AbortThread checks it
		/// for null and IsAlive before stopping it.
		/// </summary>
		private Thread m_Thread;
		/// <summary>
		/// Shared between the caller and the reader thread; ReadOutput assigns it before the thread
		/// starts, so ReadStream always sees the new reader.
		/// </summary>
		private StreamReader m_Stream;
        private System.Windows.Forms.Label m_OutputLabel;
        private System.Windows.Forms.TextBox m_OutputTextBox;
        private System.Windows.Forms.Label m_CommandLineLabel;
        private System.Windows.Forms.TextBox m_CommandLineTextBox;
        private IContainer components = null;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public CommandLinePanel()
		{
			InitializeComponent();
		}
		#endregion

		public void SetCommandLineTextBox(string exe, string arguments)
		{
			// Joins the two values with one space, e.g. "tool.exe" and "a b" give "tool.exe a b";
			// empty arguments leave a trailing space.
			m_CommandLineTextBox.Text = string.Format("{0} {1}", exe, arguments);
		}

		public void ReadOutput(StreamReader fromStream)
		{
			m_OutputTextBox.Clear();
			m_Stream = fromStream;
			m_Thread = new Thread(new ThreadStart(ReadStream));
			// A background thread does not keep the process alive if the application exits while
			// output is still being read.
			m_Thread.IsBackground = true;
			m_Thread.Start();
		}

		public void AbortThread()
		{
			if (m_Thread != null && m_Thread.IsAlive)
			{
				m_Thread.Abort();
				// Waits at most 200 ms for the thread to end and returns whether or not it has.
				m_Thread.Join(200);
			}
		}

		/// <summary>
		/// Focuses and scrolls to the end of the text in the output textbox
		/// </summary>
		public void ScrollToEnd()
		{
			m_OutputTextBox.SelectionStart = m_OutputTextBox.Text.Length;
			m_OutputTextBox.ScrollToCaret();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The reader thread invokes onto this control, so it is stopped before the child
				// components are disposed.
				AbortThread();
				
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void UpdateOutputBox(string text)
		{
			// The whole text is reassigned with the new line and a line break appended, so each
			// call adds exactly one line.
			m_OutputTextBox.Text += text + Environment.NewLine;
			ScrollToEnd();
		}

		private void ReadStream()
		{
			// The loop ends once the reader reports end of stream; ReadLine returns each line
			// without its terminator.
			while (!m_Stream.EndOfStream)
			{
				string line = m_Stream.ReadLine();
				// Text boxes may only be changed on the UI thread, so Invoke blocks this thread
				// until the line has been appended.
				this.Invoke(new Action<string>(UpdateOutputBox), new object[] { line });
			}
		}

		private void OnPaint(object sender, PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			System.Drawing.Rectangle bounds = this.ClientRectangle;
			// Both gradient colours are ControlDark, so the line drawn with this brush is one
			// solid colour.
			using(LinearGradientBrush topLeftToBottomRightBrush =
				new LinearGradientBrush(new Point(0, 0),new Point(bounds.Right, 0),
				SystemColors.ControlDark, SystemColors.ControlDark))
			using (Pen pen = new Pen(topLeftToBottomRightBrush))
			{
				graphics.DrawLine(pen, new Point(bounds.Left, 0), new Point(bounds.Right, 0));
			}
		}

		#region Public Properties
		public bool CommandLineVisible
		{
			get
			{
				return m_CommandLineTextBox.Visible;
			}
			set
			{
				// The chained assignment shows or hides the label and text box together; the
				// getter reads only the text box.
				m_CommandLineTextBox.Visible = m_CommandLineLabel.Visible = value;
			}
		}
		#endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        this.m_OutputLabel = new System.Windows.Forms.Label();
        this.m_OutputTextBox = new System.Windows.Forms.TextBox();
        this.m_CommandLineLabel = new System.Windows.Forms.Label();
        this.m_CommandLineTextBox = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
				// 
				// m_OutputLabel
				// 
        this.m_OutputLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.m_OutputLabel.Location = new System.Drawing.Point(36, 46);
        this.m_OutputLabel.Name = "m_OutputLabel";
        this.m_OutputLabel.Size = new System.Drawing.Size(77, 13);
        this.m_OutputLabel.TabIndex = 10;
        this.m_OutputLabel.Text = "Output:";
        this.m_OutputLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
				// 
				// m_OutputTextBox
				// 
        this.m_OutputTextBox.Anchor = ((AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.m_OutputTextBox.BackColor = System.Drawing.SystemColors.Window;
        this.m_OutputTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.m_OutputTextBox.Location = new System.Drawing.Point(120, 46);
        this.m_OutputTextBox.Multiline = true;
        this.m_OutputTextBox.Name = "m_OutputTextBox";
        this.m_OutputTextBox.ReadOnly = true;
        this.m_OutputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.m_OutputTextBox.Size = new System.Drawing.Size(610, 96);
        this.m_OutputTextBox.TabIndex = 9;
        this.m_OutputTextBox.WordWrap = false;
				// 
				// m_CommandLineLabel
				// 
        this.m_CommandLineLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.m_CommandLineLabel.Location = new System.Drawing.Point(36, 22);
        this.m_CommandLineLabel.Name = "m_CommandLineLabel";
        this.m_CommandLineLabel.Size = new System.Drawing.Size(77, 13);
        this.m_CommandLineLabel.TabIndex = 8;
        this.m_CommandLineLabel.Text = "Command:";
        this.m_CommandLineLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
				// 
				// m_CommandLineTextBox
				// 
        this.m_CommandLineTextBox.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.m_CommandLineTextBox.BackColor = System.Drawing.SystemColors.Window;
        this.m_CommandLineTextBox.Location = new System.Drawing.Point(120, 20);
        this.m_CommandLineTextBox.Name = "m_CommandLineTextBox";
        this.m_CommandLineTextBox.ReadOnly = true;
        this.m_CommandLineTextBox.Size = new System.Drawing.Size(610, 20);
        this.m_CommandLineTextBox.TabIndex = 7;
				// 
				// CommandLinePanel
				// 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.m_OutputLabel);
        this.Controls.Add(this.m_OutputTextBox);
        this.Controls.Add(this.m_CommandLineLabel);
        this.Controls.Add(this.m_CommandLineTextBox);
        this.Name = "CommandLinePanel";
        this.Size = new System.Drawing.Size(752, 161);
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
        this.ResumeLayout(false);
        this.PerformLayout();

		}
		#endregion
	}
}
