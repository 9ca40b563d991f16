/*
 * A RichTextBox whose native window is created with the transparent extended style and without the
 * sunken client-edge border.
 */
using System.Windows.Forms;

namespace Reflector.Application.Licensing
{
    class TransparentRTFBox : RichTextBox
    {
        private const int WS_EX_TRANSPARENT = 0x20;
        private const int WS_EX_CLIENTEDGE = 0x200;

        private System.ComponentModel.Container components;

        public TransparentRTFBox()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // With the transparent flag set, Windows paints sibling windows beneath first, so
                // the box shows what lies behind it.
                cp.ExStyle = cp.ExStyle | WS_EX_TRANSPARENT;
                // Clearing this bit removes any sunken 3D border that the base control's style
                // carries.
                cp.ExStyle = cp.ExStyle & ~WS_EX_CLIENTEDGE;
                return cp;
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
