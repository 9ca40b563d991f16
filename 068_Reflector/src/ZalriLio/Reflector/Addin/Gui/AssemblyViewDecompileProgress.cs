using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AssemblyCaching;
using ZalriLio.Reflector.Addin.Engine;

namespace ZalriLio.Reflector.Addin.Gui
{
	public class AssemblyViewDecompileProgress : Form
	{
		private int _projectCount = 0;
		private int _totalCount;
		private readonly Action<int> _finishedAction;
		private readonly Action<int> _okAction;
		private System.ComponentModel.IContainer components;
		private Button m_Button_Cancel;
		private ProgressGrid progressGrid;
		private Button m_Button_Ok;
		private readonly CancelToken _cancellation = new CancelToken();

		public AssemblyViewDecompileProgress(Action<int> finishedAction, Action<int> okAction)
		{
			InitializeComponent();
			this._finishedAction = finishedAction;
			this._okAction = okAction;
		}

		internal CancelToken GetCancelToken()
		{
			return _cancellation;
		}

		internal void AddRows(List<AssemblyReference> assembliesToDecompile)
		{
			foreach (var a in assembliesToDecompile)
				progressGrid.AddRow(a);
			// Resets both counts to this list's size instead of adding to them. For example, three
			// rows give 3, and three OnAssemblyFinished calls bring the count to zero.
			_projectCount = _totalCount = assembliesToDecompile.Count;
		}

		internal void SetProgressCount(AssemblyReference assemblyReference, int relativeProgress)
		{
			// Formats a value of 42 as "42% Complete".
			progressGrid.SetProgress(assemblyReference, String.Format("{0}% Complete", relativeProgress));
		}

		internal void SetStatus(AssemblyReference assemblyReference, ProgressStatus progressStatus)
		{
			progressGrid.SetRowStatus(assemblyReference, progressStatus);
		}

		internal void OnAssemblyFinished()
		{
			_projectCount--;

			if (_projectCount == 0)
			{
				m_Button_Cancel.Enabled = false;
				m_Button_Ok.Enabled = true;
				if (_finishedAction != null)
					_finishedAction(_totalCount);
			}
		}

		private void m_Button_Cancel_Click(object sender, EventArgs e)
		{
			this._cancellation.Cancel();
		}

		private void m_Button_Ok_Click(object sender, EventArgs e)
		{
			if (_okAction != null)
				if (!_cancellation.IsCancelled())
					_okAction(_totalCount);
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssemblyViewDecompileProgress));
			this.m_Button_Cancel = new System.Windows.Forms.Button();
			this.progressGrid = new ProgressGrid();
			this.m_Button_Ok = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_Button_Cancel
			// 
			this.m_Button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Button_Cancel.Location = new System.Drawing.Point(260, 228);
			this.m_Button_Cancel.Name = "m_Button_Cancel";
			this.m_Button_Cancel.Size = new System.Drawing.Size(75, 23);
			this.m_Button_Cancel.TabIndex = 2;
			this.m_Button_Cancel.Text = "Cancel";
			this.m_Button_Cancel.UseVisualStyleBackColor = true;
			this.m_Button_Cancel.Click += new System.EventHandler(this.m_Button_Cancel_Click);
			// 
			// progressGrid
			// 
			this.progressGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.progressGrid.Location = new System.Drawing.Point(12, 12);
			this.progressGrid.Name = "progressGrid";
			this.progressGrid.Size = new System.Drawing.Size(404, 210);
			this.progressGrid.TabIndex = 3;
			// 
			// m_Button_Ok
			// 
			this.m_Button_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Button_Ok.Enabled = false;
			this.m_Button_Ok.Location = new System.Drawing.Point(341, 228);
			this.m_Button_Ok.Name = "m_Button_Ok";
			this.m_Button_Ok.Size = new System.Drawing.Size(75, 23);
			this.m_Button_Ok.TabIndex = 4;
			this.m_Button_Ok.Text = "OK";
			this.m_Button_Ok.UseVisualStyleBackColor = true;
			this.m_Button_Ok.Click += new System.EventHandler(this.m_Button_Ok_Click);
			// 
			// AssemblyViewDecompileProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(428, 254);
			this.Controls.Add(this.m_Button_Ok);
			this.Controls.Add(this.progressGrid);
			this.Controls.Add(this.m_Button_Cancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AssemblyViewDecompileProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Decompiling Assemblies";
			this.ResumeLayout(false);
		}
	}
}
