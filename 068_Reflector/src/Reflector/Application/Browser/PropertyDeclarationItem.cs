/*
 * Shows a property declaration as a browser tree node whose children are its accessor methods.
 * Setting PropertyDeclaration fills in the label, icon and colour and then prepares the node.
 * Preparing adds a placeholder child when a getter or setter reference exists, and expanding
 * resolves those references into MethodDeclarationItem children. Besides disassembly on
 * activation, the node copies the property name and jumps to the property's type.
 */
#region Using Directives

using Reflector.CodeModel;

using System;
using System.Drawing;
using System.Windows.Forms;

using Annotations;

#endregion

namespace Reflector.Application.Browser
{
    internal class PropertyDeclarationItem : MemberDeclarationItem
    {
        #region Public Properties

        public IPropertyDeclaration PropertyDeclaration
        {
            get { return (IPropertyDeclaration) this.MemberDeclaration; }
            set
            {
                this.MemberDeclaration = value;
                // The label, icon and colour all come from the declaration, and preparing runs
                // last so that the children are decided from the new value.
                this.Text = Helper.GetName(value);
                this.SelectedImageIndex = this.ImageIndex = IconHelper.GetImageIndex(value);
                this.ForeColor = Color.FromArgb(IconHelper.GetColor(value));
                this.PerformPrepareItem();
            }
        }

        public override String CommandBar
        {
            get { return CommandBarNames.PropertyDeclarationCommandBar; }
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
            writer.WritePropertyDeclaration(this.PropertyDeclaration);
        }

        #endregion

        #region Protected Methods

        protected override void OnExpandItem(EventArgs e)
        {
            IMethodReference setMethod = this.PropertyDeclaration.SetMethod;
            // A reference that resolves to null gets no node. The setter node is added before the
            // getter node.
            IMethodDeclaration setter = (setMethod == null) ? null : setMethod.Resolve();
            if (setter != null)
            {
                MethodDeclarationItem node = new MethodDeclarationItem();
                this.Nodes.Add(node);
                node.MethodDeclaration = setter;
            }
            IMethodReference getMethod = this.PropertyDeclaration.GetMethod;
            IMethodDeclaration getter = (getMethod == null) ? null : getMethod.Resolve();
            if (getter != null)
            {
                MethodDeclarationItem node = new MethodDeclarationItem();
                this.Nodes.Add(node);
                node.MethodDeclaration = getter;
            }

            base.OnExpandItem(e);
        }
        protected override void OnPrepareItem(EventArgs e)
        {
            // The placeholder depends only on the accessor references being present, not on
            // whether they resolve, so a node can look expandable yet expand to no accessors.
            if ((this.PropertyDeclaration.GetMethod != null) || (this.PropertyDeclaration.SetMethod != null))
            {
                this.Nodes.Add(new AssemblyBrowserItem());
            }
            base.OnPrepareItem(e);
        }

        #endregion

        #region Friend Methods

        internal MemberDeclarationItem FindMemberDeclarationItem(IMemberDeclaration memberDeclaration)
        {
            // Expands first so the accessor nodes exist, then compares declarations by reference.
            // The caller must pass the same object the child holds, and null means none matched.
            PerformExpandItem();
            foreach (AssemblyBrowserItem item in this.Nodes)
            {
                MemberDeclarationItem candidate = item as MemberDeclarationItem;
                if (candidate != null && (memberDeclaration == candidate.MemberDeclaration))
                {
                    return candidate;
                }
            }
            return null;
        }

        #endregion

        [FeatureUsage]
        private void GoToPropertyType()
        {
            ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed((uint)ReflectorCustomDialog.FeatureReporting.Features.GoToPropertyType);

            // Without the browser service the command does nothing beyond the usage report already
            // sent.
            IAssemblyBrowser assemblyBrowser = (IAssemblyBrowser)GetService(typeof(IAssemblyBrowser));
            if (assemblyBrowser != null)
            {
                // Making the property's type reference the ActiveItem leaves the navigation to the
                // browser.
                assemblyBrowser.ActiveItem = this.PropertyDeclaration.PropertyType;
            }
        }

        public override void Execute(string commandName)
        {
            switch (commandName)
            {
                case CommandNames.Copy:
                    CopyToClipboard(this.PropertyDeclaration.Name);
                    break;

                case CommandNames.GoToPropertyType:
                    GoToPropertyType();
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
                // Copy and GoToPropertyType are always enabled for a property; other commands go
                // to the base class.
                case CommandNames.Copy:
                case CommandNames.GoToPropertyType:
                    return true;
                default:
                    return base.QueryStatus(commandName);
            }
        }
    }
}
