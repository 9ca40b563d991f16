/*
 * Tree node for an assembly reference that expands into the references of the referenced assembly,
 * forming a dependency tree that grows as the user opens it. Expansion resolves the reference and
 * adds one child for each reference of each of its modules. It stops when the same reference
 * already appears among its ancestors, so cyclic dependencies do not nest without end. Activating
 * the node or running the GoToAssembly command selects the reference in the browser, and Copy puts
 * its text on the clipboard.
 */
namespace Reflector.Application.Browser
{
    using Annotations;
    using ReflectorCustomDialog;
    using ReflectorCustomDialog.FeatureReporting;
    using Reflector.CodeModel;
    using System;
    using System.Windows.Forms;

    internal class AssemblyReferenceItem : AssemblyBrowserItem
    {
        private IModule module;

        public AssemblyReferenceItem()
        {
        }

        [FeatureUsage]
        private void GoToAssembly()
        {
            ReflectorUsageReporter.FeatureUsed(0x131);
            IAssemblyBrowser service = (IAssemblyBrowser) base.GetService(typeof(IAssemblyBrowser));
            if (service != null)
            {
                service.ActiveItem = this.AssemblyReference;
            }
        }

        protected override void OnExpandItem(EventArgs e)
        {
            // Walks up through consecutive AssemblyReferenceItem ancestors only. For example, with
            // A referencing B and B referencing A, expanding the inner A finds the outer A equal
            // and returns with no children and without calling the base, so the node stays
            // collapsed.
            for (AssemblyReferenceItem item = base.Parent as AssemblyReferenceItem; item != null; item = item.Parent as AssemblyReferenceItem)
            {
                if (this.AssemblyReference.Equals(item.AssemblyReference))
                {
                    return;
                }
            }
            try
            {
                IAssembly assembly = this.AssemblyReference.Resolve();
                if (assembly != null)
                {
                    // Children carry this item's Module rather than the module they were found in,
                    // so every node in one chain shares the module of its root.
                    foreach (IModule module in assembly.Modules)
                    {
                        foreach (IAssemblyReference reference in module.AssemblyReferences)
                        {
                            AssemblyReferenceItem node = new AssemblyReferenceItem();
                            base.Nodes.Add(node);
                            node.AssemblyReference = reference;
                            node.Module = this.Module;
                        }
                    }
                }
                else
                {
                    // Resolve returned null, so an error node explains that the assembly is
                    // missing instead of the node showing nothing.
                    ExceptionItem item2 = new ExceptionItem();
                    item2.Message = StringTable.GetString("Message.UnableToResolveAssembly");
                    base.Nodes.Add(item2);
                }
            }
            catch (NullReferenceException exception)
            {
                // A NullReferenceException during resolution or enumeration becomes an error node
                // with its message; other exceptions propagate.
                ExceptionItem item3 = new ExceptionItem();
                item3.Message = exception.Message;
                base.Nodes.Add(item3);
            }
            base.OnExpandItem(e);
        }

        protected override void OnPrepareItem(EventArgs e)
        {
            // A placeholder is always added, because whether any references exist is known only
            // after resolving.
            base.Nodes.Add(new AssemblyBrowserItem());
            base.OnPrepareItem(e);
        }

        public override void Activate()
        {
            this.GoToAssembly();
        }

        public override void Execute(string commandName)
        {
            switch (commandName)
            {
                case "Copy":
                    this.CopyToClipboard(this.AssemblyReference.ToString());
                    return;

                case "Command.GoToAssembly":
                    this.GoToAssembly();
                    return;
            }
            // Other commands go to the base, which ignores them.
            base.Execute(commandName);
        }

        public override bool QueryStatus(string commandName)
        {
            string str;
            if (((str = commandName) != null) && ((str == "Copy") || str == "Command.GoToAssembly"))
            {
                return true;
            }
            return base.QueryStatus(commandName);
        }

        public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
        {
            ILanguageWriter writer = language.GetWriter(formatter, configuration);
            writer.WriteAssemblyReference(this.AssemblyReference);
        }

        public IAssemblyReference AssemblyReference
        {
            get
            {
                return (IAssemblyReference) base.Value;
            }
            set
            {
                // The value must not be null, since its Name becomes the label; the placeholder
                // replaces any children that were already built.
                base.Value = value;
                base.ImageIndex = base.SelectedImageIndex = 0x98;
                base.Text = value.Name;
                this.PerformPrepareItem();
            }
        }

        public override string CommandBar
        {
            get
            {
                return (StringTable.GetString("Command.AssemblyBrowserItem") + "; " + StringTable.GetString("Command.AssemblyReferenceItem"));
            }
        }

        public IModule Module
        {
            get
            {
                return this.module;
            }
            set
            {
                this.module = value;
            }
        }
    }
}
