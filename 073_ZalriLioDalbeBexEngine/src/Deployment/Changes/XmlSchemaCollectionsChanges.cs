/*
 * Holds XML schema collections to create, drop and alter, each built with the shared caseSensitive
 * flag, plus a dictionary pairing them.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class XmlSchemaCollectionsChanges
    {
        public XmlSchemaCollections XmlSchemaCollectionsToCreate { get; private set; }
        public XmlSchemaCollections XmlSchemaCollectionsToDrop { get; private set; }
        public XmlSchemaCollections XmlSchemaCollectionsToAlter { get; private set; }

        /// <summary>
        /// Takes no comparer, so keys match by XmlSchemaCollection's own equality; Add throws on a
        /// repeated key, while the indexer replaces the stored value.
        /// </summary>
        public Dictionary<XmlSchemaCollection, XmlSchemaCollection> XmlSchemaTargets { get; private set; }

        public XmlSchemaCollectionsChanges(bool caseSensitive)
        {
            XmlSchemaCollectionsToCreate = new XmlSchemaCollections(caseSensitive);
            XmlSchemaCollectionsToDrop = new XmlSchemaCollections(caseSensitive);
            XmlSchemaCollectionsToAlter = new XmlSchemaCollections(caseSensitive);

            XmlSchemaTargets = new Dictionary<XmlSchemaCollection, XmlSchemaCollection>();
        }
    }
}
