namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;

	using ZalriLio.DalbeBex.Engine;
	using ZalriLio.DalbeBex.Engine.ReadFromFolder;
	using ZalriLio.Shared.ComparisonInterfaces.Deployment;
	using ZalriLio.Shared.Controls;
	using ZalriLio.Shared.SQL.ExecutionBlock;
	using ZalriLio.Shared.Utils;
	using ZalriLio.Shared.Utils.IO;
	using ZalriLio.Shared.Utils.ProgressTasks;
	using ZalriLio.SQLToolsUI.Common;
	using ZalriLio.SQLToolsUI.Projects;

	/// <summary>
	/// Static helpers shared by the UI for launching editors, saving scripts and projects, mapping
	/// warnings, and flattening alpha images.
	/// </summary>
	public static class UsefulFunctions
	{

		/// <summary>
		/// Comparer for sorting database objects by their object type and then by name
		/// </summary>
		public sealed class DatabaseObjectComparer : IComparer<IDatabaseObject>
		{
			#region IComparer<IDatabaseObject> Members

			public int Compare(IDatabaseObject x, IDatabaseObject y)
			{
				return StaticCompare(x, y);
			}

			/// <summary>
			/// Null sorts after any non-null object, and objects sort by type index first, then by
			/// fully qualified name.
			/// </summary>
			public static int StaticCompare(IDatabaseObject x, IDatabaseObject y)
			{
				// Covers both arguments being null, so the null checks below only see one null at
				// a time.
				if (ReferenceEquals(x, y))
				{
					return 0;
				}

				if (x == null && y != null)
				{
					return 1;
				}

				if (x != null && y == null)
				{
					return -1;
				}


				// Both x and y are non-null here because every null case has already returned.
				int xSortIndex = Common.ObjectTypeHelper.GetSortIndexForObjectType(x.ObjectType);
				int ySortIndex = Common.ObjectTypeHelper.GetSortIndexForObjectType(y.ObjectType);
				int result = xSortIndex.CompareTo(ySortIndex);

				if (result == 0)
				{
					return x.FullyQualifiedName.CompareTo(y.FullyQualifiedName);
				}
				else
				{
					return result;
				}
			}
			#endregion
		}

		/// <summary>
		/// Open the specified file with an external SQL editor
		/// </summary>
		/// <param name="parent">the parent window</param>
		/// <param name="fileName">the fully qualified filename</param>
		/// <param name="connection">the database connection. If null, the database is ignored</param>
		/// <param name="forceEncoding">Forces the encoding to be Unicode (on versions of SQL Server where isql is used)</param>
		/// <returns>true iff the custom code was launched successfully</returns>
		public static bool LaunchExternalSQLEditor(IWin32Window parent, string fileName, ConnectionProperties connection, bool forceEncoding)
		{
			// Only Query Analyzer lacks UTF-8 support. Answering Yes changes the in-memory option,
			// so the switch below then emits -FU for it.
			if (ApplicationConfiguration.SavedApplicationOptions.ViewerType == ViewerType.QueryAnalyzer)
			{
				if (forceEncoding && (ApplicationConfiguration.SavedApplicationOptions.DefaultEncoding == EncodingType.UTF8 || ApplicationConfiguration.SavedApplicationOptions.DefaultEncoding == EncodingType.UTF8WithPreamble))
				{
					DialogResult r = MessageBox.Show(parent,
						"Your default encoding is UTF-8, which Query Analyzer does not support.\nWould you like to set the default encoding to be Unicode?",
						ApplicationConfiguration.ProductName,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning);

					if (r == DialogResult.Yes)
					{
						// NB: not saved in the config file at this point
						ApplicationConfiguration.SavedApplicationOptions.DefaultEncoding = EncodingType.Unicode;
					}
				}
			}

			try
			{

				StringBuilder sb = new StringBuilder();

				// handle the case when a launch is attempted with no reference database - so no connection properties
				// exist.
				if (connection != null)
				{
					// Server and database switches are shared by isqlw, SqlWb and Ssms. The
					// user-defined viewer builds its own arguments instead.
					sb.AppendFormat("-S \"{0}\" -d \"{1}\"", connection.ServerName, connection.DatabaseName);
					if (connection.IntegratedSecurity)
					{
						sb.Append(" -E");
					}
					else
					{
						// The password goes into the process command line as plain text.
						sb.AppendFormat(" -U \"{0}\" -P \"{1}\"", connection.UserName, connection.Password);
					}
				}

				string executable = "";
				string args;
				switch (ApplicationConfiguration.SavedApplicationOptions.ViewerType)
				{
					case ViewerType.QueryAnalyzer:

						// Query Analyzer takes the file through -f. The other viewers take the
						// file name as the first argument.
						sb.AppendFormat(" -1 -f \"{0}\"", fileName);
						if (forceEncoding)
						{
							// UTF-8 values add no switch here, so the file is opened without an
							// encoding flag.
							switch (ApplicationConfiguration.SavedApplicationOptions.DefaultEncoding)
							{
								case EncodingType.Unicode:
									sb.Append(" -FU");
									break;
								case EncodingType.ASCII:
									sb.Append(" -FA");
									break;

							}
						}


						args = sb.ToString();
						executable = "isqlw.exe";
						break;

					case ViewerType.SSMS2k5:
						args = string.Format("\"{0}\" {1}", fileName, sb.ToString());

						executable = "SqlWb.exe";
						break;

					case ViewerType.Default:
						args = string.Format("\"{0}\" {1}", fileName, sb.ToString());
						executable = "Ssms.exe";
						break;

					case ViewerType.UserDefined:
						executable = ApplicationConfiguration.SavedApplicationOptions.UserProg;

						if (connection != null)
						{
							// Legacy %XX% tokens become format slots: {0} database, {1} server,
							// {2} file, {3} user, {4} password. Unmatched braces in user arguments
							// make string.Format throw, which reaches the catch below.
							string userOptions = ApplicationConfiguration.SavedApplicationOptions.UserArgs;
							// for back compatibility
							userOptions = userOptions.Replace("%DN%", "{0}");
							userOptions = userOptions.Replace("%SN%", "{1}");
							userOptions = userOptions.Replace("%SF%", "{2}");
							userOptions = userOptions.Replace("%UN%", "{3}");
							userOptions = userOptions.Replace("%P%", "{4}");

							args = string.Format(userOptions, connection.DatabaseName, connection.ServerName, fileName, connection.UserName, connection.Password);
						}
						else
						{
							// With no connection, the user arguments are ignored and only the
							// quoted file name is passed.
							args = string.Format("\"{0}\"", fileName);
						}

						break;

					default:
						// An unknown viewer leaves executable empty, so Start throws and the error
						// box is shown.
						args = string.Empty;
						break;

				}
				Process p = new Process();

				p.StartInfo.Arguments = args;
				p.StartInfo.FileName = executable;
				// Shell execution lets a bare name such as "Ssms.exe" resolve through the
				// registered application paths.
				p.StartInfo.UseShellExecute = true;
				p.Start();

			}
			catch
			{
				// Every failure, including bad user settings, ends up here and reports false.
				ShowErrorMessageBox("Failed to start SQL Editor. Please check your settings in Application Options.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Asks the user for a file name and saves the execution block to it as a SQL script.
		/// </summary>
		/// <param name="eb">The execution block to save</param>
		/// <param name="type">The initial encoding</param>
		/// <param name="fileInfo">The initial file name and directory</param>
		public static DialogResult SaveSQLScript(ExecutionBlock eb, EncodingType type, FileInfo fileInfo)
		{
			// The dialog's encoding choice overrides the type passed in, and it is the one used
			// for the save.
			SaveFileDialogWithEncoding sfd = new SaveFileDialogWithEncoding();
			sfd.EncodingType = (ZalriLio.Shared.Controls.Utils.IO.EncodingType)type;
			sfd.Filter = "Query files (*.sql)|*.sql";
			sfd.FileName = fileInfo.Name;
			sfd.InitialDirectory = fileInfo.DirectoryName;
			DialogResult d = sfd.ShowDialog();
			if (d == DialogResult.OK)
			{
				SaveSQL(sfd.FileName, (EncodingType)sfd.EncodingType, eb);
			}
			return d;
		}

		/// <summary>
		/// Saves the execution block to a file, showing progress
		/// </summary>
		/// <param name="fileName">The file to write</param>
		/// <param name="encodingType">The encoding to use</param>
		/// <param name="executionBlock">The execution block to save</param>
		public static DialogResult SaveSQL(string fileName, EncodingType encodingType, ExecutionBlock executionBlock)
		{
			// Failures to build the saver or run the dialog are shown to the user and reported as
			// Abort, not thrown.
			try
			{
				ZalriLio.Shared.SQL.ExecutionBlock.BlockSaver saver = new BlockSaver(fileName, encodingType, executionBlock);
				using (MinimizableProgressDialog mpd = new MinimizableProgressDialog())
				{
					mpd.ShowInTaskbar = false;
					mpd.MaximizeBox = false;
					mpd.Icon = ApplicationConfiguration.ProductIcon;
					mpd.ProgressTitle = "Saving script";
					mpd.TitleAborted = "Aborted";
					mpd.TitleCancelled = "Cancelled";
					mpd.TitleCancelling = "Cancelling";
					mpd.TitleRunning = "Saving script";
					mpd.TitleSuccess = "Script Saved";
					mpd.AutoQuitDialogBox = true;
					mpd.HideAutoQuitOptions = true;
					List<Legacy.ProgressTasks.ProgressTask> tasks = new List<Legacy.ProgressTasks.ProgressTask>();
					// The saver object doubles as the task's state argument.
					Legacy.ProgressTasks.ProgressTask task = new Legacy.ProgressTasks.ProgressTask(saver.SaveToFile, new LegacyCancellable(saver));
					task.ProgressText = "Saving file {0}%";
					task.TaskName = "Saving SQL script";
					tasks.Add(task);
					// Trailing no-op task so the dialog shows a final "Complete" step after the
					// save.
					Legacy.ProgressTasks.ProgressTask completeTask = new Legacy.ProgressTasks.ProgressTask();
					completeTask.TaskName = "Complete";
					completeTask.ProgressText = "Complete";
					tasks.Add(completeTask);
					mpd.SetTasks(tasks);
					return mpd.RunTasks();

				}
			}
			catch (Exception e)
			{
				ShowErrorMessageBox(e.Message);
				return DialogResult.Abort;
			}
		}


		/// <summary>
		/// Returns an integer representing the sort order for the specified warning severity.
		/// </summary>
		/// <param name="severity">The WarningSeverity.</param>
		/// <returns>A suitable sort index for the severity.</returns>
		/// <exception cref="ArgumentException">If severity was not a correct value in the WarningSeverity type</exception>
		public static int GetSortIndexForWarningSeverity(WarningSeverity severity)
		{
			// Lower index means more severe, so an ascending sort puts High first (High 1 … Info
			// 4); the engine's other names take the place of the one of these they mean. None is
			// no warning.
			switch (severity)
			{
				case WarningSeverity.High:
				case WarningSeverity.ExtremelyHigh: case WarningSeverity.Error: case WarningSeverity.Blocking: case WarningSeverity.Critical:
				case WarningSeverity.Fatal: case WarningSeverity.Major: case WarningSeverity.Serious: case WarningSeverity.Severe:
				case WarningSeverity.Unsupported: case WarningSeverity.One:
					return 1;
				case WarningSeverity.Medium:
				case WarningSeverity.Moderate: case WarningSeverity.Warning: case WarningSeverity.SeverityWarning: case WarningSeverity.SummaryWarning:
					return 2;
				case WarningSeverity.Low:
				case WarningSeverity.LowWarning: case WarningSeverity.Minor: case WarningSeverity.Possibility: case WarningSeverity.Noncritical:
					return 3;
				case WarningSeverity.Info:
				case WarningSeverity.Information: case WarningSeverity.Informational: case WarningSeverity.Note: case WarningSeverity.Normal:
				case WarningSeverity.Enhancement: case WarningSeverity.NoWarning:
					return 4;
				default:
					throw new ArgumentException("Unexpected Enum value in WarningSeverity");
			}
		}

		/// <summary>
		/// Gets the text representing the specified warning severity.
		/// </summary>
		/// <param name="severity">The WarningSeverity.</param>
		/// <returns>A suitable displayable string for the severity.</returns>
		public static string GetTextForSeverity(WarningSeverity severity)
		{
			return severity.ToString();
		}

		/// <summary>
		/// Gets the image representing the specified warning severity.
		/// </summary>
		/// <param name="severity">The WarningSeverity.</param>
		/// <returns>A 16x16 pixel image suitable for display to the end user.</returns>
		public static Image GetImageForSeverity(WarningSeverity severity)
		{
			// A severity shows the image of its place in the sort order.
			switch (GetSortIndexForWarningSeverity(severity))
			{
				case 1:
					return ApplicationConfiguration.ImageRepository.Warning_High16;
				case 2:
					return ApplicationConfiguration.ImageRepository.Warning_Med16;
				case 3:
					return ApplicationConfiguration.ImageRepository.Warning_Low16;
				case 4:
					return ApplicationConfiguration.ImageRepository.Warning_Info16;
				default:
					throw new ArgumentException("Unexpected Enum value in WarningSeverity");
			}
		}

		/// <summary>
		/// Gets the warning severity type that's suitable for presenting to the end user as a warning based on
		/// the message level received from the Parser.
		/// </summary>
		/// <param name="messageType">the parser message type</param>
		/// <returns>The severity.</returns>
		public static WarningSeverity GetParserMessageSeverity(ParserMessageType messageType)
		{
			// Unlisted parser message types fall back to Medium rather than throwing.
			switch (messageType)
			{
				case ParserMessageType.InvalidSyntax:
					return WarningSeverity.High;
				case ParserMessageType.IgnoredStatement:
				case ParserMessageType.ReferenceNotFound:
					return WarningSeverity.Medium;
				case ParserMessageType.IfClauseTakenAsTrue:
					return WarningSeverity.Low;
				default:
					return WarningSeverity.Medium;
			}
		}


		/// <summary>
		/// Displays the specified messsage in a MessageBox.
		/// </summary>
		/// <param name="message">The message to display.</param>
		public static void ShowErrorMessageBox(string message)
		{
			ShowErrorMessageBox(message, ApplicationConfiguration.ProductName);
		}

		/// <summary>
		/// Displays the specified messsage in a MessageBox.
		/// </summary>
		/// <param name="message">The message to display.</param>
		/// <param name="product">Product name</param>
		public static void ShowErrorMessageBox(string message, string product)
		{
			MessageBox.Show(message, product, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#region Alphablending functions
		/// <summary>
		/// Supplies the background colour for pixel (x, y) of the image, offset into the target
		/// surface.
		/// </summary>
		private delegate Color PixelColorProvider(object o, int x, int y, int xOffset, int yOffset);

		static Color GetPixelDC(object hdc, int x, int y, int xOffset, int yOffset)
		{
			// GetPixel returns a COLORREF laid out as 0x00BBGGRR.
			uint c = Native.GetPixel((IntPtr)hdc, x + xOffset, y + yOffset);

			// Color c's components are stored in the order bbbbbbbb gggggggg rrrrrrrr
			return Color.FromArgb((int)(c & 0x000000FF), (int)(c & 0x0000FF00) >> 8, (int)(c & 0x00FF0000) >> 16);
		}

		// checks if two colours are equal
		public static bool EqualColors(Color c1, Color c2)
		{
			return
				(c1.A == c2.A) &&
				(c1.R == c2.R) &&
				(c1.G == c2.G) &&
				(c1.B == c2.B);
		}

		/// <summary>
		/// Blends c1 over opaque background c2 and returns an opaque colour. Example: c1 alpha 128,
		/// R 255 over c2 R 0 gives 128/255 × 255 ≈ 128.
		/// </summary>
		static Color ApplyAlpha(Color c1, Color c2)
		{
			// Fully opaque and fully transparent pixels skip the float blend and keep exact
			// values.
			if (c1.A == 255)
			{
				return c1;
			}
			else if (c1.A == 0)
			{
				return c2;
			}
			else
			{
				float newAlpha = c1.A / 255.0f;
				return Color.FromArgb(
					255,
					(byte)((1.0f - newAlpha) * c2.R + newAlpha * c1.R),
					(byte)((1.0f - newAlpha) * c2.G + newAlpha * c1.G),
					(byte)((1.0f - newAlpha) * c2.B + newAlpha * c1.B));
			}
		}

		/// <summary>
		/// Fixed background: the same colour for every pixel.
		/// </summary>
		static Color GetPixelBG(object bg, int x, int y, int xOffset, int yOffset)
		{
			return (Color)bg;
		}

		/// <summary>
		/// Convert an image with an alpha channel into a traditional 1-bit transparency image
		/// with the specified background color.
		/// </summary>
		/// <param name="img">Image to make transparent.</param>
		/// <param name="backgroundColor">Color to use as background.</param>
		/// <returns>Image with 1-bit transparency set appropriately.</returns>
		public static Image MakeImageTransparent(Image img, Color backgroundColor)
		{
			return TransformAlphaImage(img, new UsefulFunctions.PixelColorProvider(GetPixelBG), backgroundColor, 0, 0);
		}

		  
		/// <summary>
		/// Executes the specified application command
		/// </summary>
		/// <param name="command">The command to execute</param>
		/// <param name="o">The command's argument</param>
		public static void RunCommand(string command, ref object o)
		{
			AppCommands.ExecuteCommand(command, ref o);
		}

		/// <summary>
		/// Convert an image with an alpha channel into a traditional 1-bit transparency image.
		/// </summary>
		/// <remarks>
		/// This is useful when you have an controls rendered with DrawToBitmap and you can't
		/// draw onto the page as alpha transparency is not supported by GDI(or GDI+).
		/// </remarks>
		/// <param name="img">Image to make transparent.</param>
		/// <param name="hdc">Device-context to use as the background.</param>
		/// <param name="xOffset">X-offset to draw image onto in DC.</param>
		/// <param name="yOffset">Y-offset to draw image onto in DC.</param>
		/// <returns>Image with 1-bit transparency set appropriately.</returns>
		public static Image MakeImageTransparent(Image img, IntPtr hdc, int xOffset, int yOffset)
		{
			return TransformAlphaImage(img, new UsefulFunctions.PixelColorProvider(GetPixelDC), hdc, xOffset, yOffset);
		}


		/// <summary>
		/// Copies img into a 32bpp ARGB bitmap and composites every pixel over the colour proc
		/// gives. Caller owns the returned bitmap.
		/// </summary>
		static Image TransformAlphaImage(Image img, UsefulFunctions.PixelColorProvider proc, object procData, int xOffset, int yOffset)
		{
			// Convert to bitmap

			Bitmap imgNew = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);

			Rectangle r = new Rectangle(0, 0, img.Width, img.Height);

			using (Graphics g = Graphics.FromImage(imgNew))
			using (ImageAttributes attributes = new ImageAttributes())
			{
				// Drawing onto a fresh 32bpp ARGB bitmap normalises any source format so that the byte
				// layout below is fixed.
				g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
			}

			// Lock image to get pixel-level access

			BitmapData bd = imgNew.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

			// Format32bppArgb stores each pixel in memory as B, G, R, A bytes, which the indexing
			// below relies on.
			IntPtr scan0 = bd.Scan0;

			// Stride can include padding. For 32bpp it equals width × 4, so the row test below
			// lines up.
			int len = bd.Stride * bd.Height;

			byte[] arr = new byte[len];

			System.Runtime.InteropServices.Marshal.Copy(scan0, arr, 0, len);

			// Edit the pixels...

			int x = 0;
			int y = 0;
			for (int i = 0; i < len; )
			{
				Color c = ApplyAlpha(Color.FromArgb(arr[i + 3], arr[i + 2], arr[i + 1], arr[i + 0]), proc(procData, x, y, xOffset, yOffset));

				//  set pixel
				arr[i + 3] = c.A;
				arr[i + 2] = c.R;
				arr[i + 1] = c.G;
				arr[i + 0] = c.B;

				// update x and y
				x++;
				i += 4;
				// A new row starts when i reaches a multiple of the stride. Example: width 16
				// gives stride 64, so i = 64 starts row 1.
				if (i % bd.Stride == 0)
				{
					x = 0;
					y++;
				}
			}

			// Tidy-up

			System.Runtime.InteropServices.Marshal.Copy(arr, 0, scan0, len);

			// Must follow the copy-back, or the edits are not committed to the bitmap.
			imgNew.UnlockBits(bd);

			return imgNew;
		}
		#endregion
		
		
		/// <summary>
		/// Tells the user that the project could not be saved
		/// </summary>
		/// <param name="reason">The exception that stopped the save</param>
		public static void CantSaveProject(Exception reason)
		{
			ShowErrorMessageBox(
				string.Format("{0} was unable to save your project:\n\n{1}",
					ApplicationConfiguration.ProductName, reason.Message));
		}

		/// <summary>
		/// Gets a string to name a project saved to on disk - including the database
		/// </summary>
		/// <param name="project">The project</param>
		/// <param name="isSource">true for the source, false for the target</param>
		/// <returns>A part of the filename for that source/target</returns>
		private static string FilenameTextFor(IProject project, bool isSource)
		{
			// DataSource1 is the source and DataSource2 is the target.
			IDataSourceSorter sorter = isSource ? project.SorterForDataSource1 : project.SorterForDataSource2;
			if (!string.IsNullOrEmpty(sorter.DatabaseText))
			{
				return sorter.DatabaseText;
			}
			else
			{
				return "unspecified";
			}			
		}

		/// <summary>
		/// Gets a filename for a project in a directory - including the database in the name
		/// </summary>
		/// <returns>The filename</returns>
		public static string GetProjectFilename(string directory, IProject p)
		{
			// 260 is the Windows MAX_PATH limit. The 15 leaves room for at least a short file name
			// and extension.
			if (directory.Length + 15 >= 260)
			{
				throw new ArgumentException("The directory path plus a filename would exceed the maximum number of characters the filesystem allows");
			}


			string baseName;
			// Falls back to "NewProject" only when both database names are empty. If one is empty,
			// its side becomes "unspecified".
			if (string.IsNullOrEmpty(p.DataSource1.DatabaseName) && string.IsNullOrEmpty(p.DataSource2.DatabaseName))
			{
				baseName = "NewProject";
			}
			else
			{
				// Invalid file name characters in database text are replaced with '_' so that the
				// name is usable on disk.
				IList<char> invalidChars = new List<char>(System.IO.Path.GetInvalidFileNameChars());

				// Sort out Source
				StringBuilder baseNameBuilder = new StringBuilder(FilenameTextFor(p, true));
				for (int i = 0; i < baseNameBuilder.Length; i++)
				{
					if (invalidChars.Contains(baseNameBuilder[i]))
					{
						baseNameBuilder[i] = '_';
					}
				}

				// Sort out target
				StringBuilder targetStringBuilder = new StringBuilder(FilenameTextFor(p, false));
				for (int i = 0; i < targetStringBuilder.Length; i++)
				{
					if (invalidChars.Contains(targetStringBuilder[i]))
					{
						targetStringBuilder[i] = '_';
					}
				}

				baseName = string.Format("{0} v {1}", baseNameBuilder, targetStringBuilder);

				// Both sides are trimmed to the same maximum length. Example: a 100-character
				// directory gives maxPathName 155 and maxBaseLength 75, so each side keeps at most
				// 75 characters.
				if (directory.Length + baseName.Length + 4 > 260)
				{
					int maxPathName = 256 - directory.Length - 1;
					int maxBaseLength = (maxPathName - 3) / 2 - 1;
					baseName = string.Format("{0} v {1}", baseNameBuilder.ToString(0, Math.Min(maxBaseLength, baseNameBuilder.Length)), targetStringBuilder.ToString(0, Math.Min(maxBaseLength, targetStringBuilder.Length)));
				}
			}

			string fileName = Path.Combine(directory, baseName + "." + ApplicationConfiguration.ProjectUtilities.ProjectFileExtension);
			if (File.Exists(fileName))
			{
				// Duplicate names get " 2" up to " 99" before the extension. The first unused one
				// wins.
				string newNameTemplate = Path.Combine(directory, baseName + " {0}." + ApplicationConfiguration.ProjectUtilities.ProjectFileExtension);
				int i = 2;
				for (; i < 100; i++)
				{
					fileName = string.Format(newNameTemplate, i);
					if (!File.Exists(fileName))
					{
						break;
					}

				}
				// i reaches 100 only when every suffix from 2 to 99 is taken.
				if (i == 100)
				{
					return string.Empty; // too many projects in the same dir with similar names - give up
				}
			}

			return fileName;

		}

		/// <summary>
		/// Gets a filename, asking the user for it.
		/// </summary>
		/// <returns>true iff a filename was specified</returns>
		private static bool GetNewFilename(IWin32Window wnd, IProject project, out string filename)
		{
			try
			{
				// Set before the dialog so that the out parameter is assigned on every return
				// path.
				filename = null;
				using (SaveFileDialog saveFileDialog = new SaveFileDialog())
				{
					saveFileDialog.DefaultExt = ApplicationConfiguration.ProjectUtilities.ProjectFileExtension;
					saveFileDialog.Filter =
						string.Format("{0} Project (*.{1})|*.{1}",
						ApplicationConfiguration.ProductName, saveFileDialog.DefaultExt);
					saveFileDialog.Title = "Save Project As";
					saveFileDialog.RestoreDirectory = true;

					// A file name is suggested only if the file still exists. The directory is
					// reused only if it still exists.
					if (!string.IsNullOrEmpty(project.FileName))
					{
						if (File.Exists(project.FileName))
						{
							saveFileDialog.FileName = Path.GetFileName(project.FileName);
						}
						if (Directory.Exists(Path.GetDirectoryName(project.FileName)))
						{
							saveFileDialog.InitialDirectory = Path.GetDirectoryName(project.FileName);
						}
					}
					else
					{
						saveFileDialog.InitialDirectory = ApplicationConfiguration.SavedApplicationOptions.ProjectDirectory;
						// Can throw ArgumentException for a path that is too long, which the catch
						// below reports.
						saveFileDialog.FileName = GetProjectFilename(saveFileDialog.InitialDirectory, project);
					}

					if (saveFileDialog.ShowDialog(wnd) == DialogResult.OK)
					{
						filename = saveFileDialog.FileName;
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			catch (ArgumentException argumentException)
			{
				ShowErrorMessageBox(argumentException.Message);
				filename = null;
				return false;
			}
		}
		

		/// <summary>
		/// Save a project to file
		/// </summary>
		/// <param name="wnd">Parent window for dialogs</param>
		/// <param name="project">Project to save</param>
		/// <param name="saveAs">true iff should prompt for a filename</param>
		/// <returns>true iff the project was saved</returns>
		public static bool SafeSaveProjectWithDialog (IWin32Window wnd, IProject project, bool saveAs)
		{
			try
			{
				string newFileName;
				// Save As, or a project that has never been saved, must ask for a name first.
				if (saveAs || string.IsNullOrEmpty(project.FileName))
				{
					if (!GetNewFilename(wnd, project, out newFileName))
					{
						return false;
					}
					// The lock on the old file is released before the project is pointed at the
					// new name.
					AppCommands.ProjectFileLocks.GetInstance().ReleaseProjectFile(project);
					project.FileName = newFileName;
				}

				bool addToRecentlyUsedFilesList = false;

				// Checked before LastModified is updated. The file joins the recent projects list
				// only if a compare ran since the last save.
				if (project.LastCompared > project.LastModified)
				{
					addToRecentlyUsedFilesList = true;
				}
				project.LastModified = DateTime.Now;


				project.SaveToDisk(project.FileName);

				if (addToRecentlyUsedFilesList)
				{
					ApplicationConfiguration.RecentProjectsList.AddNewMRUFileNameEx(project.FileName);
					ApplicationConfiguration.MainForm.RefreshRecentlyUsedFiles();
				}

				// The saved-files list may be null, so it is updated only when present.
				if (ApplicationConfiguration.SavedFilesList != null)
				{
					ApplicationConfiguration.SavedFilesList.AddNewMRUFileNameEx(project.FileName);
				}
				return true;
			}
			catch (Exception e)
			{
				CantSaveProject(e);
				return false;
			}
		}

		/// <summary>
		/// A Shared.Utils cancellable (the block saver) as the legacy task list of the progress
		/// dialog takes it; the task reads its status and cancel through the Shared.Utils side.
		/// </summary>
		private sealed class LegacyCancellable : Legacy.ProgressTasks.ICancellable, ICancellable
		{
			private readonly ICancellable m_Inner;
			private Legacy.ProgressTasks.StatusEventHandler m_LegacyStatus;

			internal LegacyCancellable(ICancellable inner)
			{
				m_Inner = inner;
			}

			ZalriLio.Shared.Utils.StatusEventHandler ICancellable.Status
			{
				get { return m_Inner.Status; }
				set { m_Inner.Status = value; }
			}

			Legacy.ProgressTasks.StatusEventHandler Legacy.ProgressTasks.ICancellable.Status
			{
				get { return m_LegacyStatus; }
				set { m_LegacyStatus = value; }
			}

			public void CancelOperation()
			{
				m_Inner.CancelOperation();
			}
		}
	}
}
