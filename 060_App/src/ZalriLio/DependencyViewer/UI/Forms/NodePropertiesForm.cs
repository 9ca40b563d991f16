/*
 * Shows the properties of the nodes currently selected in the project diagram and lets the user
 * recolour them. Load subscribes to the controller's NodeStatesChangedBatch event and calls
 * RefreshProperties, which merges the values of all selected nodes into the labels: a value shared
 * by every node is shown, and a differing one is blanked. Each colour click or reset writes to
 * every selected node, repaints the diagram and refreshes the form again. Move and Resize write
 * the window bounds to settings, and the constructor reads them back. The custom colour palette is
 * static, so every instance of the form shares it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using App.Core;
using App.Graph;
using App.Diagram;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Controls.SQL;
using ExecutionBlock = ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock;
using DevExpress.XtraTab;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;

namespace ZalriLio.DependencyViewer.UI.Forms
{
	internal partial class NodePropertiesForm : Form
	{
        /// <summary>
        /// The three values match the three tab pages and are used through the ActivePage property.
        /// </summary>
        public enum ActivePageKind
        {
            General = 0,
            Debug = 1,
            Script = 2
        }

        /// <summary>
        /// The getter returns General for any page other than Debug or Script. The setter leaves
        /// the selection unchanged for a value outside the three members.
        /// </summary>
        public NodePropertiesForm.ActivePageKind ActivePage
        {
            get
            {
                if (this.tabs.SelectedTabPage == this.pageNodeDebug)
                {
                    return NodePropertiesForm.ActivePageKind.Debug;
                }
                if (this.tabs.SelectedTabPage == this.pageNodeScript)
                {
                    return NodePropertiesForm.ActivePageKind.Script;
                }
                return NodePropertiesForm.ActivePageKind.General;
            }
            set
            {
                if (value == NodePropertiesForm.ActivePageKind.General)
                {
                    this.tabs.SelectedTabPage = this.pageNodeGeneral;
                }
                if (value == NodePropertiesForm.ActivePageKind.Debug)
                {
                    this.tabs.SelectedTabPage = this.pageNodeDebug;
                }
                if (value == NodePropertiesForm.ActivePageKind.Script)
                {
                    this.tabs.SelectedTabPage = this.pageNodeScript;
                }
            }
        }

		#region Window Lifecycle

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// This runs before the disposing check, so the handler is detached from the controller
			// on either dispose path.
			UnsubscribeEvents();

			// Clean up any resources being used.
			if (disposing) {
				// scriptBlock is created and replaced by RefreshProperties, and this form owns it.
				if (scriptBlock != null) {
					scriptBlock.Dispose();
				}
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Localisation
		/// <summary>
		/// Replaces the designer's placeholder texts with resource strings keyed by control name.
		/// The value labels are filled later by RefreshProperties.
		/// </summary>
		private void InitialiseFormLocalisation() {
			this.Text = resources["Caption"];
			pageNodeGeneral.Text = resources["pageNodeGeneral"];
			lblName.Text = resources["lblName"];
			lblType.Text = resources["lblType"];
			lblDB.Text = resources["lblDB"];
			lblServer.Text = resources["lblServer"];
			lblBackColor.Text = resources["lblBackColor"];
			lblForeColor.Text = resources["lblForeColor"];
			btnResetBackColor.Text = resources["btnResetBackColor"];
			btnResetForeColor.Text = resources["btnResetForeColor"];
			btnClose.Text = resources["btnClose"];
			pageNodeScript.Text = resources["pageNodeScript"];
		}
		#endregion

		#region Events
		/// <summary>
		/// Removing the handler before adding it keeps it subscribed at most once if this runs
		/// again. Removing a delegate that is not attached does nothing.
		/// </summary>
		private void SubscribeEvents() {
			if (AppHost.Project != null) {
				AppHost.Project.Diagram.Controller.NodeStatesChangedBatch -= nodeStatesChangedHandler;
				AppHost.Project.Diagram.Controller.NodeStatesChangedBatch += nodeStatesChangedHandler;
			}
		}

		private void UnsubscribeEvents() {
			if (AppHost.Project != null) {
				AppHost.Project.Diagram.Controller.NodeStatesChangedBatch -= nodeStatesChangedHandler;
			}
		}
		#endregion

        /// <summary>
        /// Merges each property over the selection. Empty string, Transparent and null mean
        /// "nothing seen yet", and a second, different value switches the property to a sentinel.
        /// Example: names "A", "A", "B" give "A", then "A", then the sentinel, which later becomes
        /// empty and is shown as the "XObjects" count text. A node with an empty value never marks
        /// the property as mixed. Names "", "B" give "B".
        /// </summary>
        private void RefreshProperties()
        {
            // These sentinels mark a property whose values differ between the selected nodes.
            // After the loop they are swapped for neutral values.
            string mixedMarker = "{{!Blanked!}}";
            Color mixedColor = Color.FromArgb(128, 127, 126, 125);
            Image mixedImage = AppHost.Images.Missing;
            string name = string.Empty;
            string typeName = string.Empty;
            string databaseName = string.Empty;
            string serverName = string.Empty;
            Color databaseColor = Color.Transparent;
            Color backgroundColor = Color.Transparent;
            Color foregroundColor = Color.Transparent;
            Image typeImage = null;
            bool hasCustomBackground = false;
            bool hasCustomForeground = false;
            // This stays true for an empty or missing selection. lblDBColorPreview_Click reads it
            // to refuse edits.
            this.allExternal = true;
            string sqlScript = null;
            INodeCollection selectedNodes = null;
            if (AppHost.Project != null)
            {
                selectedNodes = AppHost.Project.Diagram.Controller.SelectedNodes;
            }
            if (selectedNodes != null)
            {
                // A script is shown only for exactly one selected node. Default gives the script
                // text and Extended gives the exception message. Any other status leaves sqlScript
                // null, which hides the page.
                if (selectedNodes.Count == 1)
                {
                    // Like the foreach below, this cast throws if a selected node is not an
                    // ObjectNode.
                    ObjectNode firstNode = (ObjectNode)selectedNodes[0];
                    if (firstNode.SqlScriptStatus == GroupMode.Default)
                    {
                        sqlScript = firstNode.SqlScript;
                    }
                    else if (firstNode.SqlScriptStatus == GroupMode.Extended)
                    {
                        sqlScript = firstNode.SqlScriptException.Message;
                    }
                }
                foreach (ObjectNode node in selectedNodes)
                {
                    if (name != node.ObjectName && name != string.Empty)
                    {
                        name = mixedMarker;
                    }
                    else
                    {
                        name = node.ObjectName;
                    }
                    if (typeName != node.TypeName && typeName != string.Empty)
                    {
                        typeName = mixedMarker;
                    }
                    else
                    {
                        typeName = node.TypeName;
                    }
                    if (databaseName != node.DatabaseName && databaseName != string.Empty)
                    {
                        databaseName = mixedMarker;
                    }
                    else
                    {
                        databaseName = node.DatabaseName;
                    }
                    if (serverName != node.ServerName && serverName != string.Empty)
                    {
                        serverName = mixedMarker;
                    }
                    else
                    {
                        serverName = node.ServerName;
                    }
                    if (backgroundColor != node.BackgroundColor && backgroundColor != Color.Transparent)
                    {
                        backgroundColor = mixedColor;
                    }
                    else
                    {
                        backgroundColor = node.BackgroundColor;
                    }
                    if (foregroundColor != node.ForegroundColor && foregroundColor != Color.Transparent)
                    {
                        foregroundColor = mixedColor;
                    }
                    else
                    {
                        foregroundColor = node.ForegroundColor;
                    }
                    if (databaseColor != node.DatabaseColor && databaseColor != Color.Transparent)
                    {
                        databaseColor = mixedColor;
                    }
                    else
                    {
                        databaseColor = node.DatabaseColor;
                    }
                    // Images are compared by reference, not by their pixels.
                    Image nodeImage = node.Image;
                    if (typeImage != nodeImage && typeImage != null)
                    {
                        typeImage = mixedImage;
                    }
                    else
                    {
                        typeImage = nodeImage;
                    }
                    if (!node.IsExternal)
                    {
                        this.allExternal = false;
                    }
                    if (node.HasCustomForegroundColor)
                    {
                        hasCustomForeground = true;
                    }
                    if (node.HasCustomBackgroundColor)
                    {
                        hasCustomBackground = true;
                    }
                }
                if (name == mixedMarker)
                {
                    name = string.Empty;
                }
                if (typeName == mixedMarker)
                {
                    typeName = string.Empty;
                }
                if (databaseName == mixedMarker)
                {
                    databaseName = string.Empty;
                }
                if (serverName == mixedMarker)
                {
                    serverName = string.Empty;
                }
                if (backgroundColor == mixedColor)
                {
                    backgroundColor = Color.Transparent;
                }
                if (foregroundColor == mixedColor)
                {
                    foregroundColor = Color.Transparent;
                }
                if (databaseColor == mixedColor)
                {
                    databaseColor = Color.Transparent;
                }
                // A mixed type image is shown as the Unknown type image.
                if (typeImage == mixedImage)
                {
                    typeImage = DatabaseObjectImages.GetTypeImage(DependencyViewerObjectType.Unknown);
                }
            }
            // This covers a mixed name, no selection (count 0, also when there is no project), and
            // selections whose names are all empty.
            if (name == string.Empty)
            {
                name = string.Format(resources["XObjects"], (selectedNodes != null) ? selectedNodes.Count : 0);
            }
            this.lblNameValue.Text = name;
            this.lblTypeValue.Text = typeName;
            this.lblDBValue.Text = databaseName;
            this.lblServerValue.Text = serverName;
            this.lblDBColorPreview.BackColor = databaseColor;
            this.lblForeColorPreview.BackColor = foregroundColor;
            this.lblBackColorPreview.BackColor = backgroundColor;
            this.picType.Image = typeImage;
            // The hand cursor marks a preview as clickable. The database preview gets an arrow
            // when every node is external, because its click handler then returns without doing
            // anything.
            this.lblBackColorPreview.Cursor = Cursors.Hand;
            this.lblForeColorPreview.Cursor = Cursors.Hand;
            if (this.allExternal)
            {
                this.lblDBColorPreview.Cursor = Cursors.Arrow;
            }
            else
            {
                this.lblDBColorPreview.Cursor = Cursors.Hand;
            }
            // Each reset button is enabled when at least one selected node has that custom colour
            // set.
            this.btnResetBackColor.Enabled = hasCustomBackground;
            this.btnResetForeColor.Enabled = hasCustomForeground;
            // The text box is detached before the old block is disposed, so it never holds a
            // disposed block. The early return keeps the script page visible.
            if (sqlScript != null)
            {
                pageNodeScript.PageVisible = true;
                scriptTextBox.ExecutionBlock = null;
                if (this.scriptBlock != null)
                {
                    this.scriptBlock.Dispose();
                }
                this.scriptBlock = new ExecutionBlock();
                this.scriptBlock.AddBatch(sqlScript);
                scriptTextBox.ExecutionBlock = this.scriptBlock;
                return;
            }
            // The page leaves the tab selection before it is hidden, so the selection falls back
            // to General.
            if (this.tabs.SelectedTabPage == this.pageNodeScript)
            {
                this.tabs.SelectedTabPage = this.pageNodeGeneral;
            }
            this.pageNodeScript.PageVisible = false;
        }

        /// <summary>
        /// Invalidate marks the main form for repaint, and Update paints it at once, so the new
        /// colours show before the dialog returns.
        /// </summary>
        private void RedrawDiagram()
		{
			AppHost.Project.Diagram.Controller.InvalidateMainForm();
			AppHost.Project.Diagram.Controller.UpdateMainForm();
		}

        /// <summary>
        /// BeginInvoke posts the refresh to the form's UI thread queue instead of running it inside
        /// the controller's batch. This needs the window handle, which already exists because the
        /// subscription happens in Load.
        /// </summary>
        private void Controller_NodeStatesChangedBatch(object sender, EventArgs e)
        {
            BeginInvoke(new MethodInvoker(this.RefreshProperties));
        }

        /// <summary>
        /// Subscribing here, not in the constructor, means events arrive only once the form has a
        /// handle.
        /// </summary>
        private void NodePropertiesForm_Load(object sender, EventArgs e)
        {
            SubscribeEvents();
            this.RefreshProperties();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The dialog is seeded with the current colour, the shared custom palette and the last
        /// full-open state. On OK, the palette and full-open state are written back into the
        /// statics, so later dialogs in any instance see them, and the chosen colour is returned
        /// through ref. On cancel it returns false and leaves color as it was.
        /// </summary>
        private bool PickColor(ref Color color)
        {
            using (ColorDialog colorDialog = new ColorDialog())
            {
                colorDialog.Color = color;
                colorDialog.CustomColors = customColors;
                colorDialog.FullOpen = colorDialogFullOpen;
                if (colorDialog.ShowDialog(AppHost.MainForm) == DialogResult.OK)
                {
                    colorDialogFullOpen = colorDialog.FullOpen;
                    Array.Copy(colorDialog.CustomColors, customColors, customColors.Length);
                    color = colorDialog.Color;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A mixed selection shows Transparent, so the dialog then starts from Transparent.
        /// </summary>
        private void lblDBColorPreview_Click(object sender, EventArgs e)
        {
            if (allExternal)
            {
                return;
            }
            Color color = lblDBColorPreview.BackColor;
            if (PickColor(ref color))
            {
                // External nodes are skipped, so only the others take the new database colour.
                foreach (object item in AppHost.Project.Diagram.Controller.SelectedNodes)
                {
                    ObjectNode objectNode = (ObjectNode)item;
                    if (!objectNode.IsExternal)
                    {
                        objectNode.DatabaseColor = color;
                    }
                }
                // The diagram is repainted before the refresh, and the refresh then shows the
                // now-uniform colour.
                RedrawDiagram();
                RefreshProperties();
            }
        }

        /// <summary>
        /// Unlike the database colour, this applies to every selected node, external ones included.
        /// </summary>
        private void lblBackColorPreview_Click(object sender, EventArgs e)
        {
            Color color = lblBackColorPreview.BackColor;
            if (PickColor(ref color))
            {
                foreach (object item in AppHost.Project.Diagram.Controller.SelectedNodes)
                {
                    ObjectNode objectNode = (ObjectNode)item;
                    objectNode.CustomBackgroundColor = color;
                }
                RedrawDiagram();
                RefreshProperties();
            }
        }

        private void lblForeColorPreview_Click(object sender, EventArgs e)
        {
            Color color = lblForeColorPreview.BackColor;
            if (PickColor(ref color))
            {
                foreach (object item in AppHost.Project.Diagram.Controller.SelectedNodes)
                {
                    ObjectNode objectNode = (ObjectNode)item;
                    objectNode.CustomForegroundColor = color;
                }
                RedrawDiagram();
                RefreshProperties();
            }
        }

        /// <summary>
        /// This clears the custom flag on every selected node. The refresh that follows disables
        /// the button, because no node then has the flag.
        /// </summary>
        private void btnResetBackColor_Click(object sender, EventArgs e)
        {
            foreach (object item in AppHost.Project.Diagram.Controller.SelectedNodes)
            {
                ObjectNode objectNode = (ObjectNode)item;
                objectNode.HasCustomBackgroundColor = false;
            }
            RedrawDiagram();
            RefreshProperties();
        }

        /// <summary>
        /// This mirrors btnResetBackColor_Click for the foreground flag.
        /// </summary>
        private void btnResetForeColor_Click(object sender, EventArgs e)
        {
            foreach (object item in AppHost.Project.Diagram.Controller.SelectedNodes)
            {
                ObjectNode objectNode = (ObjectNode)item;
                objectNode.HasCustomForegroundColor = false;
            }
            RedrawDiagram();
            RefreshProperties();
        }

        /// <summary>
        /// These bounds are what the constructor passes to SetWindowBounds the next time the form
        /// opens.
        /// </summary>
        private void NodePropertiesForm_Resize(object sender, EventArgs e)
        {
            Rectangle rectangle = NativeMethods.GetWindowBounds(this);
            AppHost.Settings.PropertiesFormLocation = rectangle.Location;
            AppHost.Settings.PropertiesFormSize = rectangle.Size;
        }

        /// <summary>
        /// Same as the Resize handler, so settings stay current whichever event fires.
        /// </summary>
        private void NodePropertiesForm_Move(object sender, EventArgs e)
        {
            Rectangle rectangle = NativeMethods.GetWindowBounds(this);
            AppHost.Settings.PropertiesFormLocation = rectangle.Location;
            AppHost.Settings.PropertiesFormSize = rectangle.Size;
        }

        /// <summary>
        /// The delegate is created once in the constructor, so the same instance can be both added
        /// and removed.
        /// </summary>
        private EventHandler nodeStatesChangedHandler;
		/// <summary>
		/// Recomputed on every RefreshProperties call, and true only when no selected node is
		/// internal.
		/// </summary>
		private bool allExternal;

        /// <summary>
        /// Replaced on each refresh that has a script, and disposed both then and in Dispose.
        /// </summary>
        private ExecutionBlock scriptBlock;
		/// <summary>
		/// This is shared by all instances and looked up by key for captions and the "XObjects"
		/// format string.
		/// </summary>
		private static readonly ResourceStrings resources = AppHost.CreateResourceStrings("Forms.NodePropertiesForm");
		/// <summary>
		/// These 16 palette slots are shared by every colour dialog opened from any instance of
		/// this form.
		/// </summary>
		private static readonly int[] customColors = new int[16];
		private static bool colorDialogFullOpen;
		/// <summary>
		/// Every slot starts as the ARGB value of Transparent until the user saves custom colours.
		/// </summary>
		static NodePropertiesForm() {
			for (int i = 0; i < customColors.Length; i++) {
				customColors[i] = Color.Transparent.ToArgb();
			}
		}

        /// <summary>
        /// Adapts an ExecutionBlock to IIndexableLongString by forwarding each member to it.
        /// Disposing the adapter disposes the wrapped block, so the adapter owns it.
        /// </summary>
        internal class ScriptTextSource : IDisposable, ZalriLio.Shared.Controls.SQL.IIndexableLongString

        {
		    private readonly ExecutionBlock underlying;
            public ScriptTextSource(ExecutionBlock underlying)
            {
                this.underlying = underlying;
            }

            public ExecutionBlock Underlying
            {
                get
                {
                    return this.underlying;
                }
            }

            public void Dispose()
            {
                this.Underlying.Dispose();
            }

            /// <summary>
            /// Line count forwarded as reported by the block.
            /// </summary>
            long ZalriLio.Shared.Controls.SQL.IIndexableLongString.LineCount
            {
                get
                {
                    return this.Underlying.LineCount;
                }
            }

            /// <summary>
            /// Character count forwarded as reported by the block.
            /// </summary>
            long ZalriLio.Shared.Controls.SQL.IIndexableLongString.CharCount
            {
                get
                {
                    return this.Underlying.CharCount;
                }
            }

            /// <summary>
            /// The int index is widened to long, and the result is rebuilt as the controls' Line
            /// type from the block line's contents and start index.
            /// </summary>
            ZalriLio.Shared.Controls.SQL.Line ZalriLio.Shared.Controls.SQL.IIndexableLongString.GetLine(int lineIndex)
            {
                ZalriLio.Shared.SQL.ExecutionBlock.Line line = this.Underlying.GetLine((long)lineIndex);
                return new ZalriLio.Shared.Controls.SQL.Line(line.Contents, line.StartIndex);
            }

            /// <summary>
            /// The block's stream is returned directly.
            /// </summary>
            System.IO.Stream ZalriLio.Shared.Controls.SQL.IIndexableLongString.GetStream()
            {
                return this.Underlying.GetStream();
            }
        }
    }
}
