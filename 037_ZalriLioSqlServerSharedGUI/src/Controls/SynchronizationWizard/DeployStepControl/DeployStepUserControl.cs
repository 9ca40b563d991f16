/*
 * Draws a vertical chain of circular step nodes for a wizard, joined by short connector lines, on
 * a picture box that fills the control. Steps up to the current index use the selected style and
 * later ones use a uniform grey style. The caller passes the step list through SetStepsList, which
 * repaints at once, and sets the current step through SetStepIndex, which only stores it, so the
 * change appears on the next paint. NodeInfo and the NodeStyle classes are immutable holders for
 * node text and colours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.DeployStepControl
{
    public partial class DeployStepUserControl : UserControl
    {
        private const int c_NodeDiameter = 40;
        private readonly int ConnectorLength = 25;
        private readonly NodeStyle m_DeselectedNodeStyle;
        private readonly NodeStyle m_SelectedStyle;

        public DeployStepUserControl()
        {
            // Clearing Selectable keeps the control from taking focus.
            SetStyle(ControlStyles.Selectable, false);

            InitializeComponent();

            // Top-left of the first node. Only the node diameter is scaled for DPI; this offset
            // and the connector length stay in raw pixels.
            DeployStepLocation = new Point(20, 20);
            StepSurface.BackColor = SystemColors.Window;

            // In high contrast mode, system colours replace the fixed palette for the selected
            // style.
            if (SystemInformation.HighContrast)
            {
                m_SelectedStyle = new SelectedNodeStyle(SystemColors.WindowFrame, SystemColors.WindowFrame, SystemColors.Window, SystemColors.WindowText);
            }
            else
            {
                m_SelectedStyle = new SelectedNodeStyle(HoneycombColors.Blue4, HoneycombColors.Blue4, HoneycombColors.White, HoneycombColors.Black);
            }
            // All four colours are the same grey, so a deselected node's fill, edge, text and
            // label are drawn in one colour.
            m_DeselectedNodeStyle = new DeSelectedNodeStyle(HoneycombColors.Gray4, HoneycombColors.Gray4, HoneycombColors.Gray4, HoneycombColors.Gray4);

            // Create dummy step list for designer
            StepNodeInfo = new List<IStepNodeInfo>
            {
                new NodeInfo("1", "Default node for designer")
            };
        }

        /// <summary>
        /// Routes to the picture box because it covers the whole control and would hide the
        /// control's own background.
        /// </summary>
        public Color BackColor
        {
            get { return StepSurface.BackColor; }
            set { StepSurface.BackColor = value; }
        }

        /// <summary>
        /// Zero-based. Every step at or below this index is drawn selected; the default of 0
        /// selects the first step.
        /// </summary>
        public int Index { get; private set; }

        public Point DeployStepLocation { get; set; }

        /// <summary>
        /// Hidden from designer serialization so the placeholder list built in the constructor is
        /// not written into a form's generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<IStepNodeInfo> StepNodeInfo { get; set; }

        public void SetStepsList(List<IStepNodeInfo> stepNodeInfo)
        {
            StepNodeInfo = stepNodeInfo;
            Refresh();
        }

        public void SetStepIndex(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Example at 96 DPI with the default location: the diameter is 40 and half is 20. Node 0
        /// spans y 20 to 60 and its connector runs from y 60 to 85 at x 40. Node 1 then starts at y
        /// 85.
        /// </summary>
        private void DrawNodes(Graphics e)
        {
            var currentNodePoint = DeployStepLocation;
            // DpiX / 96 is a float, so at 144 DPI the diameter becomes 60; the result is truncated
            // to an int.
            var nodeDiameter = (int)(c_NodeDiameter * (e.DpiX / 96));
            var halfNodeDiameter = (int)(nodeDiameter * 0.5);
            for (var stepIndex = 0; stepIndex < StepNodeInfo.Count; stepIndex++)
            {
                // Both styled nodes are built on each pass, and only the one matching the step's
                // state is drawn.
                var selectedNode = new CircularStepNode(m_SelectedStyle, StepNodeInfo[stepIndex]) {NodeDiameter = nodeDiameter};
                var deSelectedNode = new CircularStepNode(m_DeselectedNodeStyle, StepNodeInfo[stepIndex]) {NodeDiameter = nodeDiameter};
                var nodeBottomYPointForConnector = currentNodePoint.Y + nodeDiameter;
                var connectorBottomYPoint = nodeBottomYPointForConnector + ConnectorLength;
                // Draw enabled steps
                if (stepIndex <= Index)
                {
                    selectedNode.DrawNode(e, currentNodePoint);

                    // The last node gets no connector below it.
                    if (stepIndex != StepNodeInfo.Count - 1)
                    {
                        selectedNode.DrawLine(e,
                            new Point(currentNodePoint.X + halfNodeDiameter, nodeBottomYPointForConnector),
                            new Point(currentNodePoint.X + halfNodeDiameter, connectorBottomYPoint));
                    }
                }
                else
                {
                    deSelectedNode.DrawNode(e, currentNodePoint);

                    if (stepIndex != StepNodeInfo.Count - 1)
                    {
                        deSelectedNode.DrawLine(e,
                            new Point(currentNodePoint.X + halfNodeDiameter, nodeBottomYPointForConnector),
                            new Point(currentNodePoint.X + halfNodeDiameter, connectorBottomYPoint));
                    }
                }
                // The next node starts where this connector ends.
                currentNodePoint = new Point(currentNodePoint.X,
                    connectorBottomYPoint);
            }
        }

        private void StepSurface_Paint(object sender, PaintEventArgs e)
        {
            DrawNodes(e.Graphics);
        }
    }

    /// <summary>
    /// The constructor takes the node text first, then the descriptive text.
    /// </summary>
    public class NodeInfo : IStepNodeInfo
    {
        public NodeInfo(string nodeText, string text)
        {
            Text = text;
            NodeText = nodeText;

        }

        public string NodeText { get; }

        public string Text { get; }

    }

    /// <summary>
    /// The constructor's argument order is back, edge, fore, label.
    /// </summary>
    public class NodeStyle : IStepNodeStyle
    {
        public NodeStyle(Color nodebackColor, Color nodeEdgeColor, Color nodeforeColor, Color labelColor)
        {
            NodeLabelColor = labelColor;
            NodeForeColor = nodeforeColor;
            NodeEdgeColor = nodeEdgeColor;
            NodeBackColor = nodebackColor;
        }

        public Color NodeForeColor { get; }

        public Color NodeLabelColor { get; }

        public Color NodeEdgeColor { get; }

        public Color NodeBackColor { get; }
    }

    /// <summary>
    /// Adds nothing to NodeStyle; it differs from the base class only by its type.
    /// </summary>
    public class SelectedNodeStyle : NodeStyle
    {
        public SelectedNodeStyle(Color nodebackColor, Color nodeEdgeColor, Color nodeforeColor, Color labelColor) : base(nodebackColor, nodeEdgeColor, nodeforeColor, labelColor)
        {
        }
    }

    public class DeSelectedNodeStyle : NodeStyle
    {
        public DeSelectedNodeStyle(Color nodebackColor, Color nodeEdgeColor, Color nodeforeColor, Color labelColor) : base(nodebackColor, nodeEdgeColor, nodeforeColor, labelColor)
        {
        }
    }
}
