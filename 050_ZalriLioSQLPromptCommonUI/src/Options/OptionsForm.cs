/*
 * Shows a modal settings dialog that edits a working copy of the live options and writes them back
 * only when OK is pressed. The constructor copies each section of the supplied SqlPromptOptions
 * into a separate AllOptions object, and every page built through AddPage is bound to that copy.
 * Callers add pages under the seven fixed top-level categories and then call FinishAddingPages
 * once to build the chooser and select the first entry. OK maps the staged sections back onto the
 * live object, saves the snippets and coloring pages, persists through the saver, and publishes
 * engine notifications for changed settings. Cancel only closes, so staged edits are dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Hooks;
using ZalriLio.SQLPrompt.CommonUI.Notifications;
using ZalriLio.SQLPrompt.CommonUI.Options.ImportExport;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    public class OptionsForm : Form
    {
        private readonly ISqlPromptOptionsSaver _optionsSaver;
        /// <summary>
        /// Live options object; only OKButton_Click writes to it, so cancelling leaves it exactly
        /// as it was passed in.
        /// </summary>
        private readonly SqlPromptOptions _currentOptions;
        /// <summary>
        /// Working copy shared by every page, import and export; edits collect here until OK copies
        /// them across.
        /// </summary>
        private readonly AllOptions _stagedOptions;

        private IContainer components;
        private Button _cancelButton;
        private ItemChooserControl _pageChooser;
        private Button ExportButton;
        private GradientPanel gradientPanel1;
        private Button Importbutton;
        private Label label2;
        private Button OKButton;
        private MyPanel OptionsPagePanel;
        private Label OptionsPageTitleLabel;
        private PictureBox pictureBox1;
        private Button RestoreAllDefaultsButton;
        private Button RestoreDefaultsButton;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel6;

        /// <summary>
        /// Builds a fresh AllOptions and copies the five sections (Engine, Layout, TabHistory, UI,
        /// Coloring) into it; the first argument to Map is the source, matching the reverse calls
        /// in OKButton_Click.
        /// </summary>
        private AllOptions MakeAllOptions(SqlPromptOptions options)
        {
            var stagedOptions = new AllOptions();
            OptionsMapper.Map(options.Engine, stagedOptions.Engine);
            OptionsMapper.Map(options.Layout, stagedOptions.Layout);
            OptionsMapper.Map(options.TabHistory, stagedOptions.TabHistory);
            OptionsMapper.Map(options.UI, stagedOptions.UI);
            OptionsMapper.Map(options.Coloring, stagedOptions.Coloring);
            return stagedOptions;
        }

        /// <summary>
        /// A null options argument throws, but optionsSaver is stored unchecked. The categories are
        /// added before any page, so AddPage paths must begin with one of these seven titles.
        /// </summary>
        internal OptionsForm(ISqlPromptOptionsSaver optionsSaver, SqlPromptOptions options, ZalriLio.SqlPrompt.Metadata.Options.Edition edition)
        {
            _optionsSaver = optionsSaver;
            _currentOptions = options ?? throw new ArgumentNullException(nameof(options));
            _stagedOptions = MakeAllOptions(options);

            InitializeComponent();

            FormUtils.SetTabOrder(this);

            WindowHooks.Instance.RegisterMouseWheelControl(this);

            _pageChooser.Items.Add(new OptionsCategory("Suggestions"));
            _pageChooser.Items.Add(new OptionsCategory("Inserted code"));
            _pageChooser.Items.Add(new OptionsCategory("Format"));
            _pageChooser.Items.Add(new OptionsCategory("Tabs"));
            _pageChooser.Items.Add(new OptionsCategory("Navigation"));
            _pageChooser.Items.Add(new OptionsCategory("Teams"));
            _pageChooser.Items.Add(new OptionsCategory("Labs"));
            _pageChooser.Edition = edition;

            RestoreAllDefaultsButton.Enabled = true;
            OKButton.Enabled = true;
        }

        /// <summary>
        /// The factory receives the staged copy, so the page binds to the working options and never
        /// to the live ones. With an empty name list FindCategory returns null and the Add call
        /// throws.
        /// </summary>
        public void AddPage(Func<AllOptions, OptionsPageBase> optionsPageToAdd, params string[] categoryNames)
        {
            var page = optionsPageToAdd(_stagedOptions);

            var category = FindCategory(categoryNames);
            category.SubItems.Add(page);
        }

        /// <summary>
        /// Call after the last AddPage; the chooser reworks its items and selects entry 0, which
        /// shows the first page.
        /// </summary>
        public void FinishAddingPages()
        {
            _pageChooser.ReworkItems();
            _pageChooser.SelectedIndex = 0;
        }

        /// <summary>
        /// Compares titles ignoring case, over ItemCount entries in order; the first match wins,
        /// and an unknown title leaves the selection unchanged.
        /// </summary>
        public void SetCurrentPage(string pageTitle)
        {
            for (var index = 0; index < _pageChooser.ItemCount; ++index)
            {
                if (string.Equals(_pageChooser[index].Title, pageTitle, StringComparison.OrdinalIgnoreCase))
                {
                    _pageChooser.SelectedIndex = index;
                    return;
                }
            }
        }

        /// <summary>
        /// Walks the names as a path: for ("Format", "Styles") it finds "Format" among the
        /// top-level items, then searches that item's SubItems for "Styles". The match uses ==, so
        /// it is case-sensitive, and a name with no match leaves category null so the next step
        /// throws.
        /// </summary>
        private IOptionsItem FindCategory(params string[] categoryNames)
        {
            IOptionsItem category = null;
            var items = _pageChooser.Items;
            foreach (var categoryName in categoryNames)
            {
                category = items.FirstOrDefault(x => x.Title == categoryName);
                items = category.SubItems;
            }

            return category;
        }

        /// <summary>
        /// Items are disposed after base.Dispose, which also covers pages that were never shown and
        /// so were never added to OptionsPagePanel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            foreach (var item in _pageChooser.Items)
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Pages join OptionsPagePanel the first time they are selected and are later only hidden
        /// or shown, so a page keeps its controls and state when the user switches away. Layout is
        /// suspended so the show, hide, dock and row-style changes cause one relayout, and finally
        /// resumes it even if a step throws.
        /// </summary>
        private void itemChooserControl1_SelectedItemChanged(object sender, EventArgs e)
        {
            var SelectedItem = _pageChooser.SelectedItem;
            var SelectedItemPage = SelectedItem?.Page;

            tableLayoutPanel3.SuspendLayout();
            try
            {
                if (SelectedItemPage != null)
                {
                    SelectedItemPage.Enabled = true;

                    var foundPage = false;
                    foreach (Control page in OptionsPagePanel.Controls)
                    {
                        if (page == SelectedItemPage)
                        {
                            page.Visible = true;
                            foundPage = true;
                        }
                        else
                        {
                            page.Visible = false;
                        }
                    }

                    if (!foundPage)
                    {
                        OptionsPagePanel.Controls.Add(SelectedItemPage);
                    }

                    // An AutoSize container page docks to the top and keeps its natural height;
                    // any other page fills the panel.
                    var shouldExpand = (SelectedItemPage is ContainerControl containerControl) && (containerControl.AutoSize);
                    if (shouldExpand)
                    {
                        SelectedItemPage.Dock = DockStyle.Top;
                    }
                    else
                    {
                        SelectedItemPage.Dock = DockStyle.Fill;
                    }

                    // Joins the titles in the selected item's hierarchy with " > ", skipping any
                    // ancestor marked HideBreadcrumb. The selected item is always kept: for a
                    // hidden "Format" above "Styles" the label reads just "Styles".
                    var stateStrings = _pageChooser.SelectedItemHierarchy;
                    var breadCrumbs = new StringBuilder();
                    foreach (var state in stateStrings)
                    {
                        if (state == SelectedItem || !state.HideBreadcrumb)
                        {
                            if (breadCrumbs.Length > 0)
                            {
                                breadCrumbs.Append(" > ");
                            }

                            breadCrumbs.Append(state.Title);

                        }
                    }

                    OptionsPageTitleLabel.Text = breadCrumbs.ToString();
                    // SelectedItem is non-null here because a page was found through it.
                    RestoreDefaultsButton.Visible = SelectedItem.CanRestoreDefaults;

                    // For a self-sizing page the panel row shrinks to fit and the empty third row
                    // takes the spare height, so the page sits at the top. Otherwise the panel row
                    // takes the spare height and the third row collapses.
                    if (shouldExpand)
                    {
                        tableLayoutPanel3.RowStyles[1].SizeType = SizeType.AutoSize;
                        OptionsPagePanel.AutoSize = true;
                        OptionsPagePanel.Dock = DockStyle.Top;
                        tableLayoutPanel3.RowStyles[2].SizeType = SizeType.Percent;
                    }
                    else
                    {
                        tableLayoutPanel3.RowStyles[1].SizeType = SizeType.Percent;
                        OptionsPagePanel.AutoSize = false;
                        OptionsPagePanel.Dock = DockStyle.Fill;
                        tableLayoutPanel3.RowStyles[2].SizeType = SizeType.AutoSize;
                    }
                }
                else
                {
                    OptionsPageTitleLabel.Text = string.Empty;
                }
            }
            finally
            {
                tableLayoutPanel3.ResumeLayout();
            }
        }

        /// <summary>
        /// Both differences must be computed before Map runs, because afterwards the live engine
        /// options hold the new values and every comparison would report no change.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            var existingEngineOptions = _currentOptions.Engine;
            var newEngineOptions = _stagedOptions.Engine;

            var doesAutorefreshSettingDiffer =
                newEngineOptions.IsAutoRefreshEnabled != existingEngineOptions.IsAutoRefreshEnabled;

            var doesOfflineCacheSettingDiffer =
                newEngineOptions.FilterServers != existingEngineOptions.FilterServers ||
                newEngineOptions.IncludedServersAndDatabases != existingEngineOptions.IncludedServersAndDatabases ||
                newEngineOptions.ExcludedServersAndDatabases != existingEngineOptions.ExcludedServersAndDatabases ||
                newEngineOptions.SynonymsEnabled != existingEngineOptions.SynonymsEnabled ||
                newEngineOptions.CacheSynonymDatabases != existingEngineOptions.CacheSynonymDatabases;

            OptionsMapper.Map(newEngineOptions, existingEngineOptions);
            OptionsMapper.Map(_stagedOptions.Layout, _currentOptions.Layout);
            OptionsMapper.Map(_stagedOptions.TabHistory, _currentOptions.TabHistory);
            OptionsMapper.Map(_stagedOptions.UI, _currentOptions.UI);
            OptionsMapper.Map(_stagedOptions.Coloring, _currentOptions.Coloring);

            // Looks only at the top-level categories and their direct children; Single throws if
            // there is no SnippetsPage or more than one, and the same holds for TabColoringPage.
            var allPages = _pageChooser.Items
                .SelectMany(p => p.SubItems)
                .ToList();

            var snippetsPage = allPages.OfType<SnippetsPage>().Single();
            snippetsPage.Save();

            var coloringPage = allPages.OfType<TabColoringPage>().Single();
            coloringPage.Save();

            // note that order here is important - subsequent code may rely on the
            // options being already set
            _optionsSaver.Save(_currentOptions);

            // existingEngineOptions already holds the new value after Map, so the notification
            // carries the setting just chosen.
            if (doesAutorefreshSettingDiffer)
            {
                var autoRefreshChangedNotification = new EngineOptionsAutoRefreshChangedNotification
                {
                    AutoRefreshEnabled = existingEngineOptions.IsAutoRefreshEnabled
                };

                MessageBus.Instance.Publish(autoRefreshChangedNotification);
            }

            if (doesOfflineCacheSettingDiffer)
            {
                var refreshCacheNotification = new RefreshCacheNotification();
                MessageBus.Instance.Publish(refreshCacheNotification);
            }

            // Setting DialogResult before Close lets the caller of ShowDialog tell OK from Cancel.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The ToList snapshot is iterated; each top-level item resets to defaults and then reloads
        /// its displayed values.
        /// </summary>
        private void RestoreAllDefaultsButton_Click(object sender, EventArgs e)
        {
            foreach (var page in _pageChooser.Items.ToList())
            {
                page.RestoreDefaults();
                page.RefreshData();
            }
        }

        /// <summary>
        /// Resets only the selected item and, unlike the restore-all path, does not call
        /// RefreshData afterwards.
        /// </summary>
        private void RestoreDefaultsButton_Click(object sender, EventArgs e)
        {
            var selectedItem = _pageChooser.SelectedItem;
            selectedItem?.RestoreDefaults();
        }

        /// <summary>
        /// The designer also gives this button DialogResult.Cancel; nothing is mapped back, so the
        /// staged edits are discarded.
        /// </summary>
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OptionsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            var selectedItem = _pageChooser.SelectedItem;
            if (selectedItem != null)
            {
                HelpUtils.ShowHelpTopicByContextId(selectedItem.HelpId);
            }
            else
            {
                HelpUtils.ShowHelpTopicByContextId(HelpContextId.None);
            }
        }

        /// <summary>
        /// Copies the coloring page's unsaved state into the staged options first, so the export
        /// includes edits not yet committed by OK; import skips this step.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            StageTransientOptionsForExport();

            var reader = new ImportExportDialogCreator(_stagedOptions, this.AllPages());
            reader.ShowExportDialog();
        }

        private void Importbutton_Click(object sender, EventArgs e)
        {
            var reader = new ImportExportDialogCreator(_stagedOptions, this.AllPages());
            reader.ShowImportDialog();
        }

        IEnumerable<IOptionsItem> AllPages()
        {
            return this.AllSubItems(_pageChooser.Items);
        }

        /// <summary>
        /// Depth-first pre-order traversal: items A with children B and C yield A, B, C, and
        /// grandchildren follow their parent directly.
        /// </summary>
        IEnumerable<IOptionsItem> AllSubItems(IEnumerable<IOptionsItem> items)
        {
            foreach (var item in items)
            {
                yield return item;
                foreach (var subItem in AllSubItems(item.SubItems))
                {
                    yield return subItem;
                }
            }
        }

        /// <summary>
        /// Builds a new ServerCategories from the coloring page's categories, copies UseFlatColors
        /// and ColorStatusStrip from the old staged object, and then replaces that object.
        /// </summary>
        private void StageTransientOptionsForExport()
        {
            var allPages = _pageChooser.Items
                .SelectMany(p => p.SubItems)
                .ToList();

            var coloringPage = allPages.OfType<TabColoringPage>().Single();

            // Stage colored categories from the page
            var categories = new ServerCategories();
            categories.Clear();
            foreach (var category in coloringPage.GetServerCategories())
            {
                categories.AddCategory(category);
            }
            // Copy over other settings
            categories.UseFlatColors = _stagedOptions.Coloring.Categories.UseFlatColors;
            categories.ColorStatusStrip = _stagedOptions.Coloring.Categories.ColorStatusStrip;
            // Replace the settings object
            _stagedOptions.Coloring.Categories = categories;

            // Stage colored connections from the page
            if (coloringPage.GetColoringSettings().SourceCollection is List<ColoredConnectionViewModel> coloredConnectionViewModels)
            {
                // Runs only when the page's source collection is a List of
                // ColoredConnectionViewModel; otherwise the staged ColoredServers are left as they
                // were. Each connection stores its category by server, database, environment name
                // and shared flag.
                var serversWithCategory = new ServersWithCategory();

                foreach (var connection in coloredConnectionViewModels)
                {
                    serversWithCategory.SetCategory(connection.Server,
                        connection.Database, connection.Environment.Name, connection.IsShared);
                }

                _stagedOptions.Coloring.ColoredServers = serversWithCategory;
            }

        }

        /// <summary>
        /// Builds the control tree: tableLayoutPanel1 holds the header (tableLayoutPanel5) above
        /// the body (tableLayoutPanel2), which pairs the 208-pixel chooser column with
        /// tableLayoutPanel3. That panel stacks the title bar (tableLayoutPanel4), the page panel,
        /// and a third row whose size type the selection handler changes. The bottom buttons sit in
        /// tableLayoutPanel6.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(OptionsForm));
            this.tableLayoutPanel6 = new TableLayoutPanel();
            this.ExportButton = new Button();
            this.Importbutton = new Button();
            this._cancelButton = new Button();
            this.OKButton = new Button();
            this.RestoreAllDefaultsButton = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.RestoreDefaultsButton = new Button();
            this.OptionsPageTitleLabel = new Label();
            this.OptionsPagePanel = new MyPanel();
            this._pageChooser = new ItemChooserControl();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.label2 = new Label();
            this.gradientPanel1 = new GradientPanel();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel6.ColumnCount = 5;
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel6.Controls.Add(this.ExportButton, 2, 0);
            this.tableLayoutPanel6.Controls.Add(this.Importbutton, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this._cancelButton, 4, 0);
            this.tableLayoutPanel6.Controls.Add(this.OKButton, 3, 0);
            this.tableLayoutPanel6.Controls.Add(this.RestoreAllDefaultsButton, 0, 0);
            this.tableLayoutPanel6.Location = new Point(9, 579);
            this.tableLayoutPanel6.Margin = new Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel6.Size = new Size(866, 29);
            this.tableLayoutPanel6.TabIndex = 2;
            // 
            // ExportButton
            // 
            this.ExportButton.Anchor = AnchorStyles.Right;
            this.ExportButton.AutoSize = true;
            this.ExportButton.Location = new Point(234, 3);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new Size(95, 23);
            this.ExportButton.TabIndex = 2;
            this.ExportButton.Text = "Export...";
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new EventHandler(this.ExportButton_Click);
            // 
            // Importbutton
            // 
            this.Importbutton.Anchor = AnchorStyles.Right;
            this.Importbutton.AutoSize = true;
            this.Importbutton.Location = new Point(130, 3);
            this.Importbutton.Name = "Importbutton";
            this.Importbutton.Size = new Size(98, 23);
            this.Importbutton.TabIndex = 1;
            this.Importbutton.Text = "Import...";
            this.Importbutton.UseVisualStyleBackColor = true;
            this.Importbutton.Click += new EventHandler(this.Importbutton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = AnchorStyles.Right;
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Location = new Point(788, 3);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(75, 23);
            this._cancelButton.TabIndex = 4;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new EventHandler(this._cancelButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = AnchorStyles.Right;
            this.OKButton.Location = new Point(707, 3);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(75, 23);
            this.OKButton.TabIndex = 3;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            // 
            // RestoreAllDefaultsButton
            // 
            this.RestoreAllDefaultsButton.Anchor = AnchorStyles.Left;
            this.RestoreAllDefaultsButton.Location = new Point(3, 3);
            this.RestoreAllDefaultsButton.Name = "RestoreAllDefaultsButton";
            this.RestoreAllDefaultsButton.Size = new Size(121, 23);
            this.RestoreAllDefaultsButton.TabIndex = 0;
            this.RestoreAllDefaultsButton.Text = "Restore all defaults";
            this.RestoreAllDefaultsButton.UseVisualStyleBackColor = true;
            this.RestoreAllDefaultsButton.Click += new EventHandler(this.RestoreAllDefaultsButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel5, 0, 0);
            this.tableLayoutPanel1.Location = new Point(9, 9);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(866, 560);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 208F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._pageChooser, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 34);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 526F));
            this.tableLayoutPanel2.Size = new Size(866, 526);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.OptionsPagePanel, 0, 1);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(208, 0);
            this.tableLayoutPanel3.Margin = new Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 3;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel3.Size = new Size(658, 526);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.BackColor = SystemColors.ControlDark;
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel4.Controls.Add(this.RestoreDefaultsButton, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.OptionsPageTitleLabel, 0, 0);
            this.tableLayoutPanel4.Dock = DockStyle.Top;
            this.tableLayoutPanel4.Location = new Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new Size(652, 29);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // RestoreDefaultsButton
            // 
            this.RestoreDefaultsButton.Anchor = AnchorStyles.Right;
            this.RestoreDefaultsButton.BackColor = SystemColors.Control;
            this.RestoreDefaultsButton.Location = new Point(541, 3);
            this.RestoreDefaultsButton.Name = "RestoreDefaultsButton";
            this.RestoreDefaultsButton.Size = new Size(108, 23);
            this.RestoreDefaultsButton.TabIndex = 0;
            this.RestoreDefaultsButton.Text = "Restore defaults";
            this.RestoreDefaultsButton.UseVisualStyleBackColor = true;
            this.RestoreDefaultsButton.Click += new EventHandler(this.RestoreDefaultsButton_Click);
            // 
            // OptionsPageTitleLabel
            // 
            this.OptionsPageTitleLabel.Anchor = AnchorStyles.Left;
            this.OptionsPageTitleLabel.AutoSize = true;
            this.OptionsPageTitleLabel.BackColor = SystemColors.ControlDark;
            this.OptionsPageTitleLabel.Font = new Font("Tahoma", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.OptionsPageTitleLabel.ForeColor = SystemColors.ControlLightLight;
            this.OptionsPageTitleLabel.Location = new Point(3, 5);
            this.OptionsPageTitleLabel.Margin = new Padding(3, 5, 3, 5);
            this.OptionsPageTitleLabel.Name = "OptionsPageTitleLabel";
            this.OptionsPageTitleLabel.Size = new Size(55, 18);
            this.OptionsPageTitleLabel.TabIndex = 1;
            this.OptionsPageTitleLabel.Text = "label1";
            this.OptionsPageTitleLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.OptionsPageTitleLabel.UseMnemonic = false;
            // 
            // OptionsPagePanel
            // 
            this.OptionsPagePanel.Dock = DockStyle.Fill;
            this.OptionsPagePanel.Location = new Point(6, 41);
            this.OptionsPagePanel.Margin = new Padding(6, 6, 6, 4);
            this.OptionsPagePanel.Name = "OptionsPagePanel";
            this.OptionsPagePanel.Size = new Size(646, 481);
            this.OptionsPagePanel.TabIndex = 1;
            // 
            // _pageChooser
            // 
            this._pageChooser.Dock = DockStyle.Fill;
            this._pageChooser.Edition = default(ZalriLio.SqlPrompt.Metadata.Options.Edition);
            this._pageChooser.Location = new Point(3, 3);
            this._pageChooser.Name = "_pageChooser";
            this._pageChooser.SelectedIndex = -1;
            this._pageChooser.Size = new Size(202, 520);
            this._pageChooser.TabIndex = 0;
            this._pageChooser.Text = "_pageChooser";
            this._pageChooser.SelectedItemChanged += new EventHandler(this.itemChooserControl1_SelectedItemChanged);
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel5.Controls.Add(this.pictureBox1, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel5.Dock = DockStyle.Top;
            this.tableLayoutPanel5.Location = new Point(0, 0);
            this.tableLayoutPanel5.Margin = new Padding(0, 0, 0, 6);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel5.Size = new Size(866, 28);
            this.tableLayoutPanel5.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Right;
            this.pictureBox1.Location = new Point(769, 0);
            this.pictureBox1.Margin = new Padding(3, 0, 3, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(94, 28);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 7);
            this.label2.Name = "label2";
            this.label2.Size = new Size(399, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "SQL Prompt is a code auto-completion and formatting tool for writing SQL queries.";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gradientPanel1.BackColor = Color.Transparent;
            this.gradientPanel1.Location = new Point(0, 566);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new Size(884, 10);
            this.gradientPanel1.TabIndex = 3;
            this.gradientPanel1.UseVisualStyles = false;
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new Size(884, 606);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.gradientPanel1);
            this.Controls.Add(this.tableLayoutPanel6);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new Size(897, 610);
            this.Name = "OptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "SQL Prompt – Options";
            this.HelpRequested += new HelpEventHandler(this.OptionsForm_HelpRequested);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
