/*
 * Tree node for a reference to a field, labelled as name [declaring type] with the field's icon
 * and colour; activating it hands the field reference to the assembly browser as the active item.
 */
namespace Reflector.Application.Browser;

using System.Drawing;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal class FieldReferenceItem : MemberReferenceItem
{
    public IFieldReference FieldReference
    {
        get => (IFieldReference)this.MemberReference;
        set
        {
            this.MemberReference = value;
            // The as cast yields null for a declaring type that is not an ITypeReference.
            this.Text = Helper.GetName(value) + " [" + Helper.GetNameWithResolutionScope(value.DeclaringType as ITypeReference) + "]";
            this.SelectedImageIndex = this.ImageIndex = IconHelper.GetImageIndex(value);
            this.ForeColor = Color.FromArgb(IconHelper.GetColor(value));
            return;
        }
    }

    public override void Activate()
    {
        this.GoToFieldDeclaration();
    }

    public void GoToFieldDeclaration()
    {
        var browser = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
        browser.ActiveItem = this.FieldReference;
    }
}
