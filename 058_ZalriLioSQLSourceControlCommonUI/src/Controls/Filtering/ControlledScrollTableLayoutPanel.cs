using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering
{
    //Allows the scroll bar styles to be removed. It also includes a hack
    //to force layout on the control as it was suffering with the autoscroll on initial creation showing
    //before it should.
    internal class ControlledScrollTableLayoutPanel : TableLayoutPanel
    {
        internal const int WM_STYLECHANGING = 0x007C;
        internal const int GWL_STYLE = -16;
        internal const int WS_HSCROLL = 0x00100000; //horizontal scroll bar
        internal const int WS_VSCROLL = 0x00200000; //vertical scroll bar
        private bool _noHorizontal;
        private bool _noVertical;

        [Serializable]
        //might not need to serileise this but do just in case.
        public struct STYLESTRUCT
        {
            internal int styleOld;
            internal int styleNew;
        }

        internal bool RemoveHorizontalScrolling
        {
            get { return _noHorizontal; }
            set { _noHorizontal = value; }
        }

        internal bool RemoveVerticalScrolling
        {
            get { return _noVertical; }
            set { _noVertical = value; }
        }

        /// <summary>
        /// Sets AutoScroll only when content height exceeds the visible height, so scroll bars do
        /// not appear before the first real layout.
        /// </summary>
        internal void ForceLayout()
        {
            var totalHeight = 0;
            var rowHeights = GetRowHeights();

            //This statement stops the autoscroll setting from being processed from within the setter method
            //(which must cause an OnLayout).  This was required because the layout didn't seem to be done till
            //after the first paint had actually occured hence when the Autoscroll was switched on, we could get
            //a grey panel painting.
            for (var i = 0; i < rowHeights.Length - 1; i++)
                totalHeight += rowHeights[i];

            OnLayout(new LayoutEventArgs(this, "AutoScroll"));

            // Only assigns on change, since each AutoScroll set triggers another layout.
            if (AutoScroll != totalHeight > Bounds.Height)
                AutoScroll = totalHeight > Bounds.Height;
        }

        /// <summary>
        /// Strips the requested scroll bar style bits before Windows applies a style change, so the
        /// bars never appear.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_STYLECHANGING)
                if (m.WParam.ToInt32() == GWL_STYLE)
                {
                    var ss = (STYLESTRUCT)Marshal.PtrToStructure(m.LParam, typeof (STYLESTRUCT));
                    var setstyle = false;
                    if (RemoveHorizontalScrolling && ((ss.styleNew & WS_HSCROLL) > 0))
                    {
                        ss.styleNew &= ~WS_HSCROLL;
                        setstyle = true;
                    }
                    if (RemoveVerticalScrolling && ((ss.styleNew & WS_VSCROLL) > 0))
                    {
                        ss.styleNew &= ~WS_VSCROLL;
                        setstyle = true;
                    }
                    if (setstyle)
                    {
                        // Writes the edited style back into the message buffer that Windows reads
                        // after this returns.
                        Marshal.StructureToPtr(ss, m.LParam, true);
                        m.Result = IntPtr.Zero;
                        // Lays out again because the client area no longer matches what the scroll
                        // bars would have taken.
                        OnLayout(new LayoutEventArgs(this, String.Empty));
                        return;
                    }
                }
            base.WndProc(ref m);
        }
    }
}
