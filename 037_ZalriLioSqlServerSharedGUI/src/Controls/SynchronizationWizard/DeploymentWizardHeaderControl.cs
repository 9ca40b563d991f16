/*
 * Shows the current project's two comparison sources side by side in a header, marking which one
 * is the source and which the target. The constructor gets the project service by injection and
 * fills the header once from it. UpdateContent gives each side's DataSourceControl its colours,
 * content, title and arrow.
 */
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
	public class DeploymentWizardHeaderControl : UserControl
	{
		private DataSourceControl m_LeftDataSource;
		private DataSourceControl m_RightDataSource;
		private Panel m_LeftPanel;
		private Panel m_RightPanel;
		private IContainer components;
		private Panel m_BackPanel;
		private TableLayoutPanel m_MiddleTableLayoutPanel;

		[Ninject.InjectAttribute]
		[Obfuscation(Exclude = true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICurrentProjectService CurrentProjectService { get; set; }

		public DeploymentWizardHeaderControl()
		{
			InitializeComponent();
			// This must run before UpdateContent below, because the service property is only set
			// by injection and would otherwise be null.
			ObjectFactory.Inject(this);
			UpdateContent(CurrentProjectService.LeftComparisonSource, CurrentProjectService.RightComparisonSource, CurrentProjectService.SynchronizationDirection);
		}

		private void UpdateContent(IComparisonSource leftComparisonSource, IComparisonSource rightComparisonSource, SynchronizationDirection synchronizationDirection)
		{
			// Fore colour depends on both side and direction, while both sides share the same back
			// and arrow colours.
			m_LeftDataSource.ForeColor = ProjectHeaderColors.GetForeColor(DataSourceSide.Left, synchronizationDirection);
			m_LeftDataSource.BackColor = ProjectHeaderColors.SourceBackColor;
			m_LeftDataSource.ArrowColor = ProjectHeaderColors.TargetBackColor;
			m_RightDataSource.ForeColor = ProjectHeaderColors.GetForeColor(DataSourceSide.Right, synchronizationDirection);
			m_RightDataSource.BackColor = ProjectHeaderColors.SourceBackColor;
			m_RightDataSource.ArrowColor = ProjectHeaderColors.TargetBackColor;

			m_LeftDataSource.Update(leftComparisonSource);
			m_RightDataSource.Update(rightComparisonSource);

			// Any direction other than LeftToRight takes the else branch. The arrow is shown only
			// on the target side, pointing right for LeftToRight and left otherwise.
			if (synchronizationDirection == SynchronizationDirection.LeftToRight)
			{
				m_LeftDataSource.ArrowDirection = DataSourceControl.NestedArrowDirection.None;
				m_RightDataSource.ArrowDirection = DataSourceControl.NestedArrowDirection.Right;
				m_LeftDataSource.Title = "Source";
				m_RightDataSource.Title = "Target";
			}
			else
			{
				m_RightDataSource.ArrowDirection = DataSourceControl.NestedArrowDirection.None;
				m_LeftDataSource.ArrowDirection = DataSourceControl.NestedArrowDirection.Left;
				m_LeftDataSource.Title = "Target";
				m_RightDataSource.Title = "Source";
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
		/// <summary>
		/// The titles and arrows set here are replaced by UpdateContent during construction.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeploymentWizardHeaderControl));
			this.m_BackPanel = new System.Windows.Forms.Panel();
			this.m_MiddleTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_LeftPanel = new System.Windows.Forms.Panel();
			this.m_LeftDataSource = new ZalriLio.SqlServer.SharedGUI.Controls.DataSourceControl();
			this.m_RightPanel = new System.Windows.Forms.Panel();
			this.m_RightDataSource = new ZalriLio.SqlServer.SharedGUI.Controls.DataSourceControl();
			this.m_BackPanel.SuspendLayout();
			this.m_MiddleTableLayoutPanel.SuspendLayout();
			this.m_LeftPanel.SuspendLayout();
			this.m_RightPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_BackPanel
			// 
			this.m_BackPanel.Controls.Add(this.m_MiddleTableLayoutPanel);
			this.m_BackPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_BackPanel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_BackPanel.Location = new System.Drawing.Point(0, 0);
			this.m_BackPanel.Name = "m_BackPanel";
			this.m_BackPanel.Size = new System.Drawing.Size(595, 58);
			this.m_BackPanel.TabIndex = 0;
			// 
			// m_MiddleTableLayoutPanel
			// 
			this.m_MiddleTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_MiddleTableLayoutPanel.ColumnCount = 2;
			this.m_MiddleTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_MiddleTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_MiddleTableLayoutPanel.Controls.Add(this.m_LeftPanel, 0, 0);
			this.m_MiddleTableLayoutPanel.Controls.Add(this.m_RightPanel, 1, 0);
			this.m_MiddleTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_MiddleTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.m_MiddleTableLayoutPanel.Name = "m_MiddleTableLayoutPanel";
			this.m_MiddleTableLayoutPanel.RowCount = 1;
			this.m_MiddleTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_MiddleTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
			this.m_MiddleTableLayoutPanel.Size = new System.Drawing.Size(595, 58);
			this.m_MiddleTableLayoutPanel.TabIndex = 1;
			// 
			// m_LeftPanel
			// 
			this.m_LeftPanel.Controls.Add(this.m_LeftDataSource);
			this.m_LeftPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LeftPanel.Location = new System.Drawing.Point(0, 0);
			this.m_LeftPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_LeftPanel.Name = "m_LeftPanel";
			this.m_LeftPanel.Size = new System.Drawing.Size(297, 58);
			this.m_LeftPanel.TabIndex = 5;
			// 
			// m_LeftDataSource
			// 
			this.m_LeftDataSource.ArrowDirection = ZalriLio.SqlServer.SharedGUI.Controls.DataSourceControl.NestedArrowDirection.None;
			this.m_LeftDataSource.BackColor = System.Drawing.SystemColors.Control;
			this.m_LeftDataSource.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.m_LeftDataSource.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
			this.m_LeftDataSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LeftDataSource.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_LeftDataSource.ForeColor = System.Drawing.Color.Black;
			this.m_LeftDataSource.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
			this.m_LeftDataSource.Location = new System.Drawing.Point(0, 0);
			this.m_LeftDataSource.Margin = new System.Windows.Forms.Padding(0);
			this.m_LeftDataSource.Name = "m_LeftDataSource";
			this.m_LeftDataSource.Size = new System.Drawing.Size(297, 58);
			this.m_LeftDataSource.SummaryLineOne = "Data Source";
			this.m_LeftDataSource.TabIndex = 1;
			this.m_LeftDataSource.Title = "Source";
			// 
			// m_RightPanel
			// 
			this.m_RightPanel.Controls.Add(this.m_RightDataSource);
			this.m_RightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_RightPanel.Location = new System.Drawing.Point(297, 0);
			this.m_RightPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_RightPanel.Name = "m_RightPanel";
			this.m_RightPanel.Size = new System.Drawing.Size(298, 58);
			this.m_RightPanel.TabIndex = 6;
			// 
			// m_RightDataSource
			// 
			this.m_RightDataSource.ArrowDirection = ZalriLio.SqlServer.SharedGUI.Controls.DataSourceControl.NestedArrowDirection.Right;
			this.m_RightDataSource.BackColor = System.Drawing.SystemColors.Control;
			this.m_RightDataSource.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_RightDataSource.BackgroundImage")));
			this.m_RightDataSource.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.m_RightDataSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_RightDataSource.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_RightDataSource.ForeColor = System.Drawing.Color.White;
			this.m_RightDataSource.Location = new System.Drawing.Point(0, 0);
			this.m_RightDataSource.Margin = new System.Windows.Forms.Padding(0);
			this.m_RightDataSource.Name = "m_RightDataSource";
			this.m_RightDataSource.Size = new System.Drawing.Size(298, 58);
			this.m_RightDataSource.SummaryLineOne = "Data Source";
			this.m_RightDataSource.TabIndex = 2;
			this.m_RightDataSource.Title = "Target";
			// 
			// DeploymentWizardHeaderControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_BackPanel);
			this.DoubleBuffered = true;
			this.Name = "DeploymentWizardHeaderControl";
			this.Size = new System.Drawing.Size(595, 58);
			this.m_BackPanel.ResumeLayout(false);
			this.m_MiddleTableLayoutPanel.ResumeLayout(false);
			this.m_LeftPanel.ResumeLayout(false);
			this.m_RightPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

	}
}
