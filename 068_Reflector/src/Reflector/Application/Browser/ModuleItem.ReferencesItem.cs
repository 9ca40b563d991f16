/*
 * Nested References node of a module item that lists the module's assembly references and then its
 * module references as child nodes. Setting Module labels the node and prepares it with a
 * placeholder child. Expanding it builds one AssemblyReferenceItem or ModuleReferenceItem per
 * reference, and each child is told which module it belongs to.
 */
namespace Reflector.Application.Browser;

using System;
using System.Collections;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal partial class ModuleItem
{
    internal class ReferencesItem : AssemblyBrowserItem
    {
        private IModule module;

        public IModule Module
        {
            get => this.module;
            set
            {
                this.module = value;
                this.Text = "References";
                this.ImageIndex = this.SelectedImageIndex = 155;
                this.PerformPrepareItem();
                return;
            }
        }

        protected override void OnExpandItem(EventArgs e)
        {
            // Assembly references are always listed before module references, and each group is
            // sorted on its own.
            foreach (IAssemblyReference assemblyReference in this.GetAssemblyReferences())
            {
                var item = new AssemblyReferenceItem();
                item.AssemblyReference = assemblyReference;
                item.Module = this.Module;
                this.Nodes.Add(item);
            }

            foreach (IModuleReference moduleReference in this.GetModuleReferences())
            {
                var item = new ModuleReferenceItem();
                item.ModuleReference = moduleReference;
                item.Module = module;
                this.Nodes.Add(item);
            }
            base.OnExpandItem(e);
        }

        protected override void OnPrepareItem(EventArgs e)
        {
            this.Nodes.Add(new AssemblyBrowserItem());
            base.OnPrepareItem(e);
        }

        private ICollection GetAssemblyReferences()
        {
            var references = new ArrayList(0);
            references.AddRange(this.Module.AssemblyReferences);
            // ArrayList.Sort relies on the elements' IComparable implementation, so the order
            // follows whatever the reference types define; the module's own collection is copied
            // and left unsorted.
            references.Sort();

            return references;
        }

        private ICollection GetModuleReferences()
        {
            var references = new ArrayList(0);
            references.AddRange(this.Module.ModuleReferences);
            references.Sort();

            return references;
        }
    }

}
