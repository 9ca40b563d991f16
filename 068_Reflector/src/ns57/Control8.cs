using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using App.Resources;

namespace ns57
{
	/// <summary>
	/// <para>A UserControl that shows a status icon and a text caption.</para>
	/// <para>Depending on how the text is aligned, the icon will be to the left or the right of the text.</para>
	/// </summary>
	internal class Control8 : UserControl
	{
		private bool iconVisible;
		private IContainer components;
		private Label label;
		private PictureBox icon;

		public Control8()
		{
			InitializeComponent();
			icon.BackgroundImage = LoadEmbeddedImage((string)StringTable2.TextAt67654Len32());
			// Records the inverse of the control's visibility at construction; SetIconVisible
			// later overrides it.
			iconVisible = !this.Visible;
			label.TextAlign = ContentAlignment.MiddleRight;
		}
		#region IMAGE STREAM

		/// <summary>
		/// Opens an image stream over an embedded resource.
		/// </summary>
		private static Image LoadEmbeddedImage(string imageName)
		{
			// The resource name is namespace + separator + image name; a name that does not match
			// returns null and the icon shows nothing.
			Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof (Control8).Namespace + (string)StringTable2.TextAt480Len2() + imageName);
			if (manifestResourceStream != null)
				return Image.FromStream(manifestResourceStream);

			return null;
		}
		#endregion

		#region IHM Manager

		/// <summary>
		/// Shows or hides the icon.
		/// </summary>
		/// <param name="visible">If true, the icon is shown</param>
		public void SetIconVisible(bool visible)
		{
			iconVisible = visible;
			icon.Visible = iconVisible;
		}
		#endregion

		/// <summary>
		/// The caption text that is set in the custom control.
		/// </summary>
		public override string Text
		{
			get
			{
				return label.Text;
			}
			set
			{
				label.Text = value;
				if (AutoSize)
				{
					SuspendLayout();
					try
					{
						// The new width is the icon plus the label's preferred width; the height
						// is kept.
						Size newSize = new Size(icon.Width + label.GetPreferredSize(Size).Width, Height);
						// When anchored right, the control moves left by the growth so its right
						// edge stays put; for example, growing from 100 to 130 moves X by -30.
						if ((Anchor & AnchorStyles.Right) != AnchorStyles.None)
						{
							int widthDelta = Size.Width - newSize.Width;
							Location = new Point(Location.X + widthDelta, Location.Y);
						}
						Size = newSize;
					}
					finally
					{
						ResumeLayout();
					}
				}
			}
		}

		public void SetText(string text)
		{
			Text = text;
		}

		/// <summary>
		/// Clean up resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Method get from Visual Studio .NET Form Designer and hand modified for resource code / file
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof (Control8));
			label = new Label();
			icon = new PictureBox();
			((ISupportInitialize) icon).BeginInit();
			SuspendLayout();
			// 
			// label
			// 
			resources.ApplyResources(label,(string)StringTable2.TextAt154060Len28());
			label.Name = (string)StringTable2.TextAt154060Len28();
			//
			// icon
			//
			resources.ApplyResources(icon,(string)StringTable2.TextAt153798Len32());
			icon.Name = (string)StringTable2.TextAt153798Len32();
			icon.TabStop = false;
			AutoScaleMode = AutoScaleMode.Inherit;
			resources.ApplyResources(this,"$this");
			this.Controls.Add(icon);
			this.Controls.Add(label);
			this.Name = (string)StringTable2.TextAt65710Len56();
			((ISupportInitialize)(this.icon)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
