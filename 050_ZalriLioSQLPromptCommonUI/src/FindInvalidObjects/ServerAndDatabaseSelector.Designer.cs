namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    partial class ServerAndDatabaseSelector
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel _tableLayout;
        private System.Windows.Forms.ComboBox _server;
        private System.Windows.Forms.ComboBox _database;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this._tableLayout = new System.Windows.Forms.TableLayoutPanel();
            this._server = new System.Windows.Forms.ComboBox();
            this._database = new System.Windows.Forms.ComboBox();
            this._tableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayout
            // 
            this._tableLayout.ColumnCount = 2;
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayout.Controls.Add(this._server, 0, 0);
            this._tableLayout.Controls.Add(this._database, 1, 0);
            this._tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayout.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this._tableLayout.Location = new System.Drawing.Point(0, 0);
            this._tableLayout.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayout.Name = "_tableLayout";
            this._tableLayout.RowCount = 1;
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayout.Size = new System.Drawing.Size(150, 25);
            this._tableLayout.TabIndex = 0;
            // 
            // _server
            // 
            this._server.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._server.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._server.FormattingEnabled = true;
            this._server.Location = new System.Drawing.Point(0, 2);
            this._server.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._server.MinimumSize = new System.Drawing.Size(20, 0);
            this._server.Name = "_server";
            this._server.Size = new System.Drawing.Size(72, 21);
            this._server.TabIndex = 0;
            this._server.SelectedIndexChanged += new System.EventHandler(this._server_SelectedIndexChanged);
            // 
            // _database
            // 
            this._database.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._database.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._database.FormattingEnabled = true;
            this._database.Location = new System.Drawing.Point(78, 2);
            this._database.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._database.MinimumSize = new System.Drawing.Size(20, 0);
            this._database.Name = "_database";
            this._database.Size = new System.Drawing.Size(72, 21);
            this._database.TabIndex = 1;
            this._database.SelectedIndexChanged += new System.EventHandler(this._database_SelectedIndexChanged);
            // 
            // ServerAndDatabaseSelector
            // 
            this.Controls.Add(this._tableLayout);
            this.Name = "ServerAndDatabaseSelector";
            this.Size = new System.Drawing.Size(150, 25);
            this._tableLayout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
