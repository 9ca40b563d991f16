/*
 * Shows one task as a row: a status icon, the task name, and a smaller line of current
 * information. UpdateControl compares the task name and the given state with the values it cached
 * last time, and restyles and repaints only what changed. The five icons are loaded once from
 * embedded resources and shared by all instances. The regular and bold fonts are derived from the
 * control's Font and rebuilt when system colours change. Task must be set before UpdateControl,
 * which reads Task.TaskName.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.Controls.Utils;
using Point=System.Drawing.Point;
using Rectangle=System.Drawing.Rectangle;

namespace ZalriLio.Shared.Controls
{
    public class TaskItemControl : UserControl
    {
        #region Private Fields
        /// <summary>
        /// This starts at the enum's default value, so a first UpdateControl with that same value
        /// leaves the icon and label as the designer left them.
        /// </summary>
        private PROGRESS_TASK_ITEM
            m_previousState;

        /// <summary>
        /// This starts as null, so the first UpdateControl sets the label text for any non-null
        /// task name.
        /// </summary>
        private string
            m_previousText;

        private Font
            m_BoldFont;

        private Font
            m_NormalFont;

        private ProgressTask
            m_RelatedTask;
        #endregion

        /// <summary>
        /// Each instance has its own tooltip for the information line; Dispose releases it.
        /// </summary>
        private readonly ToolTip
            toolTip =
                new ToolTip();

        #region Constructors

        internal TaskItemControl()
        {
            InitializeComponent();

            WorkOutFonts();

            pictureBox1.SizeMode =
                PictureBoxSizeMode.StretchImage;
        }
        #endregion

        #region Images
        /// <summary>
        /// The member order gives the array index in s_Bitmaps; GetImage casts the member to int to
        /// read it.
        /// </summary>
        private enum ImageConstants
        {
            Abort,
            Cancel,
            Dot,
            OK,
            RUNNING
        }

        #region Static Fields

        /// <summary>
        /// There is one slot per ImageConstants member, filled by the static constructor.
        /// </summary>
        private static readonly Bitmap[]
            s_Bitmaps;
        #endregion

        #region Static Methods

        private static Image GetImage(ImageConstants index)
        {
            return s_Bitmaps[(int) index];
        }
        #endregion

        #region Instance Methods

        /// <summary>
        /// If any resource name is not found, the null stream makes the Bitmap constructor throw,
        /// and the type becomes unusable with a TypeInitializationException.
        /// </summary>
        static TaskItemControl()
        {
            s_Bitmaps =
                new Bitmap[5];

            LoadUpImage(ImageConstants.Abort, "ZalriLio.Shared.Controls.ProgressDialog.abort16.png");
            LoadUpImage(ImageConstants.Cancel, "ZalriLio.Shared.Controls.ProgressDialog.cancel.png");
            LoadUpImage(ImageConstants.Dot, "ZalriLio.Shared.Controls.ProgressDialog.dot.png");
            LoadUpImage(ImageConstants.OK, "ZalriLio.Shared.Controls.ProgressDialog.ok.png");
            LoadUpImage(ImageConstants.RUNNING, "ZalriLio.Shared.Controls.ProgressDialog.running.gif");
        }

        private static void LoadUpImage(ImageConstants index, string name)
        {
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            s_Bitmaps[(int) index] = new Bitmap(stream);
        }
        #endregion
        #endregion

        #region Properties

        internal ProgressTask Task
        {
            get => m_RelatedTask;
            set => m_RelatedTask = value;
        }
        #endregion

        #region Instance Methods

        /// <summary>
        /// label1 is switched to the new font only when it was using one of the old pair (compared
        /// by reference), so it keeps its bold or regular style and never points at a disposed
        /// font. Any other font on label1 is left alone.
        /// </summary>
        private void WorkOutFonts()
        {
            var base_font = Font;
            var old_normal = m_NormalFont;
            var old_bold = m_BoldFont;

            // Built from the control's Font, which the designer sets to Tahoma 8.25. New fonts are
            // made here on every system colour change, and the old ones are disposed once replaced.
            m_NormalFont = new Font(base_font.FontFamily,
                base_font.Size,
                FontStyle.Regular);

            m_BoldFont = new Font(base_font.FontFamily,
                base_font.Size,
                FontStyle.Bold);

            if (old_normal != null && ReferenceEquals(label1.Font, old_normal))
                label1.Font = m_NormalFont;
            else if (old_bold != null && ReferenceEquals(label1.Font, old_bold))
                label1.Font = m_BoldFont;

            old_normal?.Dispose();
            old_bold?.Dispose();
        }

        /// <summary>
        /// Both checks set dirty, so a name change alone, or a state change alone, is enough to
        /// invalidate once at the end.
        /// </summary>
        internal void UpdateControl(PROGRESS_TASK_ITEM state)
        {
            var dirty = false;

            if (m_previousText != Task.TaskName)
            {
                label1.Text = $"    {Task.TaskName}";
                m_previousText = Task.TaskName;
                dirty = true;
            }

            if (m_previousState != state)
            {
                m_previousState = state;

                switch (m_previousState)
                {
                    case PROGRESS_TASK_ITEM.IDLE:
                        label1.Font = m_NormalFont;
                        label1.ForeColor = SystemColors.GrayText;
                        pictureBox1.Image = GetImage(ImageConstants.Dot);
                        break;
                    case PROGRESS_TASK_ITEM.EXECUTING:
                        label1.Font = m_BoldFont;
                        label1.ForeColor = SystemColors.ControlText;
                        pictureBox1.Image = GetImage(ImageConstants.RUNNING);
                        break;
                    case PROGRESS_TASK_ITEM.ABORTED:
                        label1.Font = m_BoldFont;
                        // Only the aborted state also recolours the information line.
                        label2.ForeColor = label1.ForeColor = SystemColors.ControlText;
                        pictureBox1.Image = GetImage(ImageConstants.Abort);
                        break;
                    case PROGRESS_TASK_ITEM.CANCELLED:
                        label1.Font = m_NormalFont;
                        label1.ForeColor = SystemColors.ControlText;
                        pictureBox1.Image = GetImage(ImageConstants.Cancel);
                        break;
                    case PROGRESS_TASK_ITEM.FINISHED:
                        // A finished task clears the information line and its tooltip.
                        SetCurrentTaskInformation("");
                        label1.Font = m_NormalFont;
                        label1.ForeColor = SystemColors.ControlText;
                        pictureBox1.Image = GetImage(ImageConstants.OK);
                        break;
                }

                // A state value with no case above still counts as a change; it updates the cache
                // but not the styling.
                dirty = true;
            }

            if (dirty)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// The label shows only the first line after four spaces, while the tooltip carries the
        /// full text.
        /// </summary>
        internal void SetCurrentTaskInformation(string information)
        {
            label2.Text = "    " + StringUtils.TakeFirstLine(information);
            toolTip.SetToolTip(label2, information);
        }

        protected override void OnSystemColorsChanged(System.EventArgs e)
        {
            base.OnSystemColorsChanged(e);

            // New fonts are made after the base class has handled the change.
            WorkOutFonts();
        }
        #endregion

        #region Designer

        private Label label1;
        private PictureBox pictureBox1;
        private Label label2;
        #endregion

        /// <summary>
        /// The fonts and tooltip belong to this instance, so they are released here along with the
        /// reference to the task.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
				m_RelatedTask = null;
				toolTip.RemoveAll();
				toolTip.Dispose();
				m_NormalFont?.Dispose();
				m_BoldFont?.Dispose();
            }

            base.Dispose(disposing);
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
        {
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(16, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(328, 21);
			this.label1.TabIndex = 0;
			this.label1.Text = "Ryzjklabel1";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(16, 16);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// label2
			// 
			this.label2.AutoEllipsis = true;
			this.label2.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(25, 14);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(319, 17);
			this.label2.TabIndex = 2;
			// 
			// TaskItemControl
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "TaskItemControl";
			this.Size = new System.Drawing.Size(352, 32);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
