/*
 * Shows, under a type, the tree of types derived from it, and copies that tree as indented text.
 * Setting TypeDeclaration prepares the node. Expanding it asks a DerivedTypeInformation, built
 * from the assembly manager and visibility services, for each level of derived types, and builds
 * TypeReferenceItem nodes recursively. The Copy Hierarchy command first forces that expansion,
 * then walks the resulting nodes into a string for the clipboard.
 */
namespace Reflector.Application.Browser;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Annotations;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal class DerivedTypeItem : AssemblyBrowserItem
{
    /// <summary>
    /// The type whose derived types are listed; the setter keeps it in this field and does not
    /// store it in Value.
    /// </summary>
    private ITypeDeclaration typeDeclaration;

    public ITypeDeclaration TypeDeclaration
    {
        get => this.typeDeclaration;
        set
        {

            this.typeDeclaration = value;
            this.Text = string.Empty;
            this.ImageIndex = this.SelectedImageIndex = 164;
            this.PerformPrepareItem();
            return;
        }
    }

    public override string CommandBar
    {
        get => "Derived Type Commands";
    }

    public override void Execute(string commandName)
    {
        var text = commandName;
        {
            // Execute and QueryStatus agree on the command names: Copy Hierarchy is handled and
            // enabled here, and every other name goes to the base item.
            if (text != null && text == "Copy Hierarchy")
            {
                this.Copy();
                return;
            }
        }
        base.Execute(commandName);
        return;
    }

    public override bool QueryStatus(string commandName)
    {
        var text = commandName;
        {
            if (text != null && text == "Copy Hierarchy")
                return true;
        }
        return base.QueryStatus(commandName);
    }

    [FeatureUsage]
    private void Copy()
    {
        ReflectorUsageReporter.FeatureUsed(302U);
        // Expanding first builds the derived-type nodes; before that, Nodes holds only the
        // placeholder, which Write skips because it is not a TypeReferenceItem.
        this.PerformExpandItem();
        using StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
        // The root's own text is not written; output starts with its children at zero indentation.
        // Example: derived types A and B, with A expanded showing C, give the lines "A", "   C",
        // "B".
        this.Write(writer, string.Empty, this.Nodes);
        this.CopyToClipboard(writer.ToString());
    }

    /// <summary>
    /// Writes one line per node, indenting each level by three more spaces; children are written
    /// only for expanded nodes. Nodes that are not TypeReferenceItems are skipped.
    /// </summary>
    private void Write(StringWriter writer, string indentation, ICollection nodes)
    {
        foreach (object node in nodes)
        {
            if (node is not TypeReferenceItem item)
                continue;
            writer.Write(indentation);
            writer.Write(Helper.GetNameWithResolutionScope(item.TypeReference));
            writer.WriteLine();
            if (item.IsExpanded)
                this.Write(writer, indentation + "   ", item.Nodes);
        }
    }

    protected override void OnPrepareItem(EventArgs e)
    {
        // Gives the node a child so the tree view shows it as expandable, even though the real
        // children are built only in OnExpandItem.
        this.Nodes.Add(new AssemblyBrowserItem());
        base.OnPrepareItem(e);
    }

    protected override void OnExpandItem(EventArgs e)
    {
        var treeView = this.TreeView;
        // Without a tree view the expansion is abandoned, and base.OnExpandItem is not called
        // either.
        if (treeView == null)
            return;
        var cursor = Cursor.Current;

        // BeginUpdate suspends repainting while a possibly deep hierarchy is added; the finally
        // block always pairs it with EndUpdate and restores the previous cursor, even if another
        // exception type escapes.
        treeView.BeginUpdate();

        try
        {
            Cursor.Current = Cursors.WaitCursor;

            var assemblyManager = (IAssemblyManager)this.GetService(typeof(IAssemblyManager));
            var visibilityConfiguration = (IVisibilityConfiguration)this.GetService(typeof(IVisibilityConfiguration));
            var derivedTypeInformation = new DerivedTypeInformation(assemblyManager, visibilityConfiguration);

            this.ExpandItem(this, this.typeDeclaration, derivedTypeInformation);
        }
        catch (NotSupportedException ex)
        {
            // A NotSupportedException becomes a visible ExceptionItem child instead of
            // propagating; other exceptions still propagate after the finally block.
            var item = new ExceptionItem();
            item.Message = ex.Message;
            this.Nodes.Add(item);
        }
        finally
        {
            treeView.EndUpdate();
            Cursor.Current = cursor;
        }

        base.OnExpandItem(e);
    }


    private void ExpandItem(TreeNode parentItem, ITypeDeclaration typeDeclaration, DerivedTypeInformation derivedTypeInformation)
    {
        // Depth-first build: each derived type's own derived types are attached to its item before
        // that item is added to the parent, so a whole subtree is complete when it enters the
        // tree.
        var typeDeclarations = derivedTypeInformation.GetDerivedTypes(typeDeclaration);
        foreach (ITypeDeclaration derivedTypeDeclaration in typeDeclarations)
        {
            var item = new TypeReferenceItem();
            item.TypeReference = derivedTypeDeclaration;
            item.PerformExpandItem();

            this.ExpandItem(item, derivedTypeDeclaration, derivedTypeInformation);

            parentItem.Nodes.Add(item);
        }
    }
}
