/*
 * Tree node that shows a type's base type and implemented interfaces as a nested tree reaching up
 * through the hierarchy. On expansion it builds the whole tree at once, resolving each reference
 * and recursing into the resolved declaration inside a single BeginUpdate/EndUpdate pair. Copy
 * expands the node and writes the built tree to the clipboard as tab-indented text.
 */
namespace Reflector.Application.Browser
{
    using Annotations;
    using ReflectorCustomDialog;
    using ReflectorCustomDialog.FeatureReporting;
    using Reflector.CodeModel;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    internal class BaseTypeItem : AssemblyBrowserItem
    {
        private ITypeDeclaration type;

        public BaseTypeItem()
        {
        }

        [FeatureUsage]
        private void Copy()
        {
            ReflectorUsageReporter.FeatureUsed(0x12e);
            // Ensures the children exist; when the node is not in a tree, nothing is built and an
            // empty string is copied.
            this.PerformExpandItem();
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                this.Write(writer, string.Empty, base.Nodes);
                this.CopyToClipboard(writer.ToString());
            }
        }

        /// <summary>
        /// Recursively fills parentItem with the base type first and then the interfaces that
        /// Helper.GetInterfaces returns for the visibility settings. Each child's subtree is built
        /// before the child is added, and references that do not resolve become leaves. For
        /// example, class C : B, IDisposable gives children B and IDisposable, with B's own base
        /// type nested under B.
        /// </summary>
        private void ExpandItem(ITypeDeclaration value, AssemblyBrowserItem parentItem)
        {
            try
            {
                IVisibilityConfiguration service = (IVisibilityConfiguration) base.GetService(typeof(IVisibilityConfiguration));
                ITypeReference baseType = value.BaseType;
                if (baseType != null)
                {
                    TypeReferenceItem item = new TypeReferenceItem();
                    item.TypeReference = baseType;
                    // Context records the declaring type whose base list named this reference.
                    item.Context = value;
                    item.PerformExpandItem();
                    ITypeDeclaration typeDeclaration = baseType.Resolve();
                    if (typeDeclaration != null)
                    {
                        this.ExpandItem(typeDeclaration, item);
                    }
                    parentItem.Nodes.Add(item);
                }
                foreach (ITypeReference reference2 in Helper.GetInterfaces(value, service))
                {
                    TypeReferenceItem node = new TypeReferenceItem();
                    node.TypeReference = reference2;
                    node.Context = value;
                    node.PerformExpandItem();
                    ITypeDeclaration declaration2 = reference2.Resolve();
                    if (declaration2 != null)
                    {
                        this.ExpandItem(declaration2, node);
                    }
                    parentItem.Nodes.Add(node);
                }
            }
            catch (NullReferenceException exception)
            {
                // The error node is added to this item whichever level of the recursion failed,
                // and the rest of that level is skipped.
                ExceptionItem item3 = new ExceptionItem();
                base.Nodes.Add(item3);
                item3.Message = exception.Message;
            }
        }

        protected override void OnExpandItem(EventArgs e)
        {
            TreeView treeView = base.TreeView;
            if (treeView == null)
            {
                // Without a tree there is nothing to update; returning before the base call leaves
                // the node collapsed, so a later expand retries.
                return;
            }
            // Batches the recursive node creation into one repaint; EndUpdate runs even if an
            // exception escapes.
            treeView.BeginUpdate();
            try
            {
                this.ExpandItem(this.TypeDeclaration, this);
            }
            catch (NotSupportedException exception)
            {
                // A NotSupportedException from any level of the recursion appears here as a single
                // error node.
                ExceptionItem node = new ExceptionItem();
                node.Message = exception.Message;
                base.Nodes.Add(node);
            }
            finally
            {
                treeView.EndUpdate();
            }
            base.OnExpandItem(e);
        }

        protected override void OnPrepareItem(EventArgs e)
        {
            // The placeholder is always added; the hierarchy is computed only on expansion.
            base.Nodes.Add(new AssemblyBrowserItem());
            base.OnPrepareItem(e);
        }

        public override void Execute(string commandName)
        {
            string str;
            if ((str = commandName) != null)
            {
                if (str == "Copy")
                {
                    this.Copy();
                    return;
                }
            }
            // Other commands reach the base, which ignores them.
            base.Execute(commandName);
        }

        public override bool QueryStatus(string commandName)
        {
            string str;
            if (((str = commandName) != null) && (str == "Copy"))
            {
                return true;
            }
            return base.QueryStatus(commandName);
        }

        private void Write(StringWriter writer, string indentation, TreeNodeCollection nodes)
        {
            // Only TypeReferenceItem children are written; other children such as an
            // ExceptionItem are skipped.
            foreach (object child in nodes)
            {
                TypeReferenceItem item = child as TypeReferenceItem;
                if (item == null)
                {
                    continue;
                }
                writer.Write(indentation);
                // Each line holds the reference's name together with its resolution scope,
                // indented one tab per level.
                writer.Write(Helper.GetNameWithResolutionScope(item.TypeReference));
                writer.WriteLine();
                // A collapsed branch is written as a single line without its descendants.
                if (item.IsExpanded)
                {
                    this.Write(writer, indentation + "\t", item.Nodes);
                }
            }
        }

        public ITypeDeclaration TypeDeclaration
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
                base.Text = StringTable.GetString("Member.BaseType");
                base.ImageIndex = base.SelectedImageIndex = 0xa3;
                // Setting the declaration resets the node to a placeholder, and the hierarchy is
                // rebuilt on the next expand.
                this.PerformPrepareItem();
            }
        }

        public override string CommandBar
        {
            get
            {
                return (StringTable.GetString("Command.AssemblyBrowserItem") + "; " + StringTable.GetString("Command.TreeCommands"));
            }
        }
    }
}
