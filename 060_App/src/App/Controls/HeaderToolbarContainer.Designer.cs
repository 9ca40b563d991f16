namespace App.Controls {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraEditors.Controls;
    using App.Core;

    internal class HeaderToolbarContainer : UserControl {
		private BarAndDockingController barAndDockingController;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private BarDockControl barDockControlTop;
		private BarManager barManager;
		private BarCheckItem btnFileGroupDependencies;
		private BarCheckItem btnShowConstraintsAsObjects;
		private IContainer components;
		private RepositoryItemImageComboBox riImageComboBoxEdit;
		private BarStaticItem tbbLayoutText;
		private BarCheckItem tbbPan;
		private BarLargeButtonItem tbbReapplyLayout;
		private BarCheckItem tbbTableColumnNames;
		private BarLargeButtonItem tbbZoomIn;
		private BarLargeButtonItem tbbZoomOut;
		private BarLargeButtonItem tbbZoomToFit;
		private BarCheckItem tbbZoomToMarquee;
		private BarEditItem layoutCombo;
		private Bar toolbar;
		private EventHandler layoutComboSelectionChanged;

		private readonly ResourceStrings resourceStrings = AppHost.CreateResourceStrings("Controls.HeaderToolbarContainer");

        public HeaderToolbarContainer()
        {
            this.InitializeComponent();
            this.ApplyResourceStrings();
            this.ClearLayoutItems();
        }

        public BarLargeButtonItem ButtonZoomIn
        {
            get
            {
                return this.tbbZoomIn;
            }
        }

        public BarLargeButtonItem ButtonZoomOut
        {
            get
            {
                return this.tbbZoomOut;
            }
        }

        public BarLargeButtonItem ButtonZoomToFit
        {
            get
            {
                return this.tbbZoomToFit;
            }
        }

        public BarCheckItem ButtonZoomToFitMarquee
        {
            get
            {
                return this.tbbZoomToMarquee;
            }
        }

        public BarCheckItem ButtonPan
        {
            get
            {
                return this.tbbPan;
            }
        }

        public BarLargeButtonItem ButtonReapplyLayout
        {
            get
            {
                return this.tbbReapplyLayout;
            }
        }

        public BarCheckItem ButtonShowConstraintsAsObjects
        {
            get
            {
                return this.btnShowConstraintsAsObjects;
            }
        }

        public BarCheckItem ButtonFileGroupDependencies
        {
            get
            {
                return this.btnFileGroupDependencies;
            }
        }

        public BarCheckItem ButtonTableColumnNames
        {
            get
            {
                return this.tbbTableColumnNames;
            }
        }

        public BarEditItem LayoutCombo
        {
            get
            {
                return this.layoutCombo;
            }
            private set
            {
                this.layoutCombo = value;
            }
        }

        public Bar Toolbar
        {
            get
            {
                return this.toolbar;
            }
            private set
            {
                this.toolbar = value;
            }
        }

        public event EventHandler LayoutComboSelectionChanged
        {
            add
            {
                EventHandler previous;
                EventHandler current = this.layoutComboSelectionChanged;

                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.layoutComboSelectionChanged, (EventHandler)Delegate.Combine(previous, value), previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                EventHandler previous;
                EventHandler current = this.layoutComboSelectionChanged;

                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.layoutComboSelectionChanged, (EventHandler)Delegate.Remove(previous, value), previous);
                }
                while ((object)current != (object)previous);
            }
        }

        public void BeginComboUpdate()
        {
            this.riImageComboBoxEdit.BeginUpdate();
        }

        public void EndComboUpdate()
        {
            this.riImageComboBoxEdit.EndUpdate();
            this.LayoutCombo.Refresh();
        }

        public void ClearLayoutItems()
        {
            this.riImageComboBoxEdit.Items.Clear();
            if (this.riImageComboBoxEdit.SmallImages != null)
            {
                ImageList imageList;

                if ((imageList = (this.riImageComboBoxEdit.SmallImages as ImageList)) != null)
                {
                    imageList.Dispose();
                }
            }
            this.riImageComboBoxEdit.SmallImages = new ImageList(this.components);
        }

        public void AddLayoutItem(string text, Image image, object value)
        {
            var imageList = (this.riImageComboBoxEdit.SmallImages as ImageList);
            imageList.Images.Add(image);
            var imageIndex = imageList.Images.Count - 1;
            this.riImageComboBoxEdit.Items.Add(new ImageComboBoxItem(text, value, imageIndex));
        }

        public void SetLayoutValue(object value)
        {
            this.LayoutCombo.EditValue = value;
        }

        public object GetLayoutValue()
        {
            return this.LayoutCombo.EditValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void ApplyResourceStrings()
        {
            this.tbbLayoutText.Caption = this.resourceStrings["Layout"];
            this.tbbReapplyLayout.Caption = this.resourceStrings["ReapplyLayout"];
            this.tbbZoomIn.Hint = this.resourceStrings["Hint.ZoomIn"];
            this.tbbZoomOut.Hint = this.resourceStrings["Hint.ZoomOut"];
            this.tbbZoomToFit.Hint = this.resourceStrings["Hint.ZoomToFit"];
            this.tbbZoomToMarquee.Hint = this.resourceStrings["Hint.ZoomToMarquee"];
            this.tbbPan.Hint = this.resourceStrings["Hint.Pan"];
            this.btnShowConstraintsAsObjects.Hint = this.resourceStrings["Hint.ShowConstraintsAsObjects"];
            this.btnFileGroupDependencies.Hint = this.resourceStrings["Hint.FileGroupDependencies"];
            this.tbbTableColumnNames.Hint = this.resourceStrings["Hint.TableColumnNames"];
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(HeaderToolbarContainer));
            this.barManager = new BarManager(this.components);
            this.Toolbar = new Bar();
            this.tbbLayoutText = new BarStaticItem();
            this.LayoutCombo = new BarEditItem();
            this.riImageComboBoxEdit = new RepositoryItemImageComboBox();
            this.tbbReapplyLayout = new BarLargeButtonItem();
            this.btnShowConstraintsAsObjects = new BarCheckItem();
            this.btnFileGroupDependencies = new BarCheckItem();
            this.tbbTableColumnNames = new BarCheckItem();
            this.tbbZoomIn = new BarLargeButtonItem();
            this.tbbZoomOut = new BarLargeButtonItem();
            this.tbbZoomToFit = new BarLargeButtonItem();
            this.tbbPan = new BarCheckItem();
            this.tbbZoomToMarquee = new BarCheckItem();
            this.barAndDockingController = new BarAndDockingController(this.components);
            this.barDockControlTop = new BarDockControl();
            this.barDockControlBottom = new BarDockControl();
            this.barDockControlLeft = new BarDockControl();
            this.barDockControlRight = new BarDockControl();
            this.barManager.BeginInit();
            this.riImageComboBoxEdit.BeginInit();
            this.barAndDockingController.BeginInit();
            base.SuspendLayout();
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new Bar[] { this.Toolbar });
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new BarItem[] { this.tbbLayoutText, this.LayoutCombo, this.tbbZoomIn, this.tbbZoomOut, this.tbbZoomToFit, this.tbbZoomToMarquee, this.tbbPan, this.tbbReapplyLayout, this.btnShowConstraintsAsObjects, this.btnFileGroupDependencies, this.tbbTableColumnNames });
            this.barManager.MaxItemId = 15;
            this.barManager.RepositoryItems.AddRange(new RepositoryItem[] { this.riImageComboBoxEdit });
            this.barManager.ShowFullMenus = true;
            this.barManager.ShowFullMenusAfterDelay = false;
            this.Toolbar.Appearance.BackColor = SystemColors.Control;
            this.Toolbar.BarName = "toolBar";
            this.Toolbar.DockCol = 0;
            this.Toolbar.DockRow = 0;
            this.Toolbar.DockStyle = BarDockStyle.Top;
            this.Toolbar.FloatLocation = new Point(781, 175);
            this.Toolbar.FloatSize = new Size(462, 32);
            this.Toolbar.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(this.tbbLayoutText, true), new LinkPersistInfo(BarLinkUserDefines.Width, this.LayoutCombo, "", false, true, true, 190), new LinkPersistInfo(this.tbbReapplyLayout, true), new LinkPersistInfo(this.btnShowConstraintsAsObjects, true), new LinkPersistInfo(this.btnFileGroupDependencies), new LinkPersistInfo(this.tbbTableColumnNames), new LinkPersistInfo(this.tbbZoomIn, true), new LinkPersistInfo(this.tbbZoomOut), new LinkPersistInfo(this.tbbZoomToFit), new LinkPersistInfo(this.tbbPan, true), new LinkPersistInfo(this.tbbZoomToMarquee) });
            this.Toolbar.OptionsBar.AllowQuickCustomization = false;
            this.Toolbar.OptionsBar.DrawDragBorder = false;
            this.Toolbar.OptionsBar.RotateWhenVertical = false;
            this.Toolbar.Text = "toolBar";
            this.tbbLayoutText.Border = BorderStyles.NoBorder;
            this.tbbLayoutText.Caption = "txtLayout";
            this.tbbLayoutText.Id = 0;
            this.tbbLayoutText.Name = "tbbLayoutText";
            this.tbbLayoutText.TextAlignment = StringAlignment.Near;
            this.LayoutCombo.Caption = "tbbLayoutCombo";
            this.LayoutCombo.Edit = this.riImageComboBoxEdit;
            this.LayoutCombo.Id = 1;
            this.LayoutCombo.Name = "LayoutCombo";
            this.LayoutCombo.Width = 300;
            this.LayoutCombo.EditValueChanged += this.LayoutCombo_EditValueChanged;
            this.riImageComboBoxEdit.AutoHeight = false;
            this.riImageComboBoxEdit.BorderStyle = BorderStyles.Simple;
            this.riImageComboBoxEdit.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.riImageComboBoxEdit.Name = "riImageComboBoxEdit";
            this.tbbReapplyLayout.Caption = "tbbReapplyLayout";
            this.tbbReapplyLayout.CaptionAlignment = BarItemCaptionAlignment.Left;
            this.tbbReapplyLayout.Glyph = (Image)componentResourceManager.GetObject("tbbReapplyLayout.Glyph");
            this.tbbReapplyLayout.Id = 8;
            this.tbbReapplyLayout.Name = "tbbReapplyLayout";
            this.tbbReapplyLayout.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            this.btnShowConstraintsAsObjects.Caption = "btnShowConstraintsAsObjects";
            this.btnShowConstraintsAsObjects.Glyph = (Image)componentResourceManager.GetObject("btnShowConstraintsAsObjects.Glyph");
            this.btnShowConstraintsAsObjects.Id = 12;
            this.btnShowConstraintsAsObjects.Name = "btnShowConstraintsAsObjects";
            this.btnFileGroupDependencies.Caption = "btnFileGroupDependencies";
            this.btnFileGroupDependencies.Glyph = (Image)componentResourceManager.GetObject("btnFileGroupDependencies.Glyph");
            this.btnFileGroupDependencies.Id = 13;
            this.btnFileGroupDependencies.Name = "btnFileGroupDependencies";
            this.tbbTableColumnNames.Caption = "tbbTableColumnNames";
            this.tbbTableColumnNames.Glyph = (Image)componentResourceManager.GetObject("tbbTableColumnNames.Glyph");
            this.tbbTableColumnNames.Id = 14;
            this.tbbTableColumnNames.Name = "tbbTableColumnNames";
            this.tbbZoomIn.Caption = "tbbZoomIn";
            this.tbbZoomIn.Glyph = (Image)componentResourceManager.GetObject("tbbZoomIn.Glyph");
            this.tbbZoomIn.Id = 3;
            this.tbbZoomIn.Name = "tbbZoomIn";
            this.tbbZoomOut.Caption = "tbbZoomOut";
            this.tbbZoomOut.Glyph = (Image)componentResourceManager.GetObject("tbbZoomOut.Glyph");
            this.tbbZoomOut.Id = 4;
            this.tbbZoomOut.Name = "tbbZoomOut";
            this.tbbZoomToFit.Caption = "tbbZoomToFit";
            this.tbbZoomToFit.Glyph = (Image)componentResourceManager.GetObject("tbbZoomToFit.Glyph");
            this.tbbZoomToFit.Id = 5;
            this.tbbZoomToFit.Name = "tbbZoomToFit";
            this.tbbPan.Caption = "tbbPan";
            this.tbbPan.Glyph = (Image)componentResourceManager.GetObject("tbbPan.Glyph");
            this.tbbPan.Id = 7;
            this.tbbPan.Name = "tbbPan";
            this.tbbZoomToMarquee.Caption = "tbbZoomToMarquee";
            this.tbbZoomToMarquee.Glyph = (Image)componentResourceManager.GetObject("tbbZoomToMarquee.Glyph");
            this.tbbZoomToMarquee.Id = 6;
            this.tbbZoomToMarquee.Name = "tbbZoomToMarquee";
            this.barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
            this.barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
            this.barAndDockingController.PaintStyleName = "WindowsXP";
            this.barDockControlTop.Appearance.BackColor = SystemColors.Control;
            this.barDockControlTop.Appearance.Options.UseBackColor = true;
            base.BackColor = SystemColors.Control;
            base.Controls.Add(this.barDockControlLeft);
            base.Controls.Add(this.barDockControlRight);
            base.Controls.Add(this.barDockControlBottom);
            base.Controls.Add(this.barDockControlTop);
            base.Name = "HeaderToolbarContainer";
            base.Size = new Size(968, 34);
            base.Resize += this.HeaderToolbarContainer_Resize;
            this.barManager.EndInit();
            this.riImageComboBoxEdit.EndInit();
            this.barAndDockingController.EndInit();
            base.ResumeLayout(false);
        }

        private void LayoutCombo_EditValueChanged(object sender, EventArgs e)
        {
            EventHandler eventHandler = this.layoutComboSelectionChanged;

            if (eventHandler != null)
            {
                eventHandler(this.LayoutCombo.EditValue, EventArgs.Empty);
            }
        }

        private void HeaderToolbarContainer_Resize(object sender, EventArgs e)
        {
            this.Toolbar.Offset = base.Width - 380;
        }
    }
}
