/*
 * Shows a property reference as a browser node labelled with the property name and its declaring
 * type, and moves the browser to it when activated.
 */
#region Using Directives

using Reflector.CodeModel;

#endregion

namespace Reflector.Application.Browser
{
    internal class PropertyReferenceItem : MemberReferenceItem
    {
        #region Public Properties

        public IPropertyReference PropertyReference
        {
            get { return (IPropertyReference) this.MemberReference; }
            set
            {
                this.MemberReference = value;
                // The declaring type is passed as an ITypeReference, or as null when it is some
                // other kind of type.
                this.Text = Helper.GetName(value) + " : " + Helper.GetNameWithResolutionScope(value.DeclaringType as ITypeReference) + "";
                this.SelectedImageIndex = this.ImageIndex = IconHelper.GetImageIndex(value);
                this.ForeColor = System.Drawing.Color.FromArgb(IconHelper.GetColor(value));
            }
        }

        #endregion

        #region Public Methods

        public override void Activate()
        {
            GoToPropertyDeclaration();
        }

        public void GoToPropertyDeclaration()
        {
            IAssemblyBrowser browser = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
            // The reference itself becomes the browser's active item.
            browser.ActiveItem = this.PropertyReference;
        }
        #endregion
    }
}
