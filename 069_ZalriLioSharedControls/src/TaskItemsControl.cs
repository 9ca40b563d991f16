/*
 * A user control that shows one stacked row per progress task. Initialize must run first, because
 * it builds the row array that UpdateTask and SetAdditionalTaskInformation index by task position.
 * The two height properties let a host size the control to fit its rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.Shared.Controls {
    public class TaskItemsControl : System.Windows.Forms.UserControl {
        private TaskItemControl[] m_uiTasks;

		internal TaskItemsControl() {
			InitializeComponent();
		}

        /// <summary>
        /// taskId is the array index given by the task's position in the array passed to
        /// Initialize.
        /// </summary>
        internal void UpdateTask(int taskId, PROGRESS_TASK_ITEM state) {
            m_uiTasks[taskId].UpdateControl(state);
        }

		internal void Initialize(ProgressTask[] m_Tasks) {
			m_uiTasks = new TaskItemControl[m_Tasks.Length];

			this.SuspendLayout();
			// Top-docked controls added later sit above earlier ones, so adding the last task
			// first leaves task 0 at the top.
			for (int i = m_Tasks.Length - 1; i >= 0; i--) {
				m_uiTasks[i] = new TaskItemControl();
				m_uiTasks[i].Dock = System.Windows.Forms.DockStyle.Top;
				m_uiTasks[i].Task = m_Tasks[i];
                m_uiTasks[i].UpdateControl(PROGRESS_TASK_ITEM.PROGRESS_TASK_NOT_STARTED);
				this.Controls.Add(m_uiTasks[i]);
			}
			this.ResumeLayout();
		}

        /// <summary>
        /// Takes the lowest child edge; with top-docked rows this is the last row's bottom, and 0
        /// when there are no rows.
        /// </summary>
        public int PreferredHeight {
            get {
                int height = 0;
                foreach (Control tic in Controls) {
                    if(height < tic.Bottom)
                        height = tic.Bottom;
                }
                return height;
            }
        }

        /// <summary>
        /// Needs Initialize first, since m_uiTasks stays null until then.
        /// </summary>
        public int InternalItemHeight {
            get {
                int height = 0;
                foreach (TaskItemControl tic in m_uiTasks)
                    height += tic.Size.Height;
                return height;
            }
        }

        #region Dispose
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
                // Covers disposal before Initialize ever built the rows.
                if (m_uiTasks != null) {
                    foreach (TaskItemControl tic in m_uiTasks) {
                        tic.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "TaskItemsControl";
            this.Size = new System.Drawing.Size(424, 232);
		}
        #endregion

        internal void SetAdditionalTaskInformation(int taskId, string currentTaskInformation)
        {
            m_uiTasks[taskId].SetCurrentTaskInformation(currentTaskInformation);
        }
    }
}
