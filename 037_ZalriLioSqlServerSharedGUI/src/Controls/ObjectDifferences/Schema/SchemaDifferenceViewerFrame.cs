/*
 * Shows the SQL text differences and a semantic summary for one selected schema difference row,
 * with Previous/Next navigation and a settings menu. When a DifferenceChanged message arrives,
 * OnNext stops any running worker, shows a "Calculating differences..." placeholder and starts a
 * thread that runs CalculateDifferences. That thread reports timings through Fur and then uses
 * Invoke to reach LoadDifference on the UI thread, which fills the TextComparison control and the
 * detailed-diffs view model and then calls Populate. The semantic-diff selector decides which of
 * the two views sits in SqlDiffsPanel, and the settings menu is rebuilt to match. View options are
 * held in the menu items' Checked state, written through to the settings service, and announced by
 * change events to the comparison controls that hold this frame as their object-diff state.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.DalbeBex.Engine.Facts;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Images;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.GroupingImages;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Services.Settings;
using ZalriLio.SqlServer.SharedGUI.ViewModel.Schema;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
    /// <summary>
    /// Passes itself to both comparison controls as their IObjectDiffState, so they can read its
    /// view options and subscribe to its change events. It handles DifferenceChanged by starting a
    /// background calculation.
    /// </summary>
    public sealed class SchemaDifferenceViewerFrame : ObjectDifferenceViewerFrame, IObjectDiffState, IListener<DifferenceChanged>
    {
        /// <summary>
        /// Its Control is placed in the left button panel, and its CheckedChanged switches between
        /// the SQL text view and the detailed (semantic) view.
        /// </summary>
        private readonly SemanticDiffSelectorView m_ShowSemanticDiffButton = new SemanticDiffSelectorView();

        /// <summary>
        /// Font sizes in ems, looked up by GetFontSizeInEms. Medium is also the fallback for
        /// unknown values and the initial size given to the line-differences control.
        /// </summary>
        private const float TinyFontEms = 6.5f;
        private const float SmallFontEms = 8.25f;
        private const float MediumFontEms = 9.75f;

        private TableLayoutPanel m_ButtonFlow;
        /// <summary>
        /// The current calculation worker. CalculateDifferences compares itself against this field
        /// before loading results, so a worker replaced by a newer selection never overwrites the
        /// display.
        /// </summary>
        private Thread m_CalculateDifferencesThread;
        private ElementHost m_DetailedDiffsHostPanel;
        private DetailedDiffsPanel m_DetailedDiffsPanel;
        /// <summary>
        /// Backing field for FontSize. The three font menu items' check marks mirror it.
        /// </summary>
        private FontSize m_FontSize;
        private TextComparison m_FullTSQLComparison;
        private LineDifferences m_LineDifferences;
        private MenuItem m_MediumFontSizeMenuItem;
        private Button m_NextDifference;
        private Button m_PreviousDifference;
        private Button m_SettingsButton;
        private ContextMenu m_SettingsMenu;
        private MenuItem m_ShowCollapsibleRegionsMenuItem;
        private MenuItem m_ShowFindMenuItem;
        private MenuItem m_ShowLineDifferencesMenuItem;
        private MenuItem m_ShowLineNumbersMenuItem;
        private MenuItem m_SmallFontSizeMenuItem;
        /// <summary>
        /// The last textual differences loaded. OnNext(DifferenceChanged) clears it, so while a
        /// calculation runs a SynchronizationDirectionChanged message has nothing to redisplay.
        /// </summary>
        private ITextualDifferences m_TextualDifferences;
        private MenuItem m_TinyFontSizeMenuItem;

        /// <summary>
        /// Set through Ninject property injection. Every view-option setter below writes its value
        /// through to this service.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISchemaDifferencesSettingsService SchemaDifferencesSettingsService { get; set; }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFeatureFlagSettingsService FeatureFlagSettingsService { get; set; }

        /// <summary>
        /// Setting Handled after the base call stops WinForms from passing the help request on to
        /// parent controls.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            hevent.Handled = true;
        }

        /// <summary>
        /// A null row means several differences are selected. Navigation buttons can be switched
        /// off here, and the SQL view is hidden behind a grid message. When showMessage is true,
        /// the detailed panel shows a "multiple objects" placeholder instead of its summary.
        /// </summary>
        protected override void Populate(IDifferenceRow objectDifference, bool showMessage)
        {
            // Captured before the base call, and used below to choose between the SQL view and the
            // grid message.
            var multipleDiffsSelected = objectDifference == null;
            base.Populate(objectDifference, showMessage);

            if (showMessage)
            {
                var placeholder = new MessageBoxViewModel(() => { })
                {
                    FriendlyMessage = "Cannot display summary view for multiple objects",
                    ErrorType = ErrorType.Message
                };
                m_DetailedDiffsPanel.DataContext.PlaceholderMessage = placeholder;
            }

            // Each side's image shows whether the object exists there. For example, an object only
            // on the left gets IndividualDifferent on the left and IndividualNotCompared on the
            // right.
            if (objectDifference != null)
            {
                m_LineDifferences.LeftImage = objectDifference.LExists
                    ? Images.DifferencesGridImages.GroupingImages.Resources.IndividualDifferent
                    : Images.DifferencesGridImages.GroupingImages.Resources.IndividualNotCompared;

                m_LineDifferences.RightImage = objectDifference.RExists
                    ? Images.DifferencesGridImages.GroupingImages.Resources.IndividualDifferent
                    : Images.DifferencesGridImages.GroupingImages.Resources.IndividualNotCompared;
            }

            m_FullTSQLComparison.Visible = !multipleDiffsSelected;
            GridMessageLabel.Visible = multipleDiffsSelected;
            // Refresh repaints at once, so the message appears without waiting for the next paint
            // cycle.
            if (multipleDiffsSelected)
            {
                GridMessageText = "SQL cannot be displayed for multiple differences";
                Refresh();
            }
            // Because of these guards, Populate can turn the buttons off for a multiple selection
            // but never turns them on. Enabling is left to the NextDifferenceEnabled and
            // PrevDifferenceEnabled setters.
            if (m_NextDifference.Enabled)
                m_NextDifference.Enabled = !multipleDiffsSelected;
            if (m_PreviousDifference.Enabled)
                m_PreviousDifference.Enabled = !multipleDiffsSelected;
        }

        /// <summary>
        /// Aborts a running calculation worker before the base disposes the control. If the worker
        /// still reaches Invoke, the ObjectDisposedException is caught in CalculateDifferences.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_CalculateDifferencesThread != null)
            {
                m_CalculateDifferencesThread.Abort();
                m_CalculateDifferencesThread = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds each menu item once. The toggle items flip a property whose setter updates the
        /// check mark, the settings service and listeners. The Find item toggles between hidden,
        /// and visible on the left side with empty search text.
        /// </summary>
        private void InitializeSettingsMenu()
        {
            m_SettingsMenu = new ContextMenu();

            m_ShowFindMenuItem = new MenuItem("Find",
                (sender, args) =>
                {
                    if (ShowFind)
                        SetFindHidden();
                    else
                        SetFindVisible(true, string.Empty);
                });

            m_ShowLineNumbersMenuItem = new MenuItem(Strings.Show_LineNumbers,
                (sender, args) => ShowLineNumbers = !ShowLineNumbers);

            m_ShowLineDifferencesMenuItem = new MenuItem(Strings.Show_LineDifferences,
                (sender, args) => ShowLineDifferences = !ShowLineDifferences);

            m_ShowCollapsibleRegionsMenuItem = new MenuItem(Strings.Show_CollapsibleRegions,
                (sender, args) => ShowCollapsibleRegions = !ShowCollapsibleRegions);

            m_TinyFontSizeMenuItem = new MenuItem(Strings.ContextMenu_TextTiny,
                (sender, args) => FontSize = FontSize.Tiny);

            m_SmallFontSizeMenuItem = new MenuItem(Strings.ContextMenu_TextSmall,
                (sender, args) => FontSize = FontSize.Small);

            m_MediumFontSizeMenuItem = new MenuItem(Strings.ContextMenu_TextMedium,
                (sender, args) => FontSize = FontSize.Medium);

            // The menu starts with the text-view items included, matching the initial SQL view.
            PopulateSettingsMenuItems(true);
        }

        /// <summary>
        /// Clears the menu and re-adds the same item instances, so their check states carry over
        /// between rebuilds. The text options and the "-" separator are included only for the SQL
        /// view, while the three font sizes are always present.
        /// </summary>
        private void PopulateSettingsMenuItems(bool showTextMenuItems)
        {
            m_SettingsMenu.MenuItems.Clear();
            if (showTextMenuItems)
            {
                m_SettingsMenu.MenuItems.Add(m_ShowFindMenuItem);
                m_SettingsMenu.MenuItems.Add(m_ShowLineNumbersMenuItem);
                m_SettingsMenu.MenuItems.Add(m_ShowLineDifferencesMenuItem);
                m_SettingsMenu.MenuItems.Add(m_ShowCollapsibleRegionsMenuItem);
                m_SettingsMenu.MenuItems.Add("-");
            }

            m_SettingsMenu.MenuItems.Add(m_TinyFontSizeMenuItem);
            m_SettingsMenu.MenuItems.Add(m_SmallFontSizeMenuItem);
            m_SettingsMenu.MenuItems.Add(m_MediumFontSizeMenuItem);
        }

        /// <summary>
        /// Builds the ObjectDiffGenerated telemetry payload. A null row yields null diff-type and
        /// object-type entries through the ?. operators instead of throwing. Durations are sent as
        /// milliseconds.
        /// </summary>
        private FurPayload GetDiffGeneratedFurPayload(ISchemaDifferenceRow differenceRow,
            TimeSpan textualDifferencesDuration, TimeSpan detailedDifferencesDuration, TimeSpan totalDuration,
            DetailedDiffsResult detailedDifferences)
        {
            var payload = new FurPayload();

            payload.Add("diff-type", differenceRow?.DifferenceType.ToString());
            payload.Add("left-side-object-type", ObjectTypeDescription.GetLeftDescription(differenceRow)?.NameSingular);
            payload.Add("right-side-object-type", ObjectTypeDescription
                .GetRightDescription(differenceRow)?.NameSingular);
            // The invariant culture keeps the decimal point fixed. For example, 12.5 ms is sent as
            // "12.5" even under a locale that writes "12,5".
            payload.Add("total-duration", totalDuration.TotalMilliseconds.ToString(CultureInfo.InvariantCulture));
            payload.Add("sql-view-duration",
                textualDifferencesDuration.TotalMilliseconds.ToString(CultureInfo.InvariantCulture));
            payload.Add("summary-view-duration",
                detailedDifferencesDuration.TotalMilliseconds.ToString(CultureInfo.InvariantCulture));
            // Null when no detailed result was passed, through the ?. operator.
            payload.Add("summary-view-total-differences", detailedDifferences?.TotalDifferences);

            return payload;
        }

        /// <summary>
        /// Payload for the SemanticDiffViewed event, taken from the currently loaded DifferenceRow.
        /// If that row is not an ISchemaDifferenceRow, diff-type is null.
        /// </summary>
        private FurPayload GetSemanticDiffFurPayload()
        {
            var payload = new FurPayload();
            payload.Add("diff-type", (DifferenceRow as ISchemaDifferenceRow)?.DifferenceType.ToString());
            payload.Add("left-side-object-type", ObjectTypeDescription.GetLeftDescription(DifferenceRow)?.NameSingular);
            payload.Add("right-side-object-type",
                ObjectTypeDescription.GetRightDescription(DifferenceRow)?.NameSingular);
            return payload;
        }


        /// <summary>
        /// Order matters here. The menu items must exist before the controls are built, because
        /// InitializeDalbeBexControls ends by calling DisplayFullTsqlComparisonOrDetailedDiff,
        /// which rebuilds the menu. The saved settings are applied last, through the property
        /// setters.
        /// </summary>
        public SchemaDifferenceViewerFrame()
        {
            InitializeSettingsMenu();
            InitializeDalbeBexControls();

            // The comparison and line-differences controls read view options and subscribe to
            // change events through this frame.
            m_FullTSQLComparison.ObjectDiffState = this;
            m_LineDifferences.ObjectDiffState = this;

            // Going through the setters, rather than the fields, keeps the menu check marks, the
            // change events and the settings service in step. The values are written back to the
            // service unchanged.
            ShowLineNumbers = SchemaDifferencesSettingsService.ShowLineNumbers;
            ShowLineDifferences = SchemaDifferencesSettingsService.ShowLineDifferences;
            ShowCollapsibleRegions = SchemaDifferencesSettingsService.ViewSqlInGroups;
            FontSize = SchemaDifferencesSettingsService.DiffsFontSize;
        }

        /// <summary>
        /// Creates and lays out the comparison views, the navigation and settings buttons, and the
        /// WPF detailed-diffs panel in code.
        /// </summary>
        private void InitializeDalbeBexControls()
        {
            var resources = new ComponentResourceManager(typeof (SchemaDifferenceViewerFrame));

            // One row with three auto-sized columns. Next goes in column 0, Previous in column 1
            // and Settings in column 2.
            m_ButtonFlow = new TableLayoutPanel
            {
                Dock = DockStyle.Right,
                BackColor = Color.Transparent,
                Margin = new Padding(0),
                Padding = new Padding(0),
                RowCount = 1,
                RowStyles = {new RowStyle(SizeType.Percent, 100F)},
                ColumnCount = 3,
                ColumnStyles =
                {
                    new ColumnStyle(SizeType.AutoSize),
                    new ColumnStyle(SizeType.AutoSize),
                    new ColumnStyle(SizeType.AutoSize)
                }
            };

            m_FullTSQLComparison = new TextComparison();
            m_LineDifferences = new LineDifferences();
            m_DetailedDiffsHostPanel = new ElementHost();
            m_DetailedDiffsPanel = new DetailedDiffsPanel();
            // The view model must exist before Populate, OnNext or the FontSize setter reach
            // m_DetailedDiffsPanel.DataContext.
            m_DetailedDiffsPanel.DataContext = new DetailedDiffsPanelViewModel();

            // Starts disabled, with separate white and gray images for the enabled and disabled
            // states. Margins, sizes and padding are passed through Scale() so they follow the
            // screen resolution.
            m_PreviousDifference = new FlatButton
            {
                Anchor = AnchorStyles.Right,
                Enabled = false,
                Image = SharedGUI.Images.Helpers.HoneycombImageCache
                    .GetImage(HoneycombImage.up_16x16, Hue.White)
                    .Scale(),
                DisabledImage = SharedGUI.Images.Helpers.HoneycombImageCache
                    .GetImage(HoneycombImage.up_16x16, Hue.Gray)
                    .Scale(),
                Margin = new Padding(4.Scale()),
                Name = "m_PreviousDifference",
                Padding = new Padding(0),
                TabIndex = 1,
                Text = "Previous",
                ForeColor = Color.White,
                DisabledForeColor = HoneycombColors.Gray5,
                TextAlign = ContentAlignment.MiddleLeft,
                TextImageRelation = TextImageRelation.ImageBeforeText,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = {BorderSize = 0},
                ImageTextPadding = 4.Scale(),
                Font = UIColors.NormalFont,
                Width = 70.Scale(),
                Height = 20.Scale()
            };

            ToolTipController.SetToolTip(m_PreviousDifference, Strings.Tooltip_PrevDifference);
            m_PreviousDifference.Click += PreviousDifference_Click;


            // Same styling as Previous, with the down arrow and the next tab index.
            m_NextDifference = new FlatButton
            {
                Anchor = AnchorStyles.Right,
                Enabled = false,
                Image = SharedGUI.Images.Helpers.HoneycombImageCache
                    .GetImage(HoneycombImage.down_16x16, Hue.White)
                    .Scale(),
                DisabledImage = SharedGUI.Images.Helpers.HoneycombImageCache
                    .GetImage(HoneycombImage.down_16x16, Hue.Gray)
                    .Scale(),
                Margin = new Padding(4.Scale()),
                Name = "m_NextDifference",
                Padding = new Padding(0),
                TabIndex = 2,
                Text = "Next",
                ForeColor = Color.White,
                DisabledForeColor = HoneycombColors.Gray5,
                TextAlign = ContentAlignment.MiddleLeft,
                TextImageRelation = TextImageRelation.ImageBeforeText,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = {BorderSize = 0},
                ImageTextPadding = 4.Scale(),
                Font = UIColors.NormalFont,
                Width = 70.Scale(),
                Height = 20.Scale()
            };

            ToolTipController.SetToolTip(m_NextDifference, Strings.Tooltip_NextDifference);
            m_NextDifference.Click += NextDifference_Click;

            var settingsImage = Images.ObjectDifferencesGridImages.GeneralObjectDifferencesGridImages.Settings.Scale();

            // The button is sized to its scaled image, so it shows no text or frame beyond the
            // icon. Clicking it opens m_SettingsMenu below the button.
            m_SettingsButton = new Button
            {
                Anchor = AnchorStyles.Right,
                Image = settingsImage,
                Size = settingsImage.Size,
                Margin = new Padding(4),
                Padding = new Padding(0),
                Name = "m_ShowBtn",
                TabIndex = 0,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = {BorderSize = 0},
                ImageAlign = ContentAlignment.MiddleCenter
            };

            m_SettingsButton.Click += ShowBtn_Click;

            //
            // m_FullTSQLComparison
            //
            m_FullTSQLComparison.Dock = DockStyle.Fill;
            // Links the line-differences strip to the comparison control, which it shows
            // alongside.
            m_FullTSQLComparison.LineDifferences = m_LineDifferences;
            m_FullTSQLComparison.Location = new Point(0, 0);
            m_FullTSQLComparison.Margin = new Padding(2);
            m_FullTSQLComparison.Name = "m_FullTSQLComparison";
            m_FullTSQLComparison.Size = new Size(564, 191);
            m_FullTSQLComparison.TabIndex = 3;
            m_FullTSQLComparison.Tag = "TSQL";

            //
            // m_DetailedDiffsHostPanel
            //
            m_DetailedDiffsHostPanel.Dock = DockStyle.Fill;
            m_DetailedDiffsHostPanel.Location = new Point(0, 0);
            m_DetailedDiffsHostPanel.Margin = new Padding(2);
            m_DetailedDiffsHostPanel.Name = "m_DetailedDiffsHostPanel";
            // The detailed-diffs panel is a WPF element, so it is hosted in WinForms through
            // ElementHost.
            m_DetailedDiffsHostPanel.Child = m_DetailedDiffsPanel;
            m_DetailedDiffsPanel.DataContext = new DetailedDiffsPanelViewModel();


            m_LeftButtonPanel.Controls.Add(m_ShowSemanticDiffButton.Control);
            // The handler takes one bool, true when the detailed (semantic) view is requested.
            m_ShowSemanticDiffButton.CheckedChanged += DisplayFullTsqlComparisonOrDetailedDiff;

            // m_LineDifferences
            //
            m_LineDifferences.BackColor = SystemColors.Window;
            // Docked at the top of LineDifferencesPanel and hidden until the ShowLineDifferences
            // setter turns it on.
            m_LineDifferences.Dock = DockStyle.Top;
            m_LineDifferences.FontSize = MediumFontEms;
            m_LineDifferences.LeftImage = (Image) resources.GetObject("m_LineDifferences.LeftImage");
            m_LineDifferences.Location = new Point(0, 36);
            m_LineDifferences.Margin = new Padding(4);
            m_LineDifferences.Name = "m_LineDifferences";
            m_LineDifferences.RightImage = (Image) resources.GetObject("m_LineDifferences.RightImage");
            m_LineDifferences.Size = new Size(564, 37);
            m_LineDifferences.TabIndex = 1;
            m_LineDifferences.TabStop = false;
            m_LineDifferences.Visible = false;

            // Suspends layout so that adding the buttons and panels causes a single layout pass at
            // ResumeLayout.
            SuspendLayout();

            m_ButtonFlow.Dock = DockStyle.Fill;
            m_ButtonFlow.Controls.Add(m_NextDifference, 0, 0);
            m_ButtonFlow.Controls.Add(m_PreviousDifference, 1, 0);
            m_ButtonFlow.Controls.Add(m_SettingsButton, 2, 0);
            // Applies the same colours to all three buttons: Gray6 at rest and when pressed, Gray5
            // on hover.
            foreach (var control in m_ButtonFlow.Controls)
                if (control is Button button)
                {
                    button.FlatAppearance.MouseOverBackColor = HoneycombColors.Gray5;
                    button.FlatAppearance.MouseDownBackColor = HoneycombColors.Gray6;
                    button.BackColor = HoneycombColors.Gray6;
                }

            RightButtonPanel.Controls.Add(m_ButtonFlow);
            RightButtonPanel.Margin = Padding.Empty;
            RightButtonPanel.Padding = Padding.Empty;

            LineDifferencesPanel.Controls.Add(m_LineDifferences);

            ResumeLayout(true);
            Invalidate();

            // The frame starts in the SQL text view, with navigation buttons and the full settings
            // menu.
            DisplayFullTsqlComparisonOrDetailedDiff(false);
        }

        /// <summary>
        /// Only one view is in SqlDiffsPanel at a time. The detailed view hides the line
        /// differences and the navigation buttons, limits the menu to font sizes, and reports a
        /// SemanticDiffViewed event. The SQL view brings these back.
        /// </summary>
        private void DisplayFullTsqlComparisonOrDetailedDiff(bool detailedDiffRequested)
        {
            SuspendLayout();

            SqlDiffsPanel.Controls.Clear();
            if (detailedDiffRequested)
            {
                // Hides the strip without changing the saved preference, so the SQL view can
                // restore it later.
                HideLineDifferencesTemporarily();
                SqlDiffsPanel.Controls.Add(m_DetailedDiffsHostPanel);
                m_NextDifference.Visible = false;
                m_PreviousDifference.Visible = false;
                PopulateSettingsMenuItems(false);
                Fur.ReportFeatureUsage(FeatureEventType.SemanticDiffViewed, GetSemanticDiffFurPayload());
            }
            else
            {
                m_NextDifference.Visible = true;
                m_PreviousDifference.Visible = true;
                // Re-reads the preference kept by HideLineDifferencesTemporarily, so the strip
                // returns only if the user had it on.
                ShowLineDifferences = SchemaDifferencesSettingsService.ShowLineDifferences;
                PopulateSettingsMenuItems(true);
                SqlDiffsPanel.Controls.Add(m_FullTSQLComparison);
            }

            ResumeLayout();
            Invalidate();
        }

        /// <summary>
        /// The ShowLineDifferences setter also saves false to the settings service, so the earlier
        /// value is written back afterwards. For example, if the strip was on, it is hidden but the
        /// saved setting stays true.
        /// </summary>
        private void HideLineDifferencesTemporarily()
        {
            var lineDifferencesVisibilitySetting = ShowLineDifferences;
            ShowLineDifferences = false;
            SchemaDifferencesSettingsService.ShowLineDifferences = lineDifferencesVisibilitySetting;
        }

        /// <summary>
        /// Mirrors the settings button's visibility, so callers can hide the view options outside a
        /// comparison.
        /// </summary>
        [DefaultValue(true)]
        public bool InComparison
        {
            get { return m_SettingsButton.Visible; }
            set { m_SettingsButton.Visible = value; }
        }

        /// <summary>
        /// When the synchronization direction changes, the loaded differences are displayed again.
        /// Nothing happens while a calculation is pending or nothing has been loaded.
        /// </summary>
        public override void OnNext(SynchronizationDirectionChanged message)
        {
            base.OnNext(message);

            if (m_TextualDifferences != null)
            {
                m_FullTSQLComparison.Display(m_TextualDifferences);
                // The explicit Refresh lets the control take its new size after Display.
                m_FullTSQLComparison.Refresh(); //This may cause double refresh, but the first one is here to set the size
            }
        }

        public void OnNext(DifferenceChanged e)
        {
            // If we are already calculating the textual difference abort the thread
            if (m_CalculateDifferencesThread != null)
            {
                m_CalculateDifferencesThread.Abort();
                m_CalculateDifferencesThread = null;
            }
            // Clears the loaded state straight away, so nothing acts on the previous selection
            // while the new one is calculated.
            DifferenceRow = null;
            m_TextualDifferences = null;

            // Kick off a thread to calculate the textual and detailed differences and refresh
            // the screen when it is done (which could be after a long time).
            if (!e.MultipleDiffsSelected)
            {
                GridMessageText = "Calculating differences...";
                GridMessageLabel.Visible = true;
                var placeholder = new MessageBoxViewModel(() => { })
                {
                    FriendlyMessage = "Calculating differences...",
                    ErrorType = ErrorType.Message
                };
                m_DetailedDiffsPanel.DataContext.PlaceholderMessage = placeholder;
                // The worker calls CalculateDifferences off the UI thread, so the control stays
                // responsive during long calculations. The field marks it as the current worker.
                m_CalculateDifferencesThread =
                new Thread(() => CalculateDifferences((ISchemaDifferenceRow) e.DifferenceRow));

                m_CalculateDifferencesThread.Start();
            }
            else
            {
                // For a multiple selection nothing is calculated. Populate(null, true) shows both
                // the grid message and the summary placeholder.
                Populate(null, e.MultipleDiffsSelected);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It builds the textual and then the detailed differences,
        /// reports timings, and hands the results to LoadDifference on the UI thread.
        /// </summary>
        public void CalculateDifferences(ISchemaDifferenceRow differenceRow)
        {
            try
            {
                var stopwatch = Stopwatch.StartNew();
                var textualDifferences = differenceRow.CreateTextualDifferences();
                // The first Stopwatch reading covers only the textual differences. The second
                // reading, taken after the detailed differences, covers both steps.
                var textDifferencesDuration = stopwatch.Elapsed;
                var detailedDifferences = differenceRow.CreateDetailedDifferences();
                stopwatch.Stop();
                var detailedDifferencesDuration = stopwatch.Elapsed;
                // The difference between the two readings. For example, readings of 40 ms and 100
                // ms give 60 ms.
                var totalDuration = detailedDifferencesDuration.Subtract(textDifferencesDuration);
                Fur.ReportFeatureUsage(FeatureEventType.ObjectDiffGenerated,
                    GetDiffGeneratedFurPayload(differenceRow, textDifferencesDuration, totalDuration,
                        detailedDifferencesDuration, detailedDifferences));
                // Captured so that the UI-thread callback can check whether this worker is still
                // the current one.
                var workerThread = Thread.CurrentThread;
                // Invoke blocks until the callback has run on the UI thread, which LoadDifference
                // needs because it changes controls.
                Invoke(new Action(() =>
                {
                    // A newer selection has replaced this worker, so its results are stale.
                    if (m_CalculateDifferencesThread == workerThread)
                        LoadDifference(textualDifferences, detailedDifferences);
                }));
            }
            catch (ObjectDisposedException)
            {
                /* If we've closed down, calling Invoke throws as since we've been disposed we can't call Invoke.*/
            }
        }

        /// <summary>
        /// Must run on the UI thread. It stores the row and the textual differences, fills both
        /// views, and then calls Populate for the single-row case.
        /// </summary>
        public void LoadDifference(ITextualDifferences textualDifferences, DetailedDiffsResult detailedDifferences)
        {
            var rowDifference = textualDifferences.DifferenceRow;
            DifferenceRow = rowDifference;
            m_TextualDifferences = textualDifferences;

            // Make sure that the title is the name of the object.
            Text = rowDifference.LName ?? rowDifference.RName;

            GridMessageLabel.Visible = false;
            m_FullTSQLComparison.Visible = true;
            m_FullTSQLComparison.Display(m_TextualDifferences);
            var viewModel = m_DetailedDiffsPanel.DataContext;
            // The summary items, direction and placeholder all come from the detailed result and
            // replace the "Calculating differences..." placeholder.
            viewModel.SummaryItems = detailedDifferences.SummaryItems;
            viewModel.Direction = detailedDifferences.Direction;
            viewModel.PlaceholderMessage = detailedDifferences.PlaceholderMessage;
            // showMessage is false, so Populate keeps the placeholder that came with the detailed
            // result.
            Populate(rowDifference, false);
        }

        /// <summary>
        /// Raised on every set, even when the value does not change.
        /// </summary>
        public event EventHandler NextDifferenceEnabledChanged;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NextDifferenceEnabled
        {
            get { return m_NextDifference.Enabled; }
            set
            {
                m_NextDifference.Enabled = value;
                NextDifferenceEnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler PrevDifferenceEnabledChanged;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PrevDifferenceEnabled
        {
            get { return m_PreviousDifference.Enabled; }
            set
            {
                m_PreviousDifference.Enabled = value;
                PrevDifferenceEnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised on every set, after the setting is saved and the check mark is updated.
        /// </summary>
        public event EventHandler ShowLineNumbersChanged;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowLineNumbers
        {
            // The menu item's Checked flag is the only store for this option in the frame.
            get { return m_ShowLineNumbersMenuItem.Checked; }
            set
            {
                SchemaDifferencesSettingsService.ShowLineNumbers = value;

                m_ShowLineNumbersMenuItem.Checked = value;
                ShowLineNumbersChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised on every set, including the temporary hide for the detailed view.
        /// </summary>
        public event EventHandler ShowLineDifferencesChanged;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowLineDifferences
        {
            get { return m_ShowLineDifferencesMenuItem.Checked; }
            set
            {
                SchemaDifferencesSettingsService.ShowLineDifferences = value;

                m_ShowLineDifferencesMenuItem.Checked = value;
                // The border, the panel and the strip are shown or hidden together, so no empty
                // border is left behind.
                LineDifferencesBorder.Visible = value;
                LineDifferencesPanel.Visible = value;
                m_LineDifferences.Visible = value;
                ShowLineDifferencesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ShowCollapsibleRegionsChanged;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowCollapsibleRegions
        {
            get { return m_ShowCollapsibleRegionsMenuItem.Checked; }
            set
            {
                // Collapsible regions are saved under the service's ViewSqlInGroups setting.
                SchemaDifferencesSettingsService.ViewSqlInGroups = value;

                m_ShowCollapsibleRegionsMenuItem.Checked = value;
                ShowCollapsibleRegionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler<ShowFindEventArgs> ShowFindChanged;

        /// <summary>
        /// Read-only, because showing Find needs a side and a search text. Use SetFindVisible and
        /// SetFindHidden to change it.
        /// </summary>
        public bool ShowFind
        {
            get { return m_ShowFindMenuItem.Checked; }
        }

        /// <summary>
        /// leftSide and text are passed unchanged to ShowFindChanged listeners. The Find menu item
        /// calls this with true and an empty string.
        /// </summary>
        public void SetFindVisible(bool leftSide, string text)
        {
            m_ShowFindMenuItem.Checked = true;
            ShowFindChanged?.Invoke(this, new ShowFindEventArgs(leftSide, text));
        }

        /// <summary>
        /// Hiding still sends event arguments, with the left side and empty text.
        /// </summary>
        public void SetFindHidden()
        {
            m_ShowFindMenuItem.Checked = false;
            ShowFindChanged?.Invoke(this, new ShowFindEventArgs(true, string.Empty));
        }

        public event EventHandler FontSizeChanged;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FontSize FontSize
        {
            get { return m_FontSize; }
            set
            {
                // Saved before the check marks change. A value other than the three listed is
                // stored, but it leaves the menu check marks as they were.
                SchemaDifferencesSettingsService.DiffsFontSize = value;
                m_FontSize = value;
                switch (value)
                {
                    case FontSize.Tiny:
                        m_TinyFontSizeMenuItem.Checked = true;
                        m_SmallFontSizeMenuItem.Checked = false;
                        m_MediumFontSizeMenuItem.Checked = false;
                        break;
                    case FontSize.Small:
                        m_TinyFontSizeMenuItem.Checked = false;
                        m_SmallFontSizeMenuItem.Checked = true;
                        m_MediumFontSizeMenuItem.Checked = false;
                        break;
                    case FontSize.Medium:
                        m_TinyFontSizeMenuItem.Checked = false;
                        m_SmallFontSizeMenuItem.Checked = false;
                        m_MediumFontSizeMenuItem.Checked = true;
                        break;
                }

                FontSizeChanged?.Invoke(this, EventArgs.Empty);
                // The WPF detailed panel receives the size through its view model after the
                // WinForms listeners have been notified.
                m_DetailedDiffsPanel.DataContext.FontSize = value;
            }
        }

        /// <summary>
        /// Maps a FontSize to ems. For example, Small gives 8.25, and any value not listed gives
        /// the Medium size of 9.75.
        /// </summary>
        public float GetFontSizeInEms(FontSize fontSize)
        {
            switch (fontSize)
            {
                case FontSize.Tiny:
                    return TinyFontEms;
                case FontSize.Small:
                    return SmallFontEms;
                case FontSize.Medium:
                    return MediumFontEms;
                default:
                    return MediumFontEms;
            }
        }

        /// <summary>
        /// Navigation is handled entirely by the text comparison control.
        /// </summary>
        private void PreviousDifference_Click(object sender, EventArgs e)
        {
            m_FullTSQLComparison.PreviousDifference();
        }

        private void NextDifference_Click(object sender, EventArgs e)
        {
            m_FullTSQLComparison.NextDifference();
        }

        /// <summary>
        /// Opens the menu 2 pixels in from the button's left edge, directly below its bottom edge.
        /// </summary>
        private void ShowBtn_Click(object sender, EventArgs e)
        {
            var targetPos = new Point(2, m_SettingsButton.Height);
            m_SettingsMenu.Show(m_SettingsButton, targetPos);
        }

        /// <summary>
        /// This can run before InitializeDalbeBexControls creates the comparison control, hence
        /// the null check. Below 135 pixels tall, the comparison control is left out of tab order.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (m_FullTSQLComparison != null)
                m_FullTSQLComparison.TabStop = Height >= 135;
        }
    }
}
