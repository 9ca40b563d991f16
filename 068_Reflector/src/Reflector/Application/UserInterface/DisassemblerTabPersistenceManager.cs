/*
 * Saves the open tabs to an XML file in the application's cache folder and restores them later by
 * resolving each stored identifier against the loaded assemblies. SaveTabs writes one Tab element
 * for each tab whose tag is a CodeIdentifier with a non-empty string, recording whether it was the
 * selected tab. LoadTabs walks the same layout, rebuilds tab models through
 * DisassemblerTabModelFactory and picks the selection back out. Each operation raises one event
 * before and one after, the latter carrying the tabs and selection. File and access errors are
 * swallowed, so the after event still fires.
 */
namespace Reflector.Application.UserInterface
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Xml;

	using AppSupport;
	using Reflector;
	using Reflector.CodeModel;
	using Reflector.Application.UserInterface.CustomControls;
    using Reflector.Application.UserInterface.CustomControls.ViewModel;
    using Reflector.Application.Util;

    internal class DisassemblerTabPersistenceManager : ITabPersistenceManager
    {
        /// <summary>
        /// The file holds a Tabs root with Tab elements, each having an Identifier child and an
        /// IsSelected child, e.g.
        /// &lt;Tabs&gt;&lt;Tab&gt;&lt;Identifier&gt;…&lt;/Identifier&gt;&lt;IsSelected&gt;True&lt;/IsSelected&gt;&lt;/Tab&gt;&lt;/Tabs&gt;.
        /// </summary>
        private const string Filename                  = "PersistedTabs.xml";
        private const string Element_Tabs              = "Tabs";
        private const string Element_Tab               = "Tab";
        private const string Element_Identifier        = "Identifier";
        private const string Element_IsSelected        = "IsSelected";

	    private static string Directory
	    {
	        // Evaluated on every access, so the path follows whatever the cache folder is at that
	        // moment.
	        get { return AppDataPaths.GetCacheFolder(); }
	    }

	    private static string FullyQualifiedFilename
	    {
	        get { return Path.Combine(Directory, Filename); }
	    }

	    private IAssemblyManager m_AssemblyManager;
	    private IAssemblyCache m_AssemblyCache;
	    private IXapManager m_xapManager;

	    /// <summary>
	    /// The assembly manager and the cache are checked for null; the xap manager is stored as
	    /// given and passed on to identifier resolution.
	    /// </summary>
	    internal DisassemblerTabPersistenceManager(IAssemblyManager assemblyManager, IXapManager xapManager, IAssemblyCache assemblyCache)
	    {
	        if (assemblyManager == null) { throw new ArgumentNullException("assemblyManager", "Must supply assembly manager to load tabs and resolve identifiers to assemblies"); }
            if (assemblyCache == null) { throw new ArgumentNullException("assemblyCache", "Must supply assembly cache to load tabs and resolve identifiers to assemblies"); }
            this.m_AssemblyManager = assemblyManager;
	        this.m_AssemblyCache = assemblyCache;
	        this.m_xapManager = xapManager;
	    }
        #region ITabPersistenceManager Members

	    public bool HasSavedTabs
	    {
	        // Only checks that the file exists; an empty or unreadable file still counts as saved
	        // tabs.
	        get { return File.Exists(FullyQualifiedFilename); }
	    }

	    public event EventHandler SavingTabs;
	    protected virtual void OnSavingTabs()
	    {
	        EventHelper.FireIndescribablyBoringEvent(this, this.SavingTabs);
	    }

	    public event EventHandler<TabPersistenceManagerEvent> SavedTabs;
	    protected virtual void OnSavedTabs(IEnumerable<ITabModel> tabs, ITabModel selected)
	    {
	        // Copying the handler first keeps a subscriber that leaves between the null check and
	        // the call from causing a null invocation.
	        EventHandler<TabPersistenceManagerEvent> handler = this.SavedTabs;
	        if (handler != null) { handler(this, new TabPersistenceManagerEvent(tabs, selected)); }
	    }

	    public void SaveTabs(IEnumerable<ITabModel> tabs, ITabModel selected)
	    {
	        this.OnSavingTabs();
	        try
	        {
	            // The cache folder may not exist yet on the first save; CreateDirectory also
	            // creates any missing parent folders.
	            if (!System.IO.Directory.Exists(Directory))
	            {
	                System.IO.Directory.CreateDirectory(Directory);
	            }
	            // FileMode.Create truncates an existing file, so every save replaces the whole
	            // previous tab list. FileShare.None keeps other openers out while the file is
	            // being written.
	            using (FileStream writeStream = new FileStream(FullyQualifiedFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
	            {
	                using (StreamWriter writer = new StreamWriter(writeStream))
	                {
	                    using (XmlTextWriter xmlTextWriter = new XmlTextWriter(writer))
	                    {
	                        xmlTextWriter.Formatting = Formatting.Indented;
	                        xmlTextWriter.WriteStartElement(Element_Tabs);
	                        // A null tab sequence still writes an empty Tabs element, which
	                        // LoadTabs treats as an immediate end.
	                        if (tabs != null)
	                        {
	                            foreach (ITabModel tabModel in tabs)
	                            {
	                                var identifier = tabModel.Tag as CodeIdentifier;
	                                if (identifier != null) // We can't store it if we don't know how to get back to it, and we don't know how to come back to not asset nodes i.e. MethodReferences aren't supported
	                                {
                                        if (!String.IsNullOrEmpty(identifier.Identifier))
                                        {
                                            xmlTextWriter.WriteStartElement(Element_Tab);
                                            xmlTextWriter.WriteElementString(Element_Identifier, identifier.Identifier);
                                            // The selected tab is matched by reference. The bool's
                                            // invariant text is True or False, which Boolean.Parse
                                            // reads back.
                                            xmlTextWriter.WriteElementString(Element_IsSelected, (tabModel == selected).ToString(CultureInfo.InvariantCulture));
                                            xmlTextWriter.WriteEndElement();
                                        }
	                                }
	                            }
	                        }
	                        // Closes the Tabs element; the nested using blocks then flush and
	                        // close the whole writer chain.
	                        xmlTextWriter.WriteEndElement();
	                    }
	                }
	            }
	        }
	        catch (IOException)
	        {
                // Could have failed to persist for a number of reasons, none seem worth informing user of
	        }
	        catch (UnauthorizedAccessException)
	        {
                // Could have failed to persist for a number of reasons, none seem worth informing user of
	        }
	        // Raised after swallowed IO and access errors too, so listeners cannot tell a failed
	        // save from a successful one. Other exceptions skip this event.
	        this.OnSavedTabs(tabs, selected);
	    }

	    public event EventHandler LoadingTabs;
	    protected virtual void OnLoadingTabs()
	    {
	        EventHelper.FireIndescribablyBoringEvent(this, this.LoadingTabs);
	    }

	    public event EventHandler<TabPersistenceManagerEvent> LoadedTabs;
	    protected virtual void OnLoadedTabs(ICollection<ITabModel> tabs, ITabModel selected)
	    {
	        EventHandler<TabPersistenceManagerEvent> handler = this.LoadedTabs;
	        if (handler != null) { handler(this, new TabPersistenceManagerEvent(tabs, selected)); }
	    }

	    /// <summary>
	    /// The caller supplies the collection to fill. It must be non-null, and loaded tabs are
	    /// appended to whatever it already holds. selected is only overwritten when a tab marked as
	    /// selected resolves; if several are marked, the last one wins.
	    /// </summary>
	    public void LoadTabs(ref ICollection<ITabModel> tabs, ref ITabModel selected)
	    {
	        this.OnLoadingTabs();
	        try
	        {
	            using (FileStream readStream = new FileStream(DisassemblerTabPersistenceManager.FullyQualifiedFilename, FileMode.Open, FileAccess.Read, FileShare.None))
	            {
	                using (StreamReader reader = new StreamReader(readStream))
	                {
	                    using (XmlTextReader xmlTextReader = new XmlTextReader(reader))
	                    {
	                        // DTDs are rejected, so a file containing one raises XmlException,
	                        // which is swallowed below.
	                        xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
	                        Boolean terminate = false;
	                        // In each pass, a branch either consumes a whole Tab element or
	                        // advances one node. The loop stops at the closing Tabs tag or at an
	                        // empty Tabs element.
	                        while (!terminate)
	                        {
	                            switch (xmlTextReader.NodeType)
	                            {
	                                case XmlNodeType.Element:
	                                    switch (xmlTextReader.Name)
	                                    {
	                                        case Element_Tab:
	                                            {
	                                                // Reads are strictly ordered: start tag, Identifier,
	                                                // IsSelected, then end tag. A Tab element laid out
	                                                // differently throws XmlException and ends the load,
	                                                // keeping the tabs read so far.
	                                                xmlTextReader.ReadStartElement(DisassemblerTabPersistenceManager.Element_Tab);
	                                                CodeIdentifier identifier = new CodeIdentifier(xmlTextReader.ReadElementString(DisassemblerTabPersistenceManager.Element_Identifier));
	                                                Boolean tabSelected = false;
	                                                try
	                                                {
	                                                    tabSelected = Boolean.Parse(xmlTextReader.ReadElementString(DisassemblerTabPersistenceManager.Element_IsSelected));
	                                                }
	                                                catch (FormatException)
	                                                {
	                                                    // Ignore; tabSelected is false
	                                                }
	                                                // After the end tag the reader already sits on the
	                                                // next node, so this case does not call Read.
	                                                xmlTextReader.ReadEndElement();

	                                                object resolved = identifier.Resolve(this.m_AssemblyManager, this.m_xapManager, null);
	                                                // Identifiers that no longer resolve are dropped
	                                                // without any notice.
	                                                if (resolved != null)
	                                                {
	                                                    ITabModel model = DisassemblerTabModelFactory.CreateTabModel(resolved, identifier);
                                                        tabs.Add(model);
                                                        if (tabSelected)
	                                                    {
	                                                        selected = model;
	                                                    }
	                                                }
	                                            }
	                                            break;
	                                        case Element_Tabs:           
	                                            // An empty <Tabs /> has no end element, so this
	                                            // check is the only way such a file stops the loop.
	                                            if (xmlTextReader.IsEmptyElement)
	                                            {
	                                                terminate = true;
	                                            }
	                                            xmlTextReader.Read();
	                                            break;
	                                        default:
	                                            xmlTextReader.Read();
	                                            break;
	                                    }
	                                    break;
	                                case XmlNodeType.EndElement:
	                                    if (xmlTextReader.Name == Element_Tabs)
	                                    {
	                                        terminate = true;
	                                    }
	                                    xmlTextReader.Read();
	                                    break;
	                                default:
	                                    xmlTextReader.Read();
	                                    break;
	                            }
	                        }
	                    }
	                }
	            }
	        }
	        catch (FileNotFoundException)
	        {
                // A cached file may not exist
	        }
	        catch (IOException)
	        {
                // Doesn't matter if this fails
	        }
	        catch (UnauthorizedAccessException)
	        {
                // Could fail due to security permissions
	        }
	        catch (System.Xml.XmlException)
	        {
	        }
	        // Raised even after a swallowed error, carrying whatever tabs were added before it.
	        // Exceptions not caught above skip this event.
	        this.OnLoadedTabs(tabs, selected);
	    }
        #endregion
    }
}  
