/*
 * Rebuilds an XML schema collection as a tree of SCXmlNode objects and writes it back out as XML.
 * Init must run before Document, Owner or SchemaName can return data. Init loads component ids,
 * components and placement records through the set's queryer and cache. It then places each
 * component under its scoping parent over repeated forward and backward passes, links elements,
 * types, attributes and model groups through the placement records, and patches restriction bases.
 * Collections added with AddCollection are initialised against the same set and written after this
 * one into a single writer.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// An instance either carries a namespace and component ids (three-argument constructor) or is
    /// marked empty (two-argument constructor). When it is empty, Document returns the empty string
    /// without building or reading any tree.
    /// </summary>
    internal sealed class SCXmlSchemaCollection : SCCTBBindableComponent
    {
        private readonly int m_SchemaId;
        private readonly int m_NamespaceId;
        private readonly string m_Name;
        private readonly bool m_Empty;
        private string m_Owner;
        private string m_SchemaName;
        /// <summary>
        /// Root of the rebuilt tree. It stays null until InitEx builds it, and it also stays null
        /// when the query returns zero component ids, in which case DocumentEx writes nothing.
        /// </summary>
        private SCXmlNode m_Node;
        /// <summary>
        /// Set passed to Init. Its Queryer is used again later by the lazy Owner and SchemaName
        /// getters.
        /// </summary>
        private SCXmlSchemaCollectionSet m_Set;
        /// <summary>
        /// Filled by the queryer in InitEx. It is then used as the key list for reading components,
        /// placements, facets and model groups from the cache.
        /// </summary>
        private readonly IList<int> m_ComponentIds;
        /// <summary>
        /// Collections merged into this one. Init initialises each of them, and Document writes
        /// each one after this collection's own tree.
        /// </summary>
        private readonly IList<SCXmlSchemaCollection> m_AssociatedSchemas;

        /// <summary>
        /// Reserves room in the component id list because InitEx fills it. m_Empty stays false, so
        /// Document builds XML.
        /// </summary>
        internal SCXmlSchemaCollection(int schemaId, int namespaceId, string name)
        {
            this.m_SchemaId = schemaId;
            this.m_NamespaceId = namespaceId;
            this.m_Name = name;
            Inited = false;
            this.m_AssociatedSchemas = new List<SCXmlSchemaCollection>(2);
            this.m_ComponentIds = new List<int>(100);
            this.m_Empty = false;
        }

        /// <summary>
        /// Empty collection: the namespace id keeps the int default and the id list has no
        /// capacity. Document returns the empty string straight away.
        /// </summary>
        internal SCXmlSchemaCollection(int schemaId, string name)
        {
            this.m_SchemaId = schemaId;
            this.m_Name = name;
            Inited = false;
            this.m_AssociatedSchemas = new List<SCXmlSchemaCollection>(2);
            this.m_ComponentIds = new List<int>(0);
            this.m_Empty = true;
        }

        internal int __namespace_id
        {
            get { return this.m_NamespaceId; }
        }

        /// <summary>
        /// Becomes true only when InitEx finishes or when the id query returns zero ids. A failed
        /// query, or components still unplaced after all passes, leaves it false.
        /// </summary>
        internal bool Inited { get; private set; }

        /// <summary>
        /// saveMe is always set to true. Any name other than the five handled below throws
        /// ArgumentException. Reading Owner, SchemaName or Document from here can query the set or
        /// build XML.
        /// </summary>
        public override object GetTheValue(string propertyName, out bool saveMe)
        {
            saveMe = true;
            if (propertyName == "SchemaId")
            {
                return SchemaId;
            }
            else if (propertyName == "SchemaName")
            {
                return SchemaName;
            }
            else if (propertyName == "Name")
            {
                return Name;
            }
            else if (propertyName == "Document")
            {
                return Document;
            }
            else if (propertyName == "Owner")
            {
                return Owner;
            }
            throw new ArgumentException("Property " + propertyName + " not valid!");
        }

        internal string Name
        {
            get { return this.m_Name; }
        }

        internal int SchemaId
        {
            get { return this.m_SchemaId; }
        }

        /// <summary>
        /// Loaded lazily together with SchemaName by a single queryer call. It throws
        /// InvalidOperationException before a successful Init. If the queryer leaves the owner
        /// null, the query repeats on every read.
        /// </summary>
        internal string Owner
        {
            get
            {
                if (this.m_Owner == null)
                {
                    if (this.m_Set == null || !Inited)
                    {
                        throw new InvalidOperationException();
                    }
                    this.m_Set.Queryer.GetNamePrincipalForSchema(SchemaId, out this.m_SchemaName, out this.m_Owner);
                }
                if (this.m_Owner == null)
                    return null;
                return this.m_Owner;
            }
        }

        /// <summary>
        /// Shares the lazy load with Owner, so reading either property first fills both fields. The
        /// same InvalidOperationException applies before a successful Init.
        /// </summary>
        internal string SchemaName
        {
            get
            {
                if (this.m_SchemaName == null)
                {
                    if (this.m_Set == null || !Inited)
                    {
                        throw new InvalidOperationException();
                    }
                    this.m_Set.Queryer.GetNamePrincipalForSchema(SchemaId, out this.m_SchemaName, out this.m_Owner);
                }
                return this.m_SchemaName;
            }
        }

        /// <summary>
        /// There is no duplicate check, so a collection added twice is initialised twice and
        /// written twice.
        /// </summary>
        internal void AddCollection(SCXmlSchemaCollection collection)
        {
            this.m_AssociatedSchemas.Add(collection);
        }

        /// <summary>
        /// Builds fresh XML on every read. This collection's tree goes into the writer first, then
        /// each associated collection's tree, so all of them end up in one output.
        /// </summary>
        internal string Document
        {
            get
            {
                if (this.m_Empty)
                {
                    return "";
                }
                var writer = new SCXmlWriter();
                DocumentEx(writer);
                if (this.m_AssociatedSchemas.Count == 0)
                {
                    return writer.ToXml();
                }
                else
                {
                    foreach (SCXmlSchemaCollection col in this.m_AssociatedSchemas)
                    {
                        col.DocumentEx(writer);
                    }
                    return writer.ToXml();
                }
            }
        }

        /// <summary>
        /// Writes a fixed error marker when Init failed or was never run. Writes nothing when the
        /// tree is null because the collection had zero component ids.
        /// </summary>
        private void DocumentEx(SCXmlWriter writer)
        {
            if (!Inited)
            {
                writer.Write("CANNOT READ XML SCHEMA COLLECTION");
                return;
            }

            if (this.m_Node == null)
            {
                return;
            }
            this.m_Node.Write(writer);
        }

        /// <summary>
        /// Each associated collection is initialised against the same set. Each keeps its own
        /// Inited flag, so a failure only changes that collection's part of the output.
        /// </summary>
        internal void Init(SCXmlSchemaCollectionSet set)
        {
            InitEx(set);
            if (this.m_AssociatedSchemas.Count == 0)
            {
                return;
            }
            foreach (SCXmlSchemaCollection col in this.m_AssociatedSchemas)
            {
                col.InitEx(set);
            }
        }

        /// <summary>
        /// Builds m_Node in stages: place components into the tree, link them through placement
        /// records, patch restriction bases, then sort. It returns early with Inited false when the
        /// id query fails or when components are still unplaced after ten passes.
        /// </summary>
        private void InitEx(SCXmlSchemaCollectionSet set)
        {
            this.m_Set = set;
            // A false result leaves Inited false, so DocumentEx later writes the error marker
            // instead of XML.
            if (!this.m_Set.Queryer.GetComponentIdSetForCollection(SchemaId, this.m_NamespaceId, this.m_ComponentIds))
            {
                return;
            }

            // Zero ids means a valid but empty collection: Inited becomes true and m_Node stays
            // null.
            if (this.m_ComponentIds.Count == 0)
            {
                Inited = true;
                return;
            }

            SCXmlSchemaCollectionCache cache = this.m_Set.GetCache(SchemaId, this.m_NamespaceId);

            // Shared system components. Only those that local placements put inside this
            // collection are cloned into the tree below.
            IList<SCXmlComponent> systemComps = cache.SystemCache.SystemComponentsCache;

            IList<SCXmlComponent> lstComps = cache.GetComponents(SchemaId, this.m_NamespaceId,
                                                                         this.m_ComponentIds);
            Dictionary<string, List<SCXmlSchemaComponentPlacements>> placements =
                cache.GetPlacements(this.m_ComponentIds);

            SCXmlComponentSchema component = null;
            if (lstComps.Count > 0)
            {
                // The root node holds the schema component. It is kept in component so the
                // default-qualified flags can be copied onto it after linking.
                this.m_Node = new SCXmlNode(null, component = new SCXmlComponentSchema(cache));

                #region default comps
                // Used namespaces are registered here, before any component is pushed.
                cache.AddUsedNamespace(SchemaId, this.m_NamespaceId, false);
                cache.AddUsedNamespace(1, 1, false);
                #endregion

                //put in elements and attributes in the right order (like the group, sequence stuff)
                #region insert support
                int added = -1;

                // Receives reference clones from PushSystemComponents and from PushComponent for
                // root elements. These clones are placed in the same passes as the loaded
                // components.
                List<SCXmlComponent> newComp = new List<SCXmlComponent>(10);
                // For example, a system component placed by two local placement records produces
                // two reference clones, each scoped to its record's container.
                foreach (SCXmlComponent comp in systemComps)
                {
                    PushSystemComponents(comp, placements, newComp);
                }

                // Runs up to ten passes, forward when i is even and backward when i is odd.
                // PushComponent leaves a component unmarked when its scoping parent is not yet in
                // the tree, so a child listed before its parent is placed in a later pass. added
                // counts attempts on components not yet marked Added. For example, pass 0 places a
                // parent, pass 1 places its child, and pass 2 finds nothing pending and ends the
                // loop.
                for (int i = 0; i < 10 && added != 0; i++)
                {
                    bool even = i%2 == 0;
                    added = 0;
                    if (even)
                    {
                        foreach (SCXmlComponent comp in lstComps)
                        {
                            if (!comp.Added)
                            {
                                PushComponent(cache, this.m_Node, comp, cache.SystemPlacementsCache, placements, newComp);
                                added++;
                            }
                        }
                        foreach (SCXmlComponent comp in newComp)
                        {
                            if (!comp.Added)
                            {
                                PushComponent(cache, this.m_Node, comp, cache.SystemPlacementsCache, placements, newComp);
                                added++;
                            }
                        }
                    }
                    else
                    {
                        // The backward pass walks both lists from the end. This places chains
                        // whose parents appear later in forward order.
                        for (int j = lstComps.Count - 1; j >= 0; j--)
                        {
                            if (!lstComps[j].Added)
                            {
                                PushComponent(cache, this.m_Node, lstComps[j], cache.SystemPlacementsCache, placements,
                                              newComp);
                                added++;
                            }
                        }
                        for (int j = newComp.Count - 1; j >= 0; j--)
                        {
                            if (!newComp[j].Added)
                            {
                                PushComponent(cache, this.m_Node, newComp[j], cache.SystemPlacementsCache, placements,
                                              newComp);
                                added++;
                            }
                        }
                    }
                }
                // Components are still pending after ten passes, so the tree is incomplete. Inited
                // stays false and linking is skipped, which makes DocumentEx write the error
                // marker.
                if (added > 0)
                {
                    Inited = false;
                    return;
                }
                #endregion
            }

            // Linking runs only after every node exists, because it collects components by walking
            // the finished tree from the root.
            Link(cache, placements, this.m_ComponentIds);
            // The root is passed twice: once as the node to walk and once as nodeRoot. This way,
            // base lookups during the recursion always search from the top of the tree.
            PatchRestrictions(this.m_Node, systemComps, this.m_Node, cache);
            if (component != null)
            {
                component.AttributeDefaultQualified = cache.AttributeDefaultQualified;
                component.ElementDefaultQualified = cache.ElementDefaultQualified;
            }
            // Children are sorted last, after placement, linking and restriction patching have
            // added nodes.
            this.m_Node.SortChildren(new SCNodeComparer(), false);
            Inited = true;
        }

        //for complex types whose components do not have a "restriction" value to tell use what they are derived from,
        //use the "base" value to set the type to be restricted to that value.
        private static void PatchRestrictions(SCXmlNode node, IEnumerable<SCXmlComponent> systemComps,
                                             SCXmlNode nodeRoot, SCXmlBaseCache cache)
        {
            // needsChild starts false only for a complex type without simple content. In that case
            // it becomes true when any child is a model group, or when the node has no children at
            // all. A complex type whose children include no model group therefore reaches
            // PatchRestrictionsEx with false, which allows it to gain a dummy sequence.
            bool needsChild = !(node.Component is SCXmlComponentType) ||
                              !((SCXmlComponentType)node.Component).IsComplexType ||
                              ((SCXmlComponentType)node.Component).IsSimpleContent;
            foreach (SCXmlNode childNode in node.m_ChildList)
            {
                if (!needsChild)
                {
                    needsChild = childNode.Component is SCXmlComponentModelGroup;
                }
                // Every child is patched before the node itself, because the node's own call to
                // PatchRestrictionsEx comes after this loop.
                PatchRestrictions(childNode, systemComps, nodeRoot, cache);
            }
            if (node.m_ChildList.Count == 0)
            {
                needsChild = true;
            }
            PatchRestrictionsEx(node, systemComps, nodeRoot, cache, needsChild);
        }

        /// <summary>
        /// Sets Restriction from ComponentBase and may add a dummy sequence at the front of a
        /// complex type. Base ids above UInt16.MaxValue are searched in the rebuilt tree, other
        /// non-zero ids among the system components, and a base of zero changes nothing.
        /// </summary>
        private static void PatchRestrictionsEx(SCXmlNode componentNode, IEnumerable<SCXmlComponent> systemComps,
                                                SCXmlNode nodeRoot, SCXmlBaseCache cache, bool restrictionHasChildren)
        {
            bool patchExtension = false;
            bool isExtensionOrRestrictionType;
            SCXmlComponentType typeComponent = componentNode.m_Component as SCXmlComponentType;
            // Derivation 'R' flags the node. 'X' also flags it and sets patchExtension, which then
            // requires existing children before a dummy is added. Any other code, a non-complex
            // type, or simple content leaves the node unflagged.
            if (typeComponent != null && typeComponent.IsComplexType && !typeComponent.IsSimpleContent)
            {
                if (typeComponent.Derivation != 'R')
                {
                    isExtensionOrRestrictionType = typeComponent.Derivation == 'X';
                    patchExtension = isExtensionOrRestrictionType;
                }
                else
                {
                    isExtensionOrRestrictionType = true;
                }
            }
            else
            {
                isExtensionOrRestrictionType = false;
            }

            if (componentNode.Component.ComponentBase > (UInt16.MaxValue))
            {
                SCXmlNode n = FindNode(nodeRoot, componentNode.Component.ComponentBase);
                // A base that is missing from the tree, or present only as a reference clone,
                // leaves Restriction unset.
                if (n == null)
                {
                    return;
                }
                componentNode.Component.Restriction = new SCXmlRestriction(n.Component, cache);
                // The dummy is added only when all of these hold: restrictionHasChildren is false,
                // the node is flagged above, its own id is above UInt16.MaxValue, and, for 'X', it
                // already has children.
                if (!restrictionHasChildren & isExtensionOrRestrictionType && componentNode.Component.ComponentId > UInt16.MaxValue
                    &&
                    (!patchExtension || componentNode.NumberChildren != 0))
                {
                    componentNode.AddChildAtFront(new SCXmlNode(componentNode, SCXmlComponentModelGroup.DummySequence(cache)));
                }
            }
            else if (componentNode.Component.ComponentBase != 0)
            {
                // Linear scan. The first system component with a matching id wins, and the loop
                // stops after it whether or not a dummy is added.
                foreach (SCXmlComponent toVerify in systemComps)
                {
                    if (toVerify.ComponentId == componentNode.Component.ComponentBase)
                    {
                        componentNode.Component.Restriction = new SCXmlRestriction(toVerify, cache);
                        if (!restrictionHasChildren & isExtensionOrRestrictionType &&
                            componentNode.Component.ComponentId > UInt16.MaxValue)
                        {
                            // When the first child has a negative id, such as the -1 fillers that
                            // AddChildInRightPlace inserts, no dummy sequence is added.
                            if (componentNode.NumberChildren != 0 &&
                                (componentNode.NumberChildren <= 0 || componentNode[0].Component.ComponentId < 0))
                            {
                                break;
                            }
                            else if (!patchExtension || componentNode.NumberChildren != 0)
                            {
                                componentNode.AddChildAtFront(new SCXmlNode(componentNode,SCXmlComponentModelGroup.DummySequence(cache)));
                            }

                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search, checking each parent before its children. It returns the first node
        /// with the id whose component is not a reference clone, but it still searches inside
        /// reference nodes. Returns null when nothing matches.
        /// </summary>
        private static SCXmlNode FindNode(SCXmlNode node, int componentId)
        {
            if (node.Component.ComponentId == componentId && !node.Component.ReferenceComponent)
            {
                return node;
            }
            else
            {
                foreach (SCXmlNode child in node.m_ChildList)
                {
                    SCXmlNode n = FindNode(child, componentId);
                    if (n != null)
                    {
                        return n;
                    }
                }
            }
            return null;
        }

        //add a child to a parent based on the cleaned placement data.
        private static void AddChildInRightPlace(SCXmlNode nParent, SCXmlNode nChild, IDictionary<string,List<SCXmlSchemaComponentPlacements>> systemPlacements, IDictionary<string, List<SCXmlSchemaComponentPlacements>> placements)
        {
            // Placement records are keyed "parentId:childId", and local placements are tried
            // before system ones. For example, parent 70000 and child 70005 give the key
            // "70000:70005".
            List<SCXmlSchemaComponentPlacements> thePlacements;
            if (placements.TryGetValue(nParent.Component.ComponentId + ":" + nChild.Component.ComponentId, out thePlacements) || systemPlacements.TryGetValue(nParent.Component.ComponentId + ":" + nChild.Component.ComponentId,
                                out thePlacements))
            {
                // Each placement record puts the child at its PlacementId, treated as a one-based
                // slot. The first record uses the given node; later records use clones marked
                // KeepDuplicate so the duplicates are kept.
                for (int i = 0; i < thePlacements.Count; i++)
                {
                    SCXmlNode child;
                    if (i == 0)
                    {
                        child = nChild;
                    }
                    else
                    {
                        child = SCXmlNode.CloneNode(nChild);
                        child.Component.KeepDuplicate = true;
                    }
                    int index = child.Component.PlacementId = thePlacements[i].PlacementId;
                    IList<SCXmlNode> children = nParent.m_ChildList;
                    // If the slot already exists it is overwritten, replacing a filler or an
                    // earlier node. Otherwise fillers with component id -1 pad the list. For
                    // example, with one child and PlacementId 4, the loop adds fillers at
                    // positions 2 and 3 and the child lands at position 4.
                    if (index <= children.Count)
                    {
                        children[index - 1] = child;
                    }
                    else
                    {
                        for (int j = children.Count; j < index - 1; j++)
                        {
                            children.Add(new SCXmlNode(null, new SCXmlComponent(-1)));
                        }
                        children.Add(child);
                    }
                    child.Component.Added = true;
                }
            }
            else
            {
                // With no placement record, the child is simply appended.
                nParent.AddChild(nChild);
                nChild.Component.Added = true;
            }
        }

        /// <summary>
        /// Collects system components whose runtime type is exactly SCXmlComponentType.
        /// Dictionary.Add throws ArgumentException on a repeated id; that exception is caught, so
        /// the first component with each id is kept.
        /// </summary>
        private static void DivideSystemComponents(IEnumerable<SCXmlComponent> comps,
                                                   IDictionary<int, SCXmlComponentType> types)
        {
            foreach (SCXmlComponent comp in comps)
            {
                Type type = comp.GetType();
                try
                {
                    if (type == typeof(SCXmlComponentType))
                    {
                        types.Add(comp.ComponentId, (SCXmlComponentType)comp);
                    }
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// Groups tree nodes by kind and attaches facets to types. It then applies each placement
        /// record to attributes, model groups, types, elements and SCXmlComponentNone nodes, and
        /// finally sets model group compositors.
        /// </summary>
        private void Link(SCXmlSchemaCollectionCache cache, IDictionary<string, List<SCXmlSchemaComponentPlacements>> localPlacements,
                          IList<int> lstComponentIds)
        {
            var elements = new Dictionary<int, List<SCXmlComponentElement>>(10);
            var types = new Dictionary<int, SCXmlComponentType>(10);
            var systemTypes = new Dictionary<int, SCXmlComponentType>(10);
            var modelGroups = new Dictionary<int, List<SCXmlComponentModelGroup>>(10);
            var attributes = new Dictionary<int, List<SCXmlComponentAttribute>>(10);
            var nones = new Dictionary<int, List<SCXmlComponentNone>>(10);

            DivideComponents(this.m_Node, elements, types, modelGroups, attributes, nones);
            DivideSystemComponents(cache.SystemCache.SystemComponentsCache, systemTypes);

            IDictionary<int, SCXmlFacetSet> localFacets = cache.GetFacets(lstComponentIds);
            IDictionary<int, SCXmlFacetSet> systemFacets = cache.SystemFacetsCache;
            // For each local type, a system facet set with the same id takes priority over a local
            // one.
            foreach (int i in types.Keys)
            {
                SCXmlFacetSet facets;
                if (systemFacets.TryGetValue(i, out facets) || localFacets.TryGetValue(i, out facets))
                {
                    SCXmlComponentType type;
                    if (types.TryGetValue(i, out type))
                    {
                        type.Facet = facets;
                    }
                }
            }

            // Only the first record of each system placement list is applied here, whereas every
            // local record is applied below. System placements also skip LinkTypes and the
            // system-type element pass.
            foreach (string group in cache.SystemPlacementsCache.Keys)
            {
                List<SCXmlSchemaComponentPlacements> ls;
                if (cache.SystemPlacementsCache.TryGetValue(group, out ls))
                {
                    SCXmlSchemaComponentPlacements placement = ls[0];
                    LinkAttributes(placement, cache, attributes, types, systemTypes);
                    LinkModelGroups(cache, placement, modelGroups);
                    LinkElementsAndTypes(cache, placement, types, elements);
                    LinkElements(cache, placement, elements);
                    LinkNone(placement, nones);
                }
            }

            foreach (String group in localPlacements.Keys)
            {
                List<SCXmlSchemaComponentPlacements> ls;
                if (localPlacements.TryGetValue(group, out ls))
                {
                    foreach (SCXmlSchemaComponentPlacements placement in ls)
                    {
                        LinkAttributes(placement, cache, attributes, types, systemTypes);
                        LinkModelGroups(cache, placement, modelGroups);
                        LinkTypes(cache, placement, types, systemTypes);
                        LinkElementsAndTypes(cache, placement, types, elements);
                        LinkElementsAndTypes(cache, placement, systemTypes, elements);
                        LinkElements(cache, placement, elements);
                        LinkNone(placement, nones);
                    }
                }
            }

            // The compositor lookup tries the cache's ModelGroupCache before the local model
            // groups. The result is set on every model group node sharing that id.
            IDictionary<int, SCXmlModelGroup> localModelGroups = cache.GetModelGroups(lstComponentIds);
            foreach (int model in modelGroups.Keys)
            {
                List<SCXmlComponentModelGroup> ls;
                SCXmlModelGroup group;
                if (cache.ModelGroupCache.TryGetValue(model, out group) || localModelGroups.TryGetValue(model, out group))
                {
                    if (modelGroups.TryGetValue(model, out ls))
                    {
                        foreach (SCXmlComponentModelGroup component in ls)
                        {
                            component.ModelGroupType = group.Compositor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Attaches the placement record to each none component that has the placed id and the same
        /// PlacementId.
        /// </summary>
        private static void LinkNone(SCXmlSchemaComponentPlacements placement, IDictionary<int, List<SCXmlComponentNone>> nones)
        {
            List<SCXmlComponentNone> ls;
            if (nones.TryGetValue(placement.PlacedXmlComponentId, out ls))
            {
                foreach (SCXmlComponentNone un in ls) {
                    if (un.PlacementId == placement.PlacementId){
                        un.XmlPlacement = placement;
                    }
                }
            }
        }

        /// <summary>
        /// Element nodes are grouped by id, so several nodes can share one id. Only those scoped to
        /// the record's container with a matching PlacementId receive the record, and their
        /// namespace is recorded as used.
        /// </summary>
        private static void LinkElements(SCXmlBaseCache cache, SCXmlSchemaComponentPlacements placement,
                                         IDictionary<int, List<SCXmlComponentElement>> elements)
        {
            List<SCXmlComponentElement> ls;
            if (elements.TryGetValue(placement.PlacedXmlComponentId, out ls))
            {
                foreach (SCXmlComponentElement component in ls)
                {
                    if (component.ComponentScoping == placement.XmlComponentId && component.PlacementId == placement.PlacementId)
                    {
                        component.XmlPlacement = placement;
                        cache.AddUsedNamespace(component.ComponentSchema, component.NamespaceId, false);
                    }
                }
            }
        }

        /// <summary>
        /// When both ends of the record are types, the placed type is paired with the container
        /// type. Otherwise, when the placed id is a type and the container is an element, each
        /// element with that id gets the type as SchemaType if the type's PlacementId equals the
        /// record's.
        /// </summary>
        private static void LinkElementsAndTypes(SCXmlBaseCache cache, SCXmlSchemaComponentPlacements placement,
                                         IDictionary<int, SCXmlComponentType> types, IDictionary<int, List<SCXmlComponentElement>> elements)
        {
            SCXmlComponentType type;
            SCXmlComponentType pairedType;
            if (types.TryGetValue(placement.XmlComponentId, out type) && types.TryGetValue(placement.PlacedXmlComponentId, out pairedType))
            {
                type.AddPairedType(pairedType);
            }
            else
            {
                List<SCXmlComponentElement> ls;
                if (types.TryGetValue(placement.PlacedXmlComponentId, out type) &&
                    elements.TryGetValue(placement.XmlComponentId, out ls))
                {
                    foreach (SCXmlComponentElement component in ls)
                    {
                        if (type.PlacementId == placement.PlacementId)
                        {
                            component.SchemaType = type;
                            cache.AddUsedNamespace(type.ComponentSchema, type.NamespaceId, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both ends may come from local or system types, with local types searched first. The
        /// namespaces of both types are recorded as used.
        /// </summary>
        private static void LinkTypes(SCXmlBaseCache cache, SCXmlSchemaComponentPlacements placement, IDictionary<int, SCXmlComponentType> types,
                                      IDictionary<int, SCXmlComponentType> systemTypes)
        {
            SCXmlComponentType type;
            if (types.TryGetValue(placement.XmlComponentId, out type) ||
                systemTypes.TryGetValue(placement.XmlComponentId, out type))
            {
                SCXmlComponentType pairedType;
                if (types.TryGetValue(placement.PlacedXmlComponentId, out pairedType) ||
                    systemTypes.TryGetValue(placement.PlacedXmlComponentId, out pairedType))
                {
                    type.AddPairedType(pairedType);
                    cache.AddUsedNamespace(type.ComponentSchema, type.NamespaceId, false);
                    cache.AddUsedNamespace(pairedType.ComponentSchema, pairedType.NamespaceId, false);
                }
            }
        }

        /// <summary>
        /// Matches on scoping only; PlacementId is not compared. Every model group node with the
        /// placed id and that container scope therefore receives the same record.
        /// </summary>
        private static void LinkModelGroups(SCXmlBaseCache cache, SCXmlSchemaComponentPlacements placement,
                                           IDictionary<int, List<SCXmlComponentModelGroup>> modelGroups)
        {
            List<SCXmlComponentModelGroup> ls;
            if (modelGroups.TryGetValue(placement.PlacedXmlComponentId, out ls))
            {
                foreach (SCXmlComponentModelGroup component in ls)
                {
                    if (component.ComponentScoping == placement.XmlComponentId)
                    {
                        component.XmlPlacement = placement;
                        cache.AddUsedNamespace(component.ComponentSchema, component.NamespaceId, false);
                    }
                }
            }
        }

        /// <summary>
        /// Handles two roles of one record. If the container is an attribute and the placed id is a
        /// type with a matching PlacementId, the type becomes the attribute's restriction and its
        /// namespace is recorded with the attribute flag. If the placed id is an attribute scoped
        /// to the container with the same PlacementId, the record becomes its placement.
        /// </summary>
        private static void LinkAttributes(SCXmlSchemaComponentPlacements placement, SCXmlBaseCache cache, IDictionary<int, List<SCXmlComponentAttribute>> attributes,
                                          IDictionary<int, SCXmlComponentType> types,
                                          IDictionary<int, SCXmlComponentType> systemTypes)
        {
            List<SCXmlComponentAttribute> ls;
            if (attributes.TryGetValue(placement.XmlComponentId, out ls))
            {
                SCXmlComponentType type;
                if (types.TryGetValue(placement.PlacedXmlComponentId, out type) ||
                    systemTypes.TryGetValue(placement.PlacedXmlComponentId, out type))
                {
                    foreach (SCXmlComponentAttribute component in ls)
                    {
                        if(type.PlacementId == placement.PlacementId){
                            component.Restriction = new SCXmlRestriction(type, cache);
                            cache.AddUsedNamespace(component.ComponentSchema, component.NamespaceId, true);
                        }
                    }
                }
            }
            if (attributes.TryGetValue(placement.PlacedXmlComponentId, out ls))
            {
                foreach (SCXmlComponentAttribute component in ls)
                {
                    if (component.ComponentScoping == placement.XmlComponentId && component.PlacementId == placement.PlacementId)
                    {
                        component.XmlPlacement = placement;
                    }
                }
            }
        }
        /// <summary>
        /// Walks the tree children first and files each component by its exact runtime type, so
        /// subclasses match no branch. Elements, nones, model groups and attributes keep every node
        /// sharing an id, because reference clones repeat ids. Types keep only the first node with
        /// each id.
        /// </summary>
        private static void DivideComponents(SCXmlNode node,
                                             IDictionary<int, List<SCXmlComponentElement>> elements,
                                             IDictionary<int, SCXmlComponentType> types,
                                             IDictionary<int, List<SCXmlComponentModelGroup>> modelGroups,
                                             IDictionary<int, List<SCXmlComponentAttribute>> attributes,
                                             IDictionary<int, List<SCXmlComponentNone>> nones)
        {
            foreach (SCXmlNode child in node.m_ChildList)
            {
                DivideComponents(child, elements, types, modelGroups, attributes, nones);
            }
            if (node.Component != null)
            {
                Type n = node.Component.GetType();
                try
                {
                    if (n == typeof(SCXmlComponentElement))
                    {
                        List<SCXmlComponentElement> ls;
                        if (elements.TryGetValue(node.Component.ComponentId, out ls))
                        {
                            ls.Add((SCXmlComponentElement)node.Component);
                        }
                        else
                        {
                            ls = new List<SCXmlComponentElement>(2
                                                                 ) {(SCXmlComponentElement) node.Component};
                            elements.Add(node.Component.ComponentId, ls);
                        }
                    }
                    else if (n == typeof(SCXmlComponentNone))
                    {
                        List<SCXmlComponentNone> ls;
                        if (nones.TryGetValue(node.Component.ComponentId, out ls))
                        {
                            ls.Add((SCXmlComponentNone)node.Component);
                        }
                        else
                        {
                            ls = new List<SCXmlComponentNone>(2) { (SCXmlComponentNone)node.Component };
                            nones.Add(node.Component.ComponentId, ls);
                        }
                    }

                    else if (n == typeof(SCXmlComponentType))
                    {
                        if (!types.ContainsKey(node.Component.ComponentId))
                        {
                            types.Add(node.Component.ComponentId, (SCXmlComponentType) node.Component);
                        }
                    }
                    else if (n == typeof(SCXmlComponentModelGroup))
                    {
                        List<SCXmlComponentModelGroup> ls;
                        if (modelGroups.TryGetValue(node.Component.ComponentId, out ls))
                        {
                            ls.Add((SCXmlComponentModelGroup) node.Component);
                        }
                        else
                        {
                            ls = new List<SCXmlComponentModelGroup>(2)
                                     {(SCXmlComponentModelGroup) node.Component};
                            modelGroups.Add(node.Component.ComponentId, ls);
                        }
                    }
                    else if (n == typeof(SCXmlComponentAttribute))
                    {
                        List<SCXmlComponentAttribute> ls;
                        if (attributes.TryGetValue(node.Component.ComponentId, out ls))
                        {
                            ls.Add((SCXmlComponentAttribute) node.Component);
                        }
                        else
                        {
                            ls = new List<SCXmlComponentAttribute>(2)
                                     {(SCXmlComponentAttribute) node.Component};
                            attributes.Add(node.Component.ComponentId, ls);
                        }
                    }
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// For each local placement record whose placed id equals this system component, queues a
        /// reference clone scoped to the record's container. PushComponent later puts the clone
        /// under that container.
        /// </summary>
        private static void PushSystemComponents(SCXmlComponent component,
                                                 IDictionary<string, List<SCXmlSchemaComponentPlacements>> placements,
                                                 ICollection<SCXmlComponent> newComp)
        {
            foreach (string systemPlacement in placements.Keys)
            {
                List<SCXmlSchemaComponentPlacements> placementList;
                if (placements.TryGetValue(systemPlacement, out placementList))
                {
                    foreach (SCXmlSchemaComponentPlacements placement in placementList)
                    {
                        if (placement.PlacedXmlComponentId == component.ComponentId)
                        {
                            SCXmlComponent referenceClone = SCXmlComponent.CloneComponent(component);
                            referenceClone.ComponentScoping = placement.XmlComponentId;
                            referenceClone.ReferenceComponent = true;
                            referenceClone.Added = false;
                            newComp.Add(referenceClone);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places one component in the tree and marks it Added, or returns without marking it so
        /// that a later pass retries. A component from a collection other than the cache's default
        /// becomes a reference, and its namespace is recorded as used.
        /// </summary>
        private static void PushComponent(SCXmlSchemaCollectionCache cache,
                                          SCXmlNode nodeRoot, SCXmlComponent component,
                                          IDictionary<string, List<SCXmlSchemaComponentPlacements>> systemPlacements,
                                          IDictionary<string, List<SCXmlSchemaComponentPlacements>> placements,
                                          ICollection<SCXmlComponent> newComp2)
        {
            #region Component Conditioning

            if (component.ComponentSchema != cache.DefaultCollection)
            {
                component.ReferenceComponent = true;
                cache.AddUsedNamespace(component.ComponentSchema, component.NamespaceId, component is SCXmlComponentAttribute);
            }

            #region additional comps from placements

            // A root element that is neither a type nor a reference queues one reference clone per
            // record that places it. It can then appear at the root and also inside each
            // container.
            if (component.IsRootElement && component.GetType() != typeof(SCXmlComponentType) &&
                !component.ReferenceComponent)
            {
                foreach (string placementGroup in placements.Keys)
                {
                    List<SCXmlSchemaComponentPlacements> thePlacements;
                    if (placements.TryGetValue(placementGroup, out thePlacements))
                    {
                        foreach (SCXmlSchemaComponentPlacements placement in thePlacements)
                        {
                            if (placement.PlacedXmlComponentId == component.ComponentId)
                            {
                                SCXmlComponent referenceClone = SCXmlComponent.CloneComponent(component);
                                referenceClone.ComponentScoping = placement.XmlComponentId;
                                referenceClone.ReferenceComponent = true;
                                referenceClone.Added = false;
                                newComp2.Add(referenceClone);
                            }
                        }
                    }
                }
                // A root from the default collection and namespace is defined at the root and the
                // method returns. A default-collection root in another namespace falls through and
                // is marked Added without a node by the check below.
                if (component.ComponentSchema == cache.DefaultCollection && component.NamespaceId == cache.DefaultNamespace)
                    //don't add other namespace roots because they are referenced and shouldn't be defined
                {
                    AddChildInRightPlace(nodeRoot, new SCXmlNode(nodeRoot, component), systemPlacements, placements);
                    component.Added = true;
                    return;
                }
            }

            #endregion

            #region prepare component

            // A non-reference component outside the default namespace is marked Added without a
            // node, so it no longer counts as pending.
            if (component.NamespaceId != cache.DefaultNamespace && !component.ReferenceComponent)
            {
                component.Added = true;
                return;
            }
            SCXmlNode nParent = nodeRoot;
            // A scoping id above UInt16.MaxValue names a parent node in the tree. If that parent
            // is not there yet, the method returns with Added still false and the next pass
            // retries. Lower scoping ids place the component at the root.
            if (component.ComponentScoping > UInt16.MaxValue)
            {
                nParent = FindNode(nodeRoot, component.ComponentScoping);
                if (nParent == null)
                {
                    return;
                }
            }

            #endregion

            #endregion

            //create the node
            var nChild = new SCXmlNode(nParent, component);
            AddChildInRightPlace(nParent, nChild, systemPlacements, placements);
            component.Added = true;
        }
    }
}
