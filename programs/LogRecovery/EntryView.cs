using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Scripting;
using ZalriLio.LogRescue.UI;

namespace LogRecovery
{
    /// <summary>
    /// The selected log operation's field values (in no file: written for this build, the host of
    /// 067's ComparisonViewer): the results view's ExtractSelected shows an operation's fields here,
    /// a chosen field's values before and after the change go to the ComparisonViewer (text,
    /// binary or image), and Back/Forward walk the operations shown (NavigationHistory), taking the
    /// results view to each (ResultsForm.HandleNavigate).
    /// </summary>
    internal class EntryView : UserControl
    {
        private readonly ToolStripButton m_Back = new ToolStripButton("< Back");
        private readonly ToolStripButton m_Forward = new ToolStripButton("Forward >");
        private readonly ToolStripLabel m_Title = new ToolStripLabel();
        private readonly ListView m_Fields = new ListView();
        private readonly ComparisonViewer m_Viewer = new ComparisonViewer();
        private readonly NavigationHistory m_History = new NavigationHistory();
        private readonly Hashtable m_Shown = new Hashtable();
        private LogEngine m_Engine;
        private LogEntryExtract m_Extract;
        private LogEntrySummary m_Summary;

        /// <summary>
        /// Raised by Back and Forward with the operation to show in the results view.
        /// </summary>
        public event ComparisonChangedHandler Navigate;

        public EntryView()
        {
            ToolStrip tools = new ToolStrip();
            tools.Items.AddRange(new ToolStripItem[] { m_Back, m_Forward, m_Title });
            m_Back.Click += delegate { GoTo(m_History.Back()); };
            m_Forward.Click += delegate { GoTo(m_History.Forward()); };
            m_Fields.View = View.Details;
            m_Fields.FullRowSelect = true;
            m_Fields.HideSelection = false;
            m_Fields.MultiSelect = false;
            m_Fields.Dock = DockStyle.Left;
            m_Fields.Width = 380;
            m_Fields.Columns.Add("Field", 90);
            m_Fields.Columns.Add("Before", 140);
            m_Fields.Columns.Add("After", 140);
            m_Fields.SelectedIndexChanged += delegate { CompareField(); };
            m_Viewer.Dock = DockStyle.Fill;
            Controls.Add(m_Viewer);
            Controls.Add(m_Fields);
            Controls.Add(tools);
            ShowButtons();
        }

        internal ListView Fields
        {
            get { return m_Fields; }
        }

        internal ComparisonViewer Viewer
        {
            get { return m_Viewer; }
        }

        internal LogEntryExtract Extract
        {
            get { return m_Extract; }
        }

        internal bool CanGoBack
        {
            get { return m_History.CanGoBack; }
        }

        internal void Back()
        {
            GoTo(m_History.Back());
        }

        internal void Forward()
        {
            GoTo(m_History.Forward());
        }

        /// <summary>
        /// The results view's ExtractSelected: a new operation goes into the history.
        /// </summary>
        public void OnExtractSelected(object sender, ExtractSelectedEventArgs e)
        {
            if (e.Extract == null || e.Extract == m_Extract)
                return;
            m_Shown[m_History.Push()] = e.Extract;
            Show(e.Engine, e.Extract);
        }

        private void GoTo(object historyKey)
        {
            LogEntryExtract extract = (LogEntryExtract)m_Shown[historyKey];
            Show(m_Engine, extract);
            if (Navigate != null)
                Navigate(this, new ComparisonEventArgs(extract));
        }

        private void Show(LogEngine engine, LogEntryExtract extract)
        {
            m_Engine = engine;
            m_Extract = extract;
            m_Summary = engine.GetLogEntrySummary(extract);
            m_Title.Text = string.Format("{0} {1} by {2}", OperationNames.GetOperationName(extract.Operation), engine.TableIDToName(extract.TableID),
                engine.UserIDToName(extract.UserID));
            m_Fields.BeginUpdate();
            m_Fields.Items.Clear();
            foreach (LogEntrySummary.Field field in m_Summary.Fields)
            {
                ListViewItem item = new ListViewItem(new string[] { field.Name, Text(field.OldValue), Text(field.NewValue) });
                if (!field.Same)
                    item.ForeColor = Color.Blue;
                m_Fields.Items.Add(item);
            }
            m_Fields.EndUpdate();
            ShowButtons();
            if (m_Fields.Items.Count == 0)
            {
                m_Viewer.ShowValue(null);
                return;
            }
            // The first field is compared at once (Mono raises no SelectedIndexChanged when the
            // same index is selected in the new list).
            m_Fields.Items[0].Selected = true;
            CompareField();
        }

        /// <summary>
        /// The chosen field's value after the change against its value before.
        /// </summary>
        private void CompareField()
        {
            if (m_Summary == null || m_Fields.SelectedIndices.Count == 0)
                return;
            LogEntrySummary.Field field = m_Summary.Fields[m_Fields.SelectedIndices[0]];
            m_Viewer.CompareValues(field.NewValue, field.OldValue);
        }

        private static string Text(object value)
        {
            return value == null ? "NULL" : SqlValueHelper.ToSQLValue(value, false, false);
        }

        private void ShowButtons()
        {
            m_Back.Enabled = m_History.CanGoBack;
            m_Forward.Enabled = m_History.CanGoForward;
        }
    }
}
