/*
 * Holds the Visual Studio automation object and a command registry for putting the add-in's
 * controls on command bars. It also loads three images from embedded resources, once per type. Its
 * position helper scans a menu bar's popups for the one that holds the File.NewFile command and
 * returns that popup's index, falling back to the end of the bar.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using log4net;
using stdole;
using App.Resources;
using LoggingSupport;

namespace Commands
{
	class CommandBarInjector
	{
		static private readonly ILog logger = LogService2.GetLogger(StringTable2.TextAt80638Len102());

		private readonly DTE2 dte2;
		private readonly CommandRegistry controller;

		public CommandBarInjector(DTE2 dte2, CommandRegistry controller)
		{
			this.dte2 = dte2;
			this.controller = controller;
		}

		#region UI initialisation
		#region Visual Studio plumbing
		static private readonly Image imageTick16;
		static private readonly Image imageCheck16;
		static private readonly Image imageCross16;

		/// <summary>
		/// Runs once, before the type is first used. If any resource stream can't be found, the
		/// image load throws and the class can't be initialised.
		/// </summary>
		static CommandBarInjector()
		{
			imageTick16 = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ZalriLio.Reflector.Addin.Resources.tick-16.v1.png"));
			imageCheck16 = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ZalriLio.Reflector.Addin.Resources.check-16.v1.png"));
			imageCross16 = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ZalriLio.Reflector.Addin.Resources.cross-16.v1.png"));
		}

		private bool delayOnLoaded;
		private CommandBarPopup toolbar;

		#endregion 
		#endregion

		/// <summary>
		/// Returns the Index of the top-level popup holding File.NewFile: if File is the bar's
		/// first control, the result is 1. With no match, Controls.Count is returned.
		/// </summary>
		private int Rgmc_AFTER_VERSION(CommandBar menuBar)
		{
			var vsm = dte2.Commands.Item("File.NewFile", -1);

			// We want to insert into File after New
			string atGuid = vsm.Guid;
			int atId = vsm.ID;
			// Only one level is searched, so popups nested inside a popup are never checked.
			foreach (CommandBarControl control in menuBar.Controls)
			{
				var popup = control as CommandBarPopup;
				if (popup != null)
				{
					foreach (CommandBarControl commandBarControl in popup.Controls)
					{
						// A control that CommandInfo can't map to a command throws; catching it
						// skips that control, so the scan goes on.
						try
						{
							string guid;
							int id;
							dte2.Commands.CommandInfo(commandBarControl, out guid, out id);
							if (guid == atGuid && id == atId)
								return control.Index;
						}
						catch (COMException)
						{
						}
						catch (ArgumentException)
						{
						}
					}
				}
			}
			return menuBar.Controls.Count;
		}
	}
}
