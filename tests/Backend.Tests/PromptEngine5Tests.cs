using System;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Candidates;
using ZalriLio.SqlPrompt.Engine.Script;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// 083's completion engine, fifth round: names the parser couldn't resolve (job 1).
    /// </summary>
    public class PromptEngine5Tests
    {
        [Fact]
        public void AnUnresolvedTableIsNamedFromItsParsedNameOrItsAlias()
        {
            var table = new UnresolvedTableCandidate(new ObjectNameParser(" [dbo] . [Order Lines] ", false, true, false, true), null);
            Assert.Equal("Order Lines", table.Name);
            Assert.Equal("dbo", table.Owner);
            Assert.True(table.IsUnresolved);
            Assert.Empty(table.Columns);

            var aliased = new UnresolvedTableCandidate(new ObjectNameParser("Sales..Orders", true, true, true, true), "o");
            Assert.Equal("o", aliased.Name);
            Assert.False(aliased.HasOwner);

            Assert.Equal("x", new UnresolvedColumnCandidate("c", "[x]").Name);
            Assert.Throws<InvalidCharacterException>(() => new ObjectNameParser("dbo.Orders.", false, true, false, true));
            Assert.Throws<InvalidCharacterException>(() => new ObjectNameParser("db.dbo.Orders", false, true, false, true));
        }
    }
}
