/*
 * Defines two tree nodes for member references. MemberReferenceItem keeps the reference in Value
 * and adds the Show Disassembler command. EventReferenceItem labels an event reference with its
 * declaring type and navigates to it when activated.
 */
namespace Reflector.Application.Browser;

using System.Drawing;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal class MemberReferenceItem : AssemblyBrowserItem
{
    public IMemberReference MemberReference
    {
        get => (IMemberReference)this.Value;
        set
        {
            this.Value = value;
            return;
        }
    }

    public override void Execute(string commandName)
    {
        var text = commandName;
        // Show Disassembler is the only command handled here; QueryStatus enables the same name,
        // and everything else goes to the base item.
        if (text != null && text == "Show Disassembler")
        {
            this.ShowDisassembler();
            return;
        }
        base.Execute(commandName);
    }

    public override bool QueryStatus(string commandName)
    {
        var text = commandName;
        if (text != null && text == "Show Disassembler")
            return true;
        return base.QueryStatus(commandName);
    }
}

internal class EventReferenceItem : MemberReferenceItem
{
    public IEventReference EventReference
    {
        get => (IEventReference)this.MemberReference;
        set
        {
            this.MemberReference = value;
            // The label is the event name followed by its declaring type in brackets, as in name
            // [declaring type]; the as cast passes null when the declaring type is not an
            // ITypeReference.
            this.Text = Helper.GetName(value) + " [" + Helper.GetNameWithResolutionScope(value.DeclaringType as ITypeReference) + "]";
            this.SelectedImageIndex = this.ImageIndex = IconHelper.GetImageIndex(value);
            this.ForeColor = Color.FromArgb(IconHelper.GetColor(value));
            return;
        }
    }

    public override void Activate()
    {
        this.GoToEventDeclaration();
    }

    public void GoToEventDeclaration()
    {
        var browser = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
        // Passes the reference itself, not a declaration, to the browser's ActiveItem.
        browser.ActiveItem = this.EventReference;
    }
}
