/*
 * Shows a XAP package as a browser node whose children are the package's assemblies followed by
 * its resources. Setting Xap relabels the node, picks an icon based on whether the package loaded
 * without a status, then prepares and expands the node at once, so its children are built
 * immediately. Closing asks the XAP manager service to unload the package. FindResourceItem
 * searches the children that were built.
 */
using System;
using System.Windows.Forms;
using Annotations;
using App.Resources;
using Reflector;
using Reflector.CodeModel;

namespace Reflector.Application.Browser
{
  public class XapItem : AssemblyBrowserItem
  {
    public IXapFile Xap
    {
      set
      {
        if (this.Value != null)
        {
          this.ImageIndex = this.SelectedImageIndex = 169;
          this.Text = string.Empty;
        }

        // The new package is stored as Value, which the Xap getter casts back to IXapFile.
        this.Value = value;

        if (this.Value != null)
        {
          this.Text = value.Name;

          // A package counts as valid when its Status is null. Invalid packages get a different
          // fixed image index.
          if (this.IsValidXap)
            this.ImageIndex = this.SelectedImageIndex = 169;
          else
            this.ImageIndex = this.SelectedImageIndex = 166;
        }

        // Preparing adds a placeholder only when a package is set. Expansion then fills in the
        // children straight away.
        this.PerformPrepareItem();
        this.PerformExpandItem();
      }
      get { return (IXapFile)this.Value; }
    }
    protected bool IsValidXap
    {
      // Casts Value directly, so this must only be read while a package is set.
      get { return ((IXapFile)this.Value).Status == null; }
    }
    public override string CommandBar
    {
      get { return StringTable2.LookupText016(); }
    }
    public override void Execute(string commandName)
    {
      // Only close, copy and bookmark are handled here. Other commands are ignored and are not
      // passed to the base class.
      if (commandName == StringTable2.ReadSegment80314())
        this.Close();
      else if (commandName == StringTable2.ReadSegment82462())
        this.Copy();
      else if (commandName == StringTable2.ReadSegment53464())
        this.ToggleBookmark();
    }
    public override bool QueryStatus(string commandName)
    {
      if (commandName == StringTable2.ReadSegment80314())
        return true;
      // Copying is enabled only when a package is set, and it copies the package location.
      if (commandName == StringTable2.ReadSegment82462())
        return (this.Xap != null);
      if (commandName == StringTable2.ReadSegment53464())
        return true;

      return base.QueryStatus(commandName);
    }

    private void Copy()
    {
      if (this.Xap != null)
        this.CopyToClipboard(this.Xap.Location);
    }
    protected override void OnExpandItem(EventArgs e)
    {
      // Each child node is added to the tree before its Assembly or Resource is assigned.
      // Assemblies are listed first, then resources.
      foreach (IAssembly nestedAssembly in this.Xap.Assemblies)
      {
        AssemblyItem item = new AssemblyItem();
        this.Nodes.Add(item);
        item.Assembly = nestedAssembly;
      }

      foreach (IResource resource in this.Xap.Resources)
      {
        ResourceItem item = new ResourceItem();
        this.Nodes.Add(item);
        item.Resource = resource;
      }

      base.OnExpandItem(e);
    }
    protected override void OnPrepareItem(EventArgs e)
    {
      if (this.Value != null)
      {
        this.Nodes.Add(new AssemblyBrowserItem());
      }

      base.OnPrepareItem(e);
    }

    [FeatureUsage]
    public void Close()
    {
      ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(304);
      // Unloading is skipped if the manager service is missing. A garbage collection is forced in
      // either case.
      IXapManager manager = this.GetService(typeof(IXapManager)) as IXapManager;
      if (manager != null)
        manager.Unload(this.Xap);
      GC.Collect();
    }

    /// <summary>
    /// Matches resources by reference, and only among direct children that already exist. Unlike
    /// the Find methods on type nodes, it does not expand the node first.
    /// </summary>
    internal ResourceItem FindResourceItem(IResource value)
    {
      foreach (AssemblyBrowserItem node in this.Nodes)
      {
        ResourceItem assemblyResourceItem = node as ResourceItem;
        if (assemblyResourceItem != null)
        {
          if (assemblyResourceItem.Resource == value)
            return assemblyResourceItem;
        }
      }
      return null;
    }
  }
}
