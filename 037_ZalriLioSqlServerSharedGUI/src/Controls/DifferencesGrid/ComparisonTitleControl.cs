using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
	/// <summary>
	/// The header above the differences grid: the two sides of the comparison with the
	/// deployment arrow between them, how many items are selected, and the Deploy button.
	/// Double-clicking the header asks for the direction to be switched.
	/// </summary>
	public class ComparisonTitleControl : UserControl
	{
		private readonly Label m_LeftSource = CreateSourceLabel(ContentAlignment.MiddleRight);
		private readonly PictureBox m_Arrow = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage };
		private readonly Label m_RightSource = CreateSourceLabel(ContentAlignment.MiddleLeft);
		private readonly Label m_Counts = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
		private readonly Button m_DeployButton = new Button { Text = "Deploy...", Dock = DockStyle.Right, AutoSize = true, Enabled = false };

		public event EventHandler DeployButtonClicked;
		public event EventHandler HeaderDoubleClicked;

		public ComparisonTitleControl()
		{
			var header = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1 };
			header.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			header.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
			header.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			header.Controls.Add(m_LeftSource, 0, 0);
			header.Controls.Add(m_Arrow, 1, 0);
			header.Controls.Add(m_RightSource, 2, 0);

			var footer = new Panel { Dock = DockStyle.Bottom, Height = 24 };
			footer.Controls.Add(m_Counts);
			footer.Controls.Add(m_DeployButton);

			Controls.Add(header);
			Controls.Add(footer);

			foreach (Control c in new Control[] { header, m_LeftSource, m_Arrow, m_RightSource })
				c.DoubleClick += (s, e) => HeaderDoubleClicked?.Invoke(this, EventArgs.Empty);
			m_DeployButton.Click += (s, e) => DeployButtonClicked?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Shows both sides and the direction between them. Deploy is enabled only when the
		/// project can be deployed.
		/// </summary>
		public void UpdateContent(IComparisonSource left, IComparisonSource right, SynchronizationDirection direction, bool canDeploy)
		{
			ShowSource(m_LeftSource, left);
			ShowSource(m_RightSource, right);
			m_Arrow.Image = ArrowImagesHelper.GetArrow(direction, ArrowImageSize.Regular32, Hue.Original);
			m_DeployButton.Enabled = canDeploy;
		}

		public void SetCounts(int selected, int total)
		{
			m_Counts.Text = string.Format("{0} of {1} selected for deployment", selected, total);
		}

		private static void ShowSource(Label label, IComparisonSource source)
		{
			label.Text = source == null ? string.Empty : source.SummaryLineOne + Environment.NewLine + source.SummaryLineTwo;
			label.Image = source?.GetDataSourceTitleImage(DataSourceImageSize.Regular32);
		}

		private static Label CreateSourceLabel(ContentAlignment alignment)
		{
			return new Label
			{
				Dock = DockStyle.Fill,
				AutoEllipsis = true,
				TextAlign = alignment,
				ImageAlign = alignment == ContentAlignment.MiddleRight ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleRight
			};
		}
	}
}
