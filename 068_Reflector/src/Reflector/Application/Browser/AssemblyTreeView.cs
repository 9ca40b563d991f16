/*
 * Shows loaded assemblies in a Windows Forms tree in one of two layouts: a tree of assembly and
 * .xap nodes rebuilt from the assembly and xap manager services, or a flat list of namespace nodes
 * kept in step with the assembly manager by comparing it with the assemblies already shown.
 * Selecting a node sets ActiveView, which raises ActiveItemChanged. The reverse path,
 * SetActiveItem, takes a code model object, resolves it and walks the tree through the Find
 * helpers to select the matching node, or shows a warning when no node is found. Expand and
 * collapse events are passed on to the node items. Back and forward navigation goes to a tab
 * history service that is fetched from the service provider on each call.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using Reflector.UserInterface;
using Reflector.CodeModel;
using Reflector.Application;
using Reflector.Application.UserInterface;
using Reflector.Application.UserInterface.CustomControls;
using Reflector.Application.UserInterface.History;
using System.Globalization;
using System.Collections.Generic;
using App.Resources;
using Annotations;

namespace Reflector.Application.Browser
{
    /// <summary>
    /// The event handlers below cast nodes to AssemblyBrowserItem without checking, so every node
    /// placed in Nodes must be of that type or a subtype.
    /// </summary>
    public class AssemblyTreeView : TreeView
    {
        /// <summary>
        /// Raised by the ActiveView setter on every assignment, including when the same item or
        /// null is assigned again.
        /// </summary>
        public event EventHandler ActiveItemChanged;
        /// <summary>
        /// Assemblies whose types are currently merged into the flat namespace view.
        /// UpdateAssemblyListFlat compares the assembly manager against this list by reference, and
        /// UpdateAssemblyListTree empties it.
        /// </summary>
        ArrayList assemblyList = new ArrayList();
        /// <summary>
        /// Backing field for ActiveView. It is null until a node is selected and is set back to
        /// null when the flat view loses all its nodes.
        /// </summary>
        AssemblyBrowserItem activeView;
        IServiceProvider serviceProvider;
        /// <summary>
        /// Holds the openInNewTab flag of the SetActiveItem call in progress, so derived classes
        /// see it only while that call runs. This includes the selection events that NavigateTo
        /// fires synchronously.
        /// </summary>
        protected bool m_IsOpenInNewTabRequest = false;

        /// <summary>
        /// Throws ArgumentNullException when no provider is given, because every update, lookup and
        /// history method gets its services from it.
        /// </summary>
        public AssemblyTreeView(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            this.serviceProvider = serviceProvider;

            this.AllowDrop = true;
            this.HotTracking = true;
            // With HideSelection false, the selected node stays highlighted when focus moves to
            // another control.
            this.HideSelection = false;
            this.ShowLines = false;
            this.ImageList = ImageResource.BrowserImageList;
            this.activeView = null;
        }

        public IServiceProvider ServiceProvider
        {
            get { return serviceProvider; }
        }

        /// <summary>
        /// Messages with id 0x14 are dropped here and never reach the base TreeView. Every other
        /// message is handled normally.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            if (message.Msg != 0x14)
                base.WndProc(ref message);
        }

        /// <summary>
        /// The node about to expand is told to expand through PerformExpandItem while painting is
        /// suspended. The finally block resumes painting even if the item throws.
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            this.BeginUpdate();
            try
            {
                AssemblyBrowserItem item = (AssemblyBrowserItem)e.Node;
                item.PerformExpandItem();
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Mirrors OnBeforeExpand. After a node collapses, PerformCollapseItem runs on it inside a
        /// suspended-update block.
        /// </summary>
        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            this.BeginUpdate();
            try
            {
                AssemblyBrowserItem item = (AssemblyBrowserItem)e.Node;
                item.PerformCollapseItem();
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Raises ActiveItemChanged only when at least one handler is attached. Derived classes can
        /// override it to intercept the notification.
        /// </summary>
        protected virtual void OnActiveItemChanged(EventArgs e)
        {
            if (ActiveItemChanged != null)
                ActiveItemChanged(this, e);
        }

        /// <summary>
        /// Both user clicks and programmatic selection arrive here, so NavigateTo's SelectedNode
        /// assignment also updates ActiveView and raises ActiveItemChanged.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            AssemblyBrowserItem item = (AssemblyBrowserItem)e.Node;
            this.ActiveView = item;
        }

        /// <summary>
        /// Rebuilds the tree layout from scratch: first the assemblies that are not contained in
        /// any .xap, in assembly manager order, then one node per .xap file. Clearing assemblyList
        /// means a later flat update treats every assembly as new and adds it again.
        /// </summary>
        public void UpdateAssemblyListTree()
        {
            if (assemblyList != null)
                assemblyList.Clear();

            IAssemblyManager assemblyManager = (IAssemblyManager)serviceProvider.GetService(typeof(IAssemblyManager));
            IXapManager xapManager = (IXapManager)serviceProvider.GetService(typeof(IXapManager));
            
            // Returns early only when neither service is registered, leaving the existing nodes in
            // place even though assemblyList has already been emptied.
            if (assemblyManager == null && xapManager == null)
                return;

            try
            {
                // Painting is suspended for the whole rebuild, and the finally block resumes it if
                // a service call throws.
                BeginUpdate();
                Nodes.Clear();

                // For example, with assemblies A, B and C where B came from a .xap, the top level
                // becomes A, C, followed by the .xap nodes.
                for (int index = 0; index < assemblyManager.Assemblies.Count; index++)
                {
                    IAssembly assembly = assemblyManager.Assemblies[index];
                    
                    // hide assemblies coming from .xap (will be shown in the .xap node)
                    if (!xapManager.IsAssemblyFromXap(assembly))
                    {
                        AssemblyItem item = new AssemblyItem();
                        item.Assembly = assembly;
                        Nodes.Add(item);
                    }
                }

                foreach (IXapFile xapFile in xapManager.Xaps)
                {
                    XapItem item = new XapItem();
                    item.Xap = xapFile;
                    Nodes.Add(item);
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Works in two passes. The first strips out the types of assemblies that are no longer
        /// loaded. The second merges in the types of newly loaded assemblies. Assemblies are
        /// matched by reference against assemblyList, so repeated calls touch only what changed.
        /// </summary>
        public void UpdateAssemblyListFlat()
        {
            IAssemblyManager assemblyManager = (IAssemblyManager)serviceProvider.GetService(typeof(IAssemblyManager));
            IVisibilityConfiguration visibilityConfiguration = (IVisibilityConfiguration)serviceProvider.GetService(typeof(IVisibilityConfiguration));
            

            // First remove any assemblies .. far easier to throw away types in the header
            // iterate this way so that when we remove we dont get confused when the collection changes
            for (int index = assemblyList.Count-1; index >= 0; index--)
            {
                IAssembly assembly = (IAssembly)assemblyList[index];
                bool removeAssembly = true;

                // check we still have this one 
                if (assemblyManager.Assemblies.Contains(assembly))
                    removeAssembly = false;

                if (removeAssembly)
                {
                    // All of the departing assembly's types are gathered, not only the visible
                    // ones, so the collection covers whatever the add pass inserted regardless of
                    // the visibility setting.
                    NamespaceCollection newNamespaces = new NamespaceCollection();
                    foreach (IModule module in assembly.Modules)

                        foreach (ITypeDeclaration type in module.Types)
                            newNamespaces.AddTypeDeclaration(type);

                    this.BeginUpdate();
                    // remove our namespaces
                    for (int itemIndex = Nodes.Count-1; itemIndex >= 0; itemIndex--)
                    {
                        // Indices run downward, so removing this node does not shift the nodes
                        // still to be visited. Nodes that are not namespace items are skipped.
                        NamespaceItem item = this.Nodes[itemIndex] as NamespaceItem;
                        if (item != null)
                        {
                            // need to look for our namespace, remove types, remove namespace if need be
                            INamespace namespaceToFind = newNamespaces[item.Namespace.Name];
                            // Namespaces are matched by name, so one node can hold types from
                            // several assemblies, and only this assembly's types are taken out. If
                            // a node held 5 types and this assembly supplied 2, then 3 remain and
                            // the node is collapsed and prepared again. If the assembly supplied
                            // all 5, the count reaches 0 and the node is removed.
                            if (namespaceToFind != null)
                            {
                                // remove the types;
                                foreach (ITypeDeclaration type in namespaceToFind.Types)
                                    item.Namespace.Types.Remove(type);
                            
                                // remove the namespace if need be
                                if(item.Namespace.Types.Count == 0)
                                    item.Remove();
                                else
                                {
                                    // The surviving node gets the same collapse and
                                    // PerformPrepareItem pair that a newly inserted namespace node
                                    // receives in the add pass.
                                    item.Collapse();
                                    item.PerformPrepareItem();
                                }
                            }
                        }
                    }
                    this.EndUpdate();
                    
                    // no nodes were left, so there is no active view
                    if (this.Nodes.Count == 0)
                        this.ActiveView = null;

                    // remove this item from our assembly list
                    assemblyList.RemoveAt(index);
                }
            }
            
            // now try to add any new assemblies
            for (int index = 0; index < assemblyManager.Assemblies.Count; index++)
            {                
                IAssembly assembly = assemblyManager.Assemblies[index];
                bool addAssembly = true;                           

                // Linear search by reference. With n loaded assemblies and m assemblies already
                // shown, this pass makes about n×m comparisons.
                foreach (IAssembly iteratorAssembly in assemblyList)
                    if (assembly == iteratorAssembly)
                        addAssembly = false;

                if (addAssembly)
                {
                    // Only types that pass Helper.IsVisible under the current visibility
                    // configuration are grouped into namespaces.
                    NamespaceCollection newNamespaces = new NamespaceCollection();
                    foreach (IModule module in assembly.Modules)

                        foreach (ITypeDeclaration type in module.Types)

                            // - do this in a filter to stop undue load times
                            if (Helper.IsVisible(type, visibilityConfiguration))
                                newNamespaces.AddTypeDeclaration(type);

                    try
                    {
                        BeginUpdate();
                        foreach (INamespace namespaceCollection in newNamespaces)
                        {
                            // find our namespace or add a new one
                            NamespaceItem namespaceItem = FindNamespaceItem(namespaceCollection.Name);
                            if (namespaceItem == null)
                            {
                                namespaceItem = new NamespaceItem();
                                namespaceItem.Namespace = namespaceCollection;

                                int insertIndex = 0;
                                // Finds the first node whose Text does not sort before the new
                                // node's Text, using culture-sensitive string.CompareTo, which
                                // keeps top-level nodes in sorted order. For example, inserting
                                // "System.IO" among "Microsoft", "System" and "System.Text" stops
                                // at index 2.
                                for (;insertIndex < this.Nodes.Count && this.Nodes[insertIndex].Text.CompareTo(namespaceItem.Text) < 0; insertIndex++);
                                this.Nodes.Insert(insertIndex, namespaceItem);

                                // set selected node if none was selected before
                                if (SelectedNode == null || Nodes.Count == 0)
                                    SelectedNode = namespaceItem;

                                // A new node starts collapsed and is prepared through
                                // PerformPrepareItem, the same pair of calls the removal pass
                                // applies to nodes that keep some types.
                                namespaceItem.Collapse();
                                namespaceItem.PerformPrepareItem();
                            }
                            else
                                namespaceItem.AddTypes(namespaceCollection.Types);
                        }
                    }
                    finally
                    {
                        // EndUpdate runs before the assembly is recorded. If building the nodes
                        // throws, the assembly is not added to assemblyList, and the next update
                        // treats it as new again.
                        EndUpdate();
                    }

                    // add this item
                    assemblyList.Add(assembly);
                }
            }
        }

        
        /// <summary>
        /// The setter raises ActiveItemChanged with no equality check. It does not touch
        /// SelectedNode, so assigning it directly leaves the tree selection unchanged.
        /// </summary>
        public virtual AssemblyBrowserItem ActiveView
        {
            get { return this.activeView; }
            set
            {
                this.activeView = value;
                OnActiveItemChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each block below tests one kind of object with an 'as' cast: assembly reference, .xap
        /// file, namespace, type reference, member reference, resource, then module. A block that
        /// finds its node navigates to it and returns. A block whose cast succeeds but finds no
        /// node shows a warning box.
        /// </summary>
        public void SetActiveItem(object activeItem, bool openInNewTab)
        {
            // The previous flag is saved and restored in the finally block, so nested or
            // re-entrant calls leave it as they found it.
            bool oldIsOpenInNewTabRequest = m_IsOpenInNewTabRequest;
            m_IsOpenInNewTabRequest = openInNewTab;
            try
            {
                {
                    IAssemblyReference assemblyReference = activeItem as IAssemblyReference;
                    if (assemblyReference != null)
                    {
                        // The reference is first resolved to a loaded assembly. An unresolved
                        // reference and an assembly without a node both lead to the warning.
                        IAssembly assembly = assemblyReference.Resolve();
                        if (assembly != null)
                        {
                            AssemblyItem item = FindAssemblyItem(assembly);
                            if (item != null)
                            {
                                NavigateTo(item);
                                return;
                            }
                        }

                        MessageBoxEx.Show(StringTable2.ReadSegment97460(), StringTable.GetString(StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                {
                    // FindXapItem searches top-level nodes only, and .xap nodes are added only by
                    // the tree layout, so this block can succeed only in that layout.
                    IXapFile xap = activeItem as IXapFile;
                    if (xap != null)
                    {
                        XapItem item = FindXapItem(xap);
                        if (item != null)
                        {
                            NavigateTo(item);
                            return;
                        }

                        MessageBoxEx.Show(StringTable2.ReadSegment81374(), StringTable.GetString(StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                {
                    // Uses the INamespace overload of FindNamespaceItem, which walks assembly and
                    // module nodes, not the name-based overload used for the flat view.
                    INamespace ns = activeItem as INamespace;
                    if (ns != null)
                    {
                        NamespaceItem item = FindNamespaceItem(ns);
                        if (item != null)
                        {
                            NavigateTo(item);
                            return;
                        }

                        MessageBoxEx.Show(StringTable2.ReadSegment66410(), StringTable.GetString(StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                {
                    ITypeReference typeReference = activeItem as ITypeReference;
                    if (typeReference != null)
                    {
                        // A generic instance is replaced by its GenericType before resolving,
                        // because the lookup works on the resolved declaration.
                        if (typeReference.GenericType != null)
                            typeReference = typeReference.GenericType;

                        ITypeDeclaration type = typeReference.Resolve();
                        if (type != null)
                        {
                            TypeDeclarationItem item = FindTypeDeclarationItem(type);
                            if (item != null)
                            {
                                NavigateTo(item);
                                return;
                            }
                        }

                        // The warning text includes the type's name with its resolution scope and
                        // is formatted with the invariant culture.
                        MessageBoxEx.Show(string.Format(CultureInfo.InvariantCulture, StringTable2.ReadSegment92040(), Helper.GetNameWithResolutionScope(typeReference)), StringTable.GetString(StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                {
                    IMemberReference memberReference = activeItem as IMemberReference;
                    if (memberReference != null)
                    {
                        // Each of the four casts below replaces a generic instance member with its
                        // generic counterpart before resolving. If more than one cast matched, the
                        // last resolution would win.
                        IMemberDeclaration memberDefinition = null;

                        IMethodReference methodReference = memberReference as IMethodReference;
                        if (methodReference != null)
                        {
                            if (methodReference.GenericMethod != null)
                                methodReference = methodReference.GenericMethod;

                            memberDefinition = methodReference.Resolve();
                        }

                        IFieldReference fieldReference = memberReference as IFieldReference;
                        if (fieldReference != null)
                        {
                            if (fieldReference.GenericField != null)
                                fieldReference = fieldReference.GenericField;

                            memberDefinition = fieldReference.Resolve();
                        }

                        IPropertyReference propertyReference = memberReference as IPropertyReference;
                        if (propertyReference != null)
                        {
                            if (propertyReference.GenericProperty != null)
                                propertyReference = propertyReference.GenericProperty;

                            memberDefinition = propertyReference.Resolve();
                        }

                        IEventReference eventReference = memberReference as IEventReference;
                        if (eventReference != null)
                        {
                            if (eventReference.GenericEvent != null)
                                eventReference = eventReference.GenericEvent;

                            memberDefinition = eventReference.Resolve();
                        }

                        if (memberDefinition != null)
                        {
                            // The declaring type is resolved and located in the tree, and its node
                            // is then asked for the member's node. A failure at any step ends in
                            // the warning below.
                            ITypeDeclaration typeDeclaration = (memberDefinition.DeclaringType as ITypeReference).Resolve();
                            TypeDeclarationItem typeItem = FindTypeDeclarationItem(typeDeclaration);
                            if (typeItem != null)
                            {
                                MemberDeclarationItem memberItem = typeItem.FindMemberDeclarationItem(memberDefinition);
                                if (memberItem != null)
                                {
                                    NavigateTo(memberItem);
                                    return;
                                }
                            }
                        }

                        System.Windows.Forms.MessageBox.Show(StringTable2.ReadSegment89842(), StringTable.GetString(StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                {
                    // See FindResourceItem: resources from a .xap are looked up under their .xap
                    // node, and all others under the node of their module's assembly.
                    IResource resource = activeItem as IResource;
                    if (resource != null)
                    {
                        ResourceItem item = FindResourceItem(resource);
                        if (item != null)
                        {
                            NavigateTo(item);
                            return;
                        }

                        System.Windows.Forms.MessageBox.Show(StringTable2.ReadSegment73974(), StringTable.GetString(StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                {
                    IModule module = activeItem as IModule;
                    // A module without an owning assembly fails this test and is skipped with no
                    // warning.
                    if (module != null && module.Assembly != null)
                    {
                        AssemblyItem assemblyItem = FindAssemblyItem(module.Assembly);
                        if (assemblyItem != null)
                        {
                            ModuleItem moduleItem = assemblyItem.FindModuleItem(module);
                            if (moduleItem != null)
                            {
                                NavigateTo(moduleItem);
                                return;
                            }
                        }

                        System.Windows.Forms.MessageBox.Show(StringTable2.ReadSegment85414(), StringTable.GetString(StringTable2.Text80510Len30()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            finally
            {
                m_IsOpenInNewTabRequest = oldIsOpenInNewTabRequest;
            }
        }

        /// <summary>
        /// The getter returns the Value of the active node, or null when there is none. The setter
        /// navigates like SetActiveItem without a new-tab request.
        /// </summary>
        public object ActiveItem
        {
            get
            {
                if (ActiveView != null)
                    return ActiveView.Value;
                return null;
            }
            set { SetActiveItem(value, false); }
        }

        /// <summary>
        /// Setting SelectedNode fires OnAfterSelect, which updates ActiveView and raises
        /// ActiveItemChanged. Focus then moves to the tree so that keyboard input goes to it.
        /// </summary>
        private void NavigateTo(TreeNode item)
        {
            this.SelectedNode = item;
            this.Focus();
        }

        /// <summary>
        /// Compares by reference and looks only at top-level nodes.
        /// </summary>
        private XapItem FindXapItem(IXapFile xapFile)
        {
            for (int index = 0; index < this.Nodes.Count; index++)
            {
                XapItem item = this.Nodes[index] as XapItem;
                if (item != null && item.Xap == xapFile)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Checks top-level assembly nodes and, one level down, the assembly nodes under each .xap
        /// node. In the flat layout the top level holds only namespace nodes, so this returns null
        /// there.
        /// </summary>
        private AssemblyItem FindAssemblyItem(IAssembly assembly)
        {
            for (int index = 0; index < this.Nodes.Count; index++)
            {
                AssemblyItem item = this.Nodes[index] as AssemblyItem;
                if (item != null && assembly == item.Assembly)
                    return item;

                XapItem xapItem = this.Nodes[index] as XapItem;
                if (xapItem != null)
                {
                    for (int xapItemIndex = 0; xapItemIndex < xapItem.Nodes.Count; xapItemIndex++)
                    {
                        item = xapItem.Nodes[xapItemIndex] as AssemblyItem;
                        if (item != null && assembly == item.Assembly)
                            return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Delegates to the assembly node. It returns null when the module's assembly has no node.
        /// </summary>
        private ModuleItem FindModuleItem(IModule module)
        {
            AssemblyItem assemblyItem = FindAssemblyItem(module.Assembly);
            if (assemblyItem != null)
                return assemblyItem.FindModuleItem(module);
            return null;
        }

        /// <summary>
        /// Searches the namespace nodes under each module of the assembly that holds ns. An
        /// assembly or module node that is not expanded gets PerformExpandItem, the same call
        /// OnBeforeExpand makes, before its children are searched. If nothing matched, it is
        /// collapsed again with PerformCollapseItem. Matching is by name, so the first module
        /// containing a namespace of that name wins. Painting stays suspended throughout.
        /// </summary>
        private NamespaceItem FindNamespaceItem(INamespace ns)
        {
            this.BeginUpdate();
            try
            {
                IAssemblyReference assemblyReference = ObjectModelResolutionHelper.GetAssemblyReference(ns);
                if (assemblyReference != null)
                {
                    IAssembly assembly = assemblyReference.Resolve();
                    if (assembly != null)
                    {
                        AssemblyItem assemblyItem = FindAssemblyItem(assembly);
                        if (assemblyItem != null)
                        {
                            bool collapseAssembly = false;
                            if (!assemblyItem.IsExpanded)
                            {
                                assemblyItem.PerformExpandItem();
                                collapseAssembly = true;
                            }

                            foreach (TreeNode assemblyChildNode in assemblyItem.Nodes)
                            {
                                ModuleItem moduleItem = assemblyChildNode as ModuleItem;
                                if (moduleItem != null)
                                {
                                    bool collapseModule = false;
                                    if (!moduleItem.IsExpanded)
                                    {
                                        moduleItem.PerformExpandItem();
                                        collapseModule = true;
                                    }

                                    foreach (TreeNode moduleChildNode in moduleItem.Nodes)
                                    {
                                        NamespaceItem namespaceItem = moduleChildNode as NamespaceItem;
                                        if (namespaceItem != null && namespaceItem.Namespace.Name == ns.Name)
                                        {
                                            return namespaceItem;
                                        }
                                    }

                                    if (collapseModule)
                                        moduleItem.PerformCollapseItem();
                                }
                            }

                            if (collapseAssembly)
                                assemblyItem.PerformCollapseItem();
                        }
                    }
                }

                return null;
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Looks up top-level nodes by exact, case-sensitive name equality, which suits the flat
        /// layout where namespaces sit at the root.
        /// </summary>
        private NamespaceItem FindNamespaceItem(string namespaceName)
        {
            for (int index = 0; index < this.Nodes.Count; index++)
            {
                NamespaceItem item = this.Nodes[index] as NamespaceItem;
                if (item != null && namespaceName == item.Namespace.Name)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// A nested type is found by recursing to its declaring type's node and asking that node
        /// for the nested one, so Outer+Inner resolves Outer first. Other types first try
        /// FindNamespaceItem with the type's Namespace. If that fails and the type is owned by a
        /// module, the namespace node inside that module's node is tried.
        /// </summary>
        private TypeDeclarationItem FindTypeDeclarationItem(ITypeDeclaration typeDeclaration)
        {
            ITypeReference typeReference = typeDeclaration.Owner as ITypeReference;
            if (typeReference != null)
            {
                TypeDeclarationItem typeItem = FindTypeDeclarationItem(typeReference.Resolve());
                if (typeItem == null)
                    return null;
                return typeItem.FindTypeDeclarationItem(typeDeclaration);
            }
            
            NamespaceItem namespaceItem = FindNamespaceItem(typeDeclaration.Namespace);
            if (namespaceItem != null)
                return namespaceItem.FindTypeDeclarationItem(typeDeclaration);

            IModule module = typeDeclaration.Owner as IModule;
            if (module != null)
            {
                ModuleItem moduleItem = FindModuleItem(module);
                if (moduleItem != null)
                {
                    NamespaceItem moduleNamespaceItem = moduleItem.FindNamespaceItem(typeDeclaration.Namespace);
                    if (moduleNamespaceItem != null)
                    {
                        TypeDeclarationItem moduleTypeDeclarationItem = moduleNamespaceItem.FindTypeDeclarationItem(typeDeclaration);
                        return moduleTypeDeclarationItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A XapFileResource is searched for under its .xap node. Any other resource is searched
        /// for through the node of its module's assembly.
        /// </summary>
        private ResourceItem FindResourceItem(IResource value)
        {
            if (value is Reflector.CodeModel.Assembly.XapFileResource)
            {
                Reflector.CodeModel.Assembly.XapFileResource xapResource = value as Reflector.CodeModel.Assembly.XapFileResource;
                XapItem xapItem = FindXapItem(xapResource.Xap);
                if (xapItem == null)
                    return null;
                return xapItem.FindResourceItem(value);
            }
            else
            {
                AssemblyItem assemblyItem = FindAssemblyItem(value.Module.Assembly);
                if (assemblyItem != null)
                {
                    ResourceItem resourceItem = assemblyItem.FindResourceItem(value);
                    if (resourceItem != null)
                        return resourceItem;
                }
            }
            return null;
        }

        #region History
        /// <summary>
        /// The history service is fetched on every call rather than cached and may be absent. Every
        /// caller below treats null as having no history.
        /// </summary>
        private IHistory<ITabModel> GetHistory()
        {
            return serviceProvider.GetService(typeof(IHistory<ITabModel>)) as IHistory<ITabModel>;
        }

        /// <summary>
        /// False when no history service is registered.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                IHistory<ITabModel> history = GetHistory();
                if (history != null)
                    return history.CanGoBack;
                return false;
            }
        }

        /// <summary>
        /// False when no history service is registered.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                IHistory<ITabModel> history = GetHistory();
                if (history != null)
                    return history.CanGoForward;
                return false;
            }
        }

        /// <summary>
        /// Feature use is recorded first, even when no history service exists and nothing moves.
        /// </summary>
        [FeatureUsage]
        public void GoBack()
        {
            ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(ReflectorCustomDialog.FeatureReporting.UsedFeatureId.TabNavigationBackButtonTreeViewContextMenu);
            IHistory<ITabModel> history = GetHistory();
            if (history != null)
                history.Back();
        }

        /// <summary>
        /// As in GoBack, the usage report is made before checking whether a history service exists.
        /// </summary>
        [FeatureUsage]
        public void GoForward()
        {
            ReflectorCustomDialog.FeatureReporting.ReflectorUsageReporter.FeatureUsed(ReflectorCustomDialog.FeatureReporting.UsedFeatureId.TabNavigationForwardButtonTreeViewContextMenu);
            IHistory<ITabModel> history = GetHistory();
            if (history != null)
                history.Forward();
        }

        public void UpdateHistory()
        {

        }

        #endregion
    }
}
