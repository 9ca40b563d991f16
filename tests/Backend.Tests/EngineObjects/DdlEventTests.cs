using Xunit;
using ZalriLio.DalbeBex.Engine;

namespace Backend.Tests.EngineObjects
{
    /// <summary>
    /// Reading a DDL trigger or event notification from scripts turns its FOR list, which
    /// may name event groups, into the events it fires on: the deployment later asks a trigger
    /// whether it fires on CREATE_TABLE or DROP_PROCEDURE.
    /// </summary>
    public class DdlEventTests
    {
        [Fact]
        public void GroupsExpandIntoTheirEventsOnceEach()
        {
            var events = EventTypes.ExpandGroups(new[] { "DDL_TABLE_VIEW_EVENTS", "create_table", "DROP_PROCEDURE" });

            Assert.Contains(EventType.CreateTable, events);
            Assert.Contains(EventType.AlterView, events);
            Assert.Contains(EventType.CreateIndex, events);
            Assert.Contains(EventType.DropProcedure, events);
            Assert.DoesNotContain(EventType.CreateProcedure, events);
            Assert.Single(events, e => e == EventType.CreateTable);
        }

        [Fact]
        public void AnEventNameTheListDoesNotKnowIsSkipped()
        {
            var events = EventTypes.ExpandGroups(new[] { "CREATE_NOTHING", "DROP_SYNONYM" });

            Assert.Equal(new[] { EventType.DropSynonym }, events);
        }
    }
}
