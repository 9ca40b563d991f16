/*
 * Searches the loaded assemblies for types, members or literal values as the user types, and shows
 * the hits in a sortable list. Each change in the search bar copies the filter text, mode and
 * exact-match flag into fields and calls Start. Start bumps a restart counter and launches Worker
 * on a thread-pool thread unless a worker already holds the search. Worker snapshots the
 * assemblies, builds a MemberFilter or StringFilter and a MemberEnumerator, and tests each visible
 * declaration; it posts the matches to the UI thread in batches about every 250 ms, together with
 * a progress percentage. Three interlocked counters coordinate the threads: restart asks the
 * worker to rebuild, cancel asks it to stop, and running lets only one worker own the search.
 */
using Reflector.CodeModel;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace Reflector.Application.UserInterface
{
	/// <summary>
	/// Hosts the search bar above the result list. It implements IRefreshSupport so that a refresh
	/// stops the search first and restarts it afterwards.
	/// </summary>
	internal class SearchWindow : System.Windows.Forms.Control, IRefreshSupport
	{
		IWindowManager windowManager;
		IAssemblyManager assemblyManager;
		IVisibilityConfiguration visibilityConfiguration;
		MemberEnumerator dataSource;
		ProgressBar progressBar;
		SearchBar searchBar;
		SearchViewer viewer;
		/// <summary>
		/// The start fields are written on the UI thread by SearchBar_PropertyChanged. Worker reads
		/// them only when it rebuilds, so a change takes effect at the next rebuild that Start
		/// requests.
		/// </summary>
		string startFilter = String.Empty;
		FilterType startFilterType;
		bool startExactMatch;
		/// <summary>
		/// filter and dataSource belong to the current worker run. Worker replaces them on each
		/// rebuild and sets dataSource to null when it exits.
		/// </summary>
		ISearchFilter filter;
		IAsyncResult workerTask;
		/// <summary>
		/// Holds the last batch posted to the UI thread. Worker and AddItemList poll it so that
		/// batches and the clear run in order, with at most one batch queued at a time.
		/// </summary>
		IAsyncResult addItemListTask;
		/// <summary>
		/// These counters change through Interlocked: restart counts pending rebuild requests,
		/// cancel counts pending stop requests, and running is 1 while a worker owns the search.
		/// </summary>
		int restart = 0;
		int cancel = 0;
		int running = 0;

		public SearchWindow(IAssemblyManager assemblyManager, IAssemblyBrowser assemblyBrowser, IWindowManager windowManager, ICommandBarManager commandBarManager, IVisibilityConfiguration visibilityConfiguration)
		{
			this.assemblyManager = assemblyManager;
			this.windowManager = windowManager;
			this.visibilityConfiguration = visibilityConfiguration;
			
			this.TabStop = false;
			this.Dock = DockStyle.Fill;

			// The viewer docks Fill and is added first; the one-pixel label and the search bar
			// then dock to the top above it.
			viewer = new SearchViewer();
			viewer.TabIndex = 2;
			viewer.Dock = DockStyle.Fill;
			viewer.KeyDown += this.List_KeyDown;

			this.Controls.Add(viewer);

			Label paddingTop = new Label();
			paddingTop.Dock = DockStyle.Top;
			paddingTop.Height = 1;
			this.Controls.Add(paddingTop);

			searchBar = new SearchBar();
			searchBar.TabIndex = 1;
			searchBar.Dock = DockStyle.Top;
			searchBar.PropertyChanged += new PropertyChangedEventHandler(this.SearchBar_PropertyChanged);
			searchBar.Deactivate += new EventHandler(this.SearchBar_Deactivate);
			this.Controls.Add(searchBar);
			
			ICommandBar contextMenu = commandBarManager.CommandBars.AddContextMenu(SR.Viewers.ContextMenu.Search);

			contextMenu.Items.AddButton(SR.Viewers.ContextMenu.List.Copy, CommandIcons.Copy, new EventHandler(this.Copy_Click), Keys.Control | Keys.C);

			viewer.ContextMenu = (ContextMenu) (object) contextMenu;
			viewer.AssemblyBrowser = assemblyBrowser;
			viewer.WindowManager = windowManager;
		}

		/// <summary>
		/// Selects the whole filter text so that typing replaces the previous query.
		/// </summary>
		public void Activate()
		{
			this.searchBar.Focus();
			this.searchBar.SelectAll();
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			this.searchBar.Focus();
		}

		/// <summary>
		/// Requests a stop rather than waiting for one; the worker notices cancel on its next loop
		/// pass. DoEvents runs any batches the worker has already posted, so they land before the
		/// list is cleared rather than after it.
		/// </summary>
		internal void StopAndClear()
		{
			this.Cancel();
			this.HideProgressBar();
			System.Windows.Forms.Application.DoEvents();
			this.viewer.Items.Clear();
		}

		/// <summary>
		/// Searching runs only while the window has a parent; detaching it stops the search and
		/// empties the list.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (this.Parent != null)
			{
				this.Start();
			}
			else
			{
				this.StopAndClear();
			}
		}

		/// <summary>
		/// Lets the mode buttons' shortcuts, such as Ctrl+T, act before the focused child sees the
		/// key. A shortcut for the mode that is already checked is not handled there and falls
		/// through to base processing.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (this.searchBar.ProcessKeyDown(keyData))
				return true;

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Only increments cancel. Start later drains every pending cancel before it launches or
		/// resumes a worker.
		/// </summary>
		void Cancel()
		{
			System.Threading.Interlocked.Increment(ref cancel);
		}

		/// <summary>
		/// Each call adds one rebuild request, then the loop drains cancel down to zero. If the
		/// running worker has not yet seen that cancel, it keeps going and picks up the restart
		/// instead of stopping. A new worker starts only when the compare-exchange moves running
		/// from 0 to 1, so only one worker holds running at a time.
		/// </summary>
		internal void Start()
		{
			System.Windows.Forms.Application.DoEvents();
			System.Threading.Interlocked.Increment(ref restart);
			
			while (true)
			{
				if (cancel <= 0)
				{
					if (System.Threading.Interlocked.CompareExchange(ref running, 1, 0) == 0)
					{
						this.searchBar.Focus();
						MethodInvoker callback = new MethodInvoker(this.Worker);
						// Asynchronous delegate invocation runs Worker on a thread-pool thread,
						// and Start returns at once.
						workerTask = callback.BeginInvoke(null, null);
					}

					break;
				}
				else
				{
					System.Threading.Interlocked.Decrement(ref cancel);
				}
			}
		}

		/// <summary>
		/// Each loop pass does one unit of work: a rebuild when restart is pending, otherwise one
		/// enumerator step. Because cancel and restart are checked on every pass, a new query or a
		/// stop request takes effect within a single step.
		/// </summary>
		void Worker()
		{
			bool stop = false;
			bool done = false;

			try
			{
				DateTime lastAdd = DateTime.Now;

				ArrayList list = new ArrayList(0);

				while (!stop)
				{
					if (cancel == 0)
					{
						if (this.restart > 0)
						{
							// The assemblies are copied at rebuild time, so the enumeration works
							// on a fixed array.
							IAssembly[] assemblies = new IAssembly[assemblyManager.Assemblies.Count];
							assemblyManager.Assemblies.CopyTo(assemblies, 0);

							// restart drops by one per rebuild. Two quick Start calls therefore
							// give two rebuilds in turn, and the second uses the newest start
							// fields.
							System.Threading.Interlocked.Decrement(ref restart);

							// Waiting for the last posted batch keeps results of the old query
							// from being added after the clear below.
							while (addItemListTask != null && !addItemListTask.IsCompleted)
							{
								System.Threading.Thread.Sleep(1);
							}
							
							// Uses Invoke rather than BeginInvoke, so the columns for the new mode
							// exist before the first batch of this run is posted.
							this.Invoke(new ClearItemListCallback(this.AsyncClearItemList));

							// Matches collected for the previous query but not yet flushed are
							// dropped here.
							list.Clear();

							// String mode pairs the literal-matching StringFilter with its
							// enumerator; Type and Member modes both use the name-matching
							// MemberFilter.
							switch (startFilterType)
							{
								case FilterType.Type:
									this.filter = new MemberFilter(startFilter, startExactMatch);
									this.dataSource = new MemberEnumerator(assemblies, true, false);
									break;
								case FilterType.Member:
									this.filter = new MemberFilter(startFilter, startExactMatch);
									this.dataSource = new MemberEnumerator(assemblies, false, true);
									break;
								case FilterType.String:
									this.filter = new StringFilter(startFilter, startExactMatch);
									this.dataSource = new MemberEnumerator(assemblies, true, true);
									break;
							}
							this.dataSource.Reset();
						}
						else if (this.dataSource.MoveNext())
						{
							// Compare skips declarations hidden by the visibility settings before
							// the filter runs.
							if (Compare(dataSource.Current))
							{
								ListViewItem item = CreateItem(dataSource.Current);
								list.Add(item);
							}

							// A flush happens after about 250 ms of steps even when list is empty,
							// which keeps the progress bar moving through long stretches without
							// matches.
							DateTime current = DateTime.Now;
							if (current - lastAdd > TimeSpan.FromMilliseconds(250))
							{
								AddItemList(list, false);
								lastAdd = current;
							}
						}
						else
						{
							// The enumerator is exhausted. Only this path sends the final batch
							// with done set, and that batch hides the progress bar.
							stop = true;
							done = true;
						}
					}
					else
					{
						// A pending cancel ends the run. Matches not yet flushed are never shown,
						// and cancel stays set until the next Start drains it.
						stop = true;
					}
				}

				if (done)
					AddItemList(list, true);
			}
			catch (Exception exception)
			{
				// The failure is wrapped in a SearchException and thrown on the UI thread by
				// AsyncSendException. EndInvoke blocks until the UI thread has run that call, and
				// running is still released afterwards.
				IAsyncResult result = this.BeginInvoke(new SendExceptionCallback(this.AsyncSendException), new object[] { new SearchException(SR.Searcher.ErrorSearch, exception) });
				this.EndInvoke(result);
			}

			dataSource = null;

			// A Start that found this worker still running is picked up here.
			System.Threading.Interlocked.Exchange(ref running, 0);
			// The worker recurses only when a restart is pending and no cancel is, and only if it
			// wins the compare-exchange against any worker that Start may have launched in
			// between.
			if (restart > 0 && cancel == 0 && System.Threading.Interlocked.CompareExchange(ref running, 1, 0) == 0)
				this.Worker();
		}

		/// <summary>
		/// Always starts from a fresh bar at 0, so a restarted search does not inherit the old
		/// percentage.
		/// </summary>
		void ShowProgressBar()
		{
			this.HideProgressBar();

			this.progressBar = new ProgressBar();
			this.progressBar.Minimum = 0;
			this.progressBar.Maximum = 100;
			this.progressBar.Value = 0;
			if (!windowManager.StatusBar.Controls.Contains(this.progressBar)) 
				windowManager.StatusBar.Controls.Add(this.progressBar);
		}

		/// <summary>
		/// The bar is disposed and forgotten only while it is still on the status bar; otherwise
		/// the reference is kept.
		/// </summary>
		void HideProgressBar()
		{
			if (this.progressBar != null)
			{
				if (windowManager.StatusBar.Controls.Contains(this.progressBar))
				{
					windowManager.StatusBar.Controls.Remove(this.progressBar);
					this.progressBar.Dispose();
					this.progressBar = null;
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread. It waits for the previous batch so that batches reach the
		/// list in order. It then hands a copy of list to the UI thread and empties list for
		/// further matches.
		/// </summary>
		void AddItemList(ArrayList list, bool done)
		{
			while (this.addItemListTask != null && !this.addItemListTask.IsCompleted)
			{
				System.Threading.Thread.Sleep(1);
			}

			ListViewItem[] items = new ListViewItem[list.Count];
			list.CopyTo(items, 0);

			list.Clear();

			int percentComplete = 0;
			// Reading through a local ensures the null check and the PercentComplete read use the
			// same enumerator.
			IPercentComplete dataSource = this.dataSource;
			if (dataSource != null)
				percentComplete = dataSource.PercentComplete;


			this.addItemListTask = this.BeginInvoke(new AddItemListCallback(this.AsyncAddItemList), new object[] { items, percentComplete, done });
		}

		/// <summary>
		/// Runs on the UI thread at each rebuild. ListView.Clear removes the columns as well as the
		/// items, so the three columns are rebuilt with headers for the current mode. The first
		/// column is 200 pixels wide, the second 300 and the assembly column 600.
		/// </summary>
		void AsyncClearItemList()
		{
			this.ShowProgressBar();

			ColumnHeader nameHeader = new ColumnHeader();
			nameHeader.Width = 200;

			ColumnHeader declarationHeader = new ColumnHeader();
			declarationHeader.Width = 300;

			ColumnHeader assemblyHeader = new ColumnHeader();
			assemblyHeader.Text = SR.Searcher.Header.Assembly;
			assemblyHeader.Width = 600;

			switch(this.startFilterType)
			{
				case FilterType.Type:
					nameHeader.Text = SR.Searcher.Header.Type;
					declarationHeader.Text = SR.Searcher.Header.NameSpace;
					break;
				case FilterType.Member:
					nameHeader.Text = SR.Searcher.Header.Member;
					declarationHeader.Text = SR.Searcher.Header.Type;
					break;
				case FilterType.String:
					nameHeader.Text = SR.Searcher.Header.Literal;
					declarationHeader.Text = SR.Searcher.Header.Type;
					break;
			}

			this.viewer.BeginUpdate();
			this.viewer.Clear();
			this.viewer.Columns.Add(nameHeader);
			this.viewer.Columns.Add(declarationHeader);
			this.viewer.Columns.Add(assemblyHeader);
			this.viewer.EndUpdate();
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Runs on the UI thread for each batch. The progress value is applied even for an empty
		/// batch. The first row added to an empty list is selected, so keyboard navigation starts
		/// there.
		/// </summary>
		void AsyncAddItemList(ListViewItem[] value, int percentComplete, bool done)
		{
			if (this.progressBar != null) 
				this.progressBar.Value = percentComplete;

			if (done) this.HideProgressBar();

			if (value.Length > 0)
			{
				try
				{
					bool first = (this.viewer.Items.Count == 0);

					this.viewer.BeginUpdate();
					this.viewer.Items.AddRange(value);

					if (first) 
						this.viewer.Items[0].Selected = true;
				}
				finally
				{
					this.viewer.EndUpdate();
				}
				
				// Results are capped: once the list holds more than 2500 rows the search is
				// cancelled. Because whole batches are added, the count can end somewhat above
				// 2500.
				if (this.viewer.Items.Count > 2500) this.Cancel();
				System.Windows.Forms.Application.DoEvents();
			}
		}

		delegate void SendExceptionCallback(Exception exception);
		/// <summary>
		/// Rethrows the worker's exception on the UI thread.
		/// </summary>
		void AsyncSendException(Exception exception)
		{
			throw exception;
		}

		/// <summary>
		/// Maps each of the five declaration kinds to its row subclass, which fills the icon,
		/// colour and three columns. Any other object throws NotSupportedException.
		/// </summary>
		ListViewItem CreateItem(object obj)
		{
			ITypeDeclaration type = obj as ITypeDeclaration;
			if (type != null)
				return new TypeDeclarationItem() { TypeDeclaration = type };

			IFieldDeclaration field = obj as IFieldDeclaration;
			if (field != null)
				return new FieldDeclarationItem() { FieldDeclaration = field };

			IMethodDeclaration method = obj as IMethodDeclaration;
			if (method != null)
				return new MethodDeclarationItem() { MethodDeclaration = method };

			IPropertyDeclaration property = obj as IPropertyDeclaration;
			if (property != null)
				return new PropertyDeclarationItem() { PropertyDeclaration = property };

			IEventDeclaration eventt = obj as IEventDeclaration;
			if (eventt != null)
				return new EventDeclarationItem() { EventDeclaration = eventt };


			throw new NotSupportedException();
		}
		
		/// <summary>
		/// A value matches only if it is one of the five declaration kinds, is visible under the
		/// current configuration and passes filter. Anything else gives false rather than an error.
		/// </summary>
		bool Compare(object value)
		{
			ITypeDeclaration type = value as ITypeDeclaration;
			if (type != null && type.IsVisible(this.visibilityConfiguration))
				return this.filter.Match(value);

			IFieldDeclaration field = value as IFieldDeclaration;
			if (field != null && field.IsVisible(this.visibilityConfiguration))
				return this.filter.Match(value);

			IMethodDeclaration method = value as IMethodDeclaration;
			if (method != null && method.IsVisible(this.visibilityConfiguration))
				return this.filter.Match(value);

			IPropertyDeclaration property = value as IPropertyDeclaration;
			if (property != null && property.IsVisible(this.visibilityConfiguration))
				return this.filter.Match(value);

			IEventDeclaration eventt = value as IEventDeclaration;
			if (eventt != null && eventt.IsVisible(this.visibilityConfiguration))
				return this.filter.Match(value);

			return false;
		}

		/// <summary>
		/// Copies the bar's settings into the start fields before calling Start, so the worker's
		/// next rebuild sees them. Text, mode and exact-match changes all restart the search.
		/// </summary>
		private void SearchBar_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.startFilter = this.searchBar.FilterText;
			this.startFilterType = this.searchBar.FilterType;
			this.startExactMatch = this.searchBar.ExactMatch;

			this.Start();
		}

		/// <summary>
		/// Raised when Down is pressed in the filter box: focus moves to the list with only the
		/// first row selected. With an empty list, focus stays in the box.
		/// </summary>
		private void SearchBar_Deactivate(object sender, EventArgs e)
		{
			if (this.viewer.Items.Count > 0)
			{
				this.viewer.Focus();
				this.viewer.SelectedItems.Clear();
				this.viewer.Items[0].Selected = true;
				this.viewer.Items[0].Focused = true;
			}
		}
		
		/// <summary>
		/// Up on the first row, when that row is the only selection, returns focus to the filter
		/// box. It pairs with the Down handling in SearchBar.
		/// </summary>
		private void List_KeyDown(object sender, KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Up) && (viewer.SelectedItems.Count == 1) && (viewer.SelectedItems[0] == viewer.Items[0]))
			{
				searchBar.Focus();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Each selected row's ToString goes on its own line, so the copied text comes from the row
		/// subclasses rather than the visible columns. The second argument keeps the data on the
		/// clipboard after the application exits. Clipboard failures are caught as SystemException
		/// and shown in a message box.
		/// </summary>
		private void Copy_Click(object sender, EventArgs e)
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				foreach (ListViewItem item in this.viewer.SelectedItems)
				{
					writer.WriteLine(item.ToString());
				}

				try
				{
					Clipboard.SetDataObject(writer.ToString(), true);
				}
				catch (SystemException exception)
				{
					MessageBox.Show(null, exception.Message, StringTable.GetString(SR.Clipboard.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Stops the search and clears the list before a refresh; it returns true in every case.
		/// </summary>
		public bool DoPreRefreshActions(bool visible)
		{    
			this.StopAndClear();
    
			return true;
		}

		/// <summary>
		/// Restarts the search after a refresh only when the window is visible, and returns true in
		/// every case.
		/// </summary>
		public bool DoPostRefreshActions(bool visible)
		{
			if (visible)
				this.Start();
      
			return true;
		}

		interface ISearchFilter
		{
			bool Match(object value);
		}

		/// <summary>
		/// Parses the pattern once into lower-case tokens, and a value matches only when every
		/// token matches. A null pattern, or one made only of quotes and plus signs, leaves
		/// textList null. A null textList makes every string list match and no number match.
		/// </summary>
		class SearchFilter
		{
			string [] textList;
			object [] numberList;

			public SearchFilter(string filterPattern, bool exactMatch)
			{
				textList = null;

				if ((filterPattern != null) && ((filterPattern.Replace("\"", "").Replace("+", "").Length != 0)))
				{
					filterPattern = filterPattern.ToLower(CultureInfo.InvariantCulture);

					// Exact match turns the whole pattern into one quoted token, which is then
					// compared as a whole word. For example, foo bar becomes the single token "foo
					// bar", quotes included.
					if (exactMatch)
					{
						if (!filterPattern.StartsWith("\"")) filterPattern = "\"" + filterPattern;
						if (!filterPattern.EndsWith("\"")) filterPattern =  filterPattern + "\"";
						textList = new string [] {filterPattern};
					}
					else
					{
						const char space = ' ';
						const char quote = '"';

						ArrayList filterList = new ArrayList(0);

						// A single-character pattern is added as is. Inside the loop, a token
						// starting on the last character is added at once.
						if (filterPattern.Length > 1)
						{
							// Unquoted tokens end at a space. Quoted tokens run to the next quote
							// or to the end and keep their quotes. For example, foo "bar baz" x
							// yields foo, "bar baz" and x. An unclosed "ab yields "ab" once the
							// closing quote is appended.
							int start = -1;
							bool openQuote = false;

							for (int i = 0; i < filterPattern.Length; i++)
							{
								if (start == -1)
								{
									// Spaces between tokens are skipped here, so runs of spaces
									// never yield empty tokens.
									if (filterPattern[i] != space)
									{
										start = i;
										
										if (filterPattern[i] == quote)
										{
											openQuote = !openQuote;
										}

										// A lone quote in the last position becomes the empty
										// quoted token.
										if (i == filterPattern.Length - 1)
											filterList.Add(openQuote ? "\"\"" : filterPattern.Substring(i));
									}
								}
								else if (openQuote)
								{
									if (filterPattern[i] == quote || i == filterPattern.Length - 1)
									{
										string token = filterPattern.Substring(start, i - start + 1);

										if (!token.EndsWith("\""))
											token = token + "\"";

										filterList.Add(token);

										openQuote = !openQuote;
										start = -1;
									}
								}
								else if (filterPattern[i] == space)
								{
									string token = filterPattern.Substring(start, i - start);
									
									filterList.Add(token);
									start = -1;
								}
								else if (i == filterPattern.Length - 1)
								{
									string token = filterPattern.Substring(start, i - start + 1);
									
									filterList.Add(token);
									start = -1;
								}
							}
						}
						else
						{
							filterList.Add(filterPattern);
						}

						textList = new string [filterList.Count];
						filterList.CopyTo(textList, 0);
					}
				}
			}

			/// <summary>
			/// Each token must match at least one of args, so tokens combine with AND and args with
			/// OR. Null entries in args are replaced with empty strings in place. For example, the
			/// Member search list add matches a method Add declared on
			/// System.Collections.ArrayList: list occurs in the declaring type's name and add in
			/// the method name.
			/// </summary>
			protected bool MatchStringList(string [] args)
			{
				if (textList != null)
				{
					for (int i = 0; i < args.Length; i++)
					{
						if (args[i] == null)
							args[i] = string.Empty;
					}

					for (int i = 0; i < textList.Length; i++)
					{
						if (!MatchString(textList[i], args))
							return false;
					}
				}

				return true;
			}

			/// <summary>
			/// A quoted token must equal a whole lower-cased arg or one of its pieces split on
			/// space, dot and plus. An unquoted token need only occur inside an arg. So list in
			/// quotes does not match System.Collections.ArrayList, because that splits into system,
			/// collections and arraylist, while list without quotes does match.
			/// </summary>
			private bool MatchString(string part, string [] args)
			{
				if (part.StartsWith("\"") && part.EndsWith("\""))
				{
					part = part.Substring(1, part.Length - 2);

					for (int i = 0; i < args.Length; i++)
					{
						string value = args[i].ToLower(CultureInfo.InvariantCulture);

						string [] items = value.Split(new char [] {' ', '.', '+'});

						for (int j = 0; j < items.Length; j++)
						{
							if (items[j] == part)
								return true;
						}

						if (value == part)
							return true;
					}
	
					return false;
				}


				for (int i = 0; i < args.Length; i++)
				{
					if (args[i].ToLower(CultureInfo.InvariantCulture).IndexOf(part) != -1)
						return true;
				}

				return false;
			}
			
			/// <summary>
			/// Only int, long, float and double values are compared. Tokens are parsed on first use
			/// and cached in numberList for the filter's lifetime. A token that does not parse
			/// stays null and never matches.
			/// </summary>
			protected bool MatchNumber(object value)
			{
				if (textList != null)
				{
					if ((value is int) || (value is long) || (value is float) || (value is double))
					{
						if (numberList == null)
						{
							numberList = new object[textList.Length];
							for (int i = 0; i < textList.Length; i++)
							{
								object number = 0;
								if (TryParse(textList[i], ref number))
									numberList[i] = number;
							}
						}

						for (int i = 0; i < numberList.Length; i++)
						{
							if (numberList[i] != null && numberList[i].Equals(value))
								return true;
						}

						return false;
					}
				}

				return false;
			}

			/// <summary>
			/// A 0x prefix parses the rest as a hexadecimal Int32, so 0X1F, lower-cased earlier to
			/// 0x1f, gives 31. Other text is tried as Int32, then Single, then Double, each in the
			/// current culture, and the first success is kept: 42 gives an int and 1.5 a float. A
			/// format or overflow failure at one step falls through to the next.
			/// </summary>
			private bool TryParse(string text, ref object value)
			{
				if (text.StartsWith("0x"))
				{
					try
					{
						value = Int32.Parse(text.Substring(2), System.Globalization.NumberStyles.HexNumber);
						return true;
					}
					catch (FormatException)
					{
						return false;
					}
					catch (OverflowException)
					{
						return false;
					}
				}
				else
				{
					try
					{
						value = Int32.Parse(text);
						return true;
					}
					catch (FormatException)
					{
						// Try parsing as some other numeric type
					}
					catch (OverflowException)
					{
						// Try parsing as some other numeric type
					}

					try
					{
						value = Single.Parse(text);
						return true;
					}
					catch (FormatException)
					{
						// Try parsing as a double
					}
					catch (OverflowException)
					{
						// Try parsing as a double
					}

					try
					{
						value = Double.Parse(text);
						return true;
					}
					catch (FormatException)
					{
						return false;
					}
					catch (OverflowException)
					{
						return false;
					}
				}
			}
		}

		/// <summary>
		/// Matches on names. Types offer their name forms and resolution scope, and members offer
		/// their own name plus the declaring type's scoped name.
		/// </summary>
		class MemberFilter : SearchFilter, ISearchFilter
		{
			public MemberFilter(string filterPattern, bool exactMatch) 
				: base(filterPattern, exactMatch)
			{
			}

			public bool Match(object value)
			{
				ITypeDeclaration type = value as ITypeDeclaration;
				if (type != null)
				{
					if (this.MatchStringList(new string[] { type.Name, type.GetName(), type.GetResolutionScope(), type.GetNameWithResolutionScope() }))
						return true;

					if (this.MatchStringList(new string[] { type.GetNameWithResolutionScope() }))
						return true;

					return false;
				}

				IFieldDeclaration field = value as IFieldDeclaration;
				if (field != null)
				{
					if (this.MatchStringList(new string[] { field.Name, (field.DeclaringType as ITypeReference).GetNameWithResolutionScope() }))
						return true;

					return false;
				}

				IMethodDeclaration method = value as IMethodDeclaration;
				if (method != null)
				{
					// Slot 0 holds the method name and slot 1 the declaring type, with parameter
					// names after them, so searching for a parameter name finds its method.
					string [] args = new string[method.Parameters.Count + 2];
					args[0] = method.Name;
					args[1] = (method.DeclaringType as ITypeReference).GetNameWithResolutionScope();
					for (int i = 0; i < method.Parameters.Count; i++)
					{
						args[i + 2] = method.Parameters[i].Name;
					}

					if (this.MatchStringList(args))
						return true;

					return false;
				}

				IPropertyDeclaration property = value as IPropertyDeclaration;
				if (property != null)
				{
					if (this.MatchStringList(new string[] { property.Name, (property.DeclaringType as ITypeReference).GetNameWithResolutionScope() }))
						return true;

					return false;
				}

				IEventDeclaration eventt = value as IEventDeclaration;
				if (eventt != null)
				{
					if (this.MatchStringList(new string[] { eventt.Name, (eventt.DeclaringType as ITypeReference).GetNameWithResolutionScope() }))
						return true;

					return false;
				}
				
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Matches literal values. Every kind is checked for literal custom attribute arguments,
		/// fields also for a literal initializer, and methods also for the constants loaded by
		/// their instructions.
		/// </summary>
		class StringFilter : SearchFilter, ISearchFilter
		{
			public StringFilter(string filterPattern, bool exactMatch)
				: base(filterPattern, exactMatch)
			{
			}

			public bool Match(object value)
			{
				ITypeDeclaration type = value as ITypeDeclaration;
				if (type != null)
				{
					if (this.MatchCustomAttributeList(type))
						return true;
				}

				IFieldDeclaration field = value as IFieldDeclaration;
				if (field != null)
				{
					if (this.MatchCustomAttributeList(field))
						return true;

					ILiteralExpression literal = field.Initializer as ILiteralExpression;
					if (literal != null && this.MatchValue(literal.Value))
						return true;
				}

				IMethodDeclaration method = value as IMethodDeclaration;
				if (method != null)
				{
					if (this.MatchCustomAttributeList(method))
						return true;

					IMethodBody body = method.Body as IMethodBody;
					if (body != null)
					{
						// Only the listed opcodes are examined, and each instruction's Value goes
						// through MatchValue.
						foreach (IInstruction instruction in body.Instructions)
						{
							switch (instruction.Code)
							{
								case Code.Ldc_I4:
								case Code.Ldc_I4_S:
								case Code.Ldc_I8:
								case Code.Ldc_R4:
								case Code.Ldc_R8:
								case Code.Ldstr:
									if (this.MatchValue(instruction.Value))
										return true;
									break;
							}
						}
					}
				}

				IPropertyDeclaration property = value as IPropertyDeclaration;
				if (property != null)
				{
					if (this.MatchCustomAttributeList(property))
						return true;
				}

				IEventDeclaration eventt = value as IEventDeclaration;
				if (eventt != null)
				{
					if (this.MatchCustomAttributeList(eventt))
						return true;
				}

				return false;
			}

			/// <summary>
			/// Both a literal argument and a member-initializer argument whose value is a literal
			/// are checked.
			/// </summary>
			private bool MatchCustomAttributeList(ICustomAttributeProvider value)
			{
				foreach (ICustomAttribute attribute in value.Attributes)
				{
					foreach(IExpression argument in attribute.Arguments)
					{
						ILiteralExpression literal = argument as ILiteralExpression;

						IMemberInitializerExpression property = argument as IMemberInitializerExpression;
						if (property != null)
							literal = property.Value as ILiteralExpression;

						if (literal != null && this.MatchValue(literal.Value))
							return true;
					}
				}

				return false;
			}
			
			/// <summary>
			/// Strings follow the token rules of MatchStringList, so an empty pattern matches any
			/// string literal. Numbers go through MatchNumber, which needs a token that parses to
			/// an equal value.
			/// </summary>
			private bool MatchValue(object value)
			{
				if (value is string)
				{
					if (this.MatchStringList(new string [] {(string)value}))
						return true;
				}

				if ((value is int) || (value is long) || (value is float) || (value is double))
				{
					if (this.MatchNumber(value))
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Both Worker and AsyncClearItemList switch on this value to choose the filter and the
		/// column headers.
		/// </summary>
		enum FilterType
		{
			Type,
			Member,
			String,
		}

		/// <summary>
		/// The three mode buttons act as a radio group, enforced in Button_Click, while the
		/// exact-match button toggles on its own. Every change, including each keystroke in the
		/// text box, raises PropertyChanged.
		/// </summary>
		class SearchBar : System.Windows.Forms.Control
		{
			FilterType filterType = FilterType.Type;
			ImageList imageList = ImageResource.BrowserImageList;

			TextBox filterTextBox;
			ToggleButton typeButton;
			ToggleButton memberButton;
			ToggleButton stringButton;
			ToggleButton exactMatchButton;

			public event PropertyChangedEventHandler PropertyChanged;
			public event EventHandler Deactivate;

			public SearchBar()
			{
				this.filterTextBox = new TextBox();
				this.filterTextBox.TabIndex = 1;
				this.filterTextBox.Dock = DockStyle.Fill;
				this.filterTextBox.TextChanged += new EventHandler(FilterTextBox_TextChanged);
				this.filterTextBox.KeyDown += new KeyEventHandler(FilterTextBox_KeyDown);
				this.filterTextBox.SizeChanged += new EventHandler(FilterTextBox_SizeChanged);
				this.Controls.Add(this.filterTextBox);

				AddPadding();

				this.typeButton = new ToggleButton();
				this.typeButton.Text = SR.SearchWindow.TypeButton;
				this.typeButton.Shortcut = Keys.Control | Keys.T;
				this.typeButton.Checked = true;
				this.typeButton.Width = 22;
				this.typeButton.Dock = DockStyle.Right;
				this.typeButton.Image = imageList.Images[(int)Image.TypeClass];
				this.typeButton.Click += new EventHandler(Button_Click);
				this.Controls.Add(this.typeButton);

				AddPadding();

				this.memberButton = new ToggleButton();
				this.memberButton.Text = SR.SearchWindow.MemberButton;
				this.memberButton.Shortcut = Keys.Control | Keys.M;
				this.memberButton.Checked = false;
				this.memberButton.Width = 22;
				this.memberButton.Dock = DockStyle.Right;
				this.memberButton.Image = imageList.Images[(int)Image.MethodInstance];
				this.memberButton.Click += new EventHandler(Button_Click);
				this.Controls.Add(this.memberButton);

				AddPadding();

				this.stringButton = new ToggleButton();
				this.stringButton.Shortcut = Keys.Control | Keys.S;
				this.stringButton.Text = SR.SearchWindow.StringButton;
				this.stringButton.Checked = false;
				this.stringButton.Width = 22;
				this.stringButton.Dock = DockStyle.Right;
				this.stringButton.Image = imageList.Images[(int)Image.Text];
				this.stringButton.Click += new EventHandler(Button_Click);
				this.Controls.Add(this.stringButton);

				AddPadding();

				this.exactMatchButton = new ToggleButton();
				this.exactMatchButton.Text = SR.SearchWindow.ExactMatchButton;
				this.exactMatchButton.Checked = false;
				this.exactMatchButton.Width = 22;
				this.exactMatchButton.Dock = DockStyle.Right;
				this.exactMatchButton.Image = imageList.Images[(int)Image.XSchema];
				this.exactMatchButton.Click += new EventHandler(ExactMatchButton_Click);
				this.Controls.Add(this.exactMatchButton);
				AddPadding();
			}

			public void SelectAll()
			{
				this.filterTextBox.SelectAll();
			}

			public string FilterText
			{
				get { return this.filterTextBox.Text; }
			}

			public FilterType FilterType
			{
				get { return this.filterType; }
			}

			public bool ExactMatch
			{
				get { return this.exactMatchButton.Checked; }
			}

			/// <summary>
			/// Runs the size sync once the handle is created.
			/// </summary>
			protected override void OnHandleCreated(EventArgs e)
			{
				base.OnHandleCreated(e);
				this.FilterTextBox_SizeChanged(this, EventArgs.Empty);
			}

			/// <summary>
			/// Focusing the bar forwards focus to the text box.
			/// </summary>
			protected override void OnGotFocus(EventArgs e)
			{
				this.filterTextBox.Focus();
				base.OnGotFocus(e);
			}

			protected virtual void OnDeactivate(EventArgs e)
			{
				if (this.Deactivate != null)
					this.Deactivate(this, e);
			}

			protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
			{
				if (this.PropertyChanged != null)
					this.PropertyChanged(this, e);
			}
			
			/// <summary>
			/// Offers the key to each toggle button in turn; the first button that handles it ends
			/// the loop.
			/// </summary>
			internal bool ProcessKeyDown(Keys keyData)
			{
				foreach (Control control in this.Controls)
				{
					ToggleButton button = control as ToggleButton;
					if (button != null && button.ProcessKeyDown(keyData))
						return true;
				}

				return false;
			}

			/// <summary>
			/// PerformClick has already flipped the clicked button. This resets all three so that
			/// exactly one mode is checked, which also re-checks a mode button clicked while it was
			/// already checked. PropertyChanged is raised in that case too, so the search restarts.
			/// </summary>
			private void Button_Click(object sender, EventArgs e)
			{
				if (sender == this.typeButton)
				{
					this.typeButton.Checked = true;
					this.memberButton.Checked = false;
					this.stringButton.Checked = false;
					this.filterType = FilterType.Type;
				}

				if (sender == this.memberButton)
				{
					this.typeButton.Checked = false;
					this.memberButton.Checked = true;
					this.stringButton.Checked = false;
					this.filterType = FilterType.Member;
				}

				if (sender == this.stringButton)
				{
					this.typeButton.Checked = false;
					this.memberButton.Checked = false;
					this.stringButton.Checked = true;
					this.filterType = FilterType.String;
				}

				this.OnPropertyChanged(new PropertyChangedEventArgs("Type"));
			}

			/// <summary>
			/// The button has already toggled itself, and ExactMatch reads its Checked state.
			/// </summary>
			private void ExactMatchButton_Click(object sender, EventArgs e)
			{
				this.OnPropertyChanged(new PropertyChangedEventArgs("ExactMatch"));
			}

			private void FilterTextBox_TextChanged(object sender, EventArgs e)
			{
				this.OnPropertyChanged(new PropertyChangedEventArgs("FilterText"));
			}

			/// <summary>
			/// Down hands focus to the result list through Deactivate.
			/// </summary>
			private void FilterTextBox_KeyDown(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Down)
				{
					this.OnDeactivate(EventArgs.Empty);
					e.Handled = true;
				}
			}

			/// <summary>
			/// Keeps the bar as tall as the text box and each mode button one pixel wider than it
			/// is tall. The null checks matter because this handler is attached before the buttons
			/// are created.
			/// </summary>
			private void FilterTextBox_SizeChanged(object sender, EventArgs e)
			{
				this.Height = this.filterTextBox.Height;
				
				if (this.memberButton != null)
				{
					this.memberButton.Height = this.Height;
					this.memberButton.Width = this.Height + 1;
				}
				
				if (this.typeButton != null)
				{
					this.typeButton.Height = this.Height;
					this.typeButton.Width = this.Height + 1;
				}
				
				if (this.stringButton != null)
				{
					this.stringButton.Height = this.Height;
					this.stringButton.Width = this.Height + 1;
				}
			}

			private void AddPadding()
			{
				Label padding = new Label();
				padding.Dock = DockStyle.Right;
				padding.Width = 1;
				padding.Height = 1;
				this.Controls.Add(padding);
			}
		}

		/// <summary>
		/// Draws its own pressed, checked and hover states. It fires Click after a completed single
		/// left click or on its shortcut key.
		/// </summary>
		class ToggleButton : System.Windows.Forms.Control
		{
			public event EventHandler CheckedChanged;

			bool isHover = false;
			bool isPressed = false;
			Image image = null;
			ToolTip toolTip;

			Keys shortcut = Keys.None;

			public ToggleButton()
			{
				this.TabStop = false;
			}

			/// <summary>
			/// Starts checked; the SearchBar constructor sets each button's state explicitly.
			/// </summary>
			private bool isChecked = true;
			
			public Image Image
			{
				get { return this.image; }
				set 
				{ 
					this.image = value;
					this.Invalidate();
				}
			}

			public bool Checked
			{
				get { return this.isChecked; }
				set 
				{ 
					// Reassigning Text rebuilds the tooltip. The SearchBar constructor sets
					// Checked after Text and Shortcut, so a button whose Text was set before its
					// Shortcut gets the shortcut into its tooltip here.
					this.Text = this.Text;
					
					this.isChecked = value;
					this.Invalidate();
					this.OnCheckedChanged(EventArgs.Empty);
				}
			}

			/// <summary>
			/// Each set disposes the old tooltip and creates a new one showing the text and, when a
			/// shortcut exists, the key name in parentheses.
			/// </summary>
			public override string Text
			{
				get	{ return base.Text; }
				set
				{
					if (this.toolTip != null)
					{
						this.toolTip.RemoveAll();
						this.toolTip.Dispose();
					}

					base.Text = value;

					string text = this.Text;
					if (this.Shortcut != Keys.None)
						text = text + " (" + KeyToStringConversionHelper.KeyName(this.Shortcut) + ")";

					this.toolTip = new ToolTip();
					this.toolTip.InitialDelay = 0;
					this.toolTip.ShowAlways = true;
					this.toolTip.SetToolTip(this, text);
				}
			}

			public Keys Shortcut
			{
				get { return this.shortcut; }
				set { this.shortcut = value; }
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				isHover = true;
				this.Invalidate();
				this.Update();
				base.OnMouseEnter(e);
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				isHover = false;
				this.Invalidate();
				this.Update();
				base.OnMouseLeave(e);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				// Only a single left click arms the button. OnMouseUp clicks only when the button
				// was armed, so a release without a matching press here does nothing.
				if (e.Button == MouseButtons.Left && e.Clicks == 1)
				{
					isPressed = true;
					this.Invalidate();
					this.Update();
				}

				base.OnMouseDown(e);
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left && e.Clicks == 1 && isPressed)
				{
					isPressed = false;
					this.Invalidate();
					this.Update();

					this.PerformClick();
				}

				base.OnMouseUp(e);
			}

			protected override void OnPaintBackground(PaintEventArgs e)
			{
				// Pressed takes priority over checked, and checked over hover; hover draws only a
				// border over the normal background. Width - 1 and Height - 1 keep the one-pixel
				// border inside the control.
				if (isPressed)
				{
					using (SolidBrush brush = new SolidBrush(Color.FromArgb(170, 190, 220)))
						e.Graphics.FillRectangle(brush, 0, 0, this.Width - 1, this.Height - 1);
					using (Pen pen = new Pen(Color.FromArgb(127, 157, 185), 1))
						e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
				}
				else if (this.Checked)
				{
					using (SolidBrush brush = new SolidBrush(Color.FromArgb(220, 220, 250)))
						e.Graphics.FillRectangle(brush, 0, 0, this.Width - 1, this.Height - 1);
					using (Pen pen = new Pen(Color.FromArgb(127, 157, 185), 1))
						e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
				}
				else if (isHover)
				{
					base.OnPaintBackground(e);
					using (Pen pen = new Pen(Color.FromArgb(127, 157, 185), 1))
						e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
				}
				else
				{
					base.OnPaintBackground(e);
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				Image img = image;
				if (img != null)
				{
					Size size = img.Size;
					// Centres the image: a 16-pixel image in a 23-pixel button starts at (23 - 16)
					// / 2 = 3.
					Point location = new Point((this.Width - size.Width) / 2, (this.Height - size.Height) / 2);
					e.Graphics.DrawImage(img, location.X, location.Y);
				}
			}

			protected virtual void OnCheckedChanged(EventArgs e)
			{
				if (this.CheckedChanged != null)
					this.CheckedChanged(this, e);
			}

			internal bool ProcessKeyDown(Keys keyData)
			{
				// Only an unchecked button responds. Pressing the shortcut of the active mode
				// returns false, so the key continues through normal processing.
				if (keyData == Shortcut && !this.Checked)
				{
					this.PerformClick();
					return true;
				}

				return false;
			}

			/// <summary>
			/// Checked flips before Click is raised, so Click handlers see the new state.
			/// </summary>
			private void PerformClick()
			{
				this.Checked = !this.Checked;
				this.OnClick(EventArgs.Empty);
			}
		}

		class SearchViewer : ListView
		{
			IAssemblyBrowser assemblyBrowser;
			IWindowManager windowManager;

			#region Comparer
			/// <summary>
			/// Orders rows by the text of one column, using string.CompareTo.
			/// </summary>
			class Comparer : IComparer
			{
				int columnIndex;

				public Comparer(int columnIndex)
				{
					this.columnIndex = columnIndex;
				}

				public int Compare(object a, object b)
				{
					string value1 = ((ListViewItem)(a)).SubItems[columnIndex].Text;
					string value2 = ((ListViewItem)(b)).SubItems[columnIndex].Text;
					
					return value1.CompareTo(value2);
				}
			}
			#endregion

			public SearchViewer() 
			{
				this.View = View.Details;
				this.MultiSelect = true;
				this.AllowColumnReorder = true;
				this.FullRowSelect = true;
				this.HeaderStyle = ColumnHeaderStyle.Clickable;
				this.HideSelection = false;
				this.SmallImageList = ImageResource.BrowserImageList;
			}

			public IAssemblyBrowser AssemblyBrowser
			{
				get { return this.assemblyBrowser; }
				set { this.assemblyBrowser = value; }
			}

			public IWindowManager WindowManager
			{
				get { return this.windowManager; }
				set { this.windowManager = value; }
			}

			#region Event handling
			/// <summary>
			/// Each header click sorts ascending by that column; clicking the same header again
			/// does not reverse the order.
			/// </summary>
			protected override void OnColumnClick(ColumnClickEventArgs e)
			{
				base.OnColumnClick (e);
                
				this.ListViewItemSorter = new Comparer(e.Column);
				this.Sorting = SortOrder.Ascending;
			}

			/// <summary>
			/// Space navigates to the selected declaration, just as activating a row does.
			/// </summary>
			protected override bool ProcessDialogKey(Keys key)
			{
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

			private void Navigate()
			{
				// Navigates only when exactly one row is selected. The cast holds because every
				// row comes from CreateItem, which builds only SearchItem subclasses.
				if (SelectedItems.Count == 1)
				{
					SearchItem item = (SearchItem) SelectedItems[0];
					object obj = item.Value;
					if (obj != null)
						this.assemblyBrowser.ActiveItem = obj;
				}
			}
			#endregion
		}

		/// <summary>
		/// Keeps the declaration in Tag, so Navigate can hand it to the assembly browser.
		/// </summary>
		class SearchItem : ListViewItem
		{
			public object Value
			{
				get { return this.Tag; }
				set { this.Tag = value; }
			}
		}

		/// <summary>
		/// The setter fills the whole row in column order: icon, colour, name, declaring type and
		/// assembly. Each set adds two more sub-items, and CreateItem assigns it once.
		/// </summary>
		class PropertyDeclarationItem : SearchItem
		{
			public IPropertyDeclaration PropertyDeclaration
			{
				get { return (IPropertyDeclaration) Value;}
				set 
				{ 
					Value = value; 
					ImageIndex = (int) IconHelper.GetImageIndex(value);
					ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));
					Text = value.Name;
					SubItems.Add((value.DeclaringType as ITypeReference).GetNameWithResolutionScope());
					SubItems.Add((value.DeclaringType as ITypeReference).GetAssemblyReference().ToString());
				}
			}
			/// <summary>
			/// Copy_Click uses this, so the copied text is the name with its declaring type rather
			/// than the column text.
			/// </summary>
			public override string ToString()
			{
				return PropertyDeclaration.GetNameWithDeclaringType();
			}
		}
		
		class MethodDeclarationItem : SearchItem
		{
			public IMethodDeclaration MethodDeclaration
			{
				get { return (IMethodDeclaration) Value;}
				set 
				{ 
					Value = value; 
					ImageIndex = (int) IconHelper.GetImageIndex(value);
					ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));
					// Method rows take their text from GetName on the method reference, while the
					// other member rows use Name.
					Text = ((IMethodReference) value).GetName();
					SubItems.Add((value.DeclaringType as ITypeReference).GetNameWithResolutionScope());
					SubItems.Add((value.DeclaringType as ITypeReference).GetAssemblyReference().ToString());
				}
			}
			public override string ToString()
			{
				return MethodDeclaration.GetNameWithDeclaringType();
			}
		}
		
		class FieldDeclarationItem : SearchItem
		{
			public IFieldDeclaration FieldDeclaration
			{
				get { return (IFieldDeclaration) Value;}
				set 
				{ 
					Value = value; 
					ImageIndex = (int) IconHelper.GetImageIndex(value);
					ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));
					Text = value.Name;
					SubItems.Add((value.DeclaringType as ITypeReference).GetNameWithResolutionScope());
					SubItems.Add((value.DeclaringType as ITypeReference).GetAssemblyReference().ToString());
				}
			}
			public override string ToString()
			{
				return FieldDeclaration.GetNameWithDeclaringType();
			}
		}

		class EventDeclarationItem : SearchItem
		{
			public IEventDeclaration EventDeclaration
			{
				get { return (IEventDeclaration) Value;}
				set 
				{ 
					Value = value; 
					ImageIndex = (int) IconHelper.GetImageIndex(value);
					ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));
					Text = value.Name;
					SubItems.Add((value.DeclaringType as ITypeReference).GetNameWithResolutionScope());
					SubItems.Add((value.DeclaringType as ITypeReference).GetAssemblyReference().ToString());
				}
			}
			public override string ToString()
			{
				return EventDeclaration.GetNameWithDeclaringType();
			}
		}

		/// <summary>
		/// Type rows differ from member rows: the second column is the resolution scope rather than
		/// a declaring type, and ToString returns the scoped name.
		/// </summary>
		class TypeDeclarationItem : SearchItem
		{
			public ITypeDeclaration TypeDeclaration
			{
				get { return (ITypeDeclaration) Value;}
				set 
				{ 
					Value = value; 
					ImageIndex = (int) IconHelper.GetImageIndex(value);
					ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));
					Text = value.GetName();
					SubItems.Add(value.GetResolutionScope());
					SubItems.Add(value.GetAssemblyReference().ToString());
				}
			}
			public override string ToString()
			{
				return TypeDeclaration.GetNameWithResolutionScope();
			}
		}

		/// <summary>
		/// Signatures for the Invoke and BeginInvoke calls that marshal list updates onto the UI
		/// thread.
		/// </summary>
		private delegate void ClearItemListCallback();
		private delegate void AddItemListCallback(ListViewItem [] value, int percentComplete, bool done);
	}
}
