/*
 * Supplies the built-in full-text stopwords for a server version from a stopwords.xml embedded in
 * the assembly as a resource, or from a copy of that file beside the assembly when one is present.
 * The static constructor parses the file once into a dictionary keyed by version, and
 * GetSystemStoplist looks versions up in it under a lock. If the copy fails to parse, the partial
 * entries are cleared and the resource is used instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;

namespace ZalriLio.DalbeBex.Engine.Registration
{
    internal class SystemStoplistProvider
    {
        /// <summary>
        /// Keys are three-part versions from the file plus s_MaxVersion. The lookup method can add
        /// keys at run time, and all of its access happens under a lock on this dictionary.
        /// </summary>
        private static readonly IDictionary<Version, FullTextStopwords> s_SystemStopwords;
        /// <summary>
        /// The file name of the Full-Text stoflist configuration file. 
        /// </summary>
        private const string STOPLIST_XML_FILENAME = "stopwords.xml";
        private static readonly Version s_MaxVersion;
        
        /// <summary>
        /// An exception escaping here, such as one from a malformed embedded resource, makes every
        /// later use of the type throw TypeInitializationException.
        /// </summary>
        static SystemStoplistProvider()
        {
            s_SystemStopwords = new Dictionary<Version, FullTextStopwords>(2);
            s_MaxVersion = new Version(int.MaxValue, int.MaxValue);

            PopulateSystemStoplist();
        }
        
        internal static FullTextStopwords GetSystemStoplist(Version serverVersion)
        {
            FullTextStopwords result;
            // A null version is looked up under s_MaxVersion, which holds the newest stoplist once
            // population has succeeded.
            Version serverVersionToLookup = serverVersion ?? s_MaxVersion;
            lock (s_SystemStopwords)
            {
            s_SystemStopwords.TryGetValue(serverVersionToLookup, out result);
            if (result == null)
            {
                Version versionToUse = null;
                foreach (KeyValuePair<Version, FullTextStopwords> kvp in s_SystemStopwords)
                {
                    if (kvp.Key < serverVersion)
                    {
                        if (versionToUse == null || kvp.Key > versionToUse)
                        {
                            versionToUse = kvp.Key;
                            result = kvp.Value;
                        }
                    }
                }
                // Only this empty result is cached, so a version below every key logs the warning
                // once. A fallback match is not stored and is found again by scanning on each
                // call.
                if (versionToUse == null)
                {
                    EngineLogger.Engine.LogWarning("Trying to find system stoplist definition for SQL Server version {0} failed, returning empty stoplist"
                        , serverVersion);
                    // Don't both re-attempting this, 
                    // User should not be modifying the file, but if they are corruption will occur
                    result = FullTextStopwords.Empty();
                    s_SystemStopwords.Add(serverVersionToLookup, result);
                }
            }
            }
            return result;
        }

        private static void PopulateSystemStoplist()
        {
            // Load from resource first to ensure we don't corrupt resource copy stoplist in the file
            Assembly assembly = Assembly.GetExecutingAssembly();
            XPathDocument xmldoc = new XPathDocument(assembly.GetManifestResourceStream(typeof(FullTextStopwords), STOPLIST_XML_FILENAME));
            string path = new Uri(assembly.CodeBase).LocalPath;
            string copyStopListPath = Path.Combine(Path.GetDirectoryName(path), STOPLIST_XML_FILENAME);
            if (File.Exists(copyStopListPath))
            {
                try
                {
                    // DTDs are refused and no resolver is set, so reading the copy fetches no
                    // external content.
                    using (XmlReader reader = XmlReader.Create(copyStopListPath, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        PopulateSystemStoplist(new XPathDocument(reader));
                    }
                }
                catch (Exception)
                {
                    // Stop list in file was corrupt, use the one in the resource
                    s_SystemStopwords.Clear();
                    // The Clear just above drops the versions added before the failure; without
                    // it, Dictionary.Add would throw on duplicate keys. Duplicate versions in the
                    // copy itself also end up here.
                    PopulateSystemStoplist(xmldoc);
                }
            }
            else
            {
                PopulateSystemStoplist(xmldoc);
            }
        }
        
        /// <summary>
        /// The expected shape is a root element, optionally after comments, whose children are
        /// version elements. Each version element has the version as its first attribute and
        /// language children whose first attribute is an integer language id, and each language
        /// child's own children are its stopwords. Anything missing throws FormatException.
        /// </summary>
        private static void PopulateSystemStoplist(IXPathNavigable xmldoc)
        {
            XPathNavigator nav = xmldoc.CreateNavigator();
            if (!nav.MoveToFirstChild())
            {
                throw new FormatException("XML not in correct format");
            }
            while (nav.NodeType == XPathNodeType.Comment)
            {
                nav.MoveToNext();
            }
            if (!nav.MoveToFirstChild())
            {
                throw new FormatException("XML not in correct format");
            }
            Version latestVersion = null;
            do
            {
                if (!nav.MoveToFirstAttribute())
                {
                    throw new FormatException("XML not in correct format");
                }
                Version sqlStopwordServerVersion = new Version(nav.Value);
                sqlStopwordServerVersion = new Version(sqlStopwordServerVersion.Major, sqlStopwordServerVersion.Minor, sqlStopwordServerVersion.Build);
                if (latestVersion == null || sqlStopwordServerVersion > latestVersion)
                {
                    latestVersion = sqlStopwordServerVersion;
                }
                if (!nav.MoveToParent())
                {
                    throw new FormatException("XML not in correct format");
                }
                // Each version gets its own FullTextStopwords holding all of its languages.
                FullTextStopwords stopwords = FullTextStopwords.Empty();
                XPathNavigator languageNavigator = nav.CreateNavigator();
                if (languageNavigator.MoveToFirstChild())
                {
                    do
                    {
                        if (!languageNavigator.MoveToFirstAttribute())
                        {
                            throw new FormatException("XML not in correct format");
                        }
                        int languageId = languageNavigator.ValueAsInt;
                        if (!languageNavigator.MoveToParent())
                        {
                            throw new FormatException("XML not in correct format");
                        }
                        XPathNavigator stopnavigator = languageNavigator.CreateNavigator();
                        if (stopnavigator.MoveToFirstChild())
                        {
                            do
                            {
                                stopwords.Add(languageId, stopnavigator.Value);
                            } while (stopnavigator.MoveToNext());
                        }
                        else
                        {
                            // Languages and versions with no entries are rejected rather than
                            // stored as empty lists.
                            throw new FormatException(string.Format("Stopword language {0} contains no stopwords", languageId));
                        }
                    } while (languageNavigator.MoveToNext());
                    s_SystemStopwords.Add(sqlStopwordServerVersion, stopwords);
                }
                else
                {
                    throw new FormatException(string.Format("Stoplist server version {0} contains no languages", sqlStopwordServerVersion));
                }
            }
            while (nav.MoveToNext());

            // Register the most recent supported version under MaxValue as well so lookup logic can be simplified.
            s_SystemStopwords.Add(s_MaxVersion, s_SystemStopwords[latestVersion]);
        }
    }
}
