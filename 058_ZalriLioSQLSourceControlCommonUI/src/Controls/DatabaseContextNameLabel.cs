/*
 * Shows the name of the current database, optionally prefixed with its server and instance, next
 * to an icon that appears only when a linked database exists. Initialize stores the view
 * controller and UI options and binds at once. Both event handlers rebind from the same source, so
 * they need Initialize to have run first, or they dereference a null controller.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    /// <summary>
    /// User control used for displaying the name of the database connected to
    /// object explorer, along with an icon. Being in the common user controls
    /// namespace it can be used by both the comparison and version control
    /// panes.
    /// </summary>
    internal class DatabaseContextNameLabel : UserControl, IListener<DatabaseLinkStateChangedEvent>, IListener<DatabaseContextChangedEvent>, IRequireInitialization
    {
        /// <summary>
        /// Both are set only by Initialize and read by BindDatabase.
        /// </summary>
        private IDatabaseViewController m_ViewController;
        private IUIOptions m_UIOptions;

        private System.ComponentModel.IContainer components;
        private Label m_DatabaseNameLabel;
        private PictureBox m_PictureBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseContextNameLabel"/> class.
        /// </summary>
        public DatabaseContextNameLabel()
        {
            InitializeComponent();
            // Clears the designer placeholder; the icon stays hidden until a binding finds a
            // linked database.
            m_DatabaseNameLabel.Text = string.Empty;
            m_PictureBox.Visible = false;
            // Replaces the resource image that InitializeComponent set.
            m_PictureBox.Image = UiArtwork.DedicatedModel24x24;
        }

        /// <summary>
        /// Initializes the label with its dependencies.
        /// </summary>
        /// <param name="viewController">The <see cref="IDatabaseViewController"/> that holds context for the current database</param>
        public void Initialize(IDatabaseViewController viewController, IUIOptions uiOptions)
        {
            m_ViewController = viewController;
            m_UIOptions = uiOptions;

            BindDatabase();
        }

        /// <summary>
        /// Updates the control to show the new database context
        /// </summary>
        public void OnNext(DatabaseContextChangedEvent message)
        {
            BindDatabase();
        }

        /// <summary>
        /// Updates the control to show the new database link state
        /// </summary>
        public void OnNext(DatabaseLinkStateChangedEvent message)
        {
            BindDatabase();
        }

        /// <summary>
        /// Returns whatever the last binding wrote, or an empty string before any binding.
        /// </summary>
        public string LabelText()
        {
            return m_DatabaseNameLabel.Text;
        }

        private void BindDatabase()
        {
            // For example, with ShowServerNameOnTabs on, server "SRV1" and database "Sales" give
            // "SRV1.Sales". With it off, the result is just "Sales". With no current database, the
            // text is empty.
            if (m_ViewController.TryGetCurrentDatabaseId(out var databaseId)) {
                m_DatabaseNameLabel.Text = m_UIOptions.ShowServerNameOnTabs
                                               ? databaseId.ServerAndInstanceName + "." + databaseId.DatabaseName
                                               : databaseId.DatabaseName;
            }
            else
                m_DatabaseNameLabel.Text = string.Empty;
            // Icon visibility comes only from the linked-database lookup, so it does not depend on
            // whether a database id was found above.
            m_PictureBox.Visible = m_ViewController.TryGetCurrentLinkedDatabase(out var linkedDatabase);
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
        /// The picture box, added last, is docked first on the left, and the name label fills the
        /// remaining width.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseContextNameLabel));
            m_DatabaseNameLabel = new Label();
            m_PictureBox = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)m_PictureBox).BeginInit();
            SuspendLayout();
            // 
            // m_DatabaseNameLabel
            // 
            m_DatabaseNameLabel.AutoEllipsis = true;
            m_DatabaseNameLabel.BackColor = Color.Transparent;
            m_DatabaseNameLabel.Dock = DockStyle.Fill;
            m_DatabaseNameLabel.Enabled = false;
            m_DatabaseNameLabel.Font = new Font("Segoe UI", 13F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            m_DatabaseNameLabel.ForeColor = Color.Silver;
            m_DatabaseNameLabel.Location = new Point(24, 2);
            m_DatabaseNameLabel.Margin = new Padding(5, 0, 3, 0);
            m_DatabaseNameLabel.Name = "m_DatabaseNameLabel";
            m_DatabaseNameLabel.Size = new Size(276, 24);
            m_DatabaseNameLabel.TabIndex = 1;
            m_DatabaseNameLabel.Text = "[Database Name]";
            // 
            // m_PictureBox
            // 
            m_PictureBox.BackColor = Color.Transparent;
            m_PictureBox.Dock = DockStyle.Left;
            m_PictureBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            m_PictureBox.Image = (Image)resources.GetObject("m_PictureBox.Image");
            m_PictureBox.Location = new Point(0, 2);
            m_PictureBox.Margin = new Padding(4, 0, 0, 4);
            m_PictureBox.Name = "m_PictureBox";
            m_PictureBox.Size = new Size(24, 24);
            m_PictureBox.TabIndex = 2;
            m_PictureBox.TabStop = false;
            // 
            // DatabaseContextNameLabel
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.Transparent;
            Controls.Add(m_DatabaseNameLabel);
            Controls.Add(m_PictureBox);
            ForeColor = Color.Silver;
            MinimumSize = new Size(300, 28);
            Name = "DatabaseContextNameLabel";
            Padding = new Padding(0, 2, 0, 2);
            Size = new Size(300, 28);
            ((System.ComponentModel.ISupportInitialize)m_PictureBox).EndInit();
            ResumeLayout(false);
        }
    }
}
