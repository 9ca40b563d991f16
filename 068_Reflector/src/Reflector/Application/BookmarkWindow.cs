/*
 * Shows the bookmark manager's list in a single-column details ListView and lets the user copy,
 * remove or open bookmarks. The window subscribes to the manager's ItemAdded and ItemRemoved
 * events and rebuilds its rows from the manager whenever it has a parent. When it loses its parent
 * it empties itself, and the rows are rebuilt when it is attached again. Opening a bookmark
 * resolves it through the assembly cache and hands the result to the assembly browser.
 */
using System;
using System.IO;
using System.Globalization;
using System.Reflection.Emit;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Windows.Forms;
using Reflector;
using Reflector.CodeModel;

namespace Reflector.Application
{
	internal class BookmarkWindow : ListView
	{
		#region Fields 

		private IAssemblyCache assemblyCache;
		private IAssemblyManager assemblyManager;
		private IAssemblyBrowser assemblyBrowser;
		private IBookmarkManager bookmarkManager;
		private IWindowManager windowManager;
		private IXapManager xapManager;

		#endregion

		#region Constructors

		public BookmarkWindow(IBookmarkManager bookmarkManager, IAssemblyCache assemblyCache, IAssemblyManager assemblyManager, IAssemblyBrowser assemblyBrowser, IWindowManager windowManager, ICommandBarManager commandBarManager, IXapManager xapManager)
		{
			this.Columns.AddRange(new ColumnHeader[] { 
				new ColumnHeader() {
					Text = Resources.Definition,
					Width = 800 
				}
			});
			this.Dock = DockStyle.Fill;
			this.View = View.Details;
			this.MultiSelect = true;
			this.FullRowSelect = true;
			this.HideSelection = false;
			this.SmallImageList = ImageResource.BrowserImageList;
			
			this.assemblyCache = assemblyCache;
			this.assemblyManager = assemblyManager;
			this.assemblyBrowser = assemblyBrowser;
			this.bookmarkManager = bookmarkManager;
			this.windowManager = windowManager;
			this.xapManager = xapManager;

			ICommandBar menu = commandBarManager.CommandBars.AddContextMenu("BookmarkMenu");
			menu.Items.AddButton(Resources.Copy, CommandIcons.Copy, this.Copy_Click, Keys.C | Keys.Control);
			menu.Items.AddSeparator();
			menu.Items.AddButton(Resources.RemoveBookmark, this.RemoveBookmark_Click);

			this.ContextMenu = (ContextMenu)menu;

			// These subscriptions are undone in Dispose; without that, the manager would keep
			// calling into a disposed control.
			this.bookmarkManager.ItemAdded += new EventHandler(this.BookmarkManager_ItemAdded);
			this.bookmarkManager.ItemRemoved += new EventHandler(this.BookmarkManager_ItemRemoved);
		}

		#endregion

		#region Methods

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing && this.bookmarkManager != null)
			{
				// Removing a freshly created delegate works because delegates compare equal by
				// target and method.
				this.bookmarkManager.ItemAdded -= new EventHandler(this.BookmarkManager_ItemAdded);
				this.bookmarkManager.ItemRemoved -= new EventHandler(this.BookmarkManager_ItemRemoved);
			}
		}

		internal IAssemblyManager AssemblyManager
		{
			get { return assemblyManager; }
		}

		internal IXapManager XapManager
		{
			get { return xapManager; }
		}

		private void Copy_Click(object sender, EventArgs e)
		{
			using(StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				// Each selected row becomes one line of text from its ToString, and clipboard
				// failures show up as an error message box rather than an exception.
				foreach(BookmarkItem item in this.SelectedItems)
				{
					writer.WriteLine(item.ToString());
				}

				try
				{
					Clipboard.SetDataObject(writer.ToString(), true);
				}
				catch(SystemException exception)
				{
					MessageBox.Show(null, exception.Message, StringTable.GetString(Resources.Copy), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void RemoveBookmark_Click(object sender, EventArgs e)
		{
			foreach(BookmarkItem item in this.SelectedItems)
			{
				// Each item's Tag is cast to the key string passed to the manager, whose
				// ItemRemoved event then triggers a rebuild of this list.
				this.bookmarkManager.Bookmarks.Remove((string)item.Tag);
			}
		}

		private void BookmarkManager_ItemAdded(object sender, EventArgs e)
		{
			// Updates that arrive while the window has no parent are ignored; OnParentChanged
			// rebuilds the rows once it is attached again.
			if (this.Parent != null)
			{
				this.UpdateContent();
			}
		}

		private void BookmarkManager_ItemRemoved(object sender, EventArgs e)
		{
			if (this.Parent != null)
			{
				this.UpdateContent();
			}
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			if (this.Parent != null)
			{
				this.UpdateContent();
			}
			else
			{
				System.Windows.Forms.Application.DoEvents();

				for(int i = 0; i < this.Items.Count; i++)
				{
					this.Items[i].Focused = false;
					this.Items[i].Selected = false;
				}

				this.Items.Clear();
			}
		}

		protected override bool ProcessDialogKey(Keys key)
		{
			// Space opens the selected bookmark, just like activating the row.
			if (key == Keys.Space)
			{
				this.Navigate();
				return true;
			}

			return base.ProcessDialogKey(key);
		}

		protected override void OnItemActivate(EventArgs e)
		{
			base.OnItemActivate (e);
			this.Navigate();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
			{
				this.RemoveBookmark_Click(this, EventArgs.Empty);
				e.Handled = true;
			}

			base.OnKeyDown (e);
		}

		private void Navigate()
		{
			// Acts only when exactly one row is selected; a bookmark that resolves to null leaves
			// the browser unchanged.
			if (this.SelectedItems.Count == 1)
			{
				BookmarkItem item = (BookmarkItem)this.SelectedItems[0];
				object value = item.Resolve(this.assemblyCache);
				if (value != null)
				{
					this.assemblyBrowser.ActiveItem = value;
					// After the browser's active item is set, the window registered under
					// Resources.BrowserWindowTitle is hidden.
					this.windowManager.Windows[Resources.BrowserWindowTitle].Visible = false;
				}
			}
		}

		private void UpdateContent()
		{
			try
			{
				// BeginUpdate, with EndUpdate in the finally block, suspends redrawing while every
				// row is replaced, and redrawing resumes even if the rebuild throws.
				this.BeginUpdate();

				this.SelectedItems.Clear();
				this.Items.Clear();

				for(int i = 0; i < this.bookmarkManager.Bookmarks.Count; i++)
				{
					BookmarkItem item = new BookmarkItem();
					this.Items.Add(item);
					item.Identifier = this.bookmarkManager.Bookmarks[i];
				}

				// Reading Handle creates the native list control if it does not exist yet, before
				// the first row is selected and focused.
				IntPtr force = this.Handle;

				if (this.Items.Count > 0)
				{
					this.Items[0].Selected = true;
					this.Items[0].Focused = true;
				}
			}
			finally
			{
				this.EndUpdate();
			}
		}

		#endregion
	}
}
