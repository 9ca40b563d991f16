/*
 * Wraps a single ScriptFromFileControl as a data-source editor for snapshot files.
 * GetNewDataSource turns the file name typed into the control into a SnapshotSource, and
 * PopulateFrom pushes an existing source's file name back into the control. A file-name change
 * raises OnConfigurationChanged only when the text differs from the last name seen. IsValid checks
 * that same text by opening it as a SnapshotSource. The control fills the panel and follows the
 * panel's background colour.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    public class DataSourceSnapshot : DataSourceBase
    {
        /// <summary>
        /// For storing the file name of the snapshot file, to determine when the file has changed.
        /// </summary>
        private string m_fileName;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        protected System.ComponentModel.Container components = null;

        protected ScriptFromFileControl m_scriptFromFileControl1;

        /// <summary>
        /// The handler is attached after InitializeComponent because the child control does not
        /// exist before that call.
        /// </summary>
        public DataSourceSnapshot()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            m_scriptFromFileControl1.FileNameChanged += new EventHandler(scriptFromFileControl1_FileNameChanged);
        }

        public override bool DataSource1
        {
            set
            {
                m_scriptFromFileControl1.SetSecondDataSourceMode(value);
            }
        }

        public override bool HelpAnchorVisible
        {
            set
            {
                m_scriptFromFileControl1.HelpAnchorVisible = value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_scriptFromFileControl1 = new ZalriLio.SQLToolsUI.ProjectConfiguration.ScriptFromFileControl();
            this.SuspendLayout();
            // 
            // m_scriptFromFileControl1
            // 
            this.m_scriptFromFileControl1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_scriptFromFileControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_scriptFromFileControl1.HeaderVisible = true;
            this.m_scriptFromFileControl1.HelpAnchorVisible = true;
            this.m_scriptFromFileControl1.Location = new System.Drawing.Point(0, 0);
            this.m_scriptFromFileControl1.Name = "m_scriptFromFileControl1";
            this.m_scriptFromFileControl1.Size = new System.Drawing.Size(550, 341);
            this.m_scriptFromFileControl1.TabIndex = 1;
            // 
            // DataSourceSnapshot
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_scriptFromFileControl1);
            this.Name = "DataSourceSnapshot";
            this.Size = new System.Drawing.Size(550, 341);
            this.Load += new System.EventHandler(this.DataSourceSnapshot_BackColorChanged);
            this.BackColorChanged += new System.EventHandler(this.DataSourceSnapshot_BackColorChanged);
            this.ResumeLayout(false);

        }

        private void scriptFromFileControl1_FileNameChanged(object sender, EventArgs e)
        {
            // Comparing against the stored name suppresses repeated notifications when the event
            // fires but the text has not actually changed.
            if (m_fileName != m_scriptFromFileControl1.GetFileNameText())
            {
                m_fileName = m_scriptFromFileControl1.GetFileNameText();
                OnConfigurationChanged(true);
            }
        }

        public override IDataSource GetNewDataSource()
        {
            SnapshotSource source = new SnapshotSource(m_scriptFromFileControl1.GetFileNameText());
            return source;
        }

        public override void PopulateFrom(IDataSource source, bool dataSource1)
        {
            if (source == null)
            {
                // A null source disables the whole editor and leaves whatever the control held
                // before in place.
                Enabled = false;
                return;
            }
            if (!Enabled)
                Enabled = true;
            // populate controls
            m_scriptFromFileControl1.SetSecondDataSourceMode(dataSource1);
            // The cast means only SnapshotSource instances are accepted; any other IDataSource
            // throws InvalidCastException here.
            m_scriptFromFileControl1.SetFileName(((SnapshotSource)source).FileName, true);
        }

        public override bool IsValid
        {
            get
            {
                // The checks run from cheapest to costliest: empty text, then whether the file
                // exists, then constructing a SnapshotSource. Any exception from the constructor
                // or from its IsValid counts as invalid.
                if (m_scriptFromFileControl1.GetFileNameText() == string.Empty)
                    return false;
                if (!File.Exists(m_scriptFromFileControl1.GetFileNameText()))
                    return false;
                try
                {
                    SnapshotSource source = new SnapshotSource(m_scriptFromFileControl1.GetFileNameText());
                    if (! ((IDataSource)source).IsValid)
                        return false;
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// This handler is also wired to Load, so the child control takes the panel's colour once
        /// at load and again on every later colour change.
        /// </summary>
        private void DataSourceSnapshot_BackColorChanged(object sender, EventArgs e)
        {
            m_scriptFromFileControl1.BackColor = BackColor;
        }
    }
}
