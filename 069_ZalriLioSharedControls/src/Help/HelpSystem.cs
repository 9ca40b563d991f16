/*
 * Routes help requests from the UI to one of three places: a local compiled help file, a web help
 * page, or an in-app interactive help form. The static entry points forward to one shared instance
 * whose virtual members act as override points. Numeric context ids open the CHM beside the entry
 * assembly when that file exists, and otherwise open a web page built from the assembly title and
 * version. Text resource ids, optionally followed by '?' and size parameters, are looked up in
 * HelpSource and shown in an InteractiveHelpForm. Long-lived forms run modally on a thread-pool
 * thread and are tracked by resource id under a lock, so a repeat request reuses the open form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.Shared.Controls.Utils;

namespace ZalriLio.Shared.Controls.Help
{
	public class HelpSystem
	{
		protected class Win32API
		{
			/// <summary>
			/// The hWndInsertAfter value -1 passed to this function is the standard HWND_TOPMOST;
			/// together with the flags below it changes z-order only.
			/// </summary>
			[DllImport("User32.dll")]
			public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

			public const uint SWP_NOSIZE = 0x0001;
			public const uint SWP_NOMOVE = 0x0002;
		}

		protected const string LOG_COMPONENT = "SHC.HelpSystem";

		/// <summary>
		/// Both -1 and 0 count as "no topic" in IsDefaultId, so either opens the help start page.
		/// </summary>
		public const int DEFAULT_HELP_PAGE = -1;
		[Obsolete("Use DEFAULT_HELP_PAGE", true)]
		public const int DEFAULT_HELP_PAGE_NONE = 0;
		private const int DefaultHelpPageNone = 0;

		public static void ShowHelp(Control parent, long contextHelpId)
		{
			s_Singleton.DoShowHelp(parent, contextHelpId);
		}

		/// <summary>
		/// A derived OnInteractiveHelpLinkClicked gets the first chance at the link. Returns true
		/// when something was shown.
		/// </summary>
		protected static bool ShowInteractiveHelp(Control caller, string resourceId, bool longLivedForm)
		{
			if (s_Singleton.OnInteractiveHelpLinkClicked(caller, resourceId))
				return true;

			return s_Singleton.DoShowInteractiveHelp(caller, resourceId, longLivedForm);
		}

		public IHelpSource HelpSource { get; set; }

		/// <summary>
		/// Maps resource id to its open long-lived form. It is read and written from the UI thread
		/// and from thread-pool threads, so every access goes through m_LongLivedHelpFormsLock.
		/// </summary>
		private Dictionary<string, InteractiveHelpForm> m_LongLivedHelpForms = new Dictionary<string, InteractiveHelpForm>();
		private object m_LongLivedHelpFormsLock = new object();

		protected static HelpSystem s_Singleton = new HelpSystem();
		protected HelpSystem()
		{
		}

		#region Private and protected members
		protected virtual void DoShowHelp(Control parent, long contextHelpId)
		{
			if (File.Exists(ChmPath))
			{
				ShowCompiledHelp(parent, contextHelpId);
			}
			else
			{
				ShowWebHelp(contextHelpId);
			}
		}

		protected virtual bool OnInteractiveHelpLinkClicked(Control caller, string resourceId)
		{
			return false;
		}

		/// <summary>
		/// Returns false, showing nothing, when there is no HelpSource or no string for the
		/// resource.
		/// </summary>
		protected bool DoShowInteractiveHelp(Control caller, string resourceId, bool longLivedForm)
		{
			if (HelpSource == null)
				return false;

			string linkParameters = null;

			// split resource text from parameter part
			int separatorIndex = resourceId.IndexOf('?');
			// Only a '?' after the first character splits the id. For
			// "roi.replication.context?width=300", resourceId becomes "roi.replication.context"
			// and linkParameters becomes "width=300".
			if (separatorIndex > 0)
			{
				linkParameters = resourceId.Substring(separatorIndex + 1);
				resourceId = resourceId.Substring(0, separatorIndex);
			}

			// ensure help text exists
			string text = HelpSource.GetObject<string>(resourceId);
			if (text == null)
				return false;

			lock (m_LongLivedHelpFormsLock)
			{
				InteractiveHelpForm form;
				// Reuses the open form for this resource. If Show throws, for instance on a
				// disposed form, the stale entry is dropped and a new form is built below.
				if (m_LongLivedHelpForms.TryGetValue(resourceId, out form))
				{
					try
					{
						form.Show();
						form.BringToFront();
						return true;
					}
					catch (Exception)
					{
						RemoveLongLivedForm(form);
						// fall through to the code that re-creates the form.
					}
				}

				var request = new AnchorHelpRequest(HelpSource, resourceId, caller, Resources.QuestionMark16);
				request.DefaultSize = new Size(300, 600);
				request.DefaultTitle = "Help";
				request.LongLivedForm = longLivedForm;
				CustomizeHelpRequest(request, linkParameters);
				// Checked after CustomizeHelpRequest so an override can change the flag. The lock
				// is held only while queuing; the work item takes it again to register its form.
				if (request.LongLivedForm)
				{
					ThreadPoolHelper.QueueUserWorkItem(new { request, resourceId }, o => CreateInteractiveHelpForm(o.request, o.resourceId));
				}
				else
				{
					CreateInteractiveHelpForm(request, resourceId);
				}
				return true;
			}
		}

		/// <summary>
		/// Long-lived forms block their thread in ShowDialog until closed, then are disposed.
		/// Short-lived forms are shown modelessly on the calling thread and are never tracked.
		/// </summary>
		private void CreateInteractiveHelpForm(AnchorHelpRequest request, string resourceId)
		{
			var form = new InteractiveHelpForm();
			if (request.LongLivedForm)
			{
				// Both events are wired so the map entry is removed whichever arrives; the second
				// call finds nothing to remove.
				form.Closed += OnHelpFormClosed;
				form.Disposed += OnHelpFormClosed;
				// Reading Handle creates the window first. The call makes it topmost without
				// moving or resizing it.
				Win32API.SetWindowPos(form.Handle, new IntPtr(-1), 0, 0, 0, 0, Win32API.SWP_NOSIZE | Win32API.SWP_NOMOVE);
				form.SetRequest(request);

				lock (m_LongLivedHelpFormsLock)
				{
					// The indexer replaces an entry that another request for the same resource
					// registered first. That can happen when two queued requests race.
					m_LongLivedHelpForms[resourceId] = form;
				}
				form.ShowDialog();
				form.Dispose();
			}
			else
			{
				form.SetRequest(request);
				form.Show();
			}
		}

		/// <summary>
		/// Derived classes implement this to customise the InteractiveHelpForm according to
		/// the parameters of the help link.
		/// </summary>
		/// <param name="helpRequest">The <see cref="AnchorHelpRequest"/> that is to be
		/// customised.</param>
		/// <param name="linkParameters">The link parameters of the help request
		/// (e.g. the 'width=300 height=300' part of 'roi.replication.context?width=300
		/// height=300').</param>
		protected virtual void CustomizeHelpRequest(AnchorHelpRequest helpRequest, string linkParameters)
		{
			if (linkParameters == null)
				return;

			// Splitting "width=300 height=400" gives ["width","300","height","400"]. Width parses
			// parts[1] and height parses parts[3], giving 300×400. A non-numeric value leaves 0,
			// because TryParse outputs 0 on failure.
			string[] parts = linkParameters.Split(new [] {' ', '\t', '/', '&', '='}, StringSplitOptions.RemoveEmptyEntries);
			int width = 300;
			int height = 600;
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] == "width")
				{
					if (i + 1 < parts.Length)
						int.TryParse(parts[i + 1], out width);
					i++;
				}
				// The bounds check matters because the increment after a width pair can reach the
				// end of the array.
				if (i < parts.Length && parts[i] == "height")
				{
					if (i + 1 < parts.Length)
						int.TryParse(parts[i + 1], out height);
					i++;
				}
			}
			helpRequest.DefaultSize = new Size(width, height);
		}

		/// <summary>
		/// Caller must hold m_LongLivedHelpFormsLock. The loop breaks right after Remove so
		/// enumeration does not continue over the modified dictionary.
		/// </summary>
		private void RemoveLongLivedForm(InteractiveHelpForm form)
		{
			foreach (var kvp in m_LongLivedHelpForms)
			{
				if (kvp.Value == form)
				{
					m_LongLivedHelpForms.Remove(kvp.Key);
					break;
				}
			}
		}

		private void OnHelpFormClosed(object sender, EventArgs eventArgs)
		{
			lock (m_LongLivedHelpFormsLock)
			{
				RemoveLongLivedForm((InteractiveHelpForm)sender);
			}
		}

		#endregion

		#region Web and Compiled Help Support

		protected virtual bool IsDefaultId(long contextHelpId)
		{
			return contextHelpId == DEFAULT_HELP_PAGE || contextHelpId == DefaultHelpPageNone;
		}

		protected virtual Assembly Assembly
		{
			// GetEntryAssembly is null in some hosts, such as when the process was started from
			// unmanaged code.
			get { return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); }
		}

		protected virtual String AssemblyName
		{
			// Title "My Tool" with major version 3 gives "MyTool3". "Tool 2" stays "Tool2". A
			// missing or null title gives just "3".
			get
			{
				Assembly assembly = Assembly;
				String name = String.Empty;
				object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				if (attributes.Length > 0)
				{
					AssemblyTitleAttribute titleAttr = attributes[0] as AssemblyTitleAttribute;
					if (titleAttr != null)
					{
						name = titleAttr.Title;
						if (name != null)
						{
							name = name.Replace(" ", "");
						}
					}
				}

				if (!EndsInADigit(name))
				{
					name += GetAssemblyMajorVersion(assembly);
				}
				return name;
			}
		}

		private string m_ProductWebPath;
		protected virtual String ProductWebPath
		{
			get
			{
				// Computed once and cached. Version 3.1 with the title above gives
				// "help/MyTool3/help_1.aspx".
				return m_ProductWebPath ?? (m_ProductWebPath = string.Format("help/{0}/help_{1}.aspx", AssemblyName, GetAssemblyMinorVersion(Assembly)));
			}
		}

		private string m_CHMPath;
		protected virtual String ChmPath
		{
			// Cached after the first call. If the assembly location cannot be resolved, the bare
			// "<name>.CHM" is used, which File.Exists then checks relative to the current
			// directory.
			get
			{
				if (m_CHMPath == null)
				{
					string chmName = String.Empty;
					try
					{
						chmName = AssemblyName + ".CHM";
						m_CHMPath = Path.Combine(Path.GetDirectoryName(Assembly.Location), chmName);
					}
					catch (Exception)
					{
						m_CHMPath = chmName;
					}
				}
				return m_CHMPath;
			}
		}

		private static bool EndsInADigit(string name)
		{
			var endsInADigit = false;
			if (!string.IsNullOrEmpty(name))
			{
				endsInADigit = char.IsDigit(name[name.Length - 1]);
			}
			return endsInADigit;
		}

		protected virtual string GetAssemblyMinorVersion(Assembly assembly)
		{
			return assembly.GetName().Version.Minor.ToString();
		}

		protected virtual string GetAssemblyMajorVersion(Assembly assembly)
		{
			return assembly.GetName().Version.Major.ToString();
		}

		protected virtual void ShowWebHelp(long contextHelpId)
		{
			string webAddress = GetWebHelpAddress(contextHelpId);
			StartWebPage(webAddress);
		}

		protected string GetWebHelpAddress(long contextHelpId)
		{
			var webAddress = string.Format("http://help.vendor.example/{0}?lang=en", ProductWebPath);
			// Non-default ids add a topic, so id 1234 appends "&topic=1234".
			if (!IsDefaultId(contextHelpId))
			{
				webAddress = string.Format("{0}&topic={1}", webAddress, contextHelpId);
			}
			return webAddress;
		}

		public const string INTERACTIVE_HELP_URL = "http://ih.vendor.example/";

		public static void HelpUriEventHandler(object sender, Utils.UriLaunchedEventArgs e)
		{
			s_Singleton.HandleHelpUri(sender, e);
		}

		/// <summary>
		/// Handle Uri events as though they are Help.
		/// </summary>
		/// <param name="sender">Sender of the help request.</param>
		/// <param name="args">Parameters of the help request.</param>
		/// <remarks>These events will usually come from a <see cref="UriLinkLabel"/>.</remarks>
		protected virtual void HandleHelpUri(object sender, Utils.UriLaunchedEventArgs args)
		{
			// Events already marked handled are left alone.
			if (args.Handled)
				return;

			string target = args.Uri.ToString();
			if (target.StartsWith(INTERACTIVE_HELP_URL))
			{
				string resourceId = target.Substring(INTERACTIVE_HELP_URL.Length);
				long contextHelpId;
				// A numeric suffix opens context help. Any other suffix is treated as an
				// interactive resource id and needs a Control sender; otherwise Handled stays
				// false.
				if (long.TryParse(resourceId, out contextHelpId))
				{
					ShowHelp(null, contextHelpId);
					args.Handled = true;
				}
				else
				{
					Control caller = sender as Control;
					if (caller != null)
					{
						args.Handled = ShowInteractiveHelp(caller, resourceId, true);
					}
				}
			}
		}

		public static class ThreadPoolHelper
		{
			/// <summary>
			/// Wraps the untyped state callback so callers can pass typed or anonymous state.
			/// </summary>
			public static bool QueueUserWorkItem<T>(T state, Action<T> callback)
			{
				return ThreadPool.QueueUserWorkItem(s => callback((T) s), state);
			} 
		}

		protected virtual void StartWebPage(string webAddress)
		{
			// Only ArgumentOutOfRangeException is turned into an error box; other exceptions
			// propagate.
			try
			{
				UriUtils.ShowWebPage(webAddress);
			}
			catch (ArgumentOutOfRangeException e)
			{
				MessageBox.Show(string.Format(Resources.UnableToDisplayHelp, webAddress, e), Resources.UnableToDisplayHelpTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		protected virtual void ShowCompiledHelp(Control parent, long contextHelpId)
		{
			var chmPath = ChmPath;
			// With no parent and no open form, the web help page is shown instead.
			parent = parent ?? FindParentForm();
			if (parent == null)
			{
				ShowWebHelp(contextHelpId);
				return;
			}

			if (IsDefaultId(contextHelpId))
			{
				System.Windows.Forms.Help.ShowHelp(parent, chmPath);
			}
			else
			{
				System.Windows.Forms.Help.ShowHelp(parent, chmPath, HelpNavigator.TopicId, contextHelpId.ToString());
			}
		}

		protected static Form FindParentForm()
		{
			Form form = null;
			// Prefers the first open form that has no Owner. Otherwise it returns the first open
			// form, or null when none are open.
			foreach (Form openForm in Application.OpenForms)
			{
				if (form == null)
					form = openForm;
				if (openForm.Owner == null)
				{
					form = openForm;
					break;
				}
			}
			return form;
		}

		#endregion
	}
}
