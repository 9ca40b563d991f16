/*
 * Shows a two-level tree of a database object's dependencies: a bold "Used by" root and a bold
 * "Uses" root, each listing dependencies by fully qualified name with an icon for the object type.
 * A static map from SqlPromptObjectType to image is loaded into the control's ImageList, keyed by
 * the type's name, so each child node picks its icon by ImageKey. Populate rebuilds the tree from
 * two collections, and CopyToClipboard writes the same two levels out as indented text. WndProc
 * drops most mouse input, letting through right-button presses and the wheel, and a mouse press
 * does not activate the form.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using ZalriLio.SQLPrompt.CommonUI.Forms.Errors;
    using ZalriLio.SqlPrompt.Engine.ColumnDependencies;
    using SqlPrompt.Metadata;
    using SqlPrompt.Metadata.Utils;
    using TreeView = System.Windows.Forms.TreeView;

    public class DependenciesTreeView : TreeView
    {
        /// <summary>
        /// Several object types share one image, for example every function kind uses the Function
        /// icon. The same Image is then added under each type's key. A type that isn't in this map
        /// has no image under its key in the ImageList.
        /// </summary>
        private static readonly Dictionary<SqlPromptObjectType, Image> _objectImageMap = new Dictionary<SqlPromptObjectType, Image>
        {
            {SqlPromptObjectType.AggregateFunction, CommonUI.Resources.CandidateIcons.AggregateFunction},
            {SqlPromptObjectType.Alias            , CommonUI.Resources.CandidateIcons.Alias},
            {SqlPromptObjectType.AssemblyFunction , CommonUI.Resources.CandidateIcons.Function},
            {SqlPromptObjectType.AssemblyTVF      , CommonUI.Resources.CandidateIcons.Function},
            {SqlPromptObjectType.CheckConstraint  , CommonUI.Resources.CandidateIcons.CheckConstraint},
            {SqlPromptObjectType.ClrProperty      , CommonUI.Resources.CandidateIcons.ClrProperty},
            {SqlPromptObjectType.ClrMethod        , CommonUI.Resources.CandidateIcons.Function},
            {SqlPromptObjectType.Column           , CommonUI.Resources.CandidateIcons.Column},
            {SqlPromptObjectType.Contract         , CommonUI.Resources.CandidateIcons.Contract},
            {SqlPromptObjectType.Cursor           , CommonUI.Resources.CandidateIcons.Cursor},
            {SqlPromptObjectType.CursorVariable   , CommonUI.Resources.CandidateIcons.Variable},
            {SqlPromptObjectType.DatabaseSynonym  , CommonUI.Resources.CandidateIcons.Synonym},
            {SqlPromptObjectType.Database         , CommonUI.Resources.CandidateIcons.Database},
            {SqlPromptObjectType.DatabaseRole     , CommonUI.Resources.CandidateIcons.Role},
            {SqlPromptObjectType.DataType         , CommonUI.Resources.CandidateIcons.BuiltInDataType},
            {SqlPromptObjectType.DatabaseDdlTrigger,CommonUI.Resources.CandidateIcons.Trigger},
            {SqlPromptObjectType.Default          , CommonUI.Resources.CandidateIcons.Default},
            {SqlPromptObjectType.Filegroup        , CommonUI.Resources.CandidateIcons.Filegroup},
            {SqlPromptObjectType.ForeignKeyJoinCondition, CommonUI.Resources.CandidateIcons.JoinConditionForeignKeyFull},
            {SqlPromptObjectType.ForeignKey       , CommonUI.Resources.CandidateIcons.ForeignKey},
            {SqlPromptObjectType.Index            , CommonUI.Resources.CandidateIcons.Index},
            {SqlPromptObjectType.JoinCondition    , CommonUI.Resources.CandidateIcons.JoinConditionOther},
            {SqlPromptObjectType.LinkedServer     , CommonUI.Resources.CandidateIcons.LinkedServer},
            {SqlPromptObjectType.Login            , CommonUI.Resources.CandidateIcons.Login},
            {SqlPromptObjectType.MergedAssemblyTVF, CommonUI.Resources.CandidateIcons.Function},
            {SqlPromptObjectType.MessageType      , CommonUI.Resources.CandidateIcons.MessageType},
            {SqlPromptObjectType.MigrationSyntheticForeignKey, CommonUI.Resources.CandidateIcons.JoinConditionOther},
            {SqlPromptObjectType.Function         , CommonUI.Resources.CandidateIcons.Function },
            {SqlPromptObjectType.PrimaryKey       , CommonUI.Resources.CandidateIcons.PrimaryKey },
            {SqlPromptObjectType.ReplicatedTable  , CommonUI.Resources.CandidateIcons.Synonym },
            {SqlPromptObjectType.Queue            , CommonUI.Resources.CandidateIcons.Queue},
            {SqlPromptObjectType.RemoteServiceBinding  , CommonUI.Resources.CandidateIcons.Route},
            {SqlPromptObjectType.Rule                  , CommonUI.Resources.CandidateIcons.Rule},
            {SqlPromptObjectType.ScalarFunction        , CommonUI.Resources.CandidateIcons.Function },
            {SqlPromptObjectType.SecurityPolicy        , CommonUI.Resources.CandidateIcons.Synonym },
            {SqlPromptObjectType.SequenceVariable      , CommonUI.Resources.CandidateIcons.Variable },
            {SqlPromptObjectType.Schema                , CommonUI.Resources.CandidateIcons.Schema},
            {SqlPromptObjectType.Sequence              , CommonUI.Resources.CandidateIcons.Sequence},
            {SqlPromptObjectType.ServerRole            , CommonUI.Resources.CandidateIcons.Role},
            {SqlPromptObjectType.Service               , CommonUI.Resources.CandidateIcons.Service},
            {SqlPromptObjectType.Snippet               , CommonUI.Resources.CandidateIcons.Snippet},
            {SqlPromptObjectType.SqlCmdVariable        , CommonUI.Resources.CandidateIcons.SqlCmdVariable},
            {SqlPromptObjectType.Statistics            , CommonUI.Resources.CandidateIcons.Statistics},
            {SqlPromptObjectType.StoredProcedure       , CommonUI.Resources.CandidateIcons.StoredProcedure},
            {SqlPromptObjectType.Table                 , CommonUI.Resources.CandidateIcons.Table},
            {SqlPromptObjectType.Synonym               , CommonUI.Resources.CandidateIcons.Synonym},
            {SqlPromptObjectType.SystemObject          , CommonUI.Resources.CandidateIcons.Synonym},
            {SqlPromptObjectType.TableFunction         , CommonUI.Resources.CandidateIcons.TableFunction},
            {SqlPromptObjectType.Variable              , CommonUI.Resources.CandidateIcons.Variable},
            {SqlPromptObjectType.Transaction           , CommonUI.Resources.CandidateIcons.Transaction},
            {SqlPromptObjectType.Trigger               , CommonUI.Resources.CandidateIcons.Trigger},
            {SqlPromptObjectType.UniqueConstraint      , CommonUI.Resources.CandidateIcons.UniqueConstraint},
            {SqlPromptObjectType.User                  , CommonUI.Resources.CandidateIcons.User},
            {SqlPromptObjectType.UserDefinedType       , CommonUI.Resources.CandidateIcons.UserDefinedType},
            {SqlPromptObjectType.UnknownObject         , CommonUI.Resources.CandidateIcons.Synonym},
            {SqlPromptObjectType.View                  , CommonUI.Resources.CandidateIcons.View},
            {SqlPromptObjectType.XmlSchemaCollection   , CommonUI.Resources.CandidateIcons.XmlSchemaCollection}
        };

        public DependenciesTreeView()
        {
            // The control font is made bold, so root nodes are drawn bold. Child nodes override it
            // with a regular NodeFont built from this font.
            Font = new Font(Font, FontStyle.Bold);
            // Each instance builds its own ImageList from the shared static map.
            ImageList = CreateImageList();
        }

        public void CopyToClipboard()
        {
            // An empty tree leaves the clipboard untouched.
            if (Nodes.Count == 0)
                return;

            string nodeNames = GetNodeNames();

            try
            {
                // Only ExternalException is turned into an error dialog here; any other exception
                // goes on to the caller.
                ClipboardWrapper.SafeSetDataObject(nodeNames, true, 10, 100);
            }
            catch (ExternalException)
            {
                ErrorMessageDialog.ShowPlainTextErrorMessage("Error copying content to clipboard",
                    "An error occurred when trying to copy the content to the clipboard.");
            }
        }

        /// <summary>
        /// Walks only the roots and their direct children, which is all that Populate creates.
        /// Example: a root "Uses (2):" with dbo.A and dbo.B gives three lines, the two child lines
        /// indented by two spaces.
        /// </summary>
        private string GetNodeNames()
        {
            StringBuilder sb = new StringBuilder();

            foreach (TreeNode rootNode in Nodes)
            {
                sb.AppendLine(rootNode.Text);

                foreach (TreeNode childNode in rootNode.Nodes)
                {
                    sb.AppendLine("  " + childNode.Text);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Clears the tree and rebuilds it with "Used by" first and "Uses" second. An empty
        /// collection adds no root, so the tree ends up with zero, one or two roots. A null
        /// collection throws at its Count, but the finally block still resumes layout.
        /// </summary>
        public void Populate(ICollection<Dependency> usedBy, ICollection<Dependency> uses)
        {
            try
            {
                SuspendLayout();
                Nodes.Clear();

                Populate("Used by", usedBy);
                Populate("Uses", uses);

                if (Nodes.Count > 0)
                {
                    // Scrolls back to the first root after the rebuild.
                    Nodes[0].EnsureVisible();
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        private void Populate(string rootNodeText, ICollection<Dependency> dependencies)
        {
            // Example: three dependencies under "Uses" give a root with the text "Uses (3):" and
            // three children below it.
            if (dependencies.Count == 0) return;

            var node = new TreeNode {Text = $"{rootNodeText} ({dependencies.Count}):"};
            Nodes.Add(node);

            // Children are sorted by fully qualified name with the default string comparer, not
            // kept in the collection's order.
            foreach (Dependency dependency in dependencies.OrderBy(d => d.FullyQualifiedName))
            {
                // Name and Text both hold the fully qualified name, and Tag keeps the Dependency
                // object. Both image keys are the enum name, which matches the keys added in
                // CreateImageList. Each child gets its own regular Font built from the bold
                // control font.
                var childNode = new TreeNode
                {
                    Name = dependency.FullyQualifiedName,
                    Text = dependency.FullyQualifiedName,
                    Tag = dependency,
                    NodeFont = new Font(Font, FontStyle.Regular),
                    ImageKey = dependency.ObjectType.ToString(),
                    SelectedImageKey = dependency.ObjectType.ToString()
                };
                node.Nodes.Add(childNode);
            }

            // Each root is expanded as it is built, because WndProc drops left clicks, so the
            // mouse can't expand or collapse it.
            node.Expand();
        }

        // Ignores mouse messages other than right clicks and the mouse wheel
        protected override void WndProc(ref Message m)
        {
            // Messages 512 to 521 cover mouse moves and button presses. Within that range only 516
            // and 517 get through, so double-clicks and every other button message are dropped.
            // The wheel message, 522, lies outside the range and reaches the base handler.
            // Keyboard messages are not filtered here.
            if (m.Msg >= 512 && m.Msg < 522 && !IsRightClickMessage(m)) //WM_MOUSEFIRST up to WM_MOUSEWHEEL
            {
                return;
            }

            // 33 lies below the filtered range, so this message always reaches this check.
            if (m.Msg == 33) // WM_MOUSEACTIVATE (when mouse is pressed over a control that's not in focus) 
            {
                m.Result = new System.IntPtr(3); //prevent the form from being activated 
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        private static bool IsRightClickMessage(Message message)
        {
            var winMessage = message.Msg;
            // Checks only the message id, letting right-button down and up through the mouse
            // filter above.
            return winMessage == 516 || winMessage == 517; //WM_RBUTTONDOWN or WM_RBUTTONUP
        }

        /// <summary>
        /// Each image is added under its enum name, for example Table, so a node whose ImageKey is
        /// dependency.ObjectType.ToString() finds its icon.
        /// </summary>
        private static ImageList CreateImageList()
        {
            var imageList = new ImageList();

            foreach (KeyValuePair<SqlPromptObjectType, Image> pair in _objectImageMap)
            {
                SqlPromptObjectType kind = pair.Key;
                Image image = pair.Value;
                imageList.Images.Add(kind.ToString(), image);
            }

            return imageList;
        }
    }
}
