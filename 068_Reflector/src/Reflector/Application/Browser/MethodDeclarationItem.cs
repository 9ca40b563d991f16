/*
 * Tree node for a method declaration, labelled with its name and parameter list and given the
 * method's icon and colour. It opens the disassembler on activation, renders through the language
 * writer, and adds a Copy command on top of the shared member commands.
 */
namespace Reflector.Application.Browser;

using System.Drawing;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal class MethodDeclarationItem : MemberDeclarationItem
{
    public IMethodDeclaration MethodDeclaration
    {
        get => (IMethodDeclaration)this.MemberDeclaration;
        set
        {
            this.MemberDeclaration = value;
            // Including the parameter list keeps overloads with the same name apart in the tree.
            this.Text = Helper.GetNameWithParameterList(value);
            this.SelectedImageIndex = this.ImageIndex = IconHelper.GetImageIndex(value);
            this.ForeColor = Color.FromArgb(IconHelper.GetColor(value));
            return;
        }
    }

    public override string CommandBar
    {
        get => "Method Declaration Commands";
    }

    public override void Activate()
    {
        this.ShowDisassembler();
    }

    public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
    {
        var languageWriter = language.GetWriter(formatter, configuration);
        languageWriter.WriteMethodDeclaration(this.MethodDeclaration);
    }

    public override void Execute(string commandName)
    {
        var text = commandName;
        switch (text)
        {
            case "Copy":
            {
                // Copy takes the plain name, without the parameter list shown in the label.
                this.CopyToClipboard(this.MethodDeclaration.Name);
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
                return true;
        }
        return base.QueryStatus(commandName);
    }
}
