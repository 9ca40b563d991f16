/*
 * Writes a table's ILM policy as a flat list of child elements and reads them back onto a new
 * IlmPolicy. Booleans are written in lower case, because XPathNavigator.ValueAsBoolean follows XML
 * Schema boolean syntax and rejects "True". Enum-like values are written with ToString and rebuilt
 * by each type's Parse method. The reader takes the policy name from the name element, not from
 * the header.
 */
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [Serializer(typeof(IIlmPolicy))]
    [Deserializer(typeof(IIlmPolicy), typeof(Table))]
    internal sealed class IlmPolicySerializer : ISerializer<IIlmPolicy>, IDeserializer<IIlmPolicy, Table>
    {
        public void WriteObject(XmlWriter writer, IIlmPolicy obj, SerializerState state)
        {
            writer.WriteHeaderAttributes(obj.Name, 1);
            writer.WriteElementString("actionType", obj.ActionType.ToString());
            writer.WriteElementString("compressionLevel", obj.CompressionLevel.ToString());
            // Read back with ValueAsInt, which throws if the text is not an integer.
            writer.WriteElementString("conditionDays", obj.ConditionDays.ToString());
            writer.WriteElementString("conditionType", obj.ConditionType.ToString());
            writer.WriteElementString("customFunction", obj.CustomFunction);
            writer.WriteElementString("enabled", obj.Enabled.ToString().ToLower());
            writer.WriteElementString("name", obj.Name);
            writer.WriteElementString("scope", obj.Scope.ToString());
            writer.WriteElementString("tierReadOnly", obj.TierReadOnly.ToString().ToLower());
            writer.WriteElementString("tierTableSpace", obj.TierTableSpace);
        }

        public IIlmPolicy ReadObject(XPathNavigator n, Table parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // The header is read on a copy made by CreateNavigator, so any movement it makes
            // leaves n where it was for ReadElementChildrenList. All four header values are
            // discarded.
            n.CreateNavigator().ReadHeaderAttributes(out _, out _, out _, out _);
            var c = new IlmPolicy(parent);
            n.ReadElementChildrenList(c, ProcessColumnElement, state, filteringDataSource);
            state.ObjectProcessed();
            return c;
        }

        /// <summary>
        /// Element names not listed here are silently ignored. The constraint readers differ: they
        /// forward unknown names to ConstraintSerializer.
        /// </summary>
        private static void ProcessColumnElement(XPathNavigator n, IlmPolicy c, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "name":
                    // This is the only place the policy receives its name, because ReadObject
                    // discards the header name.
                    c.Name = XmlUtils.ReadString(n);
                    break;

                case "actionType":
                    c.ActionType = IlmPolicyActionType.Parse(XmlUtils.ReadString(n));
                    break;

                case "conditionDays":
                    c.ConditionDays = n.ValueAsInt;
                    break;

                case "compressionLevel":
                    c.CompressionLevel = CompressionLevel.Parse(XmlUtils.ReadString(n));
                    break;

                case "conditionType":
                    c.ConditionType = IlmPolicyConditionType.Parse(XmlUtils.ReadString(n));
                    break;

                case "customFunction":
                    c.CustomFunction = XmlUtils.ReadString(n);
                    break;

                case "enabled":
                    // ValueAsBoolean accepts the "true"/"false" text that WriteObject produces
                    // with ToLower.
                    c.Enabled = n.ValueAsBoolean;
                    break;

                case "scope":
                    c.Scope = IlmPolicyScope.Parse(XmlUtils.ReadString(n));
                    break;

                case "tierReadOnly":
                    c.TierReadOnly = n.ValueAsBoolean;
                    break;

                case "tierTableSpace":
                    c.TierTableSpace = XmlUtils.ReadString(n);
                    break;
            }
        }
    }
}
