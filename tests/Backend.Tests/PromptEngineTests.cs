using System.Linq;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// Job 5: the cache's candidates in a schema's multi-type collection, looked up by type and by
    /// typed text (substring or camel-case initials), as the suggestion list filters them.
    /// </summary>
    public class PromptEngineTests
    {
        private static CandidateCollectionMultiType SchemaObjects(bool caseSensitive)
        {
            var objects = new CandidateCollectionMultiType(caseSensitive);
            objects.AddRange(new ICandidate[]
            {
                new RuleCandidate(1, "CheckPositive", null),
                new RuleCandidate(2, "CheckOrderDate", null),
                new SequenceCandidate(3, "OrderNumbers", null),
            });
            return objects;
        }

        [Fact]
        public void CandidatesAreFilteredByTypeAndByTypedTextOrInitials()
        {
            var objects = SchemaObjects(false);

            Assert.Equal(new[] { "CheckOrderDate" }, objects.Filter("date", SqlPromptObjectType.Rule).Select(c => c.Name).ToArray());
            Assert.Equal(new[] { "CheckPositive" }, objects.Filter("CP", SqlPromptObjectType.Rule).Select(c => c.Name).ToArray());
            Assert.Equal(new[] { "OrderNumbers" }, objects.Get<ICandidate>(SqlPromptObjectType.Sequence).Select(c => c.Name).ToArray());
            Assert.Equal("CheckPositive", objects.Find("checkpositive", SqlPromptObjectType.Rule).Name);
        }

        [Fact]
        public void AWrongTypeOrCaseFindsNothing()
        {
            var objects = SchemaObjects(true);

            Assert.Null(objects.Find("OrderNumbers", SqlPromptObjectType.Rule));
            Assert.Null(objects.Find("checkpositive", SqlPromptObjectType.Rule));
            Assert.Empty(objects.Filter("", SqlPromptObjectType.Table));
        }
    }
}
