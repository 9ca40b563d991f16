/*
 * Tree nodes for a loaded assembly and for its resources folder. Setting Assembly labels the node,
 * picks an icon based on whether the assembly's Status is empty, and adds a placeholder. On
 * expansion the node creates one child per module, a resources folder when the assembly has
 * resources, and an error node carrying any non-empty Status. Commands arrive as strings through
 * QueryStatus and Execute, which map them to copy, close, save-to-files, analyzer, disassembler,
 * entry-point navigation and bookmark actions. FindModuleItem and FindResourceItem force expansion
 * so that other code can locate the child node that shows a given module or resource.
 */
namespace Reflector.Application.Browser
{
    using Annotations;
    using ReflectorCustomDialog;
    using ReflectorCustomDialog.FeatureReporting;
    using Reflector.CodeModel;
    using Reflector.CodeModel.Memory;
    using Reflector;
    using Reflector.Application.UserInterface;
    using System;
    using System.Collections;
    using System.Windows.Forms;

    public class AssemblyItem : AssemblyBrowserItem
    {
        public IAssembly Assembly
        {
            get
            {
                return (IAssembly) base.Value;
            }
            set
            {
                // When an existing assembly is replaced, the old label is cleared first; if the
                // new value is null, the node ends with no text and no placeholder child.
                if (base.Value != null)
                {
                    base.ImageIndex = base.SelectedImageIndex = 0x97;
                    base.Text = string.Empty;
                }
                base.Value = value;
                if (base.Value != null)
                {
                    base.Text = value.Name;
                    // An assembly counts as valid when its Status is null or empty; the same test
                    // enables the Save command.
                    if (this.IsValidAssembly())
                    {
                        base.ImageIndex = base.SelectedImageIndex = 0x97;
                    }
                    else
                    {
                        base.ImageIndex = base.SelectedImageIndex = 0xa6;
                    }
                }
                // Rebuilds the children; the placeholder is added only when an assembly is set.
                this.PerformPrepareItem();
            }
        }

        private bool CanGoToEntryPoint()
        {
            if (this.Assembly == null)
            {
                return false;
            }
            return (this.Assembly.EntryPoint != null);
        }

        [FeatureUsage]
        public void Close()
        {
            ReflectorUsageReporter.FeatureUsed(0x130);
            IAssemblyManager service = (IAssemblyManager) base.GetService(typeof(IAssemblyManager));
            if (service != null)
            {
                service.Unload(this.Assembly);
            }
            // Forces a collection after unloading, even when no assembly manager was available.
            GC.Collect();
        }

        [FeatureUsage]
        private void Copy()
        {
            ReflectorUsageReporter.FeatureUsed(0x12e);
            IAssembly assembly = this.Assembly;
            if (assembly != null)
            {
                this.CopyToClipboard(assembly.ToString());
            }
        }

        internal ResourceItem FindResourceItem(IResource value)
        {
            // Expansion is needed so the ResourcesItem child exists; if the item is already
            // expanded, nothing is rebuilt.
            base.PerformExpandItem();
            foreach (AssemblyBrowserItem item in base.Nodes)
            {
                ResourcesItem item2 = item as ResourcesItem;
                // Only the first ResourcesItem is searched, and OnExpandItem creates at most one;
                // null is returned when the assembly has no resources.
                if (item2 != null)
                {
                    return item2.FindResourceItem(value);
                }
            }
            return null;
        }

        internal ModuleItem FindModuleItem(IModule module)
        {
            base.PerformExpandItem();
            foreach (AssemblyBrowserItem node in base.Nodes)
            {
                ModuleItem item = node as ModuleItem;
                // The match is by reference, so the module must be the same object that the
                // assembly's Modules collection handed out.
                if ((item != null) && (module == item.Module))
                {
                    return item;
                }
            }
            return null;
        }

        [FeatureUsage]
        private void FileDisassembler()
        {
            ReflectorUsageReporter.FeatureUsed(0x12f);
            IAssemblyManager service = (IAssemblyManager) base.GetService(typeof(IAssemblyManager));
            ILanguageManager manager2 = (ILanguageManager) base.GetService(typeof(ILanguageManager));
            ITranslatorManager manager3 = (ITranslatorManager) base.GetService(typeof(ITranslatorManager));
            IConfigurationManager manager4 = (IConfigurationManager) base.GetService(typeof(IConfigurationManager));
            IConfiguration configuration = manager4["Languages"];
            // The namespace format falls back to the default shown when the Languages
            // configuration lacks the property; the dialog is owned by the window manager, which
            // is cast to a window handle.
            string format = (string) configuration.GetProperty("NamespaceFormatString", "#{0}#");
            ILanguage activeLanguage = manager2.ActiveLanguage;
            new FileDisassemblerDialog { 
                Disassembler = new FileDisassembler(this.Assembly, service, activeLanguage, manager3, format)
            }.ShowDialog((IWin32Window) base.GetService(typeof(IWindowManager)));
        }

        [FeatureUsage]
        private void GoToEntryPoint()
        {
            ReflectorUsageReporter.FeatureUsed(0x12d);
            IAssemblyBrowser service = (IAssemblyBrowser) base.GetService(typeof(IAssemblyBrowser));
            // Setting ActiveItem to the entry point method makes the browser select it;
            // QueryStatus enables this command only when an entry point exists.
            service.ActiveItem = this.Assembly.EntryPoint;
        }

        private bool IsValidAssembly()
        {
            IAssembly assembly = base.Value as IAssembly;
            return ((assembly != null) && string.IsNullOrEmpty(assembly.Status));
        }

        protected override void OnExpandItem(EventArgs e)
        {
            // Each child is added to the tree before its property is set, so the setter runs on a
            // node that already belongs to this tree; children appear as modules first, then the
            // resources folder, then an error node.
            foreach (IModule module in this.Assembly.Modules)
            {
                ModuleItem node = new ModuleItem();
                base.Nodes.Add(node);
                node.Module = module;
            }
            if (this.Assembly.Resources.Count > 0)
            {
                ResourcesItem item2 = new ResourcesItem();
                base.Nodes.Add(item2);
                item2.Assembly = this.Assembly;
            }
            // A non-empty Status is shown as an error child here; the same Status also sets the
            // error icon and disables Save.
            if ((this.Assembly.Status != null) && (this.Assembly.Status.Length > 0))
            {
                ExceptionItem item3 = new ExceptionItem();
                base.Nodes.Add(item3);
                item3.Message = this.Assembly.Status;
            }
            // Called last, so the node counts as expanded only after all its children exist.
            base.OnExpandItem(e);
        }

        protected override void OnPrepareItem(EventArgs e)
        {
            // Without an assembly there is nothing to expand, so no placeholder is added and the
            // node shows no expand button.
            if (base.Value != null)
            {
                base.Nodes.Add(new AssemblyBrowserItem());
            }
            base.OnPrepareItem(e);
        }

        public override void Activate()
        {
            this.ShowDisassembler();
        }

        public override void Execute(string commandName)
        {
            // Unknown commands fall through silently, because the base Execute is not called here.
            switch (commandName)
            {
                case "Command.ShowInDisassembler":
                    this.ShowDisassembler();
                    return;

                case "Save":
                    this.FileDisassembler();
                    return;

                case "ShowInAnalyzer":
                    this.ShowAnalyzer();
                    return;

                case "Command.GoToEntryPoint":
                    this.GoToEntryPoint();
                    return;

                case "Command.Close":
                    this.Close();
                    return;

                case "Copy":
                    this.Copy();
                    return;

                case "AddBookmark":
                    this.ToggleBookmark();
                    return;
            }
        }

        public override bool QueryStatus(string commandName)
        {
            switch (commandName)
            {
                case "Copy":
                case "Command.Close":
                case "Command.ShowInDisassembler":
                case "ShowInAnalyzer":
                case "AddBookmark":
                    return true;

                case "Command.GoToEntryPoint":
                    return this.CanGoToEntryPoint();

                // Saving to files is offered only for an assembly whose Status is empty.
                case "Save":
                    return this.IsValidAssembly();
            }
            // Anything not listed here is disabled by the base implementation.
            return base.QueryStatus(commandName);
        }

        public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
        {
            // The writer is bound to the given formatter and configuration and renders the
            // assembly declaration in the given language.
            ILanguageWriter writer = language.GetWriter(formatter, configuration);
            writer.WriteAssembly(this.Assembly);
        }

        public override string CommandBar
        {
            get
            {
                return StringTable.GetString("Command.AssemblyBrowserItem");
            }
        }

        /// <summary>
        /// Folder node that groups the assembly's resources; it always shows an expand button and,
        /// on expansion, builds one ResourceItem per resource in sorted order.
        /// </summary>
        internal class ResourcesItem : AssemblyBrowserItem
        {
            private IAssembly assembly;

            private IEnumerable GetResources()
            {
                ArrayList assemblyResources = new ArrayList(0);
                assemblyResources.AddRange(this.Assembly.Resources);
                // The default sort needs the resource objects to be comparable, and ArrayList.Sort
                // throws InvalidOperationException if they are not.
                assemblyResources.Sort();
                return assemblyResources;
            }

            internal ResourceItem FindResourceItem(IResource value)
            {
                base.PerformExpandItem();
                // A resource nested inside an embedded resource is found in two steps: first its
                // parent's node at this level, then, after expanding that node, the child whose
                // Name matches. For example, an entry inside a resources file selects the file's
                // node, expands it, and returns the entry's node.
                ResourceInEmbeddedResource resource = value as ResourceInEmbeddedResource;
                if (resource != null)
                {
                    value = resource.Parent;
                }
                foreach (ResourceItem item in base.Nodes)
                {
                    if (value == item.Resource)
                    {
                        if (resource != null)
                        {
                            item.PerformExpandItem();
                            foreach (ResourceItem item2 in item.Nodes)
                            {
                                if (resource.Name == item2.Resource.Name)
                                {
                                    return item2;
                                }
                            }
                        }
                        // This is also returned when no nested child has the wanted name, so
                        // callers get the containing resource rather than null.
                        return item;
                    }
                }
                return null;
            }

            protected override void OnExpandItem(EventArgs e)
            {
                foreach (IResource resource in this.GetResources())
                {
                    ResourceItem node = new ResourceItem();
                    base.Nodes.Add(node);
                    node.Resource = resource;
                }
                base.OnExpandItem(e);
            }

            protected override void OnPrepareItem(EventArgs e)
            {
                // Added unconditionally, so the folder always shows an expand button.
                base.Nodes.Add(new AssemblyBrowserItem());
                base.OnPrepareItem(e);
            }

            public IAssembly Assembly
            {
                get
                {
                    return this.assembly;
                }
                set
                {
                    this.assembly = value;
                    base.Text = StringTable.GetString("Member.Resources");
                    base.ImageIndex = base.SelectedImageIndex = 0x9c;
                    // Replaces any built children with the placeholder.
                    this.PerformPrepareItem();
                }
            }
        }
    }
}
