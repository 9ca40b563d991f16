/*
 * Converts a trigger to and from XML. Writing emits the shared header at version 1, the trigger
 * text, and the enabled and editionable flags. It adds the CCFlags value and the base object
 * schema, name and type only when present. Reading returns null for a trigger the filtering data
 * source skips; otherwise it builds a Trigger, registers its ID, and lets ProcessTriggerElement
 * map each child element, with the text kept in the database's text store.
 */
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    using System.Xml;
    using System.Xml.XPath;

    using ObjectModel.DatabaseObjects;

    [Serializer(typeof(ITrigger))]
    [Deserializer(typeof(ITrigger), typeof(ILiveDatabase))]
    internal sealed class TriggerSerializer : ISerializer<ITrigger>, IDeserializer<ITrigger, ILiveDatabase>
    {
        void ISerializer<ITrigger>.WriteObject(XmlWriter writer, ITrigger obj, SerializerState state)
        {
            WriteObject(writer, obj, state);
        }

        ITrigger IDeserializer<ITrigger, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            return ReadObject(n, parent, state, filteringDataSource);
        }

        private static void WriteObject(XmlWriter writer, ITrigger obj, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1, state.GetObjectID(obj));

            XmlUtils.WriteString(writer, "text", obj.Text);
            writer.WriteElementString("enabled", obj.Enabled.ToString().ToLower());
            writer.WriteElementString("editionable", ((IEditionable)obj).Editionable.ToString().ToLower());
            // ccFlags is left out when null or empty. It is lowercased on write but read back as
            // written, so mixed-case flags come back lowercase.
            if (!string.IsNullOrEmpty(((IPLSQLCCFlags)obj).CCFlags))
            {
                writer.WriteElementString("ccFlags", ((IPLSQLCCFlags)obj)?.CCFlags.ToLower());
            }

            if (obj.BaseObjectSchema != null)
            {
                // The element named baseObjectOwner carries BaseObjectSchema;
                // ProcessTriggerElement maps it back to the same property.
                writer.WriteElementString("baseObjectOwner", obj.BaseObjectSchema);
            }

            if (obj.BaseObjectName != null)
            {
                writer.WriteElementString("baseObjectName", obj.BaseObjectName);
            }

            if (obj.BaseObjectType != null)
            {
                writer.WriteElementString("baseObjectType", obj.BaseObjectType);
            }

            state.ObjectProcessed();
        }

        private static Trigger ReadObject(IXPathNavigable n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            string schemaname;
            string name;
            int version;
            uint objectID;
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out schemaname, out name, out version, out objectID);
            // With no filtering data source, the null-conditional yields null, which does not
            // equal true, so nothing is skipped. A skipped trigger returns null before any object
            // is built, its ID registered or ObjectProcessed called.
            if (filteringDataSource?.IsSkipped(((XPathNavigator)n).Name, name) == true)
            {
                return null;
            }

            // Editionable starts true, so a file without an editionable element reads as
            // editionable.
            var obj = new Trigger(schemaname, name, parent, null)
            {
                Editionable = true,
            };
            state.AddObjectID(objectID, obj);

            DatabaseSerializer.ReadElementChildrenList(n, obj, ProcessTriggerElement, state, filteringDataSource);
            state.ObjectProcessed();

            return obj;
        }

        private static void ProcessTriggerElement(IXPathNavigable n, Trigger obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            var navigator = (XPathNavigator)n;
            switch (navigator.Name)
            {
                case "text":
                        // The text is not stored on the trigger itself: it is added to the owning
                        // database's TextStore, and only the returned TextID is kept.
                        obj.TextID = obj.Database.TextStore.AddText(XmlUtils.ReadString(navigator));
                        break;
                case "baseObjectOwner":
                    obj.BaseObjectSchema = navigator.Value;
                        break;
                case "baseObjectName":
                    obj.BaseObjectName = navigator.Value;
                        break;
                case "baseObjectType":
                    obj.BaseObjectType = navigator.Value;
                        break;
                case "enabled":
                    obj.Enabled = navigator.ValueAsBoolean;
                        break;
                case "editionable":
                    obj.Editionable = navigator.ValueAsBoolean;
                        break;
                case "ccFlags":
                    obj.CCFlags = navigator.Value;
                        break;
            }
        }
    }
}
