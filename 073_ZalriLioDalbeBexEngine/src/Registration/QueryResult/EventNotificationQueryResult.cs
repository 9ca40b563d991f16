/*
 * Maps each event notification row to an EventNotificationQueryResult via QueryResult.CreateFrom.
 * Each result holds the parent class, target object, name, broker instance, service name, type,
 * and a flag derived from creator_sid.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class EventNotificationQueryResult
    {
        public int EventType { get; set; }
        public string ServiceName { get; set; }
        public bool FanIn { get; set; }
        public string BrokerInstance { get; set; }
        public string EventName { get; set; }
        public string ObjectName { get; set; }
        public string ObjectSchema { get; set; }
        public byte ParentClass { get; set; }

        internal static IEnumerable<EventNotificationQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r =>
                {
                    var a = new EventNotificationQueryResult();
                    // parent_class must be a boxed byte and type a boxed int; either column throws
                    // InvalidCastException on NULL or on any other numeric type.
                    a.ParentClass = (byte)r["parent_class"];
                    a.ObjectSchema = r["objectschema"] as string;
                    a.ObjectName = r["objectname"] as string;
                    a.EventName = r["name"] as string;
                    a.BrokerInstance = r["broker_instance"] as string;
                    // FanIn is true exactly when creator_sid holds any non-NULL value; the
                    // contents of that column are never read.
                    a.FanIn = !(r["creator_sid"] is DBNull);
                    a.ServiceName = r["service_name"] as string;
                    a.EventType = (int)r["type"];
                    return a;
                }
                );
        }
    }
}
