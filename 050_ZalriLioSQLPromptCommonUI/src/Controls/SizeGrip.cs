/*
 * A small user control that lets the user resize its parent form by dragging a corner image.
 * Setting SizeGripPosition picks the corner's image and diagonal cursor. Mouse-down records the
 * form's four edges and the offset from the pointer to the dragged corner. Each mouse-move while
 * dragging works out a new size, clamped to MinimumFormSize, moves the top or left edge when a top
 * or left corner is dragged, and stores the size in _pendingSize. The size itself is applied
 * later, on the next Application.Idle or the backup timer's tick, whichever comes first, and
 * mouse-up ends the drag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    public class SizeGrip : UserControl
    {
        /// <summary>
        /// Lower bound for the parent form's width and height during a drag; if it is never set it
        /// is 0 by 0, so only negative results are raised.
        /// </summary>
        public Size MinimumFormSize { get; set; }
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Asks for a 16 by 16 size scaled for DPI, whatever size is proposed.
            return DrawingUtils.ScaleForDpi(new Size(16, 16));
        }

        public SizeGripPosition SizeGripPosition
        {
            get => _sizeGripPosition;
            set
            {
                _sizeGripPosition = value;
                // The value is stored before the switch, so an unlisted value keeps the previous
                // image and cursor. Top-left and bottom-right use the NW-SE cursor, and the other
                // two corners use NE-SW.
                switch (_sizeGripPosition)
                {
                    case SizeGripPosition.TopLeft:
                        _pictureBox.Image = Images.SizeGripTopLeft;
                        _pictureBox.Cursor = Cursors.SizeNWSE;
                        break;
                    case SizeGripPosition.TopRight:
                        _pictureBox.Image = Images.SizeGripTopRight;
                        _pictureBox.Cursor = Cursors.SizeNESW;
                        break;
                    case SizeGripPosition.BottomRight:
                        _pictureBox.Image = Images.SizeGripBottomRight;
                        _pictureBox.Cursor = Cursors.SizeNWSE;
                        break;
                    case SizeGripPosition.BottomLeft:
                        _pictureBox.Image = Images.SizeGripBottomLeft;
                        _pictureBox.Cursor = Cursors.SizeNESW;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// BottomRight as the default matches the NW-SE cursor set in InitializeComponent.
        /// </summary>
        private SizeGripPosition _sizeGripPosition = SizeGripPosition.BottomRight;
        private bool _doResize;
        /// <summary>
        /// Size.Empty means that no resize is queued; mouse-move hooks the idle event and starts
        /// the timer only while it holds this value.
        /// </summary>
        private Size _pendingSize = Size.Empty;
        /// <summary>
        /// The form's edges at mouse-down; the edges away from the dragged corner stay fixed and
        /// are the anchors for width and height.
        /// </summary>
        private int _parentFormTop;
        private int _parentFormLeft;
        private int _parentFormBottom;
        private int _parentFormRight;
        /// <summary>
        /// The gap from the pointer to the form corner being dragged, so the corner keeps its
        /// distance from the pointer instead of jumping to it.
        /// </summary>
        private Point _mouseOffset;

        private IContainer components;
        private PictureBox _pictureBox;
        private Timer backupTimer;

        #region constructors

        public SizeGrip()
        {
            InitializeComponent();
        }

        #endregion

        private void _pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            _doResize = true;
            _parentFormTop = ParentForm.Top;
            _parentFormLeft = ParentForm.Left;
            _parentFormBottom = ParentForm.Bottom;
            _parentFormRight = ParentForm.Right;
            // Screen coordinates are used so the pointer can be compared with the form's Left,
            // Top, Right and Bottom.
            var screenPoint = _pictureBox.PointToScreen(e.Location);
            
            Point mouseOffset;
            switch (_sizeGripPosition)
            {
                case SizeGripPosition.TopLeft:
                    mouseOffset = new Point(_parentFormLeft - screenPoint.X, _parentFormTop - screenPoint.Y);
                    break;
                case SizeGripPosition.TopRight:
                    mouseOffset = new Point(_parentFormRight - screenPoint.X, _parentFormTop - screenPoint.Y);
                    break;
                case SizeGripPosition.BottomRight:
                    // Example: Right 800, Bottom 600 and a click at screen (795, 596) give offset
                    // (5, 4); a later pointer at (850, 650) then puts the corner at (855, 654).
                    mouseOffset = new Point(_parentFormRight - screenPoint.X, _parentFormBottom - screenPoint.Y);
                    break;
                case SizeGripPosition.BottomLeft:
                    mouseOffset = new Point(_parentFormLeft - screenPoint.X, _parentFormBottom - screenPoint.Y);
                    break;
                default:
                    mouseOffset = _mouseOffset;
                    break;
            }
            _mouseOffset = mouseOffset;
        }

        private void OnPictureBoxMouseUp(object sender, MouseEventArgs e)
        {
            _doResize = false;
        }

        private void OnPictureBoxMouseMove(object sender, MouseEventArgs e)
        {
            if (_doResize)
            {
                var mousePoint = _pictureBox.PointToScreen(new Point(e.X, e.Y));
                // Adding the offset turns the pointer position into the place where the dragged
                // corner should go.
                mousePoint.Offset(_mouseOffset);

                int width = Width;
                int height = Height;
                Size newFormSize;


                switch (_sizeGripPosition)
                {
                    case SizeGripPosition.TopLeft:
                        width = _parentFormRight - mousePoint.X;
                        height = _parentFormBottom - mousePoint.Y;
                        // Example: bottom 600, minimum height 200, corner Y 450 gives height 150,
                        // so Top becomes 400 rather than 450 and the bottom edge stays at 600 once
                        // the height is clamped to 200.
                        if (height > MinimumFormSize.Height)
                            ParentForm.Top = mousePoint.Y;
                        else
                            ParentForm.Top = _parentFormBottom - MinimumFormSize.Height;
                        // Top and Left are moved at once, but width and height are only applied
                        // later with the deferred size.
                        if (width > MinimumFormSize.Width)
                            ParentForm.Left = mousePoint.X;
                        else
                            ParentForm.Left = _parentFormRight - MinimumFormSize.Width;
                        break;
                    case SizeGripPosition.TopRight:
                        width = mousePoint.X - _parentFormLeft;
                        height = _parentFormBottom - mousePoint.Y;
                        if (height > MinimumFormSize.Height)
                            ParentForm.Top = mousePoint.Y;
                        else
                            ParentForm.Top = _parentFormBottom - MinimumFormSize.Height;
                        break;
                    case SizeGripPosition.BottomRight:
                        // Only the size changes for this corner; the top-left point of the form
                        // stays put.
                        width = mousePoint.X - _parentFormLeft;
                        height = mousePoint.Y - _parentFormTop;
                        break;
                    case SizeGripPosition.BottomLeft:
                        width = _parentFormRight - mousePoint.X;
                        height = mousePoint.Y - _parentFormTop;
                        if (width > MinimumFormSize.Width)
                            ParentForm.Left = mousePoint.X;
                        else
                            ParentForm.Left = _parentFormRight - MinimumFormSize.Width;
                        break;
                }
                newFormSize = new Size
                {
                    Width = width > MinimumFormSize.Width ? width : MinimumFormSize.Width,
                    Height = height > MinimumFormSize.Height ? height : MinimumFormSize.Height,
                };
                // Sizing seems to be slower when a window has sub-controls
                // (It seems to be slowest when the window includes the ScintillaEditor control)
                // To get round this problem, we'll record the size we want (which is quick)
                // then defer the actual change until later.
                if (_pendingSize == Size.Empty) // Action is not defferred yet -- are we already waiting to do it.
                {
                    Application.Idle += UpdateToNewSize; // Change on next idle event.
                    backupTimer.Start();                     // Just in case that idle event doesn't come...
                }
                // Later moves overwrite this value before idle, so a burst of moves ends in a
                // single resize with the latest size.
                _pendingSize = newFormSize; // Record new size in a safe location.
            }
        }

        private void UpdateToNewSize() // Do the deferred sizing.
        {
            // Clearing _pendingSize after applying it lets the next mouse-move arm the idle
            // handler and timer again.
            if (_pendingSize != Size.Empty)
            {
                ParentForm.Size = _pendingSize;
                _pendingSize = Size.Empty;
            }
            Application.Idle -= UpdateToNewSize; // Remember to remove this handler (once only).
            backupTimer.Stop();                     // Backup timer may or may not have been started.
        }

        private void UpdateToNewSize(object sender, EventArgs e) // Sometimes Idle doesn't happen during continuous mousemove.
        {                                                        // So then the backup timer does the resize instead.
            UpdateToNewSize();
        }

        private void OnBackupTimerTick(object sender, EventArgs e)
        {
            // The timer runs the same resize through ErrorReporterWithUI.Do, while the Idle path
            // calls it directly.
            ErrorReporterWithUI.Do(UpdateToNewSize);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // The backup timer is created with this container, so disposing it also disposes
                // the timer.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. It hooks the three mouse handlers to the picture box, which fills the
        /// control, and gives the backup timer a 20 ms interval.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(SizeGrip));
            _pictureBox = new PictureBox();
            backupTimer = new Timer(components);
            ((ISupportInitialize) _pictureBox).BeginInit();
            SuspendLayout();
            // 
            // _pictureBox
            // 
            _pictureBox.BackgroundImageLayout = ImageLayout.Center;
            _pictureBox.Cursor = Cursors.SizeNWSE;
            _pictureBox.Dock = DockStyle.Fill;
            _pictureBox.Image = (Image) resources.GetObject("_pictureBox.Image");
            _pictureBox.Location = new Point(0, 0);
            _pictureBox.Name = "_pictureBox";
            _pictureBox.Size = new Size(16, 16);
            _pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            _pictureBox.TabIndex = 0;
            _pictureBox.TabStop = false;
            _pictureBox.MouseMove += OnPictureBoxMouseMove;
            _pictureBox.MouseDown += _pictureBox_MouseDown;
            _pictureBox.MouseUp += OnPictureBoxMouseUp;
            // 
            // backupTimer
            // 
            backupTimer.Interval = 20;
            backupTimer.Tick += OnBackupTimerTick;
            // 
            // SizeGrip
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(_pictureBox);
            Name = "SizeGrip";
            Size = new Size(16, 16);
            ((ISupportInitialize) _pictureBox).EndInit();
            ResumeLayout(false);
        }
    }
}
