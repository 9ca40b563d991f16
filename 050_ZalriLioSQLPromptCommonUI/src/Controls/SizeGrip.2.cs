using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    public partial class SizeGrip : UserControl
    {
        /// <summary>
        /// The default is BottomRight. The picture box image and cursor change only through the
        /// SizeGripPosition setter.
        /// </summary>
        private SizeGripPosition _sizeGripPosition = SizeGripPosition.BottomRight;

        /// <summary>
        /// True only between MouseDown and MouseUp on the picture box, so pointer moves without a
        /// press are ignored.
        /// </summary>
        private bool _doResize;
        /// <summary>
        /// Parent form edges captured at MouseDown. The edges opposite the dragged corner are
        /// measured from these values for the whole drag, so that corner stays put.
        /// </summary>
        private int _parentFormTop;
        private int _parentFormLeft;
        private int _parentFormBottom;
        private int _parentFormRight;
        /// <summary>
        /// Gap from the pointer to the dragged corner at press time, so the corner keeps that gap
        /// instead of jumping to the pointer. For example, Right 800 and pointer X 795 give offset
        /// 5, and moving the pointer to 900 puts the corner at 905.
        /// </summary>
        private Point _mouseOffset;
        private Size _minimumFormSize;

        /// <summary>
        /// Size.Empty marks that no size is waiting to be applied.
        /// </summary>
        private Size _pendingSize = Size.Empty;

        public Size MinimumFormSize
        {
            get { return _minimumFormSize; }
            set { _minimumFormSize = value; }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Always 16x16 scaled through ScaleForDpi, whatever size is proposed.
            return new Size(16, 16).ScaleForDpi();
        }

        public SizeGrip()
        {
            InitializeComponent();
        }

        public SizeGripPosition SizeGripPosition
        {
            get { return _sizeGripPosition; }
            set
            {
                _sizeGripPosition = value;
                // TopLeft and BottomRight lie on one diagonal and share SizeNWSE; the other two
                // corners share SizeNESW.
                switch (_sizeGripPosition)
                {
                    case SizeGripPosition.TopLeft:
                        _pictureBox.Image = ImageUtils.GetImage("SizeGripTopLeft");
                        _pictureBox.Cursor = Cursors.SizeNWSE;
                        break;
                    case SizeGripPosition.TopRight:
                        _pictureBox.Image = ImageUtils.GetImage("SizeGripTopRight");
                        _pictureBox.Cursor = Cursors.SizeNESW;
                        break;
                    case SizeGripPosition.BottomRight:
                        _pictureBox.Image = ImageUtils.GetImage("SizeGripBottomRight");
                        _pictureBox.Cursor = Cursors.SizeNWSE;
                        break;
                    case SizeGripPosition.BottomLeft:
                        _pictureBox.Image = ImageUtils.GetImage("SizeGripBottomLeft");
                        _pictureBox.Cursor = Cursors.SizeNESW;
                        break;
                }
            }
        }

        private void _pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            _doResize = true;
            _parentFormTop = ParentForm.Top;
            _parentFormLeft = ParentForm.Left;
            _parentFormBottom = ParentForm.Bottom;
            _parentFormRight = ParentForm.Right;
            Point p = _pictureBox.PointToScreen(e.Location);
            switch (_sizeGripPosition)
            {
                case SizeGripPosition.TopLeft:
                    _mouseOffset = new Point(_parentFormLeft - p.X, _parentFormTop - p.Y);
                    break;
                case SizeGripPosition.TopRight:
                    _mouseOffset = new Point(_parentFormRight - p.X, _parentFormTop - p.Y);
                    break;
                case SizeGripPosition.BottomRight:
                    _mouseOffset = new Point(_parentFormRight - p.X, _parentFormBottom - p.Y);
                    break;
                case SizeGripPosition.BottomLeft:
                    _mouseOffset = new Point(_parentFormLeft - p.X, _parentFormBottom - p.Y);
                    break;
            }
        }

        private void _pictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            _doResize = false;
        }

        private void _pictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (_doResize)
            {
                var p = _pictureBox.PointToScreen(new Point(e.X, e.Y));
                // From here p tracks the dragged corner rather than the pointer.
                p.Offset(_mouseOffset);
                int width = Width;
                int height = Height;
                switch (_sizeGripPosition)
                {
                    // Top and left edges move the form's position straight away, while the new
                    // size is applied later. Past the minimum the moved edge follows the corner;
                    // otherwise it is pinned the minimum distance from the bottom or right
                    // captured at press time.
                    case SizeGripPosition.TopLeft:
                        width = _parentFormRight - p.X;
                        height = _parentFormBottom - p.Y;
                        if (height > _minimumFormSize.Height)
                        {
                            ParentForm.Top = p.Y;
                        }
                        else
                        {
                            ParentForm.Top = _parentFormBottom - _minimumFormSize.Height;
                        }
                        if (width > _minimumFormSize.Width)
                        {
                            ParentForm.Left = p.X;
                        }
                        else
                        {
                            ParentForm.Left = _parentFormRight - _minimumFormSize.Width;
                        }
                        break;
                    case SizeGripPosition.TopRight:
                        width = p.X - _parentFormLeft;
                        height = _parentFormBottom - p.Y;
                        if (height > _minimumFormSize.Height)
                        {
                            ParentForm.Top = p.Y;
                        }
                        else
                        {
                            ParentForm.Top = _parentFormBottom - _minimumFormSize.Height;
                        }
                        break;
                    // Only the right and bottom edges move, so the position never changes here.
                    case SizeGripPosition.BottomRight:
                        width = p.X - _parentFormLeft;
                        height = p.Y - _parentFormTop;
                        break;
                    case SizeGripPosition.BottomLeft:
                        width = _parentFormRight - p.X;
                        height = p.Y - _parentFormTop;
                        if (width > _minimumFormSize.Width)
                        {
                            ParentForm.Left = p.X;
                        }
                        else
                        {
                            ParentForm.Left = _parentFormRight - _minimumFormSize.Width;
                        }
                        break;
                    default:
                        break;
                }

                // Clamp to the minimum. For example, a minimum width of 200 with a drag giving 150
                // yields 200.
                Size newSize = new Size();
                if (width > _minimumFormSize.Width)
                {
                    newSize.Width = width;
                }
                else
                {
                    newSize.Width = _minimumFormSize.Width;
                }
                if (height > _minimumFormSize.Height)
                {
                    newSize.Height = height;
                }
                else
                {
                    newSize.Height = _minimumFormSize.Height;
                }

                // Subscribe and start the timer only when nothing is pending, so repeated moves
                // before an update don't attach the Idle handler again.
                if (_pendingSize == Size.Empty)
                {
                    // This makes the updates wait until after a paint event, which
                    // means we don't get flickering if the user drags the sizegrip quickly.
                    System.Windows.Forms.Application.Idle += UpdateToNewSize;

                    // However, the update thread won't run unless there's some sort of event triggering it...
                    // and that doesn't always happen. In particular it doesn't get triggered when resizing multiple
                    // windows at the same time.
                    // So, start a timer - this gets stopped when the size is updated, meaning it won't trigger the idle
                    // multiple times
                    backupTimer.Start();
                }
                // The update thread won't update until idle, and the idleness occurs when the messages are waiting
                // that tell it to repaint the window. So we update our pending size, so that when it does run it just gets
                // the very latest values.
                _pendingSize = newSize;
            }
        }

        /// <summary>
        /// Actually update the size of the window. Called when there's nothing happening on the UI thread, so
        /// we won't get flickering when dragging the grip. Also triggered on an event by timer in case idle is
        /// not consistently triggered.
        /// </summary>
        private void UpdateToNewSize()
        {
            if (_pendingSize != Size.Empty)
            {
                // Cleared after applying so the next move re-arms Idle and the timer.
                ParentForm.Size = _pendingSize;
                _pendingSize = Size.Empty;
            }
            System.Windows.Forms.Application.Idle -= UpdateToNewSize;
            
            // Stop the timer here. Now we don't have to worry about the timer getting triggered multiple times if we
            // were dragging the mouse up and down (so Idle isn't going to be triggered until after the mouse has stopped
            // moving)
            backupTimer.Stop();
        }

        /// <summary>
        /// EventHandler-shaped overload so the method can be attached to Application.Idle.
        /// </summary>
        private void UpdateToNewSize(object sender, EventArgs e)
        {
            UpdateToNewSize();
        }

        private void backupTimer_Tick(object sender, EventArgs e)
        {
            // This shouldn't be anywhere near a tight loop so I'm not worried about the performance effect of calling it
            // every tick. The only time you'd get an actual impact is if you did nothing on the page and just it didn't ever
            // fire the Idle event (which you're not going to be doing since you're resizing, and any other event will make the
            // update here unnecessary).
            ErrorReporter.Do(() =>
            {
                // Whichever of the timer or Idle runs first applies the size and stops the other.
                UpdateToNewSize();
            });
        }
    }
}
