/*
 * Base tree node for the assembly browser that fills its children lazily and routes commands. A
 * subclass adds a placeholder child in OnPrepareItem so the node shows an expand button.
 * PerformExpandItem clears that placeholder and lets OnExpandItem build the real children, and
 * collapsing discards them and restores the placeholder. The isCollapsed flag turns repeated
 * expand or collapse calls into no-ops. Services come from the owning tree's service provider, and
 * the protected helpers use them to copy text, open the analyzer or disassembler, and toggle a
 * bookmark for the node's Value.
 */
namespace Reflector.Application.Browser
{
    using Annotations;
    using ReflectorCustomDialog;
    using ReflectorCustomDialog.FeatureReporting;
    using Reflector;
    using Reflector.CodeModel;
    using Reflector.Application.Analyzer;
    using Reflector.Application.UserInterface;
    using System;
    using System.Windows.Forms;

    public class AssemblyBrowserItem : TreeNode, IServiceProvider, ICommandTarget
    {
        /// <summary>
        /// Starts true so the first PerformExpandItem builds children; only the base OnExpandItem
        /// and OnCollapseItem change it.
        /// </summary>
        private bool isCollapsed = true;

        public AssemblyBrowserItem()
        {
        }

        /// <summary>
        /// Returns null when the node is not yet in a tree or the tree has no provider, so callers
        /// must check the result; a node that has been created but not yet added cannot reach any
        /// service.
        /// </summary>
        public object GetService(Type serviceType)
        {
            AssemblyTreeView treeView = (AssemblyTreeView) base.TreeView;
            if (treeView != null)
            {
                IServiceProvider serviceProvider = treeView.ServiceProvider;
                if (serviceProvider != null)
                {
                    return serviceProvider.GetService(serviceType);
                }
            }
            return null;
        }

        [FeatureUsage]
        protected void CopyToClipboard(string value)
        {
            ReflectorUsageReporter.FeatureUsed(300);
            try
            {
                // Passing true asks the clipboard to keep the data after the application exits.
                Clipboard.SetDataObject(value, true);
            }
            catch (SystemException exception)
            {
                // Clipboard failures, such as the clipboard being held by another process, are
                // shown to the user instead of propagating.
                MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public virtual void Execute(string commandName)
        {
        }

        public void PerformCollapseItem()
        {
            if (!this.isCollapsed)
            {
                this.OnCollapseItem(EventArgs.Empty);
            }
        }

        public void PerformExpandItem()
        {
            if (this.isCollapsed)
            {
                // Removes the placeholder before the subclass adds real children; otherwise it
                // would stay behind as an extra empty node.
                base.Nodes.Clear();
                this.OnExpandItem(EventArgs.Empty);
            }
        }

        public void PerformPrepareItem()
        {
            base.Nodes.Clear();
            this.OnPrepareItem(EventArgs.Empty);
        }
        [FeatureUsage]
        protected void ShowAnalyzer()
        {
            ReflectorUsageReporter.FeatureUsed(0x12a);
            IWindowManager service = (IWindowManager) this.GetService(typeof(IWindowManager));
            if (service != null)
            {
                AnalyzerWindow content = (AnalyzerWindow) service.Windows["Analyzer"].Content;
                content.Add(this.Value);
                service.Windows["Analyzer"].Visible = true;
            }
        }

        [FeatureUsage]
        protected void ShowDisassembler()
        {
            ReflectorUsageReporter.FeatureUsed(0x129);
            IWindowManager service = (IWindowManager) this.GetService(typeof(IWindowManager));
            if (service != null)
            {
                DisassemblerWindow content = (DisassemblerWindow) service.Windows["Disassembler"].Content;
                content.ActiveLanguage = null;
                service.Windows["Disassembler"].Visible = true;
                service.Windows["Disassembler"].Focus();
            }
        }

        [FeatureUsage]
        protected void ToggleBookmark()
        {
            ReflectorUsageReporter.FeatureUsed(0x12b);
            IBookmarkManager service = (IBookmarkManager) this.GetService(typeof(IBookmarkManager));
            if (service != null)
            {
                CodeIdentifier identifier = new CodeIdentifier(this.Value);
                // The identifier string is the key, so toggling twice on the same member leaves
                // the bookmarks as they were.
                if (service.Bookmarks.Contains(identifier.Identifier))
                {
                    service.Bookmarks.Remove(identifier.Identifier);
                }
                else
                {
                    service.Bookmarks.Add(identifier.Identifier);
                }
            }
        }

        public virtual void Activate()
        {
        }

        protected virtual void OnCollapseItem(EventArgs e)
        {
            // Throws away the built children and re-adds the placeholder through OnPrepareItem, so
            // the next expand rebuilds them from the current Value.
            base.Nodes.Clear();
            this.OnPrepareItem(EventArgs.Empty);
            this.isCollapsed = true;
        }

        protected virtual void OnExpandItem(EventArgs e)
        {
            // Overrides call this after adding their children; if an override returns early, the
            // node stays collapsed and a later expand tries again.
            this.isCollapsed = false;
        }

        protected virtual void OnPrepareItem(EventArgs e)
        {
        }

        public virtual bool QueryStatus(string commandName)
        {
            // Commands stay disabled unless a subclass claims them.
            return false;
        }

        public virtual void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
        {
        }

        public object Value
        {
            get
            {
                // The value is stored in the node's Tag, so anything else that writes Tag replaces
                // the item's value.
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }

        public virtual string CommandBar
        {
            get
            {
                return StringTable.GetString("Command.BrowserCommandBase");
            }
        }
    }
}
