using System.Drawing;
using System.Windows.Forms;

using Reflector.CodeModel;
using Reflector.PowerCommands.Commands.Base;
using Reflector.PowerCommands.Commands.UI;
using Reflector.PowerCommands.Configuration.Query.Commands.Base;
using Reflector.PowerCommands.Extensions;

namespace Reflector.PowerCommands.Configuration.Query.Commands
{
	/// <summary>
	/// Shows the QueryEditor Window.
	/// </summary>
	internal class ShowQueryEditorCommand : QueryEditorCommandBase
	{
		#region Construction
		/// <summary>
		/// Initializes a new instance of the <see cref="ShowQueryEditorCommand"/> class.
		/// </summary>
		/// <param name="owner">The QueryEditor <c>Activatable</c> owner.</param>
		/// <param name="buttons">The buttons that should be reminded of the active setting.</param>
		public ShowQueryEditorCommand(QueryEditor owner, params ICommandBarButton[] buttons)
			: base(owner, buttons) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ShowQueryEditorCommand"/> class.
		/// </summary>
		/// <param name="owner">The QueryEditor <c>Activatable</c> owner.</param>
		/// <param name="image">The image.</param>
		/// <param name="buttons">The buttons that should be reminded of the active setting.</param>
		public ShowQueryEditorCommand(QueryEditor owner, Image image, params ICommandBarButton[] buttons)
			: base(owner, image, buttons) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ShowQueryEditorCommand"/> class.
		/// </summary>
		/// <param name="owner">The QueryEditor <c>Activatable</c> owner.</param>
		/// <param name="image">The image.</param>
		/// <param name="keyBinding">The key binding.</param>
		/// <param name="buttons">The buttons that should be reminded of the active setting.</param>
		public ShowQueryEditorCommand(QueryEditor owner, Image image, Keys keyBinding, params ICommandBarButton[] buttons)
			: base(owner, image, keyBinding, buttons) { }
		#endregion

		#region Fields
		/// <summary>
		/// The command name.
		/// </summary>
		public const string Name = "QueryEditor";

		/// <summary>
		/// returns if this command is checked or not
		/// </summary>
		private bool IsChecked 
		{ 
			get { return Owner.WindowManager.Windows[WindowName].Visible;} 
		}
		#endregion

		#region Methods
		/// <summary>
		/// Toggles the editor window and then syncs the start/stop state, the check buttons and
		/// focus to the state the window ended up in.
		/// </summary>
		public override void Run()
		{
			var newState = !IsChecked;

			// The window's Visible flag is the single source of truth; IsChecked reads it back, so
			// it must be set before the calls below.
			Owner.WindowManager.Windows[WindowName].Visible = newState;
			// Reads IsChecked again rather than using newState, so the start/stop state follows
			// whatever the window manager actually applied.
			Owner.SetStartStop(IsChecked);
			SynchronizeCheckbuttons();
			Owner.Focus();
		}

		/// <summary>
		/// Updates the <see cref="ICommandBarButton.Checked"/> flag of buttons.
		/// </summary>
		public void SynchronizeCheckbuttons()
		{
			// Only buttons that are check boxes carry a Checked flag; plain buttons are skipped.
			foreach (var button in Buttons)
			{
				ICommandBarCheckBox checkbutton = button as ICommandBarCheckBox;
                if(checkbutton!=null)
				    checkbutton.Checked = IsChecked;
			}
		}
		#endregion
	}
}
