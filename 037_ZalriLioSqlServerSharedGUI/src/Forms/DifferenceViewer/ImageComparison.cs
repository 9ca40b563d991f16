/*
 * Shows two byte arrays side by side as stretched pictures, each in a box about half the control's
 * width. Display decodes each side on its own and reports whether both succeeded; a side that
 * fails or is empty is left blank. The boxes are resized on every Layout event and at the start of
 * each Display.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer
{
    internal class ImageComparison : UserControl
    {
        private readonly System.ComponentModel.Container components;
        private PictureBox leftPic;
        private PictureBox rightPic;

        public ImageComparison()
        {
            InitializeComponent();
        }

        public bool Display(byte[] leftImage, byte[] rightImage)
        {
            LayoutForm();
            Image leftPicture = null;
            Image rightPicture = null;
            var leftIsError = false;
            var rightIsError = false;
            if ((leftImage != null) && (leftImage.Length > 0))
            {
                var leftStream = new MemoryStream(leftImage, 0, leftImage.Length, false, false);
                try
                {
                    leftPicture = Image.FromStream(leftStream);
                }
                catch
                {
                    leftIsError = true;
                    leftStream.Close();
                }
            }
            if ((rightImage != null) && (rightImage.Length > 0))
            {
                var rightStream = new MemoryStream(rightImage, 0, rightImage.Length, false, false);
                try
                {
                    rightPicture = Image.FromStream(rightStream);
                }
                catch
                {
                    rightIsError = true;
                    rightStream.Close();
                }
            }
            // The new images are assigned before the old ones are disposed, so neither box holds a
            // disposed image.
            var oldLeft = leftPic.Image;
            var oldRight = rightPic.Image;
            leftPic.Image = leftPicture;
            rightPic.Image = rightPicture;
            if (oldLeft != null)
            {
                oldLeft.Dispose();
            }
            if (oldRight != null)
            {
                oldRight.Dispose();
            }
            // Null or empty input is not an error, so false means at least one side held bytes
            // that could not be decoded.
            if ((leftIsError | rightIsError))
            {
                return false;
            }
            return true;
        }

        public void CloseFindDialog()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            leftPic = new PictureBox();
            rightPic = new PictureBox();
            SuspendLayout();

            leftPic.BorderStyle = BorderStyle.FixedSingle;
            leftPic.Name = "leftPic";
            leftPic.Size = new Size(0xc0, 400);
            leftPic.SizeMode = PictureBoxSizeMode.StretchImage;
            leftPic.TabIndex = 0;
            leftPic.TabStop = false;

            rightPic.BorderStyle = BorderStyle.FixedSingle;
            rightPic.Location = new Point(0xd0, 0);
            rightPic.Name = "rightPic";
            rightPic.Size = new Size(0xc0, 400);
            rightPic.SizeMode = PictureBoxSizeMode.StretchImage;
            rightPic.TabIndex = 0;
            rightPic.TabStop = false;
            Controls.AddRange(new Control[]
                                  {
                                      leftPic, rightPic
                                  });
            Name = "ImageComparison";
            Size = new Size(0x188, 400);
            Layout += ImageComparison_Layout;
            ResumeLayout(false);
        }

        private void LayoutForm()
        {
            // A client width of 400 gives a boxWidth of 192, so the left box spans 0 to 192 and
            // the right box spans 208 to 400. Widths under 48 are clamped to 16.
            var boxWidth = (ClientSize.Width/2) - 8;
            if (boxWidth < 0x10)
            {
                boxWidth = 0x10;
            }
            leftPic.Size = new Size(boxWidth, ClientSize.Height);
            rightPic.Bounds = new Rectangle(boxWidth + 0x10, 0, boxWidth, ClientSize.Height);
        }

        private void ImageComparison_Layout(object sender, LayoutEventArgs e)
        {
            LayoutForm();
        }
    }
}
