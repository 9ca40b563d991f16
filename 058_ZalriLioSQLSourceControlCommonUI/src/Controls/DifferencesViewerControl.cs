/*
 * Splits the view into a list of changed objects on top and a pane showing the selected object's
 * differences below. Highlighting a row in the list rebinds the pane to the highlighted
 * differences. A dock-size change from the pane's viewer moves the splitter so that the bottom
 * panel takes a set fraction of the height. Selection and data-source events are exposed by
 * forwarding subscriptions to the list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.ObjectDifferencePane;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal class DifferencesViewerControl : UserControl, IBindTo<IChangeSetWithWorkspace>
    {
        private DifferencesGridControl m_ChangesListControl;
        private ObjectDifferencePaneControl m_ObjectDifferencePaneControl;

        public DifferencesViewerControl()
        {
            InitializeComponent();

            // Both unselectable-difference events share one handler, which reopens a collapsed
            // pane and flashes its conflict decision control.
            ChangesListControl.HighlightedDifferenceChanged += OnHighlightedDifferenceChanged;
            ChangesListControl.TriedToSelectUnselectableDifference += OnUnselectableDifference;
            ChangesListControl.HighlightedUnselectedableDifference += OnUnselectableDifference;

            ObjectDifferencePaneControl.ObjectDifferenceViewer.DockSizeChanged +=
                ObjectDifferenceViewerDockSizeChanged;
        }
        
        /// <summary>
        /// Only the list receives the change set. The pane is fed indirectly through highlight
        /// changes.
        /// </summary>
        public IChangeSetWithWorkspace BoundValue
        {
            [UsedImplicitly]
            set
            {
                ChangesListControl.BoundValue = value;
            }
        }

        public DifferencesGridControl ChangesListControl
        {
            get { return m_ChangesListControl; }
            private set { m_ChangesListControl = value; }
        }

        public ObjectDifferencePaneControl ObjectDifferencePaneControl
        {
            get { return m_ObjectDifferencePaneControl; }
            private set { m_ObjectDifferencePaneControl = value; }
        }

        private void OnUnselectableDifference(object sender, EventArgs e)
        {
            if (ObjectDifferencePaneControl.ObjectDifferenceViewer.DockSize == DockSize.Collapsed)
                ShowDifferencePanel();

            ObjectDifferencePaneControl.FlashConflictDecisionControl();
        }

        internal void ResizeObjectDifferencesPaneToDefault()
        {
            ShowDifferencePanel();
        }

        /// <summary>
        /// Subscriptions are forwarded, so handlers are attached to the list itself and are raised
        /// with the list as sender.
        /// </summary>
        internal event EventHandler<SelectedDifferenceChangedEventArgs> SelectedDifferenceChanged
        {
            add { ChangesListControl.SelectedDifferenceChanged += value; }
            remove { ChangesListControl.SelectedDifferenceChanged -= value; }
        }

        internal event EventHandler<DataSourceInitializedEventArgs> DataSourceInitialized
        {
            add { ChangesListControl.DataSourceInitialized += value; }
            remove { ChangesListControl.DataSourceInitialized -= value; }
        }

        private void OnHighlightedDifferenceChanged(
            object sender, HighlightedDifferenceChangedEventArgs e)
        {
            ObjectDifferencePaneControl.BoundValue = e.SelectedDifferences;
        }

        /// <summary>
        /// Requests the Quarter size. The viewer then raises DockSizeChanged, which moves the
        /// splitter.
        /// </summary>
        private void ShowDifferencePanel()
        {
            const DockSize dockSize = DockSize.Quarter;
            ObjectDifferencePaneControl.ObjectDifferenceViewer.ChangeDockSize(dockSize);
        }

        /// <summary>
        /// Example: with a split height of 500, Most gives a bottom panel of 400 and a splitter at
        /// 100. Quarter gives 200 and a splitter at 300. Collapsed gives 36 and a splitter at 464.
        /// </summary>
        private void ObjectDifferenceViewerDockSizeChanged(object sender, ChangeDockSizeEventArgs e)
        {
            int height;
            int totalHeight = m_SplitContainer.Height;
            switch (e.DockSize)
            {
                case DockSize.Most:
                    height = totalHeight*4/5;
                    break;
                case DockSize.Quarter:
                    height = totalHeight*2/5;
                    break;
                case DockSize.Collapsed:
                    // The bottom panel has a MinSize of 36.
                    height = 36;
                    break;
                default:
                    // Any other DockSize value is rejected, and the splitter is left where it was.
                    throw new InvalidOperationException();
            }
            m_SplitContainer.SplitterDistance = m_SplitContainer.Height - height;
        }

        #region Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private IContainer components;
        private SplitContainer m_SplitContainer;

        private void InitializeComponent()
        {
            this.m_SplitContainer = new System.Windows.Forms.SplitContainer();
            this.ChangesListControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.DifferencesGridControl();
            this.ObjectDifferencePaneControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.ObjectDifferencePaneControl();
            this.SuspendLayout();

            // 
            // m_SplitContainer
            // 
            this.m_SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_SplitContainer.Location = new System.Drawing.Point(0, 200);
            this.m_SplitContainer.Panel1MinSize = 68;
            this.m_SplitContainer.Panel2MinSize = 36;
            this.m_SplitContainer.Name = "m_SplitContainer";
            this.m_SplitContainer.Size = new System.Drawing.Size(563, 3);
            this.m_SplitContainer.TabIndex = 0;
            this.m_SplitContainer.TabStop = false;
            // 
            // ChangesListControl
            // 
            this.ChangesListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ChangesListControl.Location = new System.Drawing.Point(0, 0);
            this.ChangesListControl.MouseOverRowHandle = -1;
            this.ChangesListControl.Name = "ChangesListControl";
            this.ChangesListControl.Size = new System.Drawing.Size(563, 200);
            this.ChangesListControl.TabIndex = 1;
            // 
            // ObjectDifferencePaneControl
            // 
            this.ObjectDifferencePaneControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ObjectDifferencePaneControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ObjectDifferencePaneControl.Location = new System.Drawing.Point(0, 203);
            this.ObjectDifferencePaneControl.Name = "ObjectDifferencePaneControl";
            this.ObjectDifferencePaneControl.Size = new System.Drawing.Size(563, 203);
            this.ObjectDifferencePaneControl.TabIndex = 2;

            AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            this.m_SplitContainer.Panel1.Controls.Add(this.ChangesListControl);
            this.m_SplitContainer.Panel2.Controls.Add(this.ObjectDifferencePaneControl);

            this.Controls.Add(this.m_SplitContainer);
            this.Name = "DifferencesViewerControl";
            this.Size = new System.Drawing.Size(563, 406);

            this.ResumeLayout(false);
        }

        #endregion
    }
}
