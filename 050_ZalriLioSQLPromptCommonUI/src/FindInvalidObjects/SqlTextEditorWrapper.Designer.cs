namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    partial class SqlTextEditorWrapper
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ZalriLio.Shared.Controls.InteractiveHelp.Html2RtfBox _errorMessage;
        private System.Windows.Forms.Label _informationMessage;
        private System.Windows.Forms.Integration.ElementHost SqlTextEditorHost;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _worker.Dispose();

                if (components != null)
                {
                    components.Dispose();
                }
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
            this._errorMessage = new ZalriLio.Shared.Controls.InteractiveHelp.Html2RtfBox();
            this._informationMessage = new System.Windows.Forms.Label();
            this.SqlTextEditorHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // _errorMessage
            // 
            this._errorMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._errorMessage.BackColor = System.Drawing.SystemColors.Window;
            this._errorMessage.HTML = "";
            this._errorMessage.Location = new System.Drawing.Point(106, 125);
            this._errorMessage.Name = "_errorMessage";
            this._errorMessage.Size = new System.Drawing.Size(353, 78);
            this._errorMessage.TabIndex = 1;
            // 
            // _informationMessage
            // 
            this._informationMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._informationMessage.Location = new System.Drawing.Point(3, 9);
            this._informationMessage.Name = "_informationMessage";
            this._informationMessage.Size = new System.Drawing.Size(541, 309);
            this._informationMessage.TabIndex = 2;
            this._informationMessage.Text = "_informationMessage";
            this._informationMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SqlTextEditorHost
            // 
            this.SqlTextEditorHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SqlTextEditorHost.Location = new System.Drawing.Point(0, 0);
            this.SqlTextEditorHost.Name = "SqlTextEditorHost";
            this.SqlTextEditorHost.Size = new System.Drawing.Size(564, 328);
            this.SqlTextEditorHost.TabIndex = 3;
            this.SqlTextEditorHost.Text = "elementHost1";
            this.SqlTextEditorHost.Child = null;

            // 
            // SqlTextEditorWrapper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.SqlTextEditorHost);
            this.Controls.Add(this._errorMessage);
            this.Controls.Add(this._informationMessage);
            this.Name = "SqlTextEditorWrapper";
            this.Size = new System.Drawing.Size(564, 328);
            this.ResumeLayout(false);
        }

        #endregion

        #region Private members

        private ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.ICandidate _candidate;
        private readonly ZalriLio.SQLPrompt.CommonUI.Utils.ReplaceableBackgroundWorker _worker;
        private readonly ZalriLio.Honeycomb.Wpf.Editors.TSQL.SqlTextEditor _sqlTextEditor;

        #endregion
    }
}
