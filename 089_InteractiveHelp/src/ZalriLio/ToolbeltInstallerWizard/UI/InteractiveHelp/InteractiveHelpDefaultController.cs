using System;
using System.ComponentModel;

namespace ZalriLio.ToolbeltInstallerWizard.UI.InteractiveHelp
{
	/// <summary>
	/// When using the Interactive Help system, you should instantiate one copy of this
	/// class, either by dragging onto your form, or adding to somewhere in your main initialization
	/// code.  
	/// </summary>
	public class InteractiveHelpDefaultController : Component
	{
		/// <summary>
		/// Disposed in Dispose(bool) when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Public methods

		/// <summary>
		/// When instantiated via the constructor with no parameters.  You will want to set the 
		/// DefaultHelpFile property.
		/// </summary>
		public InteractiveHelpDefaultController()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		
		/// <summary>
		/// This is used by the Windows Form Designer.
		/// </summary>
		/// <param name="container"></param>
		public InteractiveHelpDefaultController(System.ComponentModel.IContainer container)
		{
			// Null is rejected before the controller adds itself. Once added, it is disposed along
			// with the container.
			if( container == null )
			{
				throw new ArgumentNullException("container");
			}
			container.Add(this);
			InitializeComponent();
		}
		#endregion

		/// <summary>
		/// The value lives in a static on InteractiveHelpForm, so every controller and every help
		/// form share it. Setting it through one instance changes it for all.
		/// </summary>
		public string DefaultHelpFile
		{
			get
			{
				return InteractiveHelpForm.DefaultHelpFile;
			}
			set
			{
				InteractiveHelpForm.DefaultHelpFile = value; 
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#region Cleanup (Designer)
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Cleanup
	}
}
