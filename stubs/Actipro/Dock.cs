// Stands in for the outside docking-window library: a dock manager lays its tool windows out in
// its host as tabs - documents in a tab strip filling the host, docked windows in tab strips along
// the bottom or right edge - over plain Windows Forms tab controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace ActiproSoftware.UIStudio.Dock
{
    public enum DocumentMdiStyle { Standard, TabbedMdi }

    public enum ToolWindowState { Docked, Floating, TabbedDocument, AutoHide }

    public enum DockOperationType { AttachAsTab, LeftOuter, TopOuter, RightOuter, BottomOuter }

    /// <summary>Draws the docking windows; the renderers differ only in look, which this stand-in does not vary.</summary>
    public class DockRenderer { }
    public class VisualStudio2002DockRenderer : DockRenderer { }
    public class VisualStudio2005DockRenderer : DockRenderer { }
    public class VisualStudio2005Beta2DockRenderer : DockRenderer { }
    public class Office2003DockRenderer : DockRenderer { }
    public class Office2003VisualStudio2005Beta2DockRenderer : DockRenderer { }

    /// <summary>A window shown as a tab of the document area.</summary>
    public class TabbedMdiWindow
    {
        internal TabbedMdiWindow(ToolWindow window) { Window = window; }

        internal ToolWindow Window { get; private set; }

        public string Text { get { return Window.Text; } }

        public string ToolTipText
        {
            get { return Window.Page.ToolTipText; }
            set { Window.Page.ToolTipText = value; }
        }
    }

    public class TabbedMdiWindowEventArgs : EventArgs
    {
        public TabbedMdiWindowEventArgs(TabbedMdiWindow window) { TabbedMdiWindow = window; }

        public TabbedMdiWindow TabbedMdiWindow { get; private set; }
    }

    public delegate void TabbedMdiWindowEventHandler(object sender, TabbedMdiWindowEventArgs e);

    /// <summary>A control that shows one content control filling it.</summary>
    public class ToolWindowContainerControl : UserControl
    {
        private Control m_Content;

        public Control Content
        {
            get { return m_Content; }
            set
            {
                if (m_Content != null)
                    Controls.Remove(m_Content);
                m_Content = value;
                if (m_Content != null)
                {
                    m_Content.Dock = DockStyle.Fill;
                    Controls.Add(m_Content);
                }
            }
        }
    }

    public class ToolWindowCollection : List<ToolWindow>
    {
        /// <summary>The position of the window with a key; -1 when there is none.</summary>
        public int IndexOf(string key)
        {
            return FindIndex(window => window.Key == key);
        }
    }

    /// <summary>A window holding one control, shown as a document tab or docked at an edge of the host.</summary>
    public class ToolWindow : Component
    {
        private readonly DockManager m_Manager;
        private ToolWindowState m_State = ToolWindowState.Docked;
        private DockOperationType m_Side = DockOperationType.BottomOuter;
        private bool m_AutoHidden;

        public ToolWindow(DockManager dockManager, string key, string text, int imageIndex, Control content)
        {
            m_Manager = dockManager;
            Key = key;
            ImageIndex = imageIndex;
            Page = new TabPage(text);
            if (content != null)
            {
                content.Dock = DockStyle.Fill;
                Page.Controls.Add(content);
            }
            dockManager.ToolWindows.Add(this);
            dockManager.Place(this);
        }

        public string Key { get; private set; }

        public int ImageIndex { get; private set; }

        public string Text
        {
            get { return Page.Text; }
            set { Page.Text = value; }
        }

        internal TabPage Page { get; private set; }

        internal DockOperationType Side { get { return m_Side; } }

        public ToolWindowState State
        {
            get { return m_State; }
            set
            {
                m_State = value;
                m_Manager.Place(this);
            }
        }

        public bool Visible { get { return Page.Parent != null && !m_AutoHidden; } }

        /// <summary>True when the window's tab is the one shown in its strip.</summary>
        public bool Active
        {
            get
            {
                TabControl strip = Page.Parent as TabControl;
                return strip != null && strip.SelectedTab == Page && !m_AutoHidden;
            }
        }

        /// <summary>Docks the window at an edge of the host.</summary>
        public void DockTo(DockManager dockManager, DockOperationType operation)
        {
            m_State = ToolWindowState.Docked;
            m_Side = operation == DockOperationType.AttachAsTab ? DockOperationType.BottomOuter : operation;
            m_Manager.Place(this);
        }

        /// <summary>Docks the window beside another one; AttachAsTab puts it in the same tab strip.</summary>
        public void DockTo(ToolWindow toolWindow, DockOperationType operation)
        {
            m_State = ToolWindowState.Docked;
            m_Side = operation == DockOperationType.AttachAsTab ? toolWindow.m_Side : operation;
            m_Manager.Place(this);
        }

        /// <summary>Folds the window's strip away until the window is activated.</summary>
        public void AutoHide()
        {
            m_AutoHidden = true;
            m_Manager.Place(this);
        }

        public void Activate()
        {
            m_AutoHidden = false;
            if (Page.Parent == null)
                m_Manager.Place(this);
            m_Manager.Show(this);
        }

        /// <summary>Activates the window, moving the focus to it when asked.</summary>
        public void Activate(bool focus)
        {
            Activate();
            if (focus)
                Page.Focus();
        }

        public void Close()
        {
            m_Manager.Remove(this);
        }

        internal bool AutoHidden { get { return m_AutoHidden; } }
    }

    public class DockManager : Component, ISupportInitialize
    {
        private readonly TabControl m_Documents = new TabControl();
        private readonly TabControl m_Bottom = new TabControl();
        private readonly TabControl m_Right = new TabControl();
        private readonly TabControl m_Left = new TabControl();
        private readonly TabControl m_Top = new TabControl();
        private ContainerControl m_Host;

        public DockManager(IContainer container)
        {
            if (container != null)
                container.Add(this);
            ToolWindows = new ToolWindowCollection();
            m_Documents.Dock = DockStyle.Fill;
            m_Bottom.Dock = DockStyle.Bottom;
            m_Bottom.Height = 200;
            m_Right.Dock = DockStyle.Right;
            m_Right.Width = 250;
            m_Left.Dock = DockStyle.Left;
            m_Left.Width = 250;
            m_Top.Dock = DockStyle.Top;
            m_Top.Height = 200;
            m_Documents.ShowToolTips = true;
            m_Documents.MouseMove += OnDocumentsMouseMove;
        }

        public event TabbedMdiWindowEventHandler WindowTabToolTipDisplaying;

        /// <summary>Raised when a saved layout has been applied; this stand-in applies none.</summary>
        public event EventHandler ToolWindowLayoutLoaded;

        public DocumentMdiStyle DocumentMdiStyle { get; set; }

        public int TabbedMdiMaximumTabExtent { get; set; }

        public DockRenderer DockRenderer { get; set; }

        public ToolWindowCollection ToolWindows { get; private set; }

        /// <summary>The control the windows are laid out in: the document tabs fill it, docked strips line its edges.</summary>
        public ContainerControl HostContainerControl
        {
            get { return m_Host; }
            set
            {
                m_Host = value;
                foreach (Control strip in new Control[] { m_Bottom, m_Right, m_Left, m_Top })
                {
                    strip.Visible = false;
                    m_Host.Controls.Add(strip);
                }
                m_Host.Controls.Add(m_Documents);
                m_Documents.BringToFront();
            }
        }

        /// <summary>The layout of the windows: each window's key, text, state and side.</summary>
        public XmlDocument ToolWindowLayoutData
        {
            get
            {
                XmlDocument layout = new XmlDocument();
                XmlElement root = layout.CreateElement("ToolWindowLayout");
                layout.AppendChild(root);
                foreach (ToolWindow window in ToolWindows)
                {
                    XmlElement element = layout.CreateElement("ToolWindow");
                    element.SetAttribute("Key", window.Key);
                    element.SetAttribute("Text", window.Text);
                    element.SetAttribute("State", window.State.ToString());
                    element.SetAttribute("Side", window.Side.ToString());
                    element.SetAttribute("Visible", window.Visible ? "true" : "false");
                    root.AppendChild(element);
                }
                return layout;
            }
        }

        public void BeginInit() { }

        public void EndInit() { }

        internal void Place(ToolWindow window)
        {
            TabControl strip = StripFor(window);
            if (window.Page.Parent != strip)
            {
                if (window.Page.Parent != null)
                    ((TabControl)window.Page.Parent).TabPages.Remove(window.Page);
                strip.TabPages.Add(window.Page);
            }
            UpdateStrips();
        }

        internal void Show(ToolWindow window)
        {
            TabControl strip = window.Page.Parent as TabControl;
            if (strip != null)
                strip.SelectedTab = window.Page;
            UpdateStrips();
            window.Page.Focus();
        }

        internal void Remove(ToolWindow window)
        {
            TabControl strip = window.Page.Parent as TabControl;
            if (strip != null)
                strip.TabPages.Remove(window.Page);
            UpdateStrips();
        }

        private TabControl StripFor(ToolWindow window)
        {
            if (window.State == ToolWindowState.TabbedDocument || window.State == ToolWindowState.Floating)
                return m_Documents;
            switch (window.Side)
            {
                case DockOperationType.RightOuter: return m_Right;
                case DockOperationType.LeftOuter: return m_Left;
                case DockOperationType.TopOuter: return m_Top;
                default: return m_Bottom;
            }
        }

        /// <summary>A docked strip shows while it holds a window that is not folded away.</summary>
        private void UpdateStrips()
        {
            foreach (TabControl strip in new[] { m_Bottom, m_Right, m_Left, m_Top })
            {
                bool shown = false;
                foreach (ToolWindow window in ToolWindows)
                {
                    if (window.Page.Parent == strip && !window.AutoHidden)
                        shown = true;
                }
                strip.Visible = shown;
            }
        }

        private void OnDocumentsMouseMove(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < m_Documents.TabCount; i++)
            {
                if (!m_Documents.GetTabRect(i).Contains(e.Location))
                    continue;
                TabPage page = m_Documents.TabPages[i];
                ToolWindow window = ToolWindows.Find(w => w.Page == page);
                if (window != null && WindowTabToolTipDisplaying != null)
                    WindowTabToolTipDisplaying(this, new TabbedMdiWindowEventArgs(new TabbedMdiWindow(window)));
                return;
            }
        }
    }
}
