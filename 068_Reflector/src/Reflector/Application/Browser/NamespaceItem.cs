/*
 * Shows a namespace as a node in the assembly browser tree, whose children are the namespace's
 * visible type declarations. Preparing the node adds only one empty placeholder child, and only
 * when at least one type passes the visibility configuration. Expanding it builds a
 * TypeDeclarationItem for each visible type, in sorted order. AddTypes merges in types that arrive
 * later, and Execute and QueryStatus handle the namespace's commands, passing unknown commands to
 * the base class.
 */
#region Using Directives

using Reflector.CodeModel;

using System;
using System.Collections;
using System.Windows.Forms;

#endregion

namespace Reflector.Application.Browser
{
    internal class NamespaceItem : AssemblyBrowserItem
    {        
        #region Public Properties

        public INamespace Namespace
        {
            get { return (INamespace) this.Value; }
            set
            {
                this.Value = value;
                this.ImageIndex = this.SelectedImageIndex = 1;
                // An empty Name marks the global namespace, which is labelled GlobalTag.Tag so the
                // node is not blank; a null value throws here.
                this.Text = (value.Name.Length == 0) ? GlobalTag.Tag : value.Name;
            }
        }

        public override String CommandBar
        {
            get { return CommandBarNames.NamespaceCommandBar; }
        }

        #endregion

        #region Public Methods

        public override void Activate()
        {
            ShowDisassembler();
        }
        
        public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
        {
            ILanguageWriter writer = language.GetWriter(formatter, configuration);
            writer.WriteNamespace(this.Namespace);
        }

        #endregion

        #region Friend Methods

        internal void AddTypes(ITypeDeclarationCollection types)
        {
            // Once the node is expanded its child nodes already exist, so each new visible type
            // must be placed among them directly; invisible types are skipped, and only tree nodes
            // are added in this branch.
            if (this.IsExpanded)
            {
                IVisibilityConfiguration visibilityConfiguration = (IVisibilityConfiguration) this.GetService(typeof(IVisibilityConfiguration));
                foreach (ITypeDeclaration type in types)
                {
                    if (!Helper.IsVisible(type, visibilityConfiguration)) continue;
                    TypeDeclarationItem item = new TypeDeclarationItem();
                    item.TypeDeclaration = type;
                    // A linear scan finds the first node whose Text sorts at or after the new
                    // item's, which assumes the children are in ascending Text order. Example:
                    // with children Alpha and Gamma, adding Beta stops at index 1, and a duplicate
                    // name goes in front of the existing node.
                    int index = 0;
                    while (index < this.Nodes.Count)
                    {
                        if (this.Nodes[index].Text.CompareTo(item.Text) >= 0) break;
                        index++;
                    }
                    this.Nodes.Insert(index, item);
                }
            }
            else
            {
                // When the node is not expanded, the types are appended to the namespace without
                // filtering, and visibility is applied later when OnExpandItem builds the
                // children; PerformPrepareItem then runs the prepare step again for the changed
                // collection.
                this.Namespace.Types.AddRange(types);
                this.PerformPrepareItem();
            }
        }

        internal TypeDeclarationItem FindTypeDeclarationItem(ITypeDeclaration typeDeclaration)
        {
            // Expands first so the type nodes exist, then matches declarations with Equals.
            // Placeholder and other node kinds are skipped, and null means no child holds the
            // type.
            this.PerformExpandItem();
            foreach (AssemblyBrowserItem item in this.Nodes)
            {
                TypeDeclarationItem candidate = item as TypeDeclarationItem;
                if (candidate != null && typeDeclaration.Equals(candidate.TypeDeclaration))
                {
                    return candidate;
                }
            }
            return null;
        }

        #endregion

        #region Protected Methods

        protected override void OnPrepareItem(EventArgs e)
        {
            IVisibilityConfiguration visibilityConfiguration = (IVisibilityConfiguration) this.GetService(typeof(IVisibilityConfiguration));

            ITypeDeclarationCollection types = this.Namespace.Types;
            // One placeholder is enough to make the node expandable, so the loop stops at the
            // first visible type; with no visible types the node gets no children.
            for (int index = 0; index < types.Count; index++)
            {
                if (!Helper.IsVisible(types[index], visibilityConfiguration)) continue;
                this.Nodes.Add(new AssemblyBrowserItem());
                break;
            }
            base.OnPrepareItem(e);
        }

        protected override void OnExpandItem(EventArgs e)
        {
            IVisibilityConfiguration visibilityConfiguration = (IVisibilityConfiguration) this.GetService(typeof(IVisibilityConfiguration));
            // Visible types are collected and then sorted with their default comparison before any
            // node is made, so the expanded children come out ordered.
            ArrayList types = new ArrayList(0);
            ITypeDeclarationCollection declaredTypes = this.Namespace.Types;
            if (declaredTypes.Count > 0)
            {
                foreach (ITypeDeclaration declaredType in declaredTypes)
                {
                    if (Helper.IsVisible(declaredType, visibilityConfiguration)) types.Add(declaredType);
                }
            }
            types.Sort();
            foreach (ITypeDeclaration type in types)
            {
                TypeDeclarationItem item = new TypeDeclarationItem();
                item.TypeDeclaration = type;
                this.Nodes.Add(item);
            }
            base.OnExpandItem(e);
        }

        public override void Execute(string commandName)
        {
            switch (commandName)
            {
                case CommandNames.Copy:
                    CopyToClipboard(this.Namespace.Name);
                    break;

                case CommandNames.ActivateItem:
                    this.ShowDisassembler();
                    break;

                case CommandNames.ShowMetadataAnalyzer:
                    this.ShowAnalyzer();
                    break;

                case CommandNames.SearchOnline:
                    BingSearch binSearch = new BingSearch(this.Namespace);
                    binSearch.Navigate();
                    break;

                case CommandNames.Help:
                    MsdnHelp msdnHelp = new MsdnHelp(this.Namespace);
                    msdnHelp.Navigate();
                    break;
                default:
                    base.Execute(commandName);
                    break;
            }
        }

        public override bool QueryStatus(string commandName)
        {
            switch (commandName)
            {
                case CommandNames.Copy:
                case CommandNames.ActivateItem:
                case CommandNames.ShowMetadataAnalyzer:
                case CommandNames.SearchOnline:
                // These two commands are reported as enabled here, but Execute leaves them to the
                // base class.
                case CommandNames.ReferenceAssemblies:
                case CommandNames.ReferencedBy:
                    return true;

                case CommandNames.Help:
                    // Help is enabled only when the help navigator built for this namespace
                    // reports itself enabled.
                    MsdnHelp msdnHelp = new MsdnHelp(this.Namespace);
                    return msdnHelp.Enabled;

                default:
                    return base.QueryStatus(commandName);
            }
        }

        #endregion
    }
}
