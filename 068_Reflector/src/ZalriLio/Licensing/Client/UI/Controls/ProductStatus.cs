/*
 * Shows one product line: a bullet glyph tinted with the caller's colour followed by the product
 * name, in a control that grows and shrinks to fit both labels.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Licensing.Client.UI.Controls
{
	public class ProductStatus : UserControl
	{
		private IContainer components;

		private Label m_labelBullet;

		private Label m_labelProductName;

		public ProductStatus(Color color, string product)
		{
			InitializeComponent();
			m_labelBullet.ForeColor = color;
			m_labelProductName.Text = product;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		
		private void InitializeComponent()
		{
			m_labelBullet = new Label();
			m_labelProductName = new Label();
			SuspendLayout();
			m_labelBullet.AutoSize = true;
			m_labelBullet.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			m_labelBullet.ForeColor = Color.Green;
			m_labelBullet.Location = new Point(0, -5);
			m_labelBullet.Name = "m_labelBullet";
			m_labelBullet.Size = new Size(19, 19);
			m_labelBullet.TabIndex = 0;
			m_labelBullet.Text = "•";
			m_labelProductName.AutoSize = true;
			m_labelProductName.Location = new Point(16, 0);
			m_labelProductName.Name = "m_labelProductName";
			m_labelProductName.Size = new Size(112, 13);
			m_labelProductName.TabIndex = 1;
			m_labelProductName.Text = "label1";
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Controls.Add(m_labelProductName);
			Controls.Add(m_labelBullet);
			Margin = new Padding(0);
			Name = "ProductStatus";
			Size = new Size(131, 14);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
