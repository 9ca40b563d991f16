/*
 * Tree node for an event declaration whose children are the event's add, remove and invoke
 * accessor methods. The EventDeclaration setter stores the event, sets its text, icon and colour,
 * and prepares the node. OnPrepareItem adds a placeholder child only if at least one accessor
 * exists, and OnExpandItem creates a MethodDeclarationItem for each accessor present. The second
 * partial part handles Copy and Go To Event Type and passes other commands to
 * MemberDeclarationItem.
 */
namespace Reflector.Application.Browser;

using System;
using System.Drawing;

using Annotations;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal partial class EventDeclarationItem : MemberDeclarationItem
{
    public IEventDeclaration EventDeclaration
    {
        get => (IEventDeclaration)this.MemberDeclaration;
        set
        {
            this.MemberDeclaration = value;
            this.Text = Helper.GetName(value);
            this.SelectedImageIndex = this.ImageIndex = IconHelper.GetImageIndex(value);
            this.ForeColor = Color.FromArgb(IconHelper.GetColor(value));
            this.PerformPrepareItem();
            return;
        }
    }

    public override void Activate()
    {
        this.ShowDisassembler();
    }

    public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
    {
        var languageWriter = language.GetWriter(formatter, configuration);
        languageWriter.WriteEventDeclaration(this.EventDeclaration);
    }

    protected override void OnExpandItem(EventArgs e)
    {
        // Accessors are added in the fixed order add, remove, invoke; an absent accessor simply
        // produces no child.
        if (Helper.GetAddMethod(this.EventDeclaration) != null)
        {
            var item = new MethodDeclarationItem();
            this.Nodes.Add(item);
            item.MethodDeclaration = Helper.GetAddMethod(this.EventDeclaration);
        }

        if (Helper.GetRemoveMethod(this.EventDeclaration) != null)
        {
            var item = new MethodDeclarationItem();
            this.Nodes.Add(item);
            item.MethodDeclaration = Helper.GetRemoveMethod(this.EventDeclaration);
        }

        if (Helper.GetInvokeMethod(this.EventDeclaration) != null)
        {
            var item = new MethodDeclarationItem();
            this.Nodes.Add(item);
            item.MethodDeclaration = Helper.GetInvokeMethod(this.EventDeclaration);
        }

        base.OnExpandItem(e);
    }


    protected override void OnPrepareItem(EventArgs e)
    {
        // An event with no accessors gets no placeholder child at all.
        if (this.EventDeclaration.AddMethod != null
            || this.EventDeclaration.InvokeMethod != null
            || this.EventDeclaration.RemoveMethod != null)
            this.Nodes.Add(new AssemblyBrowserItem());
        base.OnPrepareItem(e);
    }

    internal MemberDeclarationItem FindMemberDeclarationItem(IMemberDeclaration memberDeclaration)
    {
        // Expanding first makes sure the accessor items exist. The match compares the declaration
        // objects by reference, and null is returned when no child matches.
        this.PerformExpandItem();
        foreach (AssemblyBrowserItem node in this.Nodes)
            if (node is MemberDeclarationItem item && memberDeclaration == item.MemberDeclaration)
                return item;
        return null;
    }
}

internal partial class EventDeclarationItem
{
    public override string CommandBar
    {
        get => "Event Declaration Commands";
    }

    [FeatureUsage]
    private void GoToEventType()
    {
        ReflectorUsageReporter.FeatureUsed(307U);
        var browser = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
        // Navigation hands the event's type reference to the browser as the active item.
        browser.ActiveItem = this.EventDeclaration.EventType;
    }

    public override void Execute(string commandName)
    {
        switch (commandName)
        {
            case "Copy":
                // Only the bare event name is copied, without its type or declaring type.
                this.CopyToClipboard(this.EventDeclaration.Name);
                break;

            case "Go To Event Type":
                this.GoToEventType();
                break;

            default:
                base.Execute(commandName);
                return;
        }
    }

    public override bool QueryStatus(string commandName)
    {
        switch (commandName)
        {
            case "Copy":
            case "Go To Event Type":
                return true;
        }
        return base.QueryStatus(commandName);
    }
}
