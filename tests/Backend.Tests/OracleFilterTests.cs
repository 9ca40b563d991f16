using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Filter;

namespace Backend.Tests
{
    /// <summary>
    /// The Oracle difference filter saved as XML, read back, and its exclude/include rule; the
    /// pre-filters saved to disk and loaded back.
    /// </summary>
    public class OracleFilterTests
    {
        [Fact]
        public void AFilterSavedAndLoadedAgainExcludesByTypeAndByNameText()
        {
            var filter = new DifferenceFilter { ExcludeContaining = "TMP, _OLD", IncludeContaining = "KEEP" };
            filter.FilteredTypes.Add(ObjectType.Sequence);
            var saved = new MemoryStream();
            filter.SaveToStream(saved);

            var loaded = DifferenceFilter.LoadFromStream(new MemoryStream(saved.ToArray()));

            Assert.True(loaded.Equals(filter));
            Assert.True(loaded.ObjectShouldBeFilteredOut(ObjectType.Sequence, "HR", "EMP_SEQ"));
            Assert.True(loaded.ObjectShouldBeFilteredOut(ObjectType.Table, "HR", "EMP_OLD_2"));
            // The include text rescues a name the exclude text caught.
            Assert.False(loaded.ObjectShouldBeFilteredOut(ObjectType.Table, "HR", "TMP_KEEP"));
            Assert.False(loaded.ObjectShouldBeFilteredOut(ObjectType.Table, "HR", "EMP"));
        }

        [Fact]
        public void PreFiltersSavedToDiskLoadBackFromTheSameFile()
        {
            var path = Path.Combine(Path.GetTempPath(), "prefilter-" + Guid.NewGuid().ToString("N") + ".json");
            var filter = new DifferencePreFiltering();
            filter.AddFilters(new Dictionary<string, IList<string>> { { "table", new List<string> { "EMP", "DEPT" } }, { "view", new List<string>() } });
            try
            {
                filter.SaveToDisk(path);
                var loaded = new DifferencePreFiltering();
                loaded.LoadFromDisk(path);
                Assert.True(loaded.Equals(filter));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
