/*
 * Dialog that lists add-in locations which raised an exception and shows the details of the chosen
 * one. Callers add entries with ReportException and then show it. Activating a row creates the
 * details box the first time, and after that any single selection fills the box with text from
 * FormatException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Reflector.Application
{
	internal class AddInExceptionDialog : UserInterface.Dialog
	{
		private ListView itemList = new ListView();
		private TextBox messageBox;

		public AddInExceptionDialog()
		{
			Text = "Manage Add-ins";
			ClientSize = new System.Drawing.Size(390, 290);
			StartPosition = FormStartPosition.CenterScreen;

			Button okButton = new Button();
			okButton.FlatStyle = FlatStyle.System;
			okButton.Text = "OK";
			okButton.Location = new System.Drawing.Point(307, 258);
			okButton.Size = new System.Drawing.Size(75, 23);
			okButton.TabIndex = 0;
			okButton.DialogResult = DialogResult.OK;
			this.Controls.Add(okButton);

			AcceptButton = okButton;
			CancelButton = okButton;

			Label currentAddInsLabel = new Label();
			currentAddInsLabel.FlatStyle = FlatStyle.System;
			currentAddInsLabel.Location = new System.Drawing.Point(8, 8);
			currentAddInsLabel.Text = "Add-in(s) that caused an exception";
			currentAddInsLabel.Size = new System.Drawing.Size(200, 16);
			this.Controls.Add(currentAddInsLabel);

			ColumnHeader[] itemColumns = new ColumnHeader[1];

			itemColumns[0] = new ColumnHeader();
			itemColumns[0].Text = "Location";
			itemColumns[0].Width = 370;

			itemList = new ListView();
			itemList.TabIndex = 1;
			itemList.Location = new System.Drawing.Point(8, 24);
			itemList.Size = new System.Drawing.Size(374, 226);
			itemList.View = View.Details;
			itemList.Columns.AddRange(itemColumns);
			itemList.MultiSelect = false;
			itemList.FullRowSelect = true;
			itemList.ItemActivate += new EventHandler(ItemList_ItemActivate);
			itemList.SelectedIndexChanged += new EventHandler(ItemList_SelectedIndexChanged);
			this.Controls.Add(itemList);
		}

		/// <summary>
		/// Each call adds one row, so the same location reported twice shows twice.
		/// </summary>
		public void ReportException(String location, Exception exception)
		{
			AddInItem item = new AddInItem(location, exception);
			itemList.Items.Add(item);
		}

		/// <summary>
		/// On first activation the client area grows by 100 and a 90-high box sits 8 above the
		/// bottom edge. Example: height 290 becomes 390, and the box top is 390 - 8 - 90 = 292,
		/// below the OK button that ends at 258 + 23 = 281.
		/// </summary>
		private void ItemList_ItemActivate(Object sender, EventArgs e)
		{
			if (messageBox == null)
			{
				System.Drawing.Size size = ClientSize;
				size.Height += 100;
				ClientSize = size;

				messageBox = new TextBox();
				messageBox.Size = new System.Drawing.Size(374, 90);
				messageBox.Location = new System.Drawing.Point(8, size.Height - 8 - 90);
				messageBox.ReadOnly = true;
				messageBox.Multiline = true;
				messageBox.ScrollBars = ScrollBars.Both;
				messageBox.WordWrap = false;
				this.Controls.Add(messageBox);
			}

			ShowDetails();
		}

		private void ItemList_SelectedIndexChanged(Object sender, EventArgs e)
		{
			// Before the first activation messageBox is null, so selection changes alone show
			// nothing.
			ShowDetails();
		}

		private void ShowDetails()
		{
			// Text is shown only for exactly one selected row.
			if (messageBox != null && itemList.SelectedItems.Count == 1)
			{
				AddInItem addInItem = (AddInItem) itemList.SelectedItems[0];
				messageBox.Text = FormatException(addInItem.Exception);
			}
		}

		/// <summary>
		/// Chooses the text by exception kind. A type load failure gives its message, each loader
		/// exception and the names of the types that did load. A bad image gives one line only. Any
		/// other exception gives its full ToString, including the stack trace.
		/// </summary>
		private String FormatException(Exception exception)
		{
			String result;
			// The invariant culture keeps the writer's formatting the same whatever the user's
			// locale is.
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				if (exception is ReflectionTypeLoadException)
				{
					writer.WriteLine(String.Format("{0} ({1})", exception.Message, exception.GetType().Name));

					ReflectionTypeLoadException reflectionTypeLoadException = (ReflectionTypeLoadException) exception;

					if (reflectionTypeLoadException.LoaderExceptions != null)
					{
						writer.WriteLine();
						writer.WriteLine("LoaderExceptions");

						foreach (Exception loaderException in reflectionTypeLoadException.LoaderExceptions)
						{
							writer.WriteLine(String.Format("{0} ({1})", loaderException.Message, loaderException.GetType().Name));
						}
					}

					if (reflectionTypeLoadException.Types != null)
					{
						writer.WriteLine();
						writer.WriteLine("Types");

						foreach (Type type in reflectionTypeLoadException.Types)
						{
							// Types that failed to load appear as null entries in Types and are
							// skipped.
							if (type != null) writer.WriteLine(type.FullName);
						}
					}
				}
				else if (exception is BadImageFormatException)
				{
					writer.WriteLine(String.Format("{0} ({1})", exception.Message, exception.GetType().Name));
				}
				else writer.WriteLine(exception.ToString());

				result = writer.ToString();
			}

			return result;
		}

		private class AddInItem : ListViewItem
		{
			private String location;
			private Exception exception;

			public AddInItem(String location, Exception exception)
			{
				this.location = location;
				this.exception = exception;

				Text = location;
			}

			public String Location
			{
				get { return location; }
			}

			public Exception Exception
			{
				get { return exception; }
			}
		}
	}
}
