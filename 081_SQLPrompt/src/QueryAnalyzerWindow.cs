/*
 * Adapts a SQL Query Analyzer editor window by reading the status bar panes of its parent window.
 * It takes the server, user, database and cursor position from fixed pane indexes. The pane texts
 * are fetched on demand and cached in both, and Refresh clears the cache so the next property read
 * fetches them again. Too few panes give "" or Point.Empty rather than an exception.
 */
using System;
using System.Drawing;

internal class QueryAnalyzerWindow
	: QueryEditorWindow
	{
        private string[] both = null;

        public QueryAnalyzerWindow(IntPtr hwnd)
			: base(hwnd)
		{
		}

		/// <summary>
		/// Pane 6 is split on spaces and commas and must give exactly five pieces. X comes from
		/// piece 4 and Y from piece 1, each less one. For example, "Ln 12, Col 5" splits into "Ln",
		/// "12", "", "Col", "5" and gives (4, 11).
		/// </summary>
		public override System.Drawing.Point CursorCoordinates
		{
			get
			{
				this.GetStatusBarMessages();
				if ((this.both == null) || ((this.both.Length - 1) < 6))
				{
					this.Log.LogInfo("0022 is null");
					return Point.Empty;
				}
				string[] textArray1 = this.both[6].Split(" ,".ToCharArray());
				if (textArray1.Length != 5)
				{
					this.Log.LogInfo("0023 is null");
					return Point.Empty;
				}
				int num1 = int.Parse(textArray1[1]) - 1;
				int num2 = int.Parse(textArray1[4]) - 1;
				return new Point(num2, num1);
			}
		}

		/// <summary>
		/// Accepts only class "DimensionEdit" under a root caption starting with "SQL Query
		/// Analyzer", and only while IsSpecialAccessFieldsAvailable is set.
		/// </summary>
		internal override bool Recognize(string windowClassName, string rootWindowCaption)
		{
			this.Log.LogInfo("windowClassName={0}, rootWindowCaption={1}", windowClassName, rootWindowCaption);
			return 
				AppSettings.OptionsAccess.IsSpecialAccessFieldsAvailable && windowClassName == "DimensionEdit"
				&& rootWindowCaption.StartsWith("SQL Query Analyzer");
		}

		public override string ServerName
		{
			get
			{
				this.GetStatusBarMessages();
				if ((this.both == null) || ((this.both.Length - 1) < 1))
				{
					this.Log.LogInfo("0025 is wrong {0}", (this.both == null)
						? -1
						: this.both.Length);
					return "";
				}
				// Only the text before the first space of pane 1 is returned; UserName does the
				// same with pane 2.
				return this.both[1].Split(" ".ToCharArray())[0];
			}
		}

		public override string DatabaseName
		{
			get
			{
				this.GetStatusBarMessages();
				if ((this.both == null) || ((this.both.Length - 1) < 3))
				{
					this.Log.LogInfo("0024 is wrong {0}", (this.both == null)
						? -1
						: this.both.Length);
					return "";
				}
				return this.both[3];
			}
		}

		public override string UserName
		{
			get
			{
				this.GetStatusBarMessages();
				if ((this.both == null) || ((this.both.Length - 1) < 2))
				{
					this.Log.LogInfo("0026 is wrong {0}", (this.both == null)
						? -1
						: this.both.Length);
					return "";
				}
				return this.both[2].Split(" ".ToCharArray())[0];
			}
		}

		// Sometimes connecting to new database doesn't trigger an update of this class. Calling
		// refresh destroys cache and forces recover of information.
		public override void Refresh()
		{
			this.both = null;
		}

		/// <summary>
		/// Does nothing when panes are already cached. A missing parent or status bar leaves the
		/// cache null, so the next property read tries again.
		/// </summary>
		private void GetStatusBarMessages()
		{
			if (this.both == null)
			{
				IntPtr ptr1 = GetParent(this.WindowHandle); // This is the parent of the editor window itself; an MDI container.
				if (ptr1 == IntPtr.Zero)
				{
                    this.Log.LogInfo("0019 is zero");
					return;
				}
				IntPtr ptr2 = FindWindowEx(ptr1, IntPtr.Zero, "msctls_statusbar32", IntPtr.Zero);
				if (ptr2 == IntPtr.Zero)
				{
                    this.Log.LogInfo("0010 is zero");
					return;
                }
				this.both = this.GetStatusBarParts(ptr2);
			}
		}
	}
