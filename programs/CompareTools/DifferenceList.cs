using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using MainWindow = ZalriLio.SQLToolsUI.MainForm.MainForm;

namespace CompareTools
{
    /// <summary>
    /// The main window's object list (the product's object grid is in no file): one row per object
    /// of the comparison with its result, type and name; a row's check box is the object's
    /// selection for synchronization (a new comparison selects every object that differs). The
    /// selected row's two scripts show in the difference viewer below.
    /// </summary>
    internal sealed class DifferenceList : BaseObjectGridControl
    {
        private readonly ListView m_List = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, CheckBoxes = true, FullRowSelect = true, HideSelection = false };
        private readonly IObjectDifferenceViewer m_Viewer;

        public DifferenceList(MainWindow mainForm)
        {
            m_List.Columns.Add("Result", 110);
            m_List.Columns.Add("Type", 120);
            m_List.Columns.Add("Object", 360);
            m_List.ItemChecked += (sender, e) => ((Difference)e.Item.Tag).Selected = e.Item.Checked;
            m_List.SelectedIndexChanged += delegate {
                if (m_List.SelectedItems.Count == 1) {
                    m_Viewer.LoadDifference(new ObjectDifference((Difference)m_List.SelectedItems[0].Tag));
                }
            };
            m_Viewer = ApplicationConfiguration.ComponentSettings.GetObjectDifferencesViewer(mainForm);
            var viewer = (Control)m_Viewer;
            viewer.Dock = DockStyle.Bottom;
            viewer.Height = 220;
            Controls.Add(m_List);
            Controls.Add(viewer);
        }

        internal ListView List => m_List;

        public override void Populate(IComparison comparison)
        {
            m_List.Items.Clear();
            foreach (Difference difference in ((CompareController.EngineComparison)comparison).Differences) {
                difference.Selected |= difference.Type != DifferenceType.Equal;
                m_List.Items.Add(new ListViewItem(new[] { difference.Type.ToString(), difference.DatabaseObjectType.ToString(), difference.Name })
                    { Tag = difference, Checked = difference.Selected });
            }
        }

        public override void SelectAllNone(bool include)
        {
            foreach (ListViewItem item in m_List.Items) {
                item.Checked = include;
            }
        }

        /// <summary>
        /// The list's rows, one a line, on as many pages as they need.
        /// </summary>
        public override void Print(bool preview)
        {
            int row = 0;
            var document = new PrintDocument { DocumentName = ApplicationConfiguration.ProductName };
            document.BeginPrint += delegate { row = 0; };
            document.PrintPage += (sender, e) => {
                float y = e.MarginBounds.Top;
                for (; row < m_List.Items.Count && y + Font.Height <= e.MarginBounds.Bottom; row++, y += Font.Height) {
                    ListViewItem item = m_List.Items[row];
                    e.Graphics.DrawString(string.Format("{0}  {1}  {2}  {3}", item.Checked ? "[x]" : "[ ]", item.Text, item.SubItems[1].Text, item.SubItems[2].Text),
                        Font, Brushes.Black, e.MarginBounds.Left, y);
                }
                e.HasMorePages = row < m_List.Items.Count;
            };
            if (!preview) {
                document.Print();
                return;
            }
            using (var dialog = new PrintPreviewDialog { Document = document }) {
                dialog.ShowDialog(FindForm());
            }
        }
    }

    /// <summary>
    /// One engine difference as 087's screens take it.
    /// </summary>
    internal sealed class ObjectDifference : IDifference
    {
        private readonly Difference m_Difference;

        public ObjectDifference(Difference difference)
        {
            m_Difference = difference;
        }

        public string Name => m_Difference.Name;

        public IDatabaseObject ObjectIn1 => m_Difference.ObjectIn1;

        public IDatabaseObject ObjectIn2 => m_Difference.ObjectIn2;
    }

    /// <summary>
    /// The differences viewer: the two objects' names above their scripts, side by side. (087's
    /// ObjectDifferenceViewerFrame can't stand here: its image list, in its .resx, is in no file.)
    /// </summary>
    internal sealed class DifferenceViewer : UserControl, IObjectDifferenceViewer
    {
        private readonly Label m_Names = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly TextBox m_Script1 = Script(DockStyle.Left), m_Script2 = Script(DockStyle.Fill);

        public DifferenceViewer()
        {
            Controls.Add(m_Script2);
            Controls.Add(m_Script1);
            Controls.Add(m_Names);
            Resize += delegate { m_Script1.Width = Width / 2; };
        }

        private static TextBox Script(DockStyle dock) =>
            new TextBox { Dock = dock, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9f) };

        internal string[] Scripts => new[] { m_Script1.Text, m_Script2.Text };

        public event EventHandler ChangeDock { add { } remove { } }

        public event EventHandler<ChangeDockSizeEventArgs> ChangeDockSize { add { } remove { } }

        public IDifference Difference { get; private set; }

        public void LoadDifference(IDifference difference)
        {
            Difference = difference;
            m_Names.Text = string.Format("{0}    {1}", Name(difference.ObjectIn1), Name(difference.ObjectIn2));
            m_Script1.Text = Script(difference.ObjectIn1);
            m_Script2.Text = Script(difference.ObjectIn2);
        }

        private static string Name(IDatabaseObject databaseObject) => databaseObject == null ? "Does not exist" : databaseObject.FullyQualifiedName;

        private static string Script(IDatabaseObject databaseObject) =>
            databaseObject == null ? string.Empty
                : new Work().ScriptObject(databaseObject, ((CompareProject)ApplicationConfiguration.Controller.Project).Inner.ComparisonOptions).ToString();

        public void MultipleDifference()
        {
        }

        public void ShowDifferenceType(DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo gridHitInfo)
        {
        }

        public void ResetGroupState()
        {
        }

        public void MainForm_SystemColorsChanged(object sender, EventArgs e)
        {
        }
    }

    /// <summary>
    /// The report: the comparison's XML report (072's report generator), written where the user
    /// says and then opened.
    /// </summary>
    internal sealed class ReportForm : IGenerateReportForm
    {
        private readonly SaveFileDialog m_Dialog = new SaveFileDialog { Filter = "XML report (*.xml)|*.xml", DefaultExt = "xml", Title = "Generate Report" };

        public DialogResult ShowDialog(IWin32Window owner) => m_Dialog.ShowDialog(owner);

        public void ViewReport()
        {
            var controller = (CompareController)ApplicationConfiguration.Controller;
            var project = ((CompareProject)controller.Project).Inner;
            using (XmlWriter writer = XmlWriter.Create(m_Dialog.FileName, new XmlWriterSettings { Indent = true })) {
                new ReportGenerator(project, ((CompareController.EngineComparison)controller.Comparison).Differences, project.ComparisonOptions) { Writer = writer }.RunXml();
            }
            try {
                System.Diagnostics.Process.Start(m_Dialog.FileName);
            } catch (System.ComponentModel.Win32Exception) {
                UsefulFunctions.ShowErrorMessageBox("The report was written to " + m_Dialog.FileName + "; no program here opens it.");
            }
        }

        public void Dispose()
        {
            m_Dialog.Dispose();
        }
    }
}
