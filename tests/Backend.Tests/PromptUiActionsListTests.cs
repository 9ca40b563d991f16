using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace Backend.Tests
{
    /// <summary>
    /// The actions list's rows match the typed filter against a candidate's own name.
    /// </summary>
    public class PromptUiActionsListTests
    {
        [Fact]
        public void AnActionsListRowMatchesTheCandidatesOwnNameByPrefixWordInitialsOrPart()
        {
            var row = new ActionsListCandidateData(new DummyCandidate("LeftJoinTable"), "ignored", 100, "", null);

            Assert.Equal("LeftJoinTable", row.Name);
            Assert.True(row.IsPrefixMatch("left"));
            Assert.False(row.IsPrefixMatch("join"));
            Assert.True(row.IsWordMatch("ljt"));
            Assert.False(row.IsWordMatch("jl"));
            Assert.True(row.IsPartialMatch("jointa"));
            Assert.False(row.IsPartialMatch("xyz"));
        }
    }
}
