/*
 * Tree node for a reference to a method, labelled with the name and parameter list plus its
 * declaring type in brackets; activation passes the method reference to the assembly browser as
 * the active item.
 */
namespace Reflector.Application.Browser;

using System.Drawing;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal class MethodReferenceItem : MemberReferenceItem
{
    public IMethodReference MethodReference
    {
        get => (IMethodReference)this.MemberReference;
        set
        {
            this.MemberReference = value;
            // The as cast passes null on when the declaring type is not an ITypeReference.
            this.Text = Helper.GetNameWithParameterList(value) + " [" + Helper.GetNameWithResolutionScope(value.DeclaringType as ITypeReference) + "]";
            this.SelectedImageIndex = this.ImageIndex = IconHelper.GetImageIndex(value);
            this.ForeColor = Color.FromArgb(IconHelper.GetColor(value));
            return;
        }
    }

    public override void Activate()
    {
        this.GoToMethodDeclaration();
    }

    public void GoToMethodDeclaration()
    {
        var browser = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
        browser.ActiveItem = this.MethodReference;
    }
}
