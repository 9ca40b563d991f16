/*
 * Assigns tab order across a control tree from each child's layout position and keeps it current.
 * SetTabOrder numbers the children of one control and recurses into each child. It also hooks the
 * control's ControlAdded event, so adding a control reruns the numbering for that parent and its
 * subtree. GetFormPoint converts a point local to a control into the coordinates of its topmost
 * ancestor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    public static class FormUtils
    {
        static FormUtils()
        {
            s_ControlAddedHandler = control_ControlAdded;
        }

        public static void SetTabOrder(Control control)
        {
            var tableLayoutPanel = control as TableLayoutPanel;
            var flowLayoutPanel = control as FlowLayoutPanel;
            var index = 0;
            foreach (Control child in control.Controls)
            {
                int tabIndex;
                if (tableLayoutPanel != null)
                {
                    var cellPosition = tableLayoutPanel.GetCellPosition(child);
                    // When the stored cell position has a negative part, the position the layout
                    // actually gave the child is used instead.
                    if (cellPosition.Row < 0 || cellPosition.Column < 0)
                        cellPosition = tableLayoutPanel.GetPositionFromControl(child);
                    // Cells are numbered row by row: with ColumnCount 3, row 1 column 2 gets 5. A
                    // child with no resolvable cell falls back to its collection index.
                    tabIndex = cellPosition.Row >= 0 && cellPosition.Column >= 0
                        ? cellPosition.Row * tableLayoutPanel.ColumnCount + cellPosition.Column
                        : index;
                }
                else if (flowLayoutPanel != null)
                {
                    if (flowLayoutPanel.FlowDirection == System.Windows.Forms.FlowDirection.LeftToRight || flowLayoutPanel.FlowDirection == System.Windows.Forms.FlowDirection.TopDown)
                        tabIndex = index;
                    else
                        tabIndex = control.Controls.Count - 1 - index;
                }
                else
                    tabIndex = index;
                child.TabIndex = tabIndex;
                SetTabOrder(child);
                index++;
            }
            // Removing before adding keeps a single subscription, even though SetTabOrder runs
            // again on the same control after every addition and recursion.
            control.ControlAdded -= s_ControlAddedHandler;
            control.ControlAdded += s_ControlAddedHandler;
        }

        private static void control_ControlAdded(object sender, ControlEventArgs e)
        {
            SetTabOrder((Control)sender);
        }

        public static Point GetFormPoint(Control control, Point controlPoint)
        {
            if (control == null) throw new ArgumentNullException("control");
            var point = controlPoint;
            // Adds the Location of the control and of each ancestor that has a parent, so the
            // topmost control's own Location is not added. Example: point (2,2) in a control at
            // (10,5) inside a panel at (20,30) on a form gives (32,37).
            for (var displayControl = control; displayControl.Parent != null; displayControl = displayControl.Parent)
            {
                point.Offset(displayControl.Location);
            }
            return point;
        }

        private static readonly ControlEventHandler s_ControlAddedHandler;
    }
}
