using System.ComponentModel;
using System.Windows.Forms;

namespace RichTextFormatting
{
	internal class TransparentRichTextBox : System.Windows.Forms.RichTextBox
	{
        private System.ComponentModel.Container components = null;

		public TransparentRichTextBox() : base ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Adds extended style 32 and removes extended style 0x200 when the window is created, so
		/// the change applies only to handles created after this point.
		/// </summary>
		protected override CreateParams CreateParams 
		{
			get
			{
                CreateParams createParams = base.CreateParams;
				createParams.ExStyle |= 32;

				createParams.ExStyle = createParams.ExStyle & ~0x200;
				return createParams;
			}
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
