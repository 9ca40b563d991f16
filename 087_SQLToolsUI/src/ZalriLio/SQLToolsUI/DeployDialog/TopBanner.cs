namespace ZalriLio.SQLToolsUI.DeployDialog
{
	using System.Drawing;
	using System.Windows.Forms;
	using ZalriLio.SQLToolsUI.Projects;

	/// <summary>
	/// The deploy dialog's banner: the two databases side by side, each on its own colour, with an
	/// arrow between them pointing the way the deployment goes.
	/// </summary>
	public class TopBanner : UserControl
	{
		public enum DeploymentDirections
		{
			ToRight,
			ToLeft
		}

		private DeploymentDirections m_DeploymentDirection;

		public Image ArrowImage { get; set; }
		public Color BoundsColor { get; set; }
		public Color LeftColor { get; set; }
		public Color RightColor { get; set; }
		public Image LeftDatabaseImage { get; set; }
		public Image RightDatabaseImage { get; set; }
		public string LeftDatabaseName { get; set; }
		public string RightDatabaseName { get; set; }
		public string LeftServerName { get; set; }
		public string RightServerName { get; set; }

		public DeploymentDirections DeploymentDirection
		{
			get { return m_DeploymentDirection; }
			set { m_DeploymentDirection = value; Invalidate(); }
		}

		public void SetDoubleBuffered(bool doubleBuffered)
		{
			DoubleBuffered = doubleBuffered;
		}

		/// <summary>
		/// Data source 1 stands on the left, data source 2 on the right; the arrow follows the
		/// project's direction.
		/// </summary>
		public void FillIn(IProject project)
		{
			LeftServerName = project.DataSource1.ServerName;
			LeftDatabaseName = project.DataSource1.DatabaseName;
			RightServerName = project.DataSource2.ServerName;
			RightDatabaseName = project.DataSource2.DatabaseName;
			DeploymentDirection = project.Direction == UISyncDirection.From2To1 ? DeploymentDirections.ToLeft : DeploymentDirections.ToRight;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int half = Width / 2;
			Rectangle left = new Rectangle(0, 0, half, Height - 1);
			Rectangle right = new Rectangle(half, 0, Width - half, Height - 1);
			PaintSide(e.Graphics, left, LeftColor, LeftDatabaseImage, LeftDatabaseName, LeftServerName);
			PaintSide(e.Graphics, right, RightColor, RightDatabaseImage, RightDatabaseName, RightServerName);
			if (ArrowImage != null) {
				using (Image arrow = (Image)ArrowImage.Clone()) {
					if (m_DeploymentDirection == DeploymentDirections.ToLeft) {
						arrow.RotateFlip(RotateFlipType.RotateNoneFlipX);
					}
					e.Graphics.DrawImage(arrow, half - arrow.Width / 2, (Height - arrow.Height) / 2, arrow.Width, arrow.Height);
				}
			}
			using (Pen pen = new Pen(BoundsColor)) {
				e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
			}
		}

		private void PaintSide(Graphics g, Rectangle bounds, Color color, Image image, string database, string server)
		{
			if (!color.IsEmpty) {
				using (Brush brush = new SolidBrush(color)) {
					g.FillRectangle(brush, bounds);
				}
			}
			int x = bounds.X + 8;
			if (image != null) {
				g.DrawImage(image, x, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
				x += image.Width + 6;
			}
			using (Font bold = new Font(Font, FontStyle.Bold)) {
				TextRenderer.DrawText(g, database, bold, new Point(x, bounds.Y + bounds.Height / 2 - bold.Height), ForeColor);
			}
			TextRenderer.DrawText(g, server, Font, new Point(x, bounds.Y + bounds.Height / 2), ForeColor);
		}
	}
}
