/*
 * Hosts a DevExpress bar manager with one toolbar docked at the top. The toolbar holds a static
 * caption and seven large selection buttons. InitializeComponent builds the items with placeholder
 * captions, and ApplyLocalizedCaptions then replaces those captions with resource strings. The
 * buttons and the bar are exposed through read-only properties, so owning code attaches its own
 * click handling. Each resize moves the toolbar back to the start of its row.
 */
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using App.Core;
using System;
using System.Drawing;
using System.ComponentModel;
using DevExpress.LookAndFeel;

namespace App.Controls
{
    internal class SelectionToolbarContainer : System.Windows.Forms.UserControl
    {
        private BarManager barManager;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarDockControl barDockControlTop;
        private BarLargeButtonItem tbbSelectAll;
        private BarLargeButtonItem tbbHideSelection;
        private BarLargeButtonItem tbbDeselectAll;
        private BarLargeButtonItem tbbInvertSelection;
        private BarLargeButtonItem tbbDeleteSelection;
        private RepositoryItemImageComboBox riImageComboBoxEdit;
        private BarStaticItem tblSelectionOps;
        private BarLargeButtonItem tbbSelectDependencies;
        private BarLargeButtonItem tbbShowHidden;
        private Bar toolBar;
        private BarLargeButtonItem barLargeButtonItem2;
        private BarButtonItem barButtonItem1;
        private BarAndDockingController barAndDockingController;
        /// <summary>
        /// A field initializer, so it has run before the constructor body calls
        /// ApplyLocalizedCaptions.
        /// </summary>
        private readonly ResourceStrings resourceStrings = AppHost.CreateResourceStrings("Controls.SelectionToolbarContainer");
        private System.ComponentModel.IContainer components = null;

        public SelectionToolbarContainer()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because the items it captions are created there and
            // are null before it.
            this.ApplyLocalizedCaptions();
        }

        /// <summary>
        /// No click handlers are attached in this class; callers subscribe through these item
        /// properties.
        /// </summary>
        public BarLargeButtonItem ButtonSelectAll
        {
            get
            {
                return this.tbbSelectAll;
            }
        }

        public BarLargeButtonItem ButtonDeselectAll
        {
            get
            {
                return this.tbbDeselectAll;
            }
        }

        public BarLargeButtonItem ButtonSelectDependencies
        {
            get
            {
                return this.tbbSelectDependencies;
            }
        }

        public BarLargeButtonItem ButtonInvertSelection
        {
            get
            {
                return this.tbbInvertSelection;
            }
        }

        public BarLargeButtonItem ButtonHideSelection
        {
            get
            {
                return this.tbbHideSelection;
            }
        }

        public BarLargeButtonItem ButtonDeleteSelection
        {
            get
            {
                return this.tbbDeleteSelection;
            }
        }

        public BarLargeButtonItem ButtonShowHidden
        {
            get
            {
                return this.tbbShowHidden;
            }
        }

        /// <summary>
        /// The single bar registered with barManager.
        /// </summary>
        public Bar Toolbar
        {
            get
            {
                return this.toolBar;
            }
        }

        /// <summary>
        /// components owns barManager and barAndDockingController, because both were constructed
        /// with it, so disposing it disposes them too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each resource key equals the item's Name and its placeholder caption, so a new button
        /// needs a matching key in Controls.SelectionToolbarContainer.
        /// </summary>
        private void ApplyLocalizedCaptions()
        {
            this.tblSelectionOps.Caption = this.resourceStrings["tblSelectionOps"];
            this.tbbSelectAll.Caption = this.resourceStrings["tbbSelectAll"];
            this.tbbDeselectAll.Caption = this.resourceStrings["tbbDeselectAll"];
            this.tbbSelectDependencies.Caption = this.resourceStrings["tbbSelectDependencies"];
            this.tbbInvertSelection.Caption = this.resourceStrings["tbbInvertSelection"];
            this.tbbHideSelection.Caption = this.resourceStrings["tbbHideSelection"];
            this.tbbDeleteSelection.Caption = this.resourceStrings["tbbDeleteSelection"];
            this.tbbShowHidden.Caption = this.resourceStrings["tbbShowHidden"];
        }

        /// <summary>
        /// The toolbar shows, in order: caption, select all, deselect all, select dependencies,
        /// invert, hide, show hidden, delete. The true argument on hide and delete starts a new
        /// group before each of them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = (new System.ComponentModel.Container());
            System.Resources.ResourceManager resourceManager = (new System.Resources.ResourceManager(typeof(SelectionToolbarContainer)));
            this.barManager = (new DevExpress.XtraBars.BarManager(this.components));
            this.toolBar = (new DevExpress.XtraBars.Bar());
            this.tblSelectionOps = (new DevExpress.XtraBars.BarStaticItem());
            this.tbbSelectAll = (new DevExpress.XtraBars.BarLargeButtonItem());
            this.tbbDeselectAll = (new DevExpress.XtraBars.BarLargeButtonItem());
            this.tbbSelectDependencies = (new DevExpress.XtraBars.BarLargeButtonItem());
            this.tbbInvertSelection = (new DevExpress.XtraBars.BarLargeButtonItem());
            this.tbbHideSelection = (new DevExpress.XtraBars.BarLargeButtonItem());
            this.tbbShowHidden = (new DevExpress.XtraBars.BarLargeButtonItem());
            this.tbbDeleteSelection = (new DevExpress.XtraBars.BarLargeButtonItem());
            this.barAndDockingController = (new DevExpress.XtraBars.BarAndDockingController(this.components));
            this.barDockControlTop = (new DevExpress.XtraBars.BarDockControl());
            this.barDockControlBottom = (new DevExpress.XtraBars.BarDockControl());
            this.barDockControlLeft = (new DevExpress.XtraBars.BarDockControl());
            this.barDockControlRight = (new DevExpress.XtraBars.BarDockControl());
            this.barLargeButtonItem2 = (new DevExpress.XtraBars.BarLargeButtonItem());
            this.barButtonItem1 = (new DevExpress.XtraBars.BarButtonItem());
            this.riImageComboBoxEdit = (new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox());
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riImageComboBoxEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBar});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barLargeButtonItem2,
            this.barButtonItem1,
            this.tbbSelectAll,
            this.tbbDeselectAll,
            this.tbbSelectDependencies,
            this.tbbInvertSelection,
            this.tbbHideSelection,
            this.tbbDeleteSelection,
            this.tbbShowHidden,
            this.tblSelectionOps});
            this.barManager.MaxItemId = 20;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riImageComboBoxEdit});
            this.barManager.ShowFullMenus = true;
            this.barManager.ShowFullMenusAfterDelay = false;
            // 
            // toolBar
            // 
            this.toolBar.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.toolBar.BarName = "toolBar";
            this.toolBar.DockCol = 0;
            this.toolBar.DockRow = 1;
            this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.toolBar.FloatLocation = new System.Drawing.Point(781, 175);
            this.toolBar.FloatSize = new System.Drawing.Size(462, 32);
            this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tblSelectionOps),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbSelectAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbDeselectAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbSelectDependencies),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbInvertSelection),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbHideSelection, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbShowHidden),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbDeleteSelection, true)});
            this.toolBar.OptionsBar.AllowQuickCustomization = false;
            this.toolBar.OptionsBar.DrawDragBorder = false;
            this.toolBar.OptionsBar.RotateWhenVertical = false;
            this.toolBar.Text = "toolBar";
            // 
            // tblSelectionOps
            // 
            this.tblSelectionOps.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tblSelectionOps.Caption = "tblSelectionOps";
            this.tblSelectionOps.Id = 19;
            this.tblSelectionOps.Name = "tblSelectionOps";
            this.tblSelectionOps.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // tbbSelectAll
            // 
            this.tbbSelectAll.Caption = "tbbSelectAll";
            this.tbbSelectAll.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Bottom;
            this.tbbSelectAll.Glyph = ((System.Drawing.Image)(resourceManager.GetObject("tbbSelectAll.Glyph")));
            this.tbbSelectAll.Id = 11;
            this.tbbSelectAll.Name = "tbbSelectAll";
            this.tbbSelectAll.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // tbbDeselectAll
            // 
            this.tbbDeselectAll.Caption = "tbbDeselectAll";
            this.tbbDeselectAll.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Bottom;
            this.tbbDeselectAll.Glyph = ((System.Drawing.Image)(resourceManager.GetObject("tbbDeselectAll.Glyph")));
            this.tbbDeselectAll.Id = 12;
            this.tbbDeselectAll.Name = "tbbDeselectAll";
            this.tbbDeselectAll.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // tbbSelectDependencies
            // 
            this.tbbSelectDependencies.Caption = "tbbSelectDependencies";
            this.tbbSelectDependencies.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Bottom;
            this.tbbSelectDependencies.Glyph = ((System.Drawing.Image)(resourceManager.GetObject("tbbSelectDependencies.Glyph")));
            this.tbbSelectDependencies.Id = 13;
            this.tbbSelectDependencies.Name = "tbbSelectDependencies";
            this.tbbSelectDependencies.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // tbbInvertSelection
            // 
            this.tbbInvertSelection.Caption = "tbbInvertSelection";
            this.tbbInvertSelection.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Bottom;
            this.tbbInvertSelection.Glyph = ((System.Drawing.Image)(resourceManager.GetObject("tbbInvertSelection.Glyph")));
            this.tbbInvertSelection.Id = 14;
            this.tbbInvertSelection.Name = "tbbInvertSelection";
            this.tbbInvertSelection.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // tbbHideSelection
            // 
            this.tbbHideSelection.Caption = "tbbHideSelection";
            this.tbbHideSelection.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Bottom;
            this.tbbHideSelection.Glyph = ((System.Drawing.Image)(resourceManager.GetObject("tbbHideSelection.Glyph")));
            this.tbbHideSelection.Id = 15;
            this.tbbHideSelection.Name = "tbbHideSelection";
            this.tbbHideSelection.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // tbbShowHidden
            // 
            this.tbbShowHidden.Caption = "tbbShowHidden";
            this.tbbShowHidden.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Bottom;
            this.tbbShowHidden.Glyph = ((System.Drawing.Image)(resourceManager.GetObject("tbbShowHidden.Glyph")));
            this.tbbShowHidden.Id = 18;
            this.tbbShowHidden.Name = "tbbShowHidden";
            this.tbbShowHidden.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // tbbDeleteSelection
            // 
            this.tbbDeleteSelection.Caption = "tbbDeleteSelection";
            this.tbbDeleteSelection.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Bottom;
            this.tbbDeleteSelection.Glyph = ((System.Drawing.Image)(resourceManager.GetObject("tbbDeleteSelection.Glyph")));
            this.tbbDeleteSelection.Id = 16;
            this.tbbDeleteSelection.Name = "tbbDeleteSelection";
            this.tbbDeleteSelection.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
            this.barAndDockingController.PaintStyleName = "WindowsXP";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.barDockControlTop.Appearance.Options.UseBackColor = true;
            // 
            // barLargeButtonItem2
            // 
            this.barLargeButtonItem2.Caption = "barLargeButtonItem2";
            this.barLargeButtonItem2.Id = 9;
            this.barLargeButtonItem2.Name = "barLargeButtonItem2";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 10;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // riImageComboBoxEdit
            // 
            this.riImageComboBoxEdit.AutoHeight = false;
            this.riImageComboBoxEdit.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.riImageComboBoxEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riImageComboBoxEdit.Name = "riImageComboBoxEdit";
            // 
            // SelectionToolbarContainer
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "SelectionToolbarContainer";
            this.Size = new System.Drawing.Size(1056, 40);
            this.Resize += new System.EventHandler(this.SelectionToolbarContainer_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riImageComboBoxEdit)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Puts the bar back at offset 0 in its dock row whenever the control's size changes.
        /// </summary>
        private void SelectionToolbarContainer_Resize(object sender, System.EventArgs e)
        {
            this.toolBar.Offset = 0;
        }
    }
}
