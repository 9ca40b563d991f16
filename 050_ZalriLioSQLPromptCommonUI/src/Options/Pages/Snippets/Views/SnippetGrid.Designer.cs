namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    internal sealed partial class SnippetGrid
    {
        private System.ComponentModel.IContainer components;
        private ZalriLio.SQLPrompt.CommonUI.Controls.SortableListView _listView;
        private System.Windows.Forms.ContextMenuStrip _contextMenu;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shareToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unshareToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem selectallToolStripMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._listView = new ZalriLio.SQLPrompt.CommonUI.Controls.SortableListView();
            this._contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unshareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.selectallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _listView
            // 
            this._listView.ContextMenuStrip = this._contextMenu;
            this._listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listView.ExpandLastColumn = true;
            this._listView.FullRowSelect = true;
            this._listView.HideSelection = false;
            this._listView.ListViewItemSorter = null;
            this._listView.Location = new System.Drawing.Point(0, 0);
            this._listView.Margin = new System.Windows.Forms.Padding(0);
            this._listView.Name = "_listView";
            this._listView.Size = new System.Drawing.Size(150, 150);
            this._listView.TabIndex = 1;
            this._listView.TabStop = false;
            this._listView.UseCompatibleStateImageBehavior = false;
            this._listView.View = System.Windows.Forms.View.Details;
            this._listView.SelectedIndexChanged += new System.EventHandler(this.OnListViewSelectedIndexChanged);
            // 
            // _contextMenu
            // 
            this._contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator1,
            this.shareToolStripMenuItem,
            this.unshareToolStripMenuItem,
            this.toolStripSeparator2,
            this.selectallToolStripMenuItem});
            this._contextMenu.Name = "ContextMenu";
            this._contextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenu.Size = new System.Drawing.Size(153, 98);
            this._contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.editToolStripMenuItem.Text = "&Edit...";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.ContextMenuOnEditClicked);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.deleteToolStripMenuItem.Text = "&Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.ContextMenuOnDeleteClicked);
            // 
            // shareToolStripMenuItem
            // 
            this.shareToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.shareToolStripMenuItem.Name = "shareToolStripMenuItem";
            this.shareToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.shareToolStripMenuItem.Text = "&Share";
            this.shareToolStripMenuItem.Click += new System.EventHandler(this.ContextMenuOnShareClicked);
            // 
            // unshareToolStripMenuItem
            // 
            this.unshareToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.unshareToolStripMenuItem.Name = "unshareToolStripMenuItem";
            this.unshareToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.unshareToolStripMenuItem.Text = "&Unshare";
            this.unshareToolStripMenuItem.Click += new System.EventHandler(this.ContextMenuOnUnshareClicked);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // selectallToolStripMenuItem
            // 
            this.selectallToolStripMenuItem.Name = "selectallToolStripMenuItem";
            this.selectallToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.selectallToolStripMenuItem.Text = "Select &All";
            this.selectallToolStripMenuItem.Click += new System.EventHandler(this.ContextMenuOnSelectAllClicked);
            // 
            // SnippetGrid
            // 
            this.Controls.Add(this._listView);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SnippetGrid";
            this._contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
