/*
 * Tree node for a module reference that also remembers the module that holds the reference. The
 * reference lives in Value and sets the label and icon, while the separate Module property is
 * filled in by the References node. Copy puts the reference's ToString text on the clipboard.
 */
namespace Reflector.Application.Browser;


using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal class ModuleReferenceItem : AssemblyBrowserItem
{
    /// <summary>
    /// The module that declares this reference, as set by ModuleItem.ReferencesItem.
    /// </summary>
    private IModule module;

    public IModuleReference ModuleReference
    {
        get => (IModuleReference)this.Value;
        set
        {
            this.Value = value;
            this.ImageIndex = this.SelectedImageIndex = 154;
            this.Text = value.Name;
            this.PerformPrepareItem();
            return;
        }
    }

    public IModule Module
    {
        get => this.module;
        set
        {
            this.module = value;
            return;
        }
    }

    public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
    {
        var languageWriter = language.GetWriter(formatter, configuration);
        languageWriter.WriteModuleReference(this.ModuleReference);
    }

    public override string CommandBar
    {
        get => "Module Reference Commands";
    }

    public override void Execute(string commandName)
    {
        var text = commandName;
        switch (text)
        {
            case "Copy":
            {
                // Copy uses ToString rather than Name, so the copied text can differ from the
                // label.
                this.CopyToClipboard(this.ModuleReference.ToString());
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
