/*
 * Hosts a set of source-control location editors as pages of a tab control, one page per editor,
 * and keeps a map from each editor to its page index. A chooser's navigation event selects the
 * page for the chosen editor and raises the linkable-changed event. Linkable,
 * AllowedDevelopmentModel and TryGetChosenSrcCLocations all forward to the editor on the selected
 * page. AddControls must run before anyone subscribes to LinkableChangedEvent if subscribers are
 * to hear the editors themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
	internal sealed class SourceControlLocationControl : TabControl
	{
		private readonly Dictionary<ISrcLocationControl, int> m_Controls = new Dictionary<ISrcLocationControl, int>();

		public SourceControlLocationControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Handlers are attached to the editors present in m_Controls at that moment and to the
		/// internal event, so a handler added before AddControls only hears page switches.
		/// </summary>
		public event EventHandler LinkableChangedEvent
		{
			add
			{
				foreach (var subControl in m_Controls.Keys)
					subControl.LinkableChangedEvent += value;

				InternalLinkableChangedEvent += value;
			}
			remove
			{
				foreach (var subControl in m_Controls.Keys)
					subControl.LinkableChangedEvent -= value;

				InternalLinkableChangedEvent -= value;
			}
		}

		public bool Linkable
		{
			get { return VisibleControl.Linkable; }
		}

		private event EventHandler InternalLinkableChangedEvent;

		/// <summary>
		/// Reads the first child of the selected page, which AddControls sets to the editor; with
		/// no pages SelectedTab is null and this throws.
		/// </summary>
		private ISrcLocationControl VisibleControl
		{
			get { return (ISrcLocationControl)SelectedTab.Controls[0]; }
		}

		public AllowedDevelopmentModel AllowedDevelopmentModel
		{
			get
			{
				return VisibleControl.AllowedDevelopmentModel;
			}
		}

		public void AddControls(ISrcLocationControl[] controls)
		{
			for (var i = 0; i < controls.Length; i++)
			{
				var control = controls[i].AsUserControl;
				control.Dock = DockStyle.Fill;

				var page = new TabPage(i.ToString()) { BackColor = Color.White };
				page.Controls.Add(control);
				TabPages.Add(page);

				// Dictionary.Add throws if the same editor is passed twice; the stored value is
				// the page index that OnChooserNavigationChanged later selects.
				m_Controls.Add((ISrcLocationControl)control, i);
			}

			SelectedIndex = 0;
		}

		public void OnChooserNavigationChanged(object sender, ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI.SrcLocationControlChangedEvent e)
		{
			// An editor that was never passed to AddControls throws KeyNotFoundException here.
			var index = m_Controls[e.ChosenControl];
			SelectedIndex = index;

			var linkableChangedEvent = InternalLinkableChangedEvent;
			if (linkableChangedEvent == null)
				return;

			linkableChangedEvent(null, new EventArgs());
		}

		public bool TryGetChosenSrcCLocations(out ISrcCLocations locations)
		{
			return VisibleControl.TryGetChosenSrcCLocations(out locations);
		}

		protected override void WndProc(ref Message m)
		{
			// Outside the designer the adjust message reports success without calling the base, so
			// no tab strip area is reserved; the rectangle is widened below only in design mode.
			if (m.Msg == 4904 /*TCM_ADJUSTRECT*/ && !DesignMode)
			{
				m.Result = new IntPtr(1);
				return;
			}

			if (m.Msg == 4904 /*TCM_ADJUSTRECT*/)
			{
				var rc = (RECT)m.GetLParam(typeof (RECT));
				rc.Left = Left - Margin.Left - 1;
				rc.Right = Right + Margin.Right + 1;
				rc.Top = Top - Margin.Top - 2;
				rc.Bottom = Bottom + Margin.Bottom + 1;

				System.Runtime.InteropServices.Marshal.StructureToPtr(rc, m.LParam, true);
			}
			base.WndProc(ref m);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			Font = new Font("Segoe UI", 9F);
			ResumeLayout(false);
		}

		private struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}
	}
}
