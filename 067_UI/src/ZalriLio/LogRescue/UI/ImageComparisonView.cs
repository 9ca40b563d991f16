/*
 * Shows two stored images side by side, the "before" image on the left and the "after" image on
 * the right. The constructor builds the two picture boxes from the control's resources and then
 * sets their placeholder text. Every Layout event re-splits the client area between them.
 * LoadImages decodes both byte arrays, swaps the new images in and disposes the ones they replace.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// Displays before/after comparisons for stored images.
	/// </summary>
	internal class ImageComparisonView : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private PlaceholderPictureBox	leftPic;
		private PlaceholderPictureBox	rightPic;

		/// <summary>
		/// Construct an images comparison control
		/// </summary>
		public ImageComparisonView()
		{
			// This call must come first because it creates leftPic and rightPic. It also sets
			// their PlaceholderText to null, so the resource text assigned afterwards is what
			// actually shows.
			InitialiseComponent();
			// ensure the images are blanked out
			leftPic.PlaceholderText = Messages.GetResourceString("MSG_NOIMAGE");
			rightPic.PlaceholderText = Messages.GetResourceString("MSG_NOIMAGE");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			// Runs whether or not disposing is true, so the base control's handle and children are
			// always released.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitialiseComponent()
		{
			// Keyed by this control's type, so each GetObject cast below expects a resource with
			// that name and a value of the cast type.
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageComparisonView));
			this.leftPic = new PlaceholderPictureBox();
			this.rightPic = new PlaceholderPictureBox();
			// Layout logic is held off while the many properties are set. The matching
			// ResumeLayout(false) does not force a layout pass, so UpdateLayout first runs on the
			// next real layout.
			this.SuspendLayout();
			// 
			// leftPic
			// 
			this.leftPic.AccessibleDescription = resources.GetString("leftPic.AccessibleDescription");
			this.leftPic.AccessibleName = resources.GetString("leftPic.AccessibleName");
			this.leftPic.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("leftPic.Anchor")));
			this.leftPic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("leftPic.BackgroundImage")));
			this.leftPic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.leftPic.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("leftPic.Dock")));
			this.leftPic.PlaceholderText = null;
			this.leftPic.Enabled = ((bool)(resources.GetObject("leftPic.Enabled")));
			this.leftPic.Font = ((System.Drawing.Font)(resources.GetObject("leftPic.Font")));
			this.leftPic.Image = ((System.Drawing.Image)(resources.GetObject("leftPic.Image")));
			this.leftPic.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("leftPic.ImeMode")));
			this.leftPic.Location = ((System.Drawing.Point)(resources.GetObject("leftPic.Location")));
			this.leftPic.Name = "leftPic";
			this.leftPic.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("leftPic.RightToLeft")));
			this.leftPic.Size = ((System.Drawing.Size)(resources.GetObject("leftPic.Size")));
			this.leftPic.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("leftPic.SizeMode")));
			this.leftPic.TabIndex = ((int)(resources.GetObject("leftPic.TabIndex")));
			this.leftPic.TabStop = false;
			this.leftPic.Text = resources.GetString("leftPic.Text");
			this.leftPic.Visible = ((bool)(resources.GetObject("leftPic.Visible")));
			// 
			// rightPic
			// 
			this.rightPic.AccessibleDescription = resources.GetString("rightPic.AccessibleDescription");
			this.rightPic.AccessibleName = resources.GetString("rightPic.AccessibleName");
			this.rightPic.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("rightPic.Anchor")));
			this.rightPic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rightPic.BackgroundImage")));
			this.rightPic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.rightPic.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("rightPic.Dock")));
			this.rightPic.PlaceholderText = null;
			this.rightPic.Enabled = ((bool)(resources.GetObject("rightPic.Enabled")));
			this.rightPic.Font = ((System.Drawing.Font)(resources.GetObject("rightPic.Font")));
			this.rightPic.Image = ((System.Drawing.Image)(resources.GetObject("rightPic.Image")));
			this.rightPic.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("rightPic.ImeMode")));
			this.rightPic.Location = ((System.Drawing.Point)(resources.GetObject("rightPic.Location")));
			this.rightPic.Name = "rightPic";
			this.rightPic.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("rightPic.RightToLeft")));
			this.rightPic.Size = ((System.Drawing.Size)(resources.GetObject("rightPic.Size")));
			this.rightPic.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("rightPic.SizeMode")));
			this.rightPic.TabIndex = ((int)(resources.GetObject("rightPic.TabIndex")));
			this.rightPic.TabStop = false;
			this.rightPic.Text = resources.GetString("rightPic.Text");
			this.rightPic.Visible = ((bool)(resources.GetObject("rightPic.Visible")));
			// 
			// ImageComparison
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.leftPic);
			this.Controls.Add(this.rightPic);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "ImageComparison";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			// Hooking Layout means every resize or layout pass re-splits the area between the two
			// boxes.
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ImageComparison_Layout);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Splits the area into two halves
		/// </summary>
		private void UpdateLayout()
		{
			// For a client width of 300, halfWidth is 150: the left box becomes 150 wide and the
			// right box spans x 150 to 300. For a width of 20, halfWidth is raised to 16, so the
			// right box reaches x 32, past the client edge. An odd width such as 301 leaves one
			// pixel column uncovered.
			int halfWidth = this.ClientSize.Width / 2;
			if (halfWidth < 16)
				halfWidth = 16;
			// Only the size is set here, so the left box keeps the location it got from its
			// resources.
			this.leftPic.Size = new Size(halfWidth, this.ClientSize.Height);
			this.rightPic.Bounds = new Rectangle(halfWidth, 0, halfWidth, ClientSize.Height);
		}

		private void ImageComparison_Layout(object sender, LayoutEventArgs e)
		{
			UpdateLayout();
		}

		/// <summary>
		/// Load the two images held in the byte arrays.
		/// </summary>
		/// <remarks>Returns true if both images were read and loaded successfully.
		/// </remarks>
		/// <param name="img1">The image byte array for the "before" image.</param>
		/// <param name="img2">The image byte array for the "after" image</param>
		/// <returns>Returns whether both images loaded correctly.</returns>
		public bool LoadImages(byte[] img1, byte[] img2)
		{
			// make sure sizes are correct
			UpdateLayout();

			System.Drawing.Image image1 = null;
			System.Drawing.Image image2 = null;
			bool img1Error = false;
			bool img2Error = false;

			// A null or empty array leaves image1 null, so the box shows its placeholder. This
			// case is not counted as an error, which means two null arrays still return true.
			if (img1 != null && img1.Length > 0)
			{
				// On success the stream is deliberately left open, since a GDI+ image made by
				// FromStream needs its stream for as long as the image lives. The stream is only
				// closed when decoding fails.
				MemoryStream ms = new MemoryStream(img1, 0, img1.Length, false, false);
				try
				{
					// Data that is not a readable image throws here. The bare catch turns any
					// exception into an error flag rather than letting it escape.
					image1 = Image.FromStream(ms);
				}
				catch
				{
					img1Error = true;
					ms.Close();
				}
			}
			// Same handling for the "after" image, kept independent so one bad array does not stop
			// the other from loading.
			if (img2 != null && img2.Length > 0)
			{
				MemoryStream ms = new MemoryStream(img2, 0, img2.Length, false, false);
				try
				{
					image2 = Image.FromStream(ms);
				}
				catch
				{
					img2Error = true;
					ms.Close();
				}
			}

			// The old images are captured before replacement and disposed only after the boxes
			// point at the new ones, so a box never paints a disposed image. A failed decode still
			// clears that side and frees its previous image.
			System.Drawing.Image oldImage1 = this.leftPic.Image;
			System.Drawing.Image oldImage2 = this.rightPic.Image;
			this.leftPic.Image  = image1;
			this.rightPic.Image = image2;
			if (oldImage1 != null)
				oldImage1.Dispose();
			if (oldImage2 != null)
				oldImage2.Dispose();

			// Returns false if either image failed, even when the other one loaded and is now
			// displayed.
			if (img1Error || img2Error )
				return false;
			
			return true;
		}	
	}
}
