/*
 * Tree node for a field declaration, labelled with the field name and given the field's icon and
 * colour. Activating it opens the disassembler, and Write renders the field through the chosen
 * language's writer. The Copy and Go To Field Type commands are handled here before other commands
 * fall through to MemberDeclarationItem.
 */
namespace Reflector.Application.Browser;

using System;
using System.Drawing;

using Annotations;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal class FieldDeclarationItem : MemberDeclarationItem
{
    public IFieldDeclaration FieldDeclaration
    {
        get => (IFieldDeclaration)this.MemberDeclaration;
        // Unlike the event item, this setter never calls PerformPrepareItem, and this class builds
        // no child nodes for a field.
        set
        {
            this.MemberDeclaration = value;
            this.Text = Helper.GetName(value);
            this.SelectedImageIndex = this.ImageIndex = IconHelper.GetImageIndex(value);
            this.ForeColor = Color.FromArgb(IconHelper.GetColor(value));
            return;
        }
    }

    public override string CommandBar
    {
        get => "Field Declaration Commands";
    }

    public override void Activate()
    {
        this.ShowDisassembler();
    }

    public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
    {
        var languageWriter = language.GetWriter(formatter, configuration);
        languageWriter.WriteFieldDeclaration(this.FieldDeclaration);
    }

    [FeatureUsage]
    private void GoToFieldType()
    {
        ReflectorUsageReporter.FeatureUsed(308U);
        var browser = (IAssemblyBrowser)this.GetService(typeof(IAssemblyBrowser));
        // Jumps to the field's type by giving the browser the field type reference as the active
        // item.
        browser.ActiveItem = this.FieldDeclaration.FieldType;
    }

    public override void Execute(string commandName)
    {
        var text = commandName;
        switch (text)
        {
            case "Copy":
            {
                // Copies only the field's name, not its type.
                this.CopyToClipboard(this.FieldDeclaration.Name);
                return;
            }
            case "Go To Field Type":
            {
                this.GoToFieldType();
                return;
            }
        }

        base.Execute(commandName);
    }

    public override bool QueryStatus(string commandName)
    {
        switch (commandName)
        {
            case "Copy":
            case "Go To Field Type":
                return true;
        }
        return base.QueryStatus(commandName);
    }
}
