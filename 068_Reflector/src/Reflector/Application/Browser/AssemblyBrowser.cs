/*
 * Shows loaded assemblies in a tree, turns clicks and keys into navigation, activation and copy
 * actions, and rebuilds the tree without letting bursts of requests rebuild it too often. The
 * constructor registers the browser with the command manager and builds a set of named context
 * menus. Each menu button carries a command name that the command manager routes back to Execute
 * and QueryStatus here, or to the active view. The ActiveView setter swaps which view is a command
 * target and picks the matching menu by name. UpdateAssemblyList debounces through a one-shot
 * timer, rebuilds flat or as a tree, then restores the previous selection by code identifier.
 */
using System;
using System.Windows.Forms;

using Reflector.Application.UserInterface;
using Reflector.CodeModel;
using System.Drawing;
using Reflector.Application.Logging;
using Reflector.Application.Util;
using App.Resources;
using log4net;

namespace Reflector.Application.Browser
{
	internal class AssemblyBrowser : AssemblyTreeView, IAssemblyBrowserInternal, IAssemblyBrowser2, IAssemblyBrowser, ICommandTarget
	{
		/// <summary>
		/// Minimum gap between two real rebuilds. A call that comes sooner after the previous call
		/// is deferred to the timer instead of running.
		/// </summary>
		private const long MinDurationBetweenUpdatesMillis = 500;
		/// <summary>
		/// Added to the minimum gap to get the timer interval (500 + 250 = 750 ms). A deferred
		/// rebuild therefore finds at least 750 ms since the last recorded call, which passes the
		/// 500 ms check.
		/// </summary>
		private const long UpdateRateLimitTimerExtraDelayMillis = 250;
		private const string MenuItemString_Decommpile = "&Decompile";

		/// <summary>
		/// Needs the service provider to supply ICommandManager and ICommandBarManager. Both are
		/// used without null checks, so construction fails if either is missing.
		/// </summary>
		public AssemblyBrowser(IServiceProvider serviceProvider) : base(serviceProvider)
		{
			m_UpdateRateLimitTimerLock = new object();

			ICommandManager commandManager = (ICommandManager)serviceProvider.GetService(typeof(ICommandManager));
			// Registering the browser as a command target is what lets the command names in the
			// buttons below reach Execute and QueryStatus.
			commandManager.AddTarget(this);

			ICommandBarManager commandBarManager = (ICommandBarManager)serviceProvider.GetService(typeof(ICommandBarManager));
			ICommandBar commandBar = null;

			// The first menu holds only Back and Forward and becomes the initial ContextMenu. The
			// ActiveView setter also falls back to this same name when there is no active view.
			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.ReadSegment84612());
			// Keys.XButton1 | Keys.Space is 0x05 | 0x20 = 0x25, which is Keys.Left, so this
			// shortcut is Alt+Left. In the Forward line the extra RButton (0x02) makes 0x27,
			// Keys.Right, so that shortcut is Alt+Right.
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			ContextMenu = (ContextMenu)commandBar;

			// Every later menu is looked up by name when a view with that CommandBar name becomes
			// active. Each one repeats Back and Forward so history navigation works whatever view
			// is shown.
			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText016());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.AddToFavorites, (string)StringTable2.ReadSegment70144(), Keys.Control | Keys.K, (string)StringTable2.ReadSegment53464());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.List, (string)StringTable2.ReadSegment235570(), Keys.None, (string)StringTable2.ReadSegment228134());
			// This icon comes from the image cache of the assembly that defines
			// InternalApplicationManager, looked up by key, rather than from CommandIcons. The
			// same lookup recurs in several menus below.
			AddCommandButton(commandBar, ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(InternalApplicationManager)))[(string)StringTable2.ReadSegment234572()], (string)StringTable2.ReadSegment225730(), Keys.Control | Keys.R, (string)StringTable2.ReadSegment233184());
			AddCommandButton(commandBar, CommandIcons.Save, (string)StringTable2.ReadSegment207086(), Keys.None, (string)StringTable2.ReadSegment243934());
			// Buttons added with a null image still carry a command name, so they are dispatched
			// and enabled the same way as icon buttons.
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment82104(), Keys.None, (string)StringTable2.ReadSegment81646());
			AddCommandButton(commandBar, CommandIcons.Delete, (string)StringTable2.ReadSegment80740(), Keys.Delete, (string)StringTable2.ReadSegment80314());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText017());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment49496(), Keys.None, (string)StringTable2.ReadSegment78826());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText019());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.AddToFavorites, (string)StringTable2.ReadSegment70144(), Keys.Control | Keys.K, (string)StringTable2.ReadSegment53464());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.List, (string)StringTable2.ReadSegment235570(), Keys.None, (string)StringTable2.ReadSegment228134());
			AddCommandButton(commandBar, ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(InternalApplicationManager)))[(string)StringTable2.ReadSegment234572()], (string)StringTable2.ReadSegment225730(), Keys.Control | Keys.R, (string)StringTable2.ReadSegment233184());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText018());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText020());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.AddToFavorites, (string)StringTable2.ReadSegment70144(), Keys.Control | Keys.K, (string)StringTable2.ReadSegment53464());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.List, (string)StringTable2.ReadSegment76650(), Keys.None, (string)StringTable2.ReadSegment76288());
			AddCommandButton(commandBar, CommandIcons.Save, (string)StringTable2.Text75756Len22(), Keys.F12, (string)StringTable2.ReadSegment75492());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.ReadSegment58022());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.List, (string)StringTable2.ReadSegment235570(), Keys.None, (string)StringTable2.ReadSegment228134());
			AddCommandButton(commandBar, ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(InternalApplicationManager)))[(string)StringTable2.ReadSegment234572()], (string)StringTable2.ReadSegment225730(), Keys.Control | Keys.R, (string)StringTable2.ReadSegment233184());
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment214028(), Keys.Control | Keys.M, (string)StringTable2.ReadSegment231886());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText021());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.AddToFavorites, (string)StringTable2.ReadSegment70144(), Keys.Control | Keys.K, (string)StringTable2.ReadSegment53464());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.List, (string)StringTable2.ReadSegment235570(), Keys.None, (string)StringTable2.ReadSegment228134());
			AddCommandButton(commandBar, ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(InternalApplicationManager)))[(string)StringTable2.ReadSegment234572()], (string)StringTable2.ReadSegment225730(), Keys.Control | Keys.R, (string)StringTable2.ReadSegment233184());
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment214028(), Keys.Control | Keys.M, (string)StringTable2.ReadSegment231886());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment57030(), Keys.Control | Keys.I, (string)StringTable2.ReadSegment25186());
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment55600(), Keys.Control | Keys.T, (string)StringTable2.ReadSegment54794());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.ReadSegment70802());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment22304(), Keys.Control | Keys.T, (string)StringTable2.ReadSegment69538());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText023());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.AddToFavorites, (string)StringTable2.ReadSegment70144(), Keys.Control | Keys.K, (string)StringTable2.ReadSegment53464());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.List, (string)StringTable2.ReadSegment235570(), Keys.None, (string)StringTable2.ReadSegment228134());
			AddCommandButton(commandBar, ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(InternalApplicationManager)))[(string)StringTable2.ReadSegment234572()], (string)StringTable2.ReadSegment225730(), Keys.Control | Keys.R, (string)StringTable2.ReadSegment233184());
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment214028(), Keys.Control | Keys.M, (string)StringTable2.ReadSegment231886());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.ReadSegment67196());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment66348(), Keys.None, (string)StringTable2.ReadSegment17146());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText022());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.AddToFavorites, (string)StringTable2.ReadSegment70144(), Keys.Control | Keys.K, (string)StringTable2.ReadSegment53464());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.List, (string)StringTable2.ReadSegment235570(), Keys.None, (string)StringTable2.ReadSegment228134());
			AddCommandButton(commandBar, ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(InternalApplicationManager)))[(string)StringTable2.ReadSegment234572()], (string)StringTable2.ReadSegment225730(), Keys.Control | Keys.R, (string)StringTable2.ReadSegment233184());
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment214028(), Keys.Control | Keys.M, (string)StringTable2.ReadSegment231886());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment63202(), Keys.Control | Keys.T, (string)StringTable2.ReadSegment31638());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText025());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.AddToFavorites, (string)StringTable2.ReadSegment70144(), Keys.Control | Keys.K, (string)StringTable2.ReadSegment53464());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.List, (string)StringTable2.ReadSegment235570(), Keys.None, (string)StringTable2.ReadSegment228134());
			AddCommandButton(commandBar, ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(InternalApplicationManager)))[(string)StringTable2.ReadSegment234572()], (string)StringTable2.ReadSegment225730(), Keys.Control | Keys.R, (string)StringTable2.ReadSegment233184());
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment214028(), Keys.Control | Keys.M, (string)StringTable2.ReadSegment231886());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment60914(), Keys.Control | Keys.T, (string)StringTable2.ReadSegment60342());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.LookupText024());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.AddToFavorites, (string)StringTable2.ReadSegment70144(), Keys.Control | Keys.K, (string)StringTable2.ReadSegment53464());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.List, (string)StringTable2.ReadSegment235570(), Keys.None, (string)StringTable2.ReadSegment228134());
			AddCommandButton(commandBar, ImageCache.GetImageCache(System.Reflection.Assembly.GetAssembly(typeof(InternalApplicationManager)))[(string)StringTable2.ReadSegment234572()], (string)StringTable2.ReadSegment225730(), Keys.Control | Keys.R, (string)StringTable2.ReadSegment233184());
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment214028(), Keys.Control | Keys.M, (string)StringTable2.ReadSegment231886());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, null, (string)StringTable2.ReadSegment58324(), Keys.Control | Keys.T, (string)StringTable2.ReadSegment42102());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.ReadSegment57320());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());

			commandBar = commandBarManager.CommandBars.AddContextMenu((string)StringTable2.ReadSegment56838());
			AddCommandButton(commandBar, CommandIcons.Back, (string)StringTable2.ReadSegment101032(), Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232654());
			AddCommandButton(commandBar, CommandIcons.Forward, (string)StringTable2.ReadSegment240380(), Keys.RButton | Keys.XButton1 | Keys.Space | Keys.Alt, (string)StringTable2.ReadSegment232100());
			commandBar.Items.AddSeparator();
			AddCommandButton(commandBar, CommandIcons.Copy, (string)StringTable2.TextAt79052Len10(), Keys.Control | Keys.C, (string)StringTable2.ReadSegment82462());
		}

		/// <summary>
		/// UpdateAssemblyList reads a property from this configuration without a null check, so it
		/// must be set before the first rebuild.
		/// </summary>
		public IConfiguration Configuration
		{
			get { return configuration; }
			set { configuration = value; }
		}

		/// <summary>
		/// The Back and Forward names compared here are the same strings stored on the Back and
		/// Forward buttons in the constructor, so clicking them ends here through the command
		/// manager. Names this method does not recognise are ignored.
		/// </summary>
		public void Execute(string commandName)
		{
			if (commandName == (string)StringTable2.ReadSegment232654())
				GoBack();
			else if (commandName == (string)StringTable2.ReadSegment232100())
				GoForward();
			else if (commandName == (string)StringTable2.ReadSegment241810())
				ExecuteCopyCodeIdentifier(true);
		}

		/// <summary>
		/// Used by UpdateContextMenu to enable or disable buttons. Any command name not handled
		/// here reports false.
		/// </summary>
		public bool QueryStatus(string commandName)
		{
			if (commandName == (string)StringTable2.ReadSegment232654())
				return CanGoBack;
			if (commandName == (string)StringTable2.ReadSegment232100())
				return CanGoForward;
			if (commandName == (string)StringTable2.ReadSegment241810())
				return CanCopyCodeIdentifier;
			return false;
		}

		/// <summary>
		/// Runs the copy routine in test-only mode, so the enabled state and the real copy share
		/// one type check and cannot disagree.
		/// </summary>
		private bool CanCopyCodeIdentifier { get { return ExecuteCopyCodeIdentifier(false); } }
		/// <summary>
		/// Returns whether the active item is one of the listed code-model kinds. The clipboard is
		/// touched only when putOnClipboard is true. An unsupported or null item returns false with
		/// no side effect.
		/// </summary>
		private bool ExecuteCopyCodeIdentifier(bool putOnClipboard)
		{
			object item = ActiveItem;

			if (!(
				item is IAssembly ||
				item is IModule ||
				item is ITypeDeclaration ||
				item is IFieldDeclaration ||
				item is IMethodDeclaration ||
				item is IPropertyDeclaration ||
				item is IEventDeclaration ||
				item is IResource)) return false;

			CodeIdentifier identifier = new CodeIdentifier(item);
			if (putOnClipboard)
			{
				try
				{
					// The second argument true asks Windows Forms to keep the data on the
					// clipboard after the application exits.
					Clipboard.SetDataObject(identifier.Identifier, true);
				}
				catch (SystemException ex)
				{
					// Clipboard access can fail, for example when another process holds the
					// clipboard. The failure is shown to the user and the method still returns
					// true, since the item itself was copyable.
					MessageBox.Show((IWin32Window)null, ex.Message, StringTable.GetString((string)StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}

			return true;
		}

		public event EventHandler<AssemblyTreeViewActiveItemChangedEventArgs> ActiveItemChanged;

		// we don't want to do the actual update more often than once per this duration
		//  but a last update should occur after this duration has passed
		// i.e. if you add two files close but not at the same time, you'll get two updates,
		//  but add files back-to-back and you should only get one

		private static bool IsControlKeyDown()
		{
			// Control.ModifierKeys reports only modifier flags. Any other modifier held together
			// with Control falls to the default case and counts as not down.
			switch (Control.ModifierKeys)
			{
				case Keys.ControlKey:
				case Keys.Control:
				case Keys.Control | Keys.ControlKey:
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}
		
		/// <summary>
		/// The event is raised only when the active view is an AssemblyBrowserItem. It fires before
		/// the base handling runs. The new-tab flag is true if Control is held or a middle click is
		/// in progress.
		/// </summary>
		protected override void OnActiveItemChanged(EventArgs e)
		{
			if (ActiveView is AssemblyBrowserItem item)
			{
				if (ActiveItemChanged != null)
				{
					ActiveItemChanged(this, new AssemblyTreeViewActiveItemChangedEventArgs(item, IsControlKeyDown() || m_IsOpenInNewTabRequest));
				}
			}
			base.OnActiveItemChanged (e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The base handler runs first. The node is then selected explicitly for left, right
			// and middle buttons, so a right click selects the node under the mouse before its
			// context menu appears.
			base.OnMouseDown (e);
			switch (e.Button)
			{
				case MouseButtons.Left:case MouseButtons.Right:case MouseButtons.Middle:
				{
					AssemblyBrowserItem node = (AssemblyBrowserItem)GetNodeAt(e.X, e.Y);
					if (node != null)
					{
						// The flag is raised only around the selection and activation below. Any
						// active-item change raised during those calls reports a new-tab request,
						// and resetting it afterwards keeps later changes from doing so.
						if (e.Button == MouseButtons.Middle)
							m_IsOpenInNewTabRequest = true;
						SelectedNode = node;

						// Only a left double click on a node with no children activates it. Double
						// clicks on parents are left to the tree's own expand and collapse
						// behaviour.
						if (e.Button == MouseButtons.Left && e.Clicks == 2 && node.Nodes.Count == 0)
							node.Activate();

						m_IsOpenInNewTabRequest = false;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Returning true consumes the key. Keys not matched here go to the base class.
		/// </summary>
		protected override bool ProcessDialogKey(Keys key)
		{
			// Enter toggles the selected item instead of activating it.
			if (key == Keys.Enter)
			{
				AssemblyBrowserItem item = SelectedNode as AssemblyBrowserItem;

				if (item != null)
				{
					item.Toggle();
					return true;
				}
			}
			// Space first raises OnActiveItemChanged, which notifies ActiveItemChanged subscribers
			// if the active view is a browser item, and then activates the selected item.
			if (key == Keys.Space)
			{
				AssemblyBrowserItem item = SelectedNode as AssemblyBrowserItem;

				if (item != null)
				{
					OnActiveItemChanged(null);
					item.Activate();
					return true;
				}
			}
			// Delete and Backspace only close top-level assembly items. On other nodes the key
			// falls through to the base handling.
			if (key == Keys.Delete || key == Keys.Back)
			{
				AssemblyItem assemblyItem = SelectedNode as AssemblyItem;

				if (assemblyItem != null)
				{
					assemblyItem.Close();
					return true;
				}
			}
			if (key == (Keys.Control | Keys.D))
			{
				// Ctrl+D finds a window by name, assumes its content is a DisassemblerWindow,
				// switches it to the first registered language and shows it. At least one language
				// must be registered.
				ILanguageManager languageManager = (ILanguageManager)ServiceProvider.GetService(typeof(ILanguageManager));
				IWindowManager windowManager = (IWindowManager)ServiceProvider.GetService(typeof(IWindowManager));
				IWindow window = windowManager.Windows[(string)StringTable2.LookupText281()];
				DisassemblerWindow disassemblerWindow = (DisassemblerWindow)window.Content;
				disassemblerWindow.ActiveLanguage = languageManager.Languages[0];
				window.Visible = true;
				return true;
			}
			// Control plus Left or Right (the same 0x25 and 0x27 encodings used for the Back and
			// Forward shortcuts) are reported as not handled, so they are not consumed as dialog
			// keys.
			if (key == (Keys.Control | Keys.XButton1 | Keys.Space) || key == (Keys.Control | Keys.RButton | Keys.XButton1 | Keys.Space))
			{
				return false;
			}

			return base.ProcessDialogKey(key);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Ctrl+Alt+D walks forward through visible nodes from the selection, expanding each
			// one. Newly expanded children become visible and are visited in turn, so everything
			// after the selection is expanded. The loop ends when no next visible node exists.
			if (e.KeyData == (Keys.Control | Keys.Alt | Keys.D))
			{
				TreeNode node = SelectedNode;
				while (true)
				{
					if (node == null)
					{
						e.Handled = true;
						break;
					}
					node.Expand();
					node = node.NextVisibleNode;
					if (node != null)
						SelectedNode = node;
					// DoEvents lets the tree repaint and process messages between expansions.
					// Without it the walk would freeze the UI on a large tree.
					System.Windows.Forms.Application.DoEvents();
				}
			}

			// Ctrl+Alt+C copies the identifier directly, bypassing the command manager, and does
			// not mark the key as handled.
			if (e.KeyData == (Keys.Control | Keys.Alt | Keys.C))
				ExecuteCopyCodeIdentifier(true);
			if (e.KeyData == (Keys.Control | Keys.Alt | Keys.G))
			{
				ShowLines = !ShowLines;
				e.Handled = true;
			}
			// Ctrl+Alt+S saves the active assembly through the assembly manager, next to its
			// current location with a suffix appended to the path. Nothing happens if the active
			// item is not an assembly.
			if (e.KeyData == (Keys.Control | Keys.Alt | Keys.S))
			{
				if (ActiveItem is IAssembly assembly)
				{
					IAssemblyManager assemblyManager = (IAssemblyManager)ServiceProvider.GetService(typeof(IAssemblyManager));
					assemblyManager.SaveFile(assembly, assembly.Location + (string)StringTable2.DecodeAt1378Len2());
				}
			}
			// The base handler is always called, including after the combinations above.
			base.OnKeyDown (e);
		}


		/// <summary>
		/// Creates the one-shot timer on first use. Every call then stops it, and restarts it if
		/// asked, so repeated calls push the deferred rebuild back to a full 750 ms after the
		/// latest one. Passing false just cancels any pending deferred rebuild.
		/// </summary>
		private void ResetUpdateTimer(bool startAgain)
		{
			// The timer's Elapsed handler checks InvokeRequired, so it may run off the UI thread.
			// The lock keeps creation and stop/start of the shared timer from interleaving.
			lock (m_UpdateRateLimitTimerLock)
			{
				if (m_UpdateRateLimitTimer == null)
				{
					m_UpdateRateLimitTimer = new NonBoSTimer((string)StringTable2.ReadSegment56408())
					{
						AutoReset = false,
						IntervalMillis = MinDurationBetweenUpdatesMillis + UpdateRateLimitTimerExtraDelayMillis
					};
					m_UpdateRateLimitTimer.Elapsed += m_UpdateRateLimitTimer_Elapsed;
				}
				m_UpdateRateLimitTimer.Stop();
				if (startAgain)
					m_UpdateRateLimitTimer.Start();
			}
		}

		private void m_UpdateRateLimitTimer_Elapsed(object sender, NonBoSElapsedEventArgs e)
		{
			// The rebuild touches tree nodes, so when the timer fires on another thread the call
			// is marshalled to the UI thread with BeginInvoke.
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(UpdateAssemblyList));
				return;
			}
			UpdateAssemblyList();
		}

		public void UpdateAssemblyList()
		{
			UpdateAssemblyList(false);
		}

		/// <summary>
		/// Every call records its time, even one that is deferred. Example with forceRightNow
		/// false: a call at t=0 runs (the stored time starts at 0, so the first gap is large). A
		/// call at 100 sees a gap of 100 &lt; 500 and schedules 850. A call at 300 sees 200 and
		/// reschedules 1050. The timer call at 1050 sees 750 and rebuilds once.
		/// </summary>
		public void UpdateAssemblyList(bool forceRightNow)
		{
			long nowMillis = TimeUtils.TicksToMilliseconds(DateTime.Now.Ticks);
			// get private value and update it
			long lastMillis = m_LastUpdateTimeMillis;
			m_LastUpdateTimeMillis = nowMillis;
			if (forceRightNow)
			{
				// A forced rebuild cancels any pending deferred one so the same change is not
				// applied twice.
				ResetUpdateTimer(false);
			}
			else if (nowMillis - lastMillis < MinDurationBetweenUpdatesMillis)
			{
				ResetUpdateTimer(true);
				return;
			}

			// The active item is captured as an identifier before the rebuild so it can be
			// resolved again against the new tree.
			CodeIdentifier identifier = ActiveItem == null ? null : new CodeIdentifier(ActiveItem);

			// find the index of the root in this tree so that if the active item disappears, a different root will be selected
			TreeNode node = SelectedNode;
			while (node != null && node.Parent != null)
			{
				node = node.Parent;
			}
			// -1 means nothing was selected, which disables the root fallback below.
			int selectedRootIndex = node == null ? -1 : node.Index;

			// A configuration property chooses between the flat and the tree layout.
			if (configuration.GetProperty((string)StringTable2.ReadSegment103606()) == (string)StringTable2.TextAt11400Len8())
				UpdateAssemblyListFlat();
			else
				UpdateAssemblyListTree();

			if (identifier != null)
			{
				IAssemblyManager assemblyManager = (IAssemblyManager)ServiceProvider.GetService(typeof(IAssemblyManager));
				IXapManager xapManager = (IXapManager)ServiceProvider.GetService(typeof(IXapManager));
				// Resolving may fail if the item's assembly was removed. In that case the code
				// falls back to selecting the old root position.
				object item = identifier.Resolve(assemblyManager, xapManager, null);

				if (item != null)
					ActiveItem = item;
				if (item == null && selectedRootIndex != -1 && Nodes.Count > 0)
				{
					// The index is clamped to the last remaining root. For example, old root index
					// 3 with only 2 roots left selects index 1.
					if (selectedRootIndex >= Nodes.Count)
						selectedRootIndex = Nodes.Count - 1;
					SelectedNode = Nodes[selectedRootIndex];
				}
			}
			// DoEvents lets the rebuilt tree process pending messages before the history is
			// updated.
			System.Windows.Forms.Application.DoEvents();
			UpdateHistory();
		}

		public override AssemblyBrowserItem ActiveView
		{
			get
			{
				return base.ActiveView;
			}
			// The old view is removed as a command target before the switch and the new one added
			// after, so the command manager never keeps a stale view. The context menu is then
			// swapped to the one named by the new view, or to the default menu when the view is
			// null.
			set
			{
				ICommandBarManager commandBarManager = (ICommandBarManager)ServiceProvider.GetService(typeof(ICommandBarManager));
				ICommandManager commandManager = (ICommandManager)ServiceProvider.GetService(typeof(ICommandManager));
				if (ActiveView != null && commandManager != null)
					commandManager.RemoveTarget(ActiveView);
				base.ActiveView = value;
				if (ActiveView != null && commandManager != null)
					commandManager.AddTarget(ActiveView);
				if (commandBarManager != null)
				{
					string commandBarName = (string)(ActiveView == null ? StringTable2.ReadSegment84612() : ActiveView.CommandBar);
					ICommandBar commandBar = commandBarManager.CommandBars[commandBarName];
					// Enabled states are refreshed each time the menu is swapped in. This keeps
					// Back, Forward and copy in step with the current history and item.
					UpdateContextMenu(commandBar);
					ContextMenu = (ContextMenu)commandBar;
				}
			}
		}

		/// <summary>
		/// Enables each item by asking the command manager about the command name stored in its
		/// Value. Items without a name, such as separators, are skipped.
		/// </summary>
		private void UpdateContextMenu(ICommandBar commandBar)
		{
			if (commandBar == null)
				return;
			ICommandManager commandManager = (ICommandManager)ServiceProvider.GetService(typeof(ICommandManager));
			foreach (ICommandBarItem item in commandBar.Items)
			{
				if (item.Value == null) continue;

				if (item.Value is string value)
				{
					item.Enabled = commandManager.QueryStatus(value);
				}
			}
		}

		/// <summary>
		/// The command name is stored on the button. Execution and enabled state then need only
		/// that string, not a separate handler per command.
		/// </summary>
		private void AddCommandButton(ICommandBar commandBar, Image image, string text, Keys keys, string commandName)
		{
			ICommandBarButton button = commandBar.Items.AddButton(text, image, CommandButton_Click, keys);
			button.Value = commandName;
		}

		/// <summary>
		/// The click goes through the command manager rather than straight to Execute, so whichever
		/// registered target handles the name receives it, including the active view. Buttons
		/// without a stored name do nothing.
		/// </summary>
		private void CommandButton_Click(object sender, EventArgs e)
		{
			ICommandBarButton button = (ICommandBarButton)sender;
			if (button.Value != null)
			{
				ICommandManager commandManager = (ICommandManager)ServiceProvider.GetService(typeof(ICommandManager));
				string value = (string)button.Value;
				commandManager.Execute(value);
			}
		}

		/// <summary>
		/// The timer is stopped before disposal so it cannot fire a rebuild into a control that is
		/// being torn down.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_UpdateRateLimitTimer != null)
			{
				m_UpdateRateLimitTimer.Stop();
				m_UpdateRateLimitTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		private IConfiguration configuration;

		private NonBoSTimer m_UpdateRateLimitTimer;
		/// <summary>
		/// Time of the most recent UpdateAssemblyList call in milliseconds, deferred calls
		/// included. It starts at 0, so the first call always rebuilds at once.
		/// </summary>
		private long m_LastUpdateTimeMillis;
		/// <summary>
		/// Guards lazy creation and restart of the shared timer.
		/// </summary>
		private readonly object m_UpdateRateLimitTimerLock;

		private static readonly ILog s_Log = LogService.GetLogger((string)StringTable2.ReadSegment55652());
	}
}
