using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQL.Controls
{
	/// <summary>
	/// The about box's fading image: 057's FadeBox (global namespace) under the name and members
	/// AboutBoxBase calls (Image, FadeIn, FadeOut, FadeFinished).
	/// </summary>
	public class FadeBox : UserControl
	{
		private readonly global::FadeBox m_Box = new global::FadeBox { Dock = DockStyle.Fill };

		public event EventHandler FadeFinished;

		public FadeBox()
		{
			m_Box.FadeCompleted += delegate { if (FadeFinished != null) FadeFinished(this, EventArgs.Empty); };
			Controls.Add(m_Box);
		}

		public Image Image
		{
			get { return m_Box.BackgroundImage; }
			set { m_Box.BackgroundImage = value; }
		}

		public void FadeIn()
		{
			m_Box.FadeIn();
		}

		public void FadeOut()
		{
			m_Box.FadeOut();
		}
	}
}
