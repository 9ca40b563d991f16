using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using App.Resources;
using EventLogging;
using HelpContent;
using Links;

namespace HelpCommands
{
	/// <summary>
	/// Provides access to the help for the application.
	/// </summary>
	internal class ContextHelpHandler
	{
		private string caption;
		private string helpPath;

		/// <summary>
		/// All public entry points go through this single instance. Protected virtual members let a
		/// subclass change how topics are found and opened.
		/// </summary>
		protected static ContextHelpHandler Instance = new ContextHelpHandler();

		/// <summary>
		/// Displays help for the given id
		/// </summary>
		/// <param name="control">The invoking control</param>
		/// <param name="id">The topic id to display</param>
		/// <remarks>If 0 or -1, the default page for the application will be shown</remarks>
		public static void ShowHelp(Control control, long id)
		{
			Instance.ShowHelpTopic(control, id);
		}

		/// <summary>
		/// Handles a navigation request from a help link.
		/// </summary>
		public static void DispatchNavigation(object sender, LinkEventArgs e)
		{
			Instance.HandleNavigation(sender, e);
		}

		protected ContextHelpHandler()
		{
		}

		/// <summary>
		/// Opens help, either in the window provided, or in the active form if null.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="id"></param>
		protected virtual void ShowHelpTopic(Control control, long id)
		{
			Log.Info((string)StringTable2.TextAt148098Len28(), (string)StringTable2.TextAt147552Len72(), new object[]{id});
			// The local help file is used only if it exists next to the assembly; otherwise the
			// online page is opened.
			if (File.Exists(HelpFilePath))
			{
				OpenHelpFile(control, id);
			}
			else
			{
				ShowError(id);
			}
		}

		/// <summary>
		/// Returns true if the id refers to the default help page
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		protected virtual bool IsRootTopic(long id)
		{
			// Both 0 and -1 stand for the default page, so neither is ever sent as a topic id.
			return id == -1 || id == 0;
		}

		/// <summary>
		/// Gets the assembly to use to obtain strings identifying the application (e.g. product name).
		/// </summary>
		protected virtual Assembly Assembly
		{
			get
			{
				// GetEntryAssembly returns null when the host is not a managed executable, so the
				// current assembly is used instead.
				return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
			}
		}

		/// <summary>
		/// Gets the product name used for the help.
		/// </summary>
		protected virtual string ProductName
		{
			get
			{
				Assembly assembly = this.Assembly;
				var title = string.Empty;

				// get product name from assembly
				object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				if (attributes.Length > 0)
				{
					var name = attributes[0] as AssemblyTitleAttribute;
					if (name != null)
					{
						title = name.Title;
						if (title != null)
							title = title.Replace((string)StringTable2.ReadFragment356Len2(), "");
					}
				}

				// The major version is added only when the title does not already end in a digit.
				// For example, a title "Tool" with version 3.2 gives "Tool3", while "Tool2" stays
				// as it is.
				if (!EndsWithNumber(title)) title += GetMajorVersion(assembly);
			
				return title;
			}
		}

		/// <summary>
		/// Gets the caption used to build the online help address.
		/// </summary>
		protected virtual string Caption
		{
			get
			{
				if (caption == null)
				{
					var text = string.Empty;
					try
					{
						// The result is cached even if formatting fails, so a failure is logged
						// once and an empty caption is used from then on.
						text = string.Format((string)StringTable2.TextAt146292Len44(), this.ProductName, GetMinorVersion(this.Assembly));
					}
					catch (Exception e)
					{
						Log.WarningWithMessage((string)StringTable2.TextAt148098Len28(), e, (string)StringTable2.TextAt145770Len54());
					}
					caption = text;
				}

				return caption;
			}
		}

		/// <summary>
		/// Gets the path to the CHM file.
		/// </summary>
		protected virtual string HelpFilePath
		{
			get
			{
				if (helpPath == null)
				{
					var filename = string.Empty;
					try
					{
						filename = string.Concat(this.ProductName, (string)StringTable2.TextAt145394Len8());
						// The result is cached. If building the path throws, the bare file name is
						// kept, which resolves against the current directory.
						helpPath = Path.Combine(Path.GetDirectoryName(this.Assembly.Location), filename);
					}
					catch (Exception e)
					{
						Log.WarningWithMessage((string)StringTable2.TextAt148098Len28(), e, (string)StringTable2.TextAt145770Len54());
						helpPath = filename;
					}
				}

				return helpPath;
			}
		}

		private static bool EndsWithNumber(string title )
		{
			bool endsWithNumber = false;
			if (!String.IsNullOrEmpty(title))
				endsWithNumber = Char.IsDigit(title[title.Length -1]);
			return endsWithNumber;
		}


		protected virtual string GetMinorVersion(Assembly assembly)
		{
			return assembly.GetName().Version.Minor.ToString(CultureInfo.InvariantCulture);
		}

		protected virtual string GetMajorVersion(Assembly assembly)
		{
			return assembly.GetName().Version.Major.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Shows the online help page when the help file cannot be used.
		/// </summary>
		/// <param name="id"></param>
		protected virtual void ShowError(long id)
		{
			string address = string.Format((string)StringTable2.TextAt145162Len72(), this.Caption);
			if (!this.IsRootTopic(id))
				address = string.Format((string)StringTable2.ReadTextAt144136Len26(), address, id);
			ShowMessage(address);
		}

		/// <summary>
		/// Opens help topics that are linked from help content.
		/// </summary>
		protected virtual void HandleNavigation(object sender, LinkEventArgs e)
		{
			// Links already handled by another subscriber are left alone. Only links that start
			// with the prefix and end in an integer id are marked handled.
			if (!e.Handled)
			{
				string link = e.Uri.ToString();
				string prefix = (string)StringTable2.TextAt143916Len46();
				if (link.StartsWith(prefix))
				{
					string idText = link.Substring(prefix.Length);
					long id;
					if (long.TryParse(idText, out id))
					{
						// A null control makes OpenHelpFile fall back to the main open form.
						ShowHelp(null, id);
						e.Handled = true;
					}
				}
			}
		}

		protected virtual void ShowMessage(string address)
		{
			try
			{
				HelpFileOpener.Open(address);
			}
			catch (ArgumentOutOfRangeException e)
			{
				// Only ArgumentOutOfRangeException from the opener is caught and shown; any other
				// exception reaches the caller.
				MessageBox.Show(string.Format(AppResources.HelpLinkErrorFormat, address, e), AppResources.HelpLinkErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Displays help from the help file
		/// </summary>
		/// <param name="control"></param>
		/// <param name="id"></param>
		protected virtual void OpenHelpFile(Control control, long id)
		{
			string helpFilePath = this.HelpFilePath;

			// With no control given and no open forms, the help file cannot be given an owner, so
			// the online page is shown instead.
			control = control ?? FindActiveForm();
			if (control == null)
			{
				Log.Info((string)StringTable2.TextAt148098Len28(), (string)StringTable2.TextAt143302Len132(), new object[]{this.HelpFilePath});
				ShowError(id);
				return;
			}

			if (this.IsRootTopic(id))
				Help.ShowHelp(control, helpFilePath);
			else
				Help.ShowHelp(control, helpFilePath, HelpNavigator.TopicId, id.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Gets the form to use to show a help dialog for, if none has been provided. This will be the first form
		/// that is not owned by another form, so should be the main form.
		/// </summary>
		/// <returns></returns>
		protected static Form FindActiveForm()
		{
			Form principleForm = null;
			// Picks the first form with no owner. If every form has an owner, the first open form
			// is used.
			foreach (Form f in Application.OpenForms)
			{
				if (principleForm == null)
					principleForm = f;
				if (f.Owner == null)
				{
					principleForm = f;
					break;
				}
			}
			return principleForm;
		}

		static ContextHelpHandler()
		{
		}
	}
}
