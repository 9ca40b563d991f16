using Collections;
using GraphLayout;
using Xunit;

namespace Backend.Tests
{
    public class GraphLayoutTests
    {
        // The layouts need Graph2, which stays out with its licence check (see the report);
        // this goes through the library's own HashMap, which the layouts keep their data in.
        [Fact]
        public void AKeyIteratorFailsOnceItsMapChanged()
        {
            var map = new HashMap();
            map.Put("a", 1);
            map.Put("b", 2);
            IObjectIterator keys = map.GetKeys().GetIterator();
            keys.Next();

            map.Put("c", 3);

            Assert.Equal(3, map.Get("c"));
            Assert.Throws<ModificationConflictException>(() => keys.Next());
        }
    }
}
