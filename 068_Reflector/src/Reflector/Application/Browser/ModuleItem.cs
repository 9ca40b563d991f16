/*
 * Tree node for a module whose children are an optional References node and one node per
 * namespace. The Module setter labels and prepares the node. Expansion reads the module's
 * references and namespaces, and FindNamespaceItem searches those children after forcing that
 * expansion. The second partial part handles Copy, bookmark, analyzer and disassembler commands.
 */
namespace Reflector.Application.Browser;

using System;
using System.Windows.Forms;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal partial class ModuleItem : AssemblyBrowserItem
{
    public IModule Module
    {
        get => (IModule)this.Value;
        set
        {
            this.Value = value;
            this.ImageIndex = this.SelectedImageIndex = 153;
            this.Text = value.Name;
            this.PerformPrepareItem();
            return;
        }
    }

    public override string CommandBar
    {
        get => "Module Commands";
    }

    public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
    {
        var languageWriter = language.GetWriter(formatter, configuration);
        languageWriter.WriteModule(this.Module);
    }

    internal NamespaceItem FindNamespaceItem(string namespaceName)
    {
        this.PerformExpandItem();
        foreach (AssemblyBrowserItem node in this.Nodes)
        {
            if (node is NamespaceItem item)
            {
                if (namespaceName == item.Namespace.Name)
                    return item;
                // An empty name maps to the namespace listed as [default], so
                // FindNamespaceItem("") returns the item named [default]; otherwise the name must
                // match exactly, and null is returned when nothing matches.
                if (namespaceName.Length == 0 && item.Namespace.Name == "[default]")
                    return item;
            }
        }
        return null;
    }

    protected override void OnPrepareItem(EventArgs e)
    {
        this.Nodes.Add(new AssemblyBrowserItem());
    }

    protected override void OnExpandItem(EventArgs e)
    {
        var visibilityConfiguration = (IVisibilityConfiguration)this.GetService(typeof(IVisibilityConfiguration));
        // The References node is created only when the module has at least one module or assembly
        // reference, and it is always the first child.
        if (this.Module.ModuleReferences.Count > 0 ||
            this.Module.AssemblyReferences.Count > 0)
        {
            var item = new ReferencesItem();
            this.Nodes.Add(item);
            item.Module = this.Module;
        }

        INamespaceCollection namespaces;
        // Modules implementing IModule2 supply their namespaces directly. For other modules the
        // namespaces are grouped here from the module's types, keeping only the types visible
        // under the current configuration, so this visibility filter applies only on this path.
        if (this.Module is not IModule2 newModule)
        {
            namespaces = new NamespaceCollection();
            foreach (ITypeDeclaration type in this.Module.Types)
                if (Helper.IsVisible(type, visibilityConfiguration))
                    namespaces.AddTypeDeclaration(type);
        }
        else
            namespaces = newModule.Namespaces;

        foreach (INamespace namespaceDeclaration in namespaces)
        {
            var item = new NamespaceItem();
            item.Namespace = namespaceDeclaration;
            this.Nodes.Add(item);
            // Each namespace node is prepared right after it has been added to the tree.
            item.PerformPrepareItem();
        }
        base.OnExpandItem(e);
    }
}

internal partial class ModuleItem : AssemblyBrowserItem
{
    public override void Activate()
    {
        this.ShowDisassembler();
    }

    public override void Execute(string commandName)
    {
        switch (commandName)
        {
            case "Copy":
            {
                // Copy uses the module's ToString text rather than the Name shown in the label.
                this.CopyToClipboard(this.Module.ToString());
                break;
            }
            case "Toggle Bookmark":
            {
                this.ToggleBookmark();
                break;
            }
            case "Show Analyzer":
            {
                this.ShowAnalyzer();
                break;
            }
            case "Show Disassembler":
            {
                this.ShowDisassembler();
                break;
            }
            default:
            {
                base.Execute(commandName);
                break;
            }
        }
    }

    public override bool QueryStatus(string commandName)
    {
        switch (commandName)
        {
            case "Copy":
            case "Show Disassembler":
            case "Show Analyzer":
            case "Toggle Bookmark":
                return true;
        }
        return base.QueryStatus(commandName);
    }
}
