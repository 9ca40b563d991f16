/*
 * Converts scheduler schedules to and from XML. ReadObject builds a Schedule under a
 * SchemaCompareDatabase parent, registers its id in the DeserializerState, applies the four
 * optional text elements through ProcessScheduleElement and marks the object processed.
 * WriteObject writes the header and then each of those texts only when it is not null, so an
 * absent element and a null property match on a round trip.
 */
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer.Serializers
{
    [Serializer(typeof(ISchedule))]
    [Deserializer(typeof(ISchedule), typeof(SchemaCompareDatabase))]
    internal class ScheduleSerializer : ISerializer<ISchedule>, IDeserializer<ISchedule, SchemaCompareDatabase>
    {
        public ISchedule ReadObject(XPathNavigator n, SchemaCompareDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out var schema, out var name, out var _, out var id);
            // The cast supplies the ILiveDatabase that the Schedule constructor takes, from the
            // concrete database type this deserializer is registered with.
            Schedule schedule = new Schedule(schema, name, (ILiveDatabase)parent);
            state.AddObjectID(id, schedule);
            DatabaseSerializer.ReadElementChildrenList<Schedule>(n, schedule, ProcessScheduleElement, state, filteringDataSource);
            state.ObjectProcessed();
            return schedule;
        }

        public void WriteObject(XmlWriter writer, ISchedule schedule, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, (ISchemaObject)schedule, 1u, state.GetObjectID((ISchemaObject)schedule));
            // Dates and the repeat interval are kept as raw strings; they are neither parsed nor
            // formatted here.
            if (schedule.StartDate != null)
            {
                writer.WriteElementString("startDate", schedule.StartDate);
            }
            if (schedule.EndDate != null)
            {
                writer.WriteElementString("endDate", schedule.EndDate);
            }
            if (schedule.RepeatInterval != null)
            {
                writer.WriteElementString("repeatInterval", schedule.RepeatInterval);
            }
            if (schedule.Comments != null)
            {
                // Comments are written as plain element text, not through XmlUtils, and are read
                // back the same way, through n.Value.
                writer.WriteElementString("comments", schedule.Comments);
            }
        }

        /// <summary>
        /// Each known element's text is copied as is, so an empty element yields an empty string,
        /// not null; names not listed are ignored.
        /// </summary>
        private static void ProcessScheduleElement(XPathNavigator n, Schedule schedule, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "startDate":
                    schedule.StartDate = n.Value;
                    break;
                case "endDate":
                    schedule.EndDate = n.Value;
                    break;
                case "repeatInterval":
                    schedule.RepeatInterval = n.Value;
                    break;
                case "comments":
                    schedule.Comments = n.Value;
                    break;
            }
        }
    }
}
