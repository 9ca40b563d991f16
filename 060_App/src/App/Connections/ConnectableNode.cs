using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Util;
using App.Core;

namespace App.Connections
{
	internal abstract class ConnectableNode : IResultHandler
	{
		public enum ConnectStatus
		{
			Idle,
			Connecting,
			Connected,
			Failed
		}

		/// <summary>
		/// Process-wide flag (0 or 1) shared by all nodes, so only one connect can run at a time
		/// across every node.
		/// </summary>
		private static int connectInProgress;

		public TreeListNode treeNode;

		public string name;

		[DoNotCapture]
		public string password = string.Empty;

		[DoNotCapture]
		public string userName = string.Empty;

		public bool useWindowsAuth = true;

		public string lastError = string.Empty;

		public ConnectStatus status;

		private Exception lastConnectException;

		private EventHandler beginBusy;

		private EventHandler endBusy;

		public Exception LastConnectException
		{
			get
			{
				return lastConnectException;
			}
			set
			{
				lastConnectException = value;
			}
		}

		public event EventHandler BeginBusy
		{
			add
			{
				EventHandler eventHandler = beginBusy;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler updated = (EventHandler)Delegate.Combine(previous, value);
					eventHandler = Interlocked.CompareExchange(ref beginBusy, updated, previous);
				}
				while (eventHandler != previous);
			}
			remove
			{
				EventHandler eventHandler = beginBusy;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler updated = (EventHandler)Delegate.Remove(previous, value);
					eventHandler = Interlocked.CompareExchange(ref beginBusy, updated, previous);
				}
				while (eventHandler != previous);
			}
		}

		public event EventHandler EndBusy
		{
			add
			{
				EventHandler eventHandler = endBusy;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler updated = (EventHandler)Delegate.Combine(previous, value);
					eventHandler = Interlocked.CompareExchange(ref endBusy, updated, previous);
				}
				while (eventHandler != previous);
			}
			remove
			{
				EventHandler eventHandler = endBusy;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler updated = (EventHandler)Delegate.Remove(previous, value);
					eventHandler = Interlocked.CompareExchange(ref endBusy, updated, previous);
				}
				while (eventHandler != previous);
			}
		}

		protected abstract bool ConnectCore();

		public bool Connect(Control control)
		{
			// A second concurrent attempt throws instead of waiting. The finally clears the flag
			// even when Run throws.
			if (Interlocked.CompareExchange(ref connectInProgress, 1, 0) == 1)
			{
				throw new ConcurrentConnectException("LoginInfo.Connect");
			}
			try
			{
				using ActionRunner runner = new ActionRunner();
				EventHandler eventHandler = beginBusy;
				if (eventHandler != null)
				{
					eventHandler(this, EventArgs.Empty);
				}
				// If RunWithArgument throws, EndBusy is not raised, so BeginBusy handlers may not be paired.
				bool result = (bool)runner.RunWithArgument(this, control);
				EventHandler previous = endBusy;
				if (previous != null)
				{
					previous(this, EventArgs.Empty);
				}
				return result;
			}
			finally
			{
				Interlocked.Exchange(ref connectInProgress, 0);
			}
		}

		protected void InvalidateLater()
		{
			// Posts the repaint to the tree's UI thread, because ConnectCore can run off it.
			treeNode.TreeList.BeginInvoke(new MethodInvoker(RefreshNode));
		}

		private void RefreshNode()
		{
			treeNode.TreeList.InvalidateNode(treeNode);
			treeNode.TreeList.Update();
		}

		public object RunConnect(object state)
		{
			return ConnectCore();
		}

		public void PositionControl(object state)
		{
			Control control = (Control)state;
			int num = treeNode.TreeList.RowHeight;
			RowInfo rowInfo = null;
			Rectangle bounds = new Rectangle(0, 0, 1, 1);
			try
			{
				// Row info can be missing or unreadable while the tree is laying out. Then the
				// control is left where it was.
				rowInfo = treeNode.TreeList.ViewInfo.RowsInfo[treeNode];
				if (rowInfo != null)
				{
					bounds = rowInfo.Bounds;
				}
			}
			catch (Exception)
			{
				return;
			}
			// A non-positive RowHeight means the tree uses automatic heights, so the drawn row's
			// height is used instead.
			if (num <= 0)
			{
				num = bounds.Height;
			}
			// Places a square control at the right edge of the first column. For example, width
			// 200 and height 18 put it at x+182, 16 pixels square after the 2-pixel inset.
			bounds.Offset(treeNode.TreeList.Columns[0].VisibleWidth - num, 0);
			num -= 2;
			control.Width = num;
			control.Height = num;
			control.Left = bounds.Left;
			control.Top = bounds.Top;
		}

		public void ShowControl(object state)
		{
			Control control = (Control)state;
			control.BringToFront();
			control.Visible = true;
		}

		public void HideControl(object state)
		{
			((Control)state).Visible = false;
		}

		public void RefreshControl(object state)
		{
			Control control = (Control)state;
			control.Invalidate();
			control.Update();
		}
	}
}
