/*
 * Shows a settings page with two font pickers. It stores each choice as a "name, size" string
 * under View/Browser/FontName and View/Code/FontName, then applies the fonts to the open windows.
 * Commit writes the pickers' strings into the configuration and reads both keys back. It falls
 * back to the system menu font, lets the constructor's fontName and fontSize replace both values,
 * and assigns the resulting fonts. The pickers exist only once the page has a parent, and
 * OnParentChanged runs Cancel before Commit so they are loaded from configuration before anything
 * is written back.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Reflector.Application.Collections;
using Reflector.Application.Properties;
using Reflector.Application.UserInterface;

using Reflector.Application.Logging;

using Microsoft.Win32;

using log4net;

namespace Reflector.Application
{
	internal class AppearancePropertyPage : Control, IPropertyPage
	{
        /// <summary>
        /// Used only to record fonts that cannot be created; warnings are built only when warn
        /// logging is enabled.
        /// </summary>
        private static readonly ILog s_Log = LogService.GetLogger(Constants.LogName);

        /// <summary>
        /// fontName and fontSize may be null; a non-null value replaces the configured name or size
        /// of both fonts on every Commit.
        /// </summary>
        public AppearancePropertyPage(IConfigurationManager configurationManager, IWindowManager windowManager, IFormatterViewer formatterViewer, string fontName, string fontSize)
        {
            this.configurationManager = configurationManager;
            this.windowManager = windowManager;
            this.formatterViewer = formatterViewer;
            this.fontName = fontName;
            this.fontSize = fontSize;
            this.TabStop = false;

            // No picker exists yet, so this call writes nothing and only applies the stored
            // settings and the overrides to the windows.
            this.Commit();
        }
  
        #region IPropertyPage Members
            public string Title
            {
                get { return "Menus & Toolbars"; }
            }

            /// <summary>
            /// Saves the pickers' strings, then rebuilds both fonts from the saved strings rather
            /// than from the pickers, so configuration is the single source for what gets applied.
            /// </summary>
            public void Commit()
            {
                IConfiguration configuration = this.configurationManager[Constants.ConfigurationName];

                // The pickers stay null until OnParentChanged has built them, so a Commit before
                // that leaves both keys untouched.
                if (this.browserFontPicker != null)
                {
                    configuration.SetProperty("View/Browser/FontName", this.browserFontPicker.FontName, string.Empty);
                }

                if (this.codeFontPicker != null)
                {
                    configuration.SetProperty("View/Code/FontName", this.codeFontPicker.FontName, string.Empty);
                }

                // Fonts are applied only when the window manager is an ApplicationWindow;
                // otherwise Commit only saves.
                ApplicationWindow appWindow = this.windowManager as ApplicationWindow;
                if (appWindow != null)
                {
                    // Both fonts start from the system menu font, so an empty key or an empty part
                    // of a key keeps the menu name or size.
                    string menuFontName = SystemInformation.MenuFont.Name;
                    float menuFontSize = SystemInformation.MenuFont.SizeInPoints;
                    string codeFontName = menuFontName;
                    float codeFontSize = menuFontSize;
                    // The value from this key becomes the font of the application window and the
                    // formatter viewer.
                    string codeWindow = configuration.GetProperty("View/Browser/FontName", string.Empty);
                    if (codeWindow != null && codeWindow.Length > 0)
                    {
                        // "Consolas, 10" splits into "Consolas" and " 10", giving name Consolas
                        // and size 10; ", 9" (default name with size 9) keeps the menu font name
                        // and sets size 9.
                        string[] parts = codeWindow.Split(',');
                        if (parts.Length > 0 && parts[0].Length > 0)
                        {
                            codeFontName = parts[0].Trim();
                        }
                        if (parts.Length > 1 && parts[1].Length > 0)
                        {
                            // Invariant culture keeps the decimal point fixed, so "9.5" reads as
                            // 9.5 whatever the user's locale is.
                            codeFontSize = float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture);
                        }
                    }

                    string browserName = menuFontName;
                    float browserSize = menuFontSize;
                    // The value from this key becomes the font of the window registered under
                    // Constants.WindowName, parsed in the same way.
                    string browserWindow = configuration.GetProperty("View/Code/FontName", string.Empty);
                    if (browserWindow != null && browserWindow.Length > 0)
                    {
                        string[] parts = browserWindow.Split(',');
                        if (parts.Length > 0 && parts[0].Length > 0)
                        {
                            browserName = parts[0].Trim();
                        }
                        if (parts.Length > 1 && parts[1].Length > 0)
                        {
                            browserSize = float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture);
                        }
                    }

                    // A non-null override replaces both names, regardless of what either key
                    // holds.
                    if (this.fontName != null)
                    {
                        codeFontName = this.fontName;
                        browserName = this.fontName;
                    }

                    if (this.fontSize != null)
                    {
                        // Both parses read the same string, so if the first one throws, neither
                        // size changes and the configured or menu sizes stay after the message.
                        try
                        {
                            codeFontSize = float.Parse(this.fontSize, CultureInfo.InvariantCulture);
                            browserSize = float.Parse(this.fontSize, CultureInfo.InvariantCulture);
                        }
                        catch (FormatException)
                        {
                            MessageBox.Show(null, "Invalid font size.", StringTable.GetString("Invalid Input"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    // Creating the Font can throw ArgumentException, for example for a size of
                    // zero or less; the error is logged as a warning instead of ending the commit.
                    try
                    {
                        appWindow.Font = new Font(codeFontName, codeFontSize);
                        this.formatterViewer.Font = new Font(codeFontName, codeFontSize);
                    }
                    catch (ArgumentException exception)
                    {
                        if (s_Log.IsWarnEnabled)
                        {
                            s_Log.Warn(string.Format("Unable to create font ({0}, {1}): {2}", codeFontName, codeFontSize, exception.Message), exception);
                        }
                    }

                    // Skipped when no window is registered under that name, so the browser font is
                    // only stored.
                    IWindow window = this.windowManager.Windows[Constants.WindowName];
                    if (window != null)
                    {
                        try
                        {
                            window.Content.Font = new Font(browserName, browserSize);
                        }
                        catch (ArgumentException exception)
                        {
                            if (s_Log.IsWarnEnabled)
                            {
                                s_Log.Warn(string.Format("Unable to create font ({0}, {1}): {2}", browserName, browserSize, exception.Message), exception);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reloads both pickers from the saved strings, discarding unsaved edits; it
            /// dereferences the pickers, so it needs OnParentChanged to have created them.
            /// </summary>
            public void Cancel()
            {
                this.browserFontPicker.FontName = this.configurationManager[Constants.ConfigurationName].GetProperty("View/Browser/FontName", string.Empty);
                this.codeFontPicker.FontName = this.configurationManager[Constants.ConfigurationName].GetProperty("View/Code/FontName", string.Empty);
            }
        #endregion

        /// <summary>
        /// Rebuilds the whole page every time it gets a new parent, so the pickers always start
        /// from the current configuration.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            if (this.Parent != null)
            {
                // Counting down keeps the remaining indexes valid if disposing a child removes it
                // from the collection; Clear then empties whatever is left.
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    this.Controls[i].Dispose();
                }
                this.Controls.Clear();
                // Fixed layout: each label is 85 pixels wide and its picker starts at x = 85, with
                // the two rows 27 pixels apart.
                this.ClientSize = new Size(256, 240);

                Label browserToolbarLabel = new Label();
                browserToolbarLabel.FlatStyle = FlatStyle.System;
                browserToolbarLabel.Location = new Point(0, 3);
                browserToolbarLabel.Size = new Size(85, 16);
                browserToolbarLabel.Text = "Browser Font";
                this.Controls.Add(browserToolbarLabel);

                this.browserFontPicker = new FontPicker();
                this.browserFontPicker.Location = new Point(85, 0);
                this.Controls.Add(this.browserFontPicker);

                Label codeToolbarLabel = new Label();
                codeToolbarLabel.FlatStyle = FlatStyle.System;
                codeToolbarLabel.Location = new Point(0, 30);
                codeToolbarLabel.Size = new Size(85, 16);
                codeToolbarLabel.Text = "Code Font";
                this.Controls.Add(codeToolbarLabel);

                this.codeFontPicker = new FontPicker();
                this.codeFontPicker.Location = new Point(85, 27);
                this.Controls.Add(this.codeFontPicker);

                // Cancel loads the stored strings into the new pickers first, so the following
                // Commit writes back the same values and applies them.
                this.Cancel();
                this.Commit();
            }
            base.OnParentChanged(e);
        }

        #region FontPicker
            /// <summary>
            /// Pairs a font-name list with a size list and exposes them as one "name, size" string
            /// in the same format Commit parses.
            /// </summary>
            private class FontPicker : Control
            {
                public FontPicker()
                {
                    this.TabStop = false;

                    this.fontNameComboBox = new FontNameComboBox();
                    this.fontNameComboBox.Location = new Point(0, 0);
                    this.Controls.Add(this.fontNameComboBox);

                    this.fontSizeComboBox = new FontSizeComboBox();
                    this.fontSizeComboBox.Location = new Point(this.fontNameComboBox.Width + 5, 0);
                    this.Controls.Add(this.fontSizeComboBox);

                    // Sized to fit both combo boxes plus a pixel of margin, so the parent's layout
                    // can rely on Width and Height.
                    this.Height = this.fontNameComboBox.Height + 1;
                    this.Width = this.fontSizeComboBox.Right + 1;
                }

                public string FontName
                {
                    get
                    {
                        string fontName = this.fontNameComboBox.FontName == null ? string.Empty : this.fontNameComboBox.FontName;
                        // Name Arial with size 9 gives "Arial, 9", and size 0 gives "Arial"; with
                        // the default name selected and size 9 the result is ", 9", which Commit
                        // reads as menu font name and size 9.
                        return fontSizeComboBox.FontSize == 0.0 ? fontName : string.Concat(this.fontNameComboBox.FontName, ", ", this.fontSizeComboBox.FontSize.ToString(CultureInfo.InvariantCulture));
                    }
                    set
                    {
                        // "Arial" alone selects Arial and resets the size to "--" (0); null or
                        // empty selects the default entry and also resets the size.
                        if (value != null && value.Length != 0)
                        {
                            string[] words = value.Split(',');
                            this.fontNameComboBox.FontName = words[0].Trim();

                            if (words.Length > 1)
                            {
                                // A size part that is not an invariant-culture number makes
                                // float.Parse throw here.
                                this.fontSizeComboBox.FontSize = float.Parse(words[1].Trim(), CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                fontSizeComboBox.FontSize = 0.0f;
                            }
                        }
                        else
                        {
                            this.fontNameComboBox.FontName = string.Empty;
                            fontSizeComboBox.FontSize = 0.0f;
                        }
                    }
                }

                #region FontNameComboBox
                    /// <summary>
                    /// Entry 0 always means the default font; installed fonts are loaded only when
                    /// the user opens or types into the list.
                    /// </summary>
                    private class FontNameComboBox : ComboBox
                    {
                        private const string defaultName = "-- Default Font --";
                        /// <summary>
                        /// Starts true so the first drop-down or key press fills the list, and is
                        /// set again whenever Windows reports a change in installed fonts.
                        /// </summary>
                        private bool installedFontsChanged;

                        public FontNameComboBox()
                        {
                            this.Width = 123;

                            this.DropDownWidth = 200;
                            this.DropDownStyle = ComboBoxStyle.DropDownList;
                            this.MaxDropDownItems = 12;

                            this.Items.Add(defaultName);
                            this.installedFontsChanged = true;
                        }

                        public string FontName
                        {
                            get
                            {
                                // Entry 0 reads as an empty name, which callers treat as "use the
                                // default font".
                                if (this.SelectedIndex == 0)
                                {
                                    return string.Empty;
                                }
                                return this.Text;
                            }
                            set
                            {
                                if (value != null && value.Length != 0)
                                {
                                    int index;

                                    // A name not in the list replaces every entry after the
                                    // placeholder and becomes entry 1, so an unknown or not yet
                                    // loaded font can still be shown as selected.
                                    if ((index = this.Items.IndexOf(value)) != -1)
                                    {
                                        this.SelectedIndex = index;
                                    }
                                    else
                                    {
                                        for (int i = this.Items.Count - 1; i > 0; i--)
                                        {
                                            this.Items.RemoveAt(i);
                                        }

                                        this.Items.Add(value);
                                        this.SelectedIndex = 1;
                                    }
                                }
                                else
                                {
                                    this.SelectedIndex = 0;
                                }
                            }
                        }

                        /// <summary>
                        /// Filling the list on first drop-down or key press avoids enumerating
                        /// installed fonts while the page is being built.
                        /// </summary>
                        protected override void OnDropDown(EventArgs e)
                        {
                            this.PopulateFontList();
                            base.OnDropDown(e);
                        }

                        /// <summary>
                        /// The handler is attached while a window handle exists and detached in
                        /// OnHandleDestroyed, so each create/destroy pair adds and removes it once.
                        /// </summary>
                        protected override void OnHandleCreated(EventArgs e)
                        {
                            SystemEvents.InstalledFontsChanged += new EventHandler(SystemEvents_InstalledFontsChanged);
                            base.OnHandleCreated(e);
                        }

                        protected override void OnKeyDown(KeyEventArgs e)
                        {
                            this.PopulateFontList();
                            base.OnKeyDown(e);
                        }

                        protected override void OnHandleDestroyed(EventArgs e)
                        {
                            SystemEvents.InstalledFontsChanged -= new EventHandler(SystemEvents_InstalledFontsChanged);
                            base.OnHandleDestroyed(e);
                        }

                        private void SystemEvents_InstalledFontsChanged(object sender, EventArgs e)
                        {
                            this.installedFontsChanged = true;
                        }

                        /// <summary>
                        /// Does nothing unless the flag is set; clearing the flag first makes later
                        /// calls cheap until fonts change again.
                        /// </summary>
                        private void PopulateFontList()
                        {
                            if (this.installedFontsChanged)
                            {
                                this.installedFontsChanged = false;

                                Cursor currentCursor = Cursor.Current;
                                Cursor.Current = Cursors.WaitCursor;

                                // The current text is saved because removing and re-adding the
                                // items clears the selection.
                                string text = this.Text;
                                string[] fontNames = null;
                                Hashtable table = new Hashtable();
                                FontFamily[] families = FontFamily.Families;
                                for (int i = 0; i < families.Length; i++)
                                {
                                    // Only families with a regular style are listed.
                                    if (families[i].IsStyleAvailable(FontStyle.Regular))
                                    {
                                        // Keys are lower-cased names, so families whose names
                                        // differ only by case appear once and the last one
                                        // enumerated wins.
                                        table[families[i].Name.ToLower(CultureInfo.InvariantCulture)] = families[i].Name;
                                    }
                                }

                                fontNames = new string[table.Count];
                                table.Values.CopyTo(fontNames, 0);
                                Array.Sort(fontNames);
                                // Removes everything except entry 0, keeping the placeholder at
                                // the top of the sorted names.
                                for (int i = this.Items.Count - 1; i > 0; i--)
                                {
                                    this.Items.RemoveAt(i);
                                }

                                this.Items.AddRange(fontNames);
                                // The previous selection is restored; the placeholder text matches
                                // entry 0, and a name that is not installed is inserted at entry 1
                                // and selected, so a saved choice is not lost.
                                if (text.Length != 0)
                                {
                                    int index;
                                    if ((index = this.Items.IndexOf(text)) != -1)
                                    {
                                        this.SelectedIndex = index;
                                    }
                                    else
                                    {
                                        this.Items.Insert(1, text);
                                        this.SelectedIndex = 1;
                                    }
                                }
                                // Restored only inside the branch, since the wait cursor is set
                                // only when the list is actually rebuilt.
                                Cursor.Current = currentCursor;
                            }
                        }
                    }
                #endregion

                #region FontSizeComboBox
                    /// <summary>
                    /// Offers "--" (meaning no size) followed by 16 fixed point sizes, giving 17
                    /// entries.
                    /// </summary>
                    private class FontSizeComboBox : ComboBox
                    {
                        private static readonly float[] fontSizes = new float[] { 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 36, 48, 72 };
                        private const string defaultSize = "--";

                        public FontSizeComboBox()
                        {
                            this.Width = 40;

                            this.DropDownWidth = 40;
                            this.MaxDropDownItems = 12;

                            this.DropDownStyle = ComboBoxStyle.DropDownList;
                            this.Items.Add(defaultSize);
                            for (int i = 0; i < fontSizes.Length; i++)
                            {
                                this.Items.Add(fontSizes[i].ToString(CultureInfo.InvariantCulture));
                            }
                        }

                        public float FontSize
                        {
                            get
                            {
                                // "--" reads as 0, which FontPicker.FontName treats as "no size";
                                // any other text is parsed with invariant culture.
                                if (this.Text == defaultSize) return 0;
                                return float.Parse(this.Text, CultureInfo.InvariantCulture);
                            }
                            set
                            {
                                // 0 is the "no size" value and maps back to the "--" entry.
                                if (value == 0.0)
                                {
                                    this.Text = defaultSize;
                                }
                                else
                                {
                                    this.Text = value.ToString(CultureInfo.InvariantCulture);
                                }
                            }
                        }
                    }
                #endregion

                private FontNameComboBox fontNameComboBox;
                private FontSizeComboBox fontSizeComboBox;
            }
        #endregion

        /// <summary>
        /// Provides the configuration section where both font strings are read and written.
        /// </summary>
        private IConfigurationManager configurationManager;
        /// <summary>
        /// Used both as the ApplicationWindow whose font is set and as the lookup for the browser
        /// window.
        /// </summary>
        private IWindowManager windowManager;
        private IFormatterViewer formatterViewer;
        /// <summary>
        /// Override values from the constructor; null means the configured values are used.
        /// </summary>
        private string fontName;
        private string fontSize;
        /// <summary>
        /// Both stay null until OnParentChanged runs; Commit checks for this and Cancel does not.
        /// </summary>
        private FontPicker codeFontPicker;
        private FontPicker browserFontPicker;
    }
}
